/*
 * Holds one character's progress in a single maze and writes it to PlayerPrefs under keys built
 * from the region, landmark and maze names. Initialize sets every field and saves at once.
 * SetMazeInfo merges a MazeCompletionInfo: played and platinum only ever change from false to
 * true, and the non-farmable count accumulates. It reports first-time events to StatsTracker and
 * then saves. Every save also records this maze as the current player's current maze. Initialize
 * must run first, since SaveMazeInfo iterates the boastings list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scriptable object used to contain info about maze status
/// for a given character
/// </summary>
public class MazeInfo : ScriptableObject
{
    private string regionName;
    private string landmarkName;
    private string mazeName;
    private Boolean hasBeenPlayed;
    /// <summary>
    /// The list is kept by reference, so completion flags are read at save time. Each boasting's
    /// position in the list decides its key index.
    /// </summary>
    private List<Boasting> boastings;
    private Boolean platinumReceived;
    private int nonFarmsFound;
    private int mazeLevel;
    private int mazeGoldBudget;
    private bool isFinalMazeForLandmark;

    /// <summary>
    /// Call after constructing the object to initialize it
    /// </summary>
    /// <param name="region">Name of region</param>
    /// <param name="landmark">Name of Landmark</param>
    /// <param name="maze">Name of Maze</param>
    /// <param name="beenPlayed">Whether maze has been played in this region</param>
    public void Initialize(string region, 
                           string landmark, 
                           string maze, 
                           bool beenPlayed,
                           bool platReceived,
                           int numNonFarmsFound,
                           List<Boasting> boastingsToUse,
                           int level,
                           int goldBudget,
                           bool isFinalMaze)
    {
        regionName = region;
        landmarkName = landmark;
        mazeName = maze;
        hasBeenPlayed = beenPlayed;
        platinumReceived = platReceived;
        boastings = boastingsToUse;
        nonFarmsFound = numNonFarmsFound;
        mazeLevel = level;
        mazeGoldBudget = goldBudget;
        isFinalMazeForLandmark = isFinalMaze;

        // Saving here means a newly set up maze is written even before it is ever played.
        SaveMazeInfo();
    }

    /// <summary>
    /// Update the information for this maze based on the completion data
    /// </summary>
    /// <param name="mazeInfo">Info packet from maze completion</param>
    public void SetMazeInfo(MazeCompletionInfo completionInfo)
    {
        if (null == completionInfo)
        {
            Debug.LogWarning("Got a null maze info");
            return;
        }

        // Keeping the old value lets the code detect the false-to-true change, so completeDungeon
        // fires only the first time a maze is played.
        bool played = hasBeenPlayed;
        if (completionInfo._beenPlayed)
        {
            hasBeenPlayed = true;
        }
        if (hasBeenPlayed && !played)
        { 
            // The maze argument comes from GameStateManager's currently loaded maze, not from
            // mazeName.
            StatsTracker.GetInstance().completeDungeon(GameStateManager.GetInstance()._currentLoadedMaze, landmarkName, isFinalMazeForLandmark);
        }


        if (completionInfo._platinumAcquired)
        {
            // The platinum-star stat is counted only on the first platinum. Later platinum runs
            // just keep the flag set.
            if (false == platinumReceived)
            {
                StatsTracker.GetInstance().gotPlatinumStar();
            }
            platinumReceived = true;
        }

        // The count adds up over runs: 2 already stored plus 3 found now saves 5.
        nonFarmsFound += completionInfo._nonFarmablesFounds;

        SaveMazeInfo();
    }

    public bool hasPlatinum()
    {
        return platinumReceived;
    }

    // Private methods
    private string GetFullName()
    {
        // Region "North", landmark "Keep" and maze "1" give "North_Keep_1", which is then used as
        // the prefix of keys such as "North_Keep_1_platinum".
        return regionName + "_" + landmarkName + "_" + mazeName;
    }

    // Public methods
    public string GetRegionName()
    {
        return regionName;
    }

    public string GetLandmarkName()
    {
        return landmarkName;
    }

    public string GetMazeName()
    {
        return mazeName;
    }
    public int GetMazeLevel()
    {
        return mazeLevel;
    }

    public int GetMazeGoldBudget()
    {
        return mazeGoldBudget;
    }
    
    private void SaveMazeInfo()
    {
        string mazeFullName = GetFullName();
        // Booleans are stored as 1 or 0 ints because PlayerPrefs has no bool type.
        if (hasBeenPlayed)
        {
            PlayerPrefs.SetInt(mazeFullName + "_hasBeenPlayed", 1);
        }
        else
        {
            PlayerPrefs.SetInt(mazeFullName + "_hasBeenPlayed", 0);
        }

        PlayerPrefs.SetInt(mazeFullName + "_nonFarms", nonFarmsFound);
        if (platinumReceived)
        {
            PlayerPrefs.SetInt(mazeFullName + "_platinum", 1);
        }
        else
        {
            PlayerPrefs.SetInt(mazeFullName + "_platinum", 0);
        }

        // The boasting at list position i is saved as "_boasting" plus i. A loader must walk the
        // list in the same order to read the flags back correctly.
        int index = 0;
        foreach (Boasting boast in boastings)
        {
            if (boast._hasBeenCompleted)
            {
                PlayerPrefs.SetInt(mazeFullName + "_boasting" + index, 1);
            }
            else
            {
                PlayerPrefs.SetInt(mazeFullName + "_boasting" + index, 0);
            }
            ++index;
        }

        // Assumes a current player exists; the character name prefixes both current-maze keys.
        PlayerData player = GameManager.GetCurrentPlayer();
        PlayerPrefs.SetString(player._characterName + "_currentMazeName", mazeName);

        // Stores the same joined string that GetFullName builds.
        PlayerPrefs.SetString(player._characterName + "_currentMaze", regionName + "_" + landmarkName + "_" + mazeName);
    }    
}
