using UnityEngine;
using System.Collections;

/// <summary>
/// A one-shot loader: it downloads one picture and then removes itself.
/// </summary>
public class LoadProfilePic : MonoBehaviour {
	/// <summary>
	/// Default constructor.
	/// </summary>
	public LoadProfilePic () {
	}
	
	/// <summary>
	/// Creates a new MonoBehaviour on a GameObject.
	/// </summary>
	/// <returns>The MonoBehaviour created.</returns>
	public static LoadProfilePic CreatePicLoader () {
		GameObject obj = (GameObject)(GameObject.Instantiate(AssetLoader.Load("Miscellaneous/ProfilePicLoader", typeof(GameObject))));
		return obj.GetComponent<LoadProfilePic>();
	}
	
	/// <summary>
	/// Loads a pic for a user.
	/// </summary>
	/// <param name="user">The user to load.</param>
	public void LoadPic (SocialUser user) {
		// Null or empty URLs start no download, so the user keeps the blank placeholder picture.
		if (user.GetProfilePicURL() != null && user.GetProfilePicURL() != string.Empty) {
			StartCoroutine(DoLoad(user));
		}
	}
	
	/// <summary>
	/// Loads the profile pic as a coroutine and sets it to the user's.
	/// </summary>
	/// <returns>The load.</returns>
	/// <param name="user">The user to load.</param>
	private IEnumerator DoLoad (SocialUser user) {
		WWW www = new WWW(user.GetProfilePicURL());
		yield return www;
		
		if (www.error != null) {
			Debug.Log("Loading user profile pic got an error: " + www.error);
		} else {
			// The 256x256 size is only a starting point; LoadImageIntoTexture resizes to match the
			// downloaded image.
			Texture2D newTexture = new Texture2D(256,256);

			Debug.Log("Loading profile pic as usable image.");
			www.LoadImageIntoTexture(newTexture);
			Debug.Log("Done loading profile pic.");
			user.SetProfilePic(newTexture);
		}
		
		// Only the component is removed; the object made from the prefab stays in the scene.
		Destroy(this);
	}
}
