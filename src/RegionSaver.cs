/*
 * Saves a Region's progress into PlayerPrefs. It marks the region as the most recent one and
 * stores the current player's path position and path name when the player has a
 * PlayerMapController. For every landmark with levels it writes per-level flags and counters, and
 * it stores each path's max percentage. Player path keys start with the character name, then the
 * region name. Level and path keys start with the region name only and include no character name.
 */
using UnityEngine;

public class RegionSaver : GameObjectSaver
{
    public override void SaveObject(GameObject objectToSave)
    {
        Region region = objectToSave.GetComponent<Region>();

        // just in case somebody has some super bizarre setup
        if (region == null)
        {
            Debug.LogError("RegionSaver: trying to save a non-region");
            return;
        }

        // The current player is dereferenced below, so it must exist whenever a region is saved.
        PlayerData player = GameManager.GetCurrentPlayer();
        string keyName = region._regionName;

        // save most recent region
        GameManager.GetInstance().SetRecentRegion(keyName);

        // save the current path and path position
        PlayerMapController playerController = player.gameObject.GetComponent<PlayerMapController>();
        if (playerController != null)
        {
            // The position is saved even when there is no current path. That case only skips the
            // path name and logs an error.
            PlayerPrefs.SetFloat(player._characterName + "_" + keyName + "_pathPosition", playerController.GetPathPosition());
            if (playerController.GetCurrentPath() == null)
            {
                Debug.LogError("RegionSaver: no path for player");
            }
            else
            {
                PlayerPrefs.SetString(player._characterName + "_" + keyName + "_pathName", playerController.GetCurrentPath().gameObject.name);
            }
        }

        // save all the relevant landmark/level info
        foreach(Landmark landmark in region.GetLandmarks())
        {
            if (landmark.HasLevels())
            {
                foreach (MazeLevel level in landmark.GetLevels())
                {
                    // For example, region R, landmark L and level M give keys that begin with
                    // R_L_M.
                    string levelKeyName = keyName + "_" + landmark._landmarkName + "_" + level._mazeName;

                    // PlayerPrefs has no bool setter, so each flag is stored as 1 or 0.
                    if (level._hasBeenPlayed)
                    {
                        PlayerPrefs.SetInt(levelKeyName + "_hasBeenPlayed", 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(levelKeyName + "_hasBeenPlayed", 0);
                    }

                    if (level._isLocked)
                    {
                        PlayerPrefs.SetInt(levelKeyName + "_isLocked", 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(levelKeyName + "_isLocked", 0);
                    }

                    // save non-farmables acquired (this info used to be in player resources, but it really makes sense for it to be considered "level" specific)
                    PlayerPrefs.SetInt(levelKeyName + "_nonFarms", level.GetNonFarmablesAcquired());

                    // save whether platinum was received
                    if (level.WasPlatinumReceived())
                    {
                        PlayerPrefs.SetInt(levelKeyName + "_platinum", 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(levelKeyName + "_platinum", 0);
                    }

                    if (level.GetBoastings() != null && level.GetBoastings().Count > 0)
                    {
                        // Boasting keys are numbered by position in the list (_boasting0,
                        // _boasting1 and so on). A level with a null or empty list writes no
                        // boasting keys.
                        int count = 0;
                        foreach (Boasting boast in level.GetBoastings())
                        {
                            if (boast._hasBeenCompleted)
                            {
                                PlayerPrefs.SetInt(levelKeyName + "_boasting" + count, 1);
                            }
                            else
                            {
                                PlayerPrefs.SetInt(levelKeyName + "_boasting" + count, 0);
                            }
                            count++;
                        }
                    }
                }

                
            }
        }

        // store the max percentage for all of the paths
        foreach(LandmarkPath path in region.GetPathList().GetPaths())
        {
            // Keys use the path's GameObject name, so two paths with the same name in one region
            // write to the same key.
            string pathKeyName = keyName + "_" + path.gameObject.name;
            PlayerPrefs.SetFloat(pathKeyName + "_maxPercentage", path.GetMaxPercentage());
        }
    }
}
