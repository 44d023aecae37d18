/*
 * Prepares and loads a maze level. Start builds mazeLayout from LevelNode children under
 * "LevelDesigner", sets the combat and maze game state, and starts the Loader coroutine. A frame
 * later, Loader builds the A* grid and sets up fog with it. It then enables the player's controls,
 * spawns the player, widens the floor colliders, and starts the maze and room manager, logging how
 * long each step takes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour {

    public Camera mainCamera;

    /// <summary>
    /// Keyed by each designer child's GameObject name, with the Section built from its LevelNode as
    /// the value.
    /// </summary>
    private Dictionary<string, Section> mazeLayout;
    private Vector3 multiplier;
    public LayerMask floorLayer;
    public bool useDesigner = true;

    // Use this for initialization
    void Start () {

        GameManager gm = GameManager.GetInstance ();
        
        multiplier = new Vector3(26f, 0f, 18f);
        
        mazeLayout = new Dictionary<string, Section>();
        
        if(useDesigner) {
            // When useDesigner is true, a "LevelDesigner" object must exist in the scene.
            GameObject levelDesignerObj = GameObject.Find ("LevelDesigner");

            // GetComponentsInChildren also returns the root's own Transform. Any object without a
            // LevelNode is skipped.
            Transform[] allLevelChildren = levelDesignerObj.GetComponentsInChildren<Transform>();
            foreach(Transform child in allLevelChildren) {
                GameObject childObj = child.gameObject;

                LevelNode node = childObj.GetComponent<LevelNode>();
                if (!node) {
                    continue;
                }
                Section sec = new Section();
                sec.name = node.mazeName;
                // The section position is the child's local position halved. For example, (52, 0,
                // 36) becomes (26, 0, 18).
                sec.pos = (child.localPosition / 2.0f);
                if (node.west != null) {
                    // Links store the neighbour's GameObject name, which matches the mazeLayout
                    // keys, rather than its mazeName.
                    sec.links.Add (ConnectionDirections.WEST, node.west.name);
                }
                if (node.east != null) {
                    sec.links.Add (ConnectionDirections.EAST, node.east.name);
                }
                if (node.south != null) {
                    sec.links.Add (ConnectionDirections.SOUTH, node.south.name);
                }
                if (node.north != null) {
                    sec.links.Add (ConnectionDirections.NORTH, node.north.name);
                }
                // Dictionary.Add throws if two designer children share a name.
                mazeLayout.Add (childObj.name, sec);

            }
        }

        GameStateManager.GetInstance().SetupForCombat();
        GameStateManager.GetInstance().SetGameState(GameStateManager.GameState.mazeMode );
        
        StartCoroutine(Loader());
    }
    
     private IEnumerator Loader() {
        // Loading starts on the next frame, after this frame's Start calls have run.
        yield return 0;

        float timeStartedLoading = Time.realtimeSinceStartup;
        float timeToLoadPiece = Time.realtimeSinceStartup;

        int gridX = 12;
        int gridZ = 12;

        // 12 × 13 by 12 × 9 gives a 156 by 108 node grid.
        GetComponent<AStarGrid>().GenerateNodes (gridX * 13, gridZ * 9, Vector3.one);

        Debug.Log ("Time to load AStarGrid: "+(Time.realtimeSinceStartup - timeToLoadPiece));

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        
        timeToLoadPiece = Time.realtimeSinceStartup;
        GameObject fogOfWar = GameObject.Find ("Fog");
        // The fog needs its player set before setupFog is called with the finished grid.
        fogOfWar.GetComponent<FogOfWarFast>().player = player;
        fogOfWar.GetComponent<FogOfWarFast>().setupFog (GetComponent<AStarGrid>());
        Debug.Log ("Fog load time: "+(Time.realtimeSinceStartup - timeToLoadPiece));
        
        // Controls and the CharacterController are enabled before SpawnPlayer places the player at
        // "PlayerSpawn".
        player.GetComponent<TapControl>().enabled = true;
        player.GetComponent<CharacterController>().enabled = true;

        GameObject spawn = GameObject.Find ("PlayerSpawn");
        player.GetComponent<TapControl>().SpawnPlayer(this.gameObject, spawn);

        timeToLoadPiece = Time.realtimeSinceStartup;
        //make floors wider
        Collider[] floors =  Physics.OverlapSphere(spawn.transform.position, 1000f, floorLayer.value);
        // The 1000-unit sphere picks up every floor collider on floorLayer around the spawn. Each
        // BoxCollider grows 4 units in x and z, so a 10 × 10 box becomes 14 × 14.
        foreach (Collider floor in floors) {
            BoxCollider box = floor.GetComponent<BoxCollider>();
            if(box != null ) {
                Vector3 size = box.size;
                size.x += 4.0f;
                size.z += 4.0f;
                box.size = size;
            }
        }
        Debug.Log ("Time to load floors: "+(Time.realtimeSinceStartup - timeToLoadPiece));

        timeToLoadPiece = Time.realtimeSinceStartup;
        // This runs only after the grid, fog, player and floors are ready.
        GameStateManager.GetInstance().StartInMaze();

        MazeRoomManager roomManager = MazeRoomManager.GetInstance();
        roomManager.Initialize();
        Debug.Log ("Time to run MazeRoomManager and StartInMaze: "+(Time.realtimeSinceStartup - timeToLoadPiece));

        Debug.Log ("Time to load entire Maze: "+(Time.realtimeSinceStartup - timeStartedLoading));
        
    }
    
    // Update is called once per frame
    void Update () {
    }
    
    private enum ConnectionDirections {
        NORTH,
        EAST,
        SOUTH,
        WEST
    }
    
    /// <summary>
    /// One maze section read from the designer: its name, its halved position and its neighbour
    /// names by direction.
    /// </summary>
    private class Section {
        public string name;
        public GameObject maze;
        public Vector3 pos;
        
        //Each section has connector pieces which can be inbound or outbound
        public List<ConnectionDirections> inbound;
        public Dictionary<ConnectionDirections, string> links;
        
        public Section() {
            inbound = new List<ConnectionDirections>();
            links = new Dictionary<ConnectionDirections, string>();
        }
    }
}
