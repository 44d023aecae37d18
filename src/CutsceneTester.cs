/*
 * Test harness: creates a cutscene player, loads the cutscenes under a container, and shows one
 * text button per cutscene. Clicking a button plays that cutscene by name.
 */
using UnityEngine;

public class CutsceneTester : MonoBehaviour, IUIHandler {

	public GameObject _cutsceneContainer;
	
	private CutscenePlayer _cutscenePlayer = null;
	
	// Use this for initialization
	void Awake () {

		GameManager.GetInstance();
		_cutscenePlayer = CutscenePlayer.CreateCutscenePlayer();
		
		_cutscenePlayer.LoadCutscenes( _cutsceneContainer );
		
		LoadAvailableCutscenes();
       
	}
	

	private void LoadAvailableCutscenes()
	{
		// Buttons go down the screen in steps of 0.05. Once the offset passes 0.9, the next button
		// starts a new column 0.15 further right.
		float yVal = 0.0f;
		float xVal = 0.0f;
		foreach ( Cutscene cs in _cutscenePlayer.GetCutscenes() )
		{
			UITextButton button = UITextButton.CreateTextButton( cs.GetCutsceneName(), "GRF", 15.0f);
            button.SetRelativeScreenPosition(new Vector2(0.15f + xVal, 0.95f - yVal), 1.0f);
			button.SetColor(Color.white);
			button.SetDownColor(Color.blue);
			button.AddListener(this);
			// The name travels with the button, so HandleUIEvent can read it back as the cutscene
			// to play.
			button.SetDataToPassAlong(cs.GetCutsceneName());
			button.Show();
			
			yVal += 0.05f;
			if ( yVal > 0.9f)
			{
				yVal = 0.0f;
				xVal += 0.15f;
			}
		}
	}
	
	
    public void Init()
    {
       
    }

	public bool HandleUIEvent(UIEvent e)
	{
        switch (e.GetEventType())
        {
            case UIEventType.ButtonClicked:
                {
                    string cutsceneName = (string)e.GetObject();
                    // PlayCutscene returns false for an unknown name, but the click is reported as
                    // handled either way.
                    _cutscenePlayer.PlayCutscene(cutsceneName);
                    return true;
                }
        }
		return false;
	}
	
}
