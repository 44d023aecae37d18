/*
 * On-screen IMGUI tool that shows how many bytes are free on a typed path, or on any drive that
 * CheckDriveSpace lists. The result is shown as text below the buttons.
 */
using UnityEngine;

public class FreeSpaceDemo : MonoBehaviour {

	private string path;
	private string message;
	private string prompt; 
	private Rect textFieldRect; 
	private Rect okRect;
	
	// Use this for initialization
	void Start () {
		textFieldRect = new Rect(0, 0, Screen.width / 5 * 4, Screen.height / 5);
		okRect = new Rect(Screen.width / 5 * 4, 0, Screen.width / 5, Screen.height / 5);
		prompt = "Type in a path or choose a drive";
		message = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI() 
	{
		GUILayout.BeginVertical();
		GUILayout.Label(prompt, GUILayout.ExpandWidth(true));
	
		GUILayout.BeginHorizontal();
		// The field shows "/mnt/sdcard/" while path is still null. After the first OnGUI pass,
		// path holds that text or whatever the user typed.
		path = GUILayout.TextField(path ?? "/mnt/sdcard/", GUILayout.Width(Screen.width / 5 * 4));
		if(GUILayout.Button("Check Free Space", GUILayout.Width(Screen.width/5))){
			message = CheckDriveSpace.getAvailableSpaceInBytes(path).ToString();
		}
		GUILayout.EndHorizontal();
		
		// Draws one button per drive, rebuilt on every OnGUI pass from getDrives.
		foreach(var item in CheckDriveSpace.getDrives()){
			if(GUILayout.Button(item.Name)){
				message = CheckDriveSpace.getAvailableSpaceInBytes(item.Name).ToString();
			}
		}
		
		GUILayout.Label(message, GUILayout.ExpandWidth(true));
		GUILayout.EndVertical();
	}
	
	
	private decimal getPersistentFreeSpace()
	{
		return CheckDriveSpace.getAvailableSpaceInBytes(Application.persistentDataPath);
	}
}
