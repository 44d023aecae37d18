/*
 * Asks the player whether to leave the maze when they step on the plate, and pauses the game while
 * the message box is open. The answer comes back through HandleUIEvent. Yes plays a sound when a
 * SoundController is present, unpauses, grants XP, adds the maze's finish reward as gold and calls
 * WinMaze. No pushes the player one unit back off the plate, stops their movement and unpauses.
 */
using UnityEngine;

// this script should only be attached to the exit plate in the maze
// as such, it need not reside in the maze system

[AddComponentMenu("Maze/Hazards/Exit Plate")]
public class ExitPlate : InteractableObject, IUIHandler {
	void Start () {
	}
	
	void OnTriggerEnter(Collider collidee)
	{
		if( collidee.tag == "Player" )
		{
            GameStateManager.GetInstance().Pause(true);
            MessageBox box = MessageBox.CreateMessageBox("Would you like to leave?", "Yes", "No");
            box.AddListener(this);
		}
	}


    public void Init() { }

    public bool HandleUIEvent(UIEvent e)
    {
        if (e.GetEventType() == UIEventType.MessageBoxAnswered)
        {
            if ((bool)e.GetObject())
            {
                if ((bool)gameObject.GetComponent<SoundController>()) {
                    gameObject.GetComponent<SoundController>().playRandom();
                }
                GameStateManager.GetInstance().UnPause();
                grantXP();
				GameManager.GetCurrentPlayer().AddGold(MazeSystem.GetInstance().finishMazeReward);
                MazeSystem.GetInstance().WinMaze();
            }
            else
            {
                Vector3 playerPos = GameManager.GetCurrentPlayer().transform.position;
                Vector3 directionFromPlayerToPlate = (transform.position - playerPos).normalized;
                // Only the larger horizontal axis is kept so the player is pushed straight back
                // along a grid line. Example: plate at (5,0,2), player at (3,0,1.5) gives about
                // (0.97,0,0.24). x dominates, so z is zeroed and renormalizing gives (1,0,0),
                // which moves the player to (2,0,1.5).
                if (Mathf.Abs(directionFromPlayerToPlate.x) > Mathf.Abs(directionFromPlayerToPlate.z))
                {
                    directionFromPlayerToPlate.z = 0;
                }
                else
                {
                    directionFromPlayerToPlate.x = 0;
                }
                directionFromPlayerToPlate.y = 0;
                GameManager.GetCurrentPlayer().transform.position -= directionFromPlayerToPlate.normalized;
                GameManager.GetCurrentPlayer().GetComponent<CharacterMovement>().stopMovement();
                GameStateManager.GetInstance().UnPause();
            }
        }

        return true;
    }
}
