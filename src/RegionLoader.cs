/*
 * Applies saved progress to a Region. For each maze under landmarks that have levels, it reads the
 * played, locked, non-farmable, platinum and boasting values from keys shaped
 * "region_landmark_maze_suffix", the same shape MazeInfo writes. It then restores each path's max
 * percentage. Last, it puts the current player's PlayerMapController on a saved path and position,
 * or on a spawn path. Missing keys give an unplayed, locked maze with zero counts.
 */
using UnityEngine;

public class RegionLoader : GameObjectLoader
{
    public override void LoadObject(GameObject objectToLoad)
    {
        Region region = objectToLoad.GetComponent<Region>();
        if (null == region)
        {
            Debug.LogError("RegionLoader: trying to load a non-region");
            return;
        }

        PlayerData player = GameManager.GetCurrentPlayer();

        //get saved information on mazes that player has seen
        string regionName = region._regionName;
        foreach (Landmark landmark in region.GetLandmarks())
        {
            if (landmark.HasLevels())
            {
                foreach (MazeLevel maze in landmark.GetLevels())
                {
                    string fullMazeName = regionName + "_" + landmark._landmarkName + "_" + maze._mazeName;
                    //has been played information
                    if (PlayerPrefs.GetInt(fullMazeName + "_hasBeenPlayed", 0) == 0)
                        maze.SetHasBeenPlayed(false);
                    else
                        maze.SetHasBeenPlayed(true);

                    //is locked information
                    if (PlayerPrefs.GetInt(fullMazeName + "_isLocked", 1) == 1)
                        maze._isLocked = true;
                    else
                        maze._isLocked = false;

                    //nonfarms
                    maze.SetNonFarmableAcquired(PlayerPrefs.GetInt(fullMazeName + "_nonFarms", 0));

                    //plat received
                    if (PlayerPrefs.GetInt(fullMazeName + "_platinum", 0) == 0)
                        maze.SetPlatinumReceived(false);
                    else
                        maze.SetPlatinumReceived(true);

                    //boastings
                    if (null != maze.GetBoastings() && maze.GetBoastings().Count > 0)
                    {
                        // Flags are matched to boastings by list position, so GetBoastings must
                        // return them in the order they were saved.
                        int index = 0;
                        foreach (Boasting boast in maze.GetBoastings())
                        {
                            if (PlayerPrefs.GetInt(fullMazeName + "_boasting" + index, 0) == 0)
                                boast._hasBeenCompleted = false;
                            else
                                boast._hasBeenCompleted = true;
                            ++index;
                        }
                    }
                }
            }
        }

        //get saved information on the paths in this region
        foreach (LandmarkPath path in region.GetPathList().GetPaths())
        {
            // The key uses the path's GameObject name, so renaming a path loses its saved
            // percentage.
            string pathName = regionName + "_" + path.gameObject.name;
            path.SetMaxPercentage(PlayerPrefs.GetFloat(pathName + "_maxPercentage", (float)0.0));
        }

        // set player location information in this region
        PlayerMapController controller = player.gameObject.GetComponent<PlayerMapController>();
        // With no PlayerMapController on the player, the location is not set.
        if (null != controller)
        {
            // Position and path name are kept per character and per region.
            float pathPosition = PlayerPrefs.GetFloat(player._characterName + "_" + regionName + "_pathPosition", (float)0.0);
            string pathName = PlayerPrefs.GetString(player._characterName + "_" + regionName + "_pathName", string.Empty);            
            if (pathName == string.Empty)
            {
                // With no saved path, the player starts at position 0 on the spawn path, or on
                // path 0 if the region has no spawn.
                LandmarkPath newPath = region.GetPlayerSpawn();
                if (newPath == null)
                    newPath = region.GetPathList().GetPath(0);
                controller.SetCurrentPath(newPath, (float)0.0);
            }
            else
            {
                LandmarkPath newPath = region.GetPathList().GetPathByName(pathName);
                if (null == newPath)
                    Debug.LogError("Path is null");
                controller.SetCurrentPath(newPath, pathPosition);
            }
        }
    }
}
