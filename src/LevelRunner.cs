/*
 * On start, builds the grid from the width and height fields and parents the main camera to
 * CameraHook at zero offset. One frame later, it hands the player and a spawn object to
 * TapControl.
 */
using UnityEngine;
using System.Collections;

public class LevelRunner : MonoBehaviour
{
    public int gridWidth = 13;
    public int gridHeight = 9;


    // Use this for initialization
    void Start()
    {
        GameObject mainCamera = GameObject.Find("Main Camera");
        AStarGrid grid = GetComponent<AStarGrid>();
        grid.GenerateNodes(gridWidth, gridHeight, Vector3.one);

        // Align Camera with CameraHook
        mainCamera.transform.parent = GameObject.Find("CameraHook").transform;
        mainCamera.transform.localPosition = Vector3.zero;

        // Spawn player at the beginning
        StartCoroutine(SpawnPlayer());
    }

    IEnumerator SpawnPlayer()
    {
        // Waits one frame before looking up the player and spawn objects by name.
        yield return 0;
        // Spawn the player
        GameObject player = GameObject.Find("Player");

        GameObject spawn = GameObject.Find("PlayerSpawn");

        TapControl tapController = player.GetComponent<TapControl>();

        // Fallback order is PlayerSpawn, then the north, east, south and west entry points; if
        // none exist, null is passed on.
        if (spawn == null)
            spawn = GameObject.Find("EntryPointNorth");
        
        if (spawn == null)
            spawn = GameObject.Find("EntryPointEast");
        
        if (spawn == null)
            spawn = GameObject.Find("EntryPointSouth");
        
        if (spawn == null)
            spawn = GameObject.Find("EntryPointWest");

        tapController.SpawnPlayer(gameObject, spawn);
    }
}
