/*
 * Entry screen that makes the core singletons, then downloads asset bundles and moves to the main
 * menu. Start builds the text, particles and button and subscribes to AssetLoader's progress and
 * completion callbacks. Then either a full load starts, or, when CheckQuickDownload returns true,
 * the text and button are hidden. The single button's passed-along integer picks its action: 1
 * cancels downloads, and 2, set after a failure, retries through DoFinalStep. A successful bundle
 * unsubscribes both callbacks and loads MainMenuScene.
 */
using UnityEngine;

[AddComponentMenu("UI/AssetLoadingScreen")]
public class AssetLoadingScreen : UIContainer, IUIHandler {
	
	private bool _bundleSuccess;
	private ParticleEmitter _loadingTextEmitter;
	private UITextElement _descriptionText;
	private UITextElement _progress;
	private ButtonUIElement _nextButton;

	/// <summary>
	/// Holds the result of CheckQuickDownload; when true, no download UI is shown.
	/// </summary>
	private bool doingQuickLoad;

	static string WARNING_TEXT = "We're downloading a bunch of loot. This won't take long. Please don't turn off your device.";

	/// <summary>
	/// Awake runs before Start, so the AssetLoader instance exists when Start reads it.
	/// </summary>
	void Awake() {
		AssetLoader.CreateInstance();
		InputManager.CreateInstance();
		UIManager.CreateInstance();
		GameManager.CreateInstance();
		if (GameManager.IS_DEBUG_BUILD) {
			TweakerPanel.CreateInstance();
		}
	}
	void Start () {
		Initialize();
		Show();

		_descriptionText = UITextElement.CreateText(string.Empty, "GRF",50, 55);
		_progress = UITextElement.CreateText(string.Empty, "GRF",45, 55);
		_descriptionText.SetColor(Color.white);
		_progress.SetColor(Color.white);
		_descriptionText.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
		_progress.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
		
		_descriptionText.SetRelativeScreenPosition(new Vector2(0.15f, 0.45f), .25f);
		_progress.SetRelativeScreenPosition(new Vector2(0.15f, 0.3f), 0.25f);	
		
		_descriptionText.gameObject.transform.parent = transform;
		_progress.gameObject.transform.parent = transform;	
		
		UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/MainMenuSplash");
		background.SetToFullScreen(1f,true,false);
		background.gameObject.transform.parent = transform;
		
		GameObject loadingTextObject = (GameObject)Instantiate(AssetLoader.Load("LoadingThings/LoadingText",typeof(GameObject)));
		_loadingTextEmitter = loadingTextObject.GetComponent<ParticleEmitter>();
		_loadingTextEmitter.emit = true;
		_loadingTextEmitter.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.21f,0.2f),0.1f);

		_nextButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
		_nextButton.SetPixelDimensions(256,128);
		_nextButton.SetRelativeScreenPosition(new Vector2(0.5f,0.2f),0.25f);
		_nextButton.gameObject.transform.parent = transform;
		_nextButton.AddListener(this);
		
		// The callbacks are registered before any loading begins, so progress and results reach
		// this screen.
		AssetLoader.GetInstance().BundleProgressCallback+=AssetBundleProgress;
		AssetLoader.GetInstance().AssetBundleCallback+=AssetBundleDownloaded;

		doingQuickLoad = AssetLoader.GetInstance().CheckQuickDownload();
		if (!doingQuickLoad) {
			TryLoadAssets();
		}else {
			// Hide plus SetCanBeShown(false) keeps these elements hidden even when the container
			// is shown again at the end of Start.
			_descriptionText.Hide();
			_descriptionText.SetCanBeShown(false);
			_progress.Hide();
			_progress.SetCanBeShown(false);
			_nextButton.Hide();
			_nextButton.SetCanBeShown(false);
		}

		CalculateContainerSettings();
		Show();
	}
	
	void TryLoadAssets() {
		// During a download the button moves right to 0.75 and acts as Cancel (tag 1).
		_nextButton.SetRelativeScreenPosition(new Vector2(0.75f,0.2f),0.25f);
		_nextButton.SetCanBeShown(true);
		_nextButton.SetCanBeHit(true);
		_nextButton.SetLabel("Cancel", "GRF", 50, Color.white);
		_nextButton.Show();
		_nextButton.SetDataToPassAlong(1);
		_loadingTextEmitter.emit = true;
		_bundleSuccess = false;
		_progress.SetCanBeShown(true);
		_descriptionText.SetText(AssetLoadingScreen.WARNING_TEXT);
		// "{0:0%}" formats a fraction as a whole percent, so 0.42 becomes "42%".
		_progress.SetText("Downloading Resources: " + string.Format("{0:0%}",0f));
		_descriptionText.Show();
		_progress.Show();	
		AssetLoader.GetInstance().InitializeAssets();
	}

	public void AssetBundleProgress(string bundleName, float progress) {
		_progress.SetText("Downloading " + bundleName + ": " + string.Format("{0:0%}",progress));
	}
	
	/// <summary>
	/// Every bundle result, whatever its name, goes to FinishLoading.
	/// </summary>
	public void AssetBundleDownloaded(string bundleName, bool success, string errorMessage) {
		FinishLoading(success, errorMessage);
	}

	/// <summary>
	/// On success it shows a message, hides the button and loads the main menu. On failure the
	/// button is centred, tagged 2 and labelled Retry, and a click reaches DoFinalStep. Since
	/// _bundleSuccess is still false there, that click starts TryLoadAssets again.
	/// </summary>
	void FinishLoading(bool success, string errorMessage) {
		_bundleSuccess = success;
		_loadingTextEmitter.emit = false;
		_progress.Hide();
		_progress.SetCanBeShown(false);
		if (_bundleSuccess) {
			_descriptionText.SetText("Bundle downloaded successfully!");
			_descriptionText.Show();
			_nextButton.Hide();
			_nextButton.SetCanBeShown(false);
			DoFinalStep();
		}else {
			_nextButton.SetCanBeShown(true);
			_nextButton.SetCanBeHit(true);
			_nextButton.SetRelativeScreenPosition(new Vector2(0.5f,0.2f),0.25f);
			_nextButton.SetDataToPassAlong(2);
			_descriptionText.SetText("Download Failed: "+errorMessage);
			_nextButton.SetLabel("Retry", "GRF", 50, Color.white);
			_nextButton.Show();
		}
	}

	/// <summary>
	/// Both callbacks are removed before the scene changes, so AssetLoader keeps no handlers
	/// pointing at this screen.
	/// </summary>
	void DoFinalStep() {
		if (_bundleSuccess) {			
			AssetLoader.GetInstance().BundleProgressCallback-=AssetBundleProgress;
			AssetLoader.GetInstance().AssetBundleCallback-=AssetBundleDownloaded;		
			
			Application.LoadLevel("MainMenuScene");
		}else {
			TryLoadAssets();
		}		
	}
	
	public void Init() {
		
	}
	
	/// <summary>
	/// The passed-along object is unboxed as an int, so the button must always carry an integer
	/// tag. The method returns false for every event.
	/// </summary>
	public bool HandleUIEvent(UIEvent e) {
		if (e.GetEventType() == UIEventType.ButtonClicked) {
			if ((int)e.GetObject() == 0) {
				TryLoadAssets();
			}else if ((int)e.GetObject() == 1) {
				AssetLoader.GetInstance().CancelAllDownloads();
				
			}else {
				DoFinalStep();
			}
		}
		return false;
	}
}
