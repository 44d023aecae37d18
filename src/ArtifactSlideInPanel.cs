/*
 * Slides a non-clickable set display and its backing panel in from above the top of the screen.
 * Both are parented to a SlidingPane so they move together, and the slide starts only after the
 * factory has initialized and shown the panel.
 */
using UnityEngine;

public class ArtifactSlideInPanel : UIContainer {
	
	private SlidingPane _slider;
	private ArtifactSet _artifactSet;
	private ArtifactSetDisplay _artifactDisplay;

	protected override void InitializeElement() {
		_slider = SlidingPane.CreateSlidingPane();
		// Starts at y 1.2, above the visible range, and ends at y 0.85.
		_slider.InitializeSlider(new Vector2(0.65f,1.2f), new Vector2(0.65f, 0.85f), 0.5f, 2f, 0.00001f , true);

		UI3DIcon backPanel = UI3DIcon.Create3DIcon("UITextures/TreasureHoard/Treasure Hoard Slide-in Panel");
		backPanel.SetPixelDimensions(1280,256);
		backPanel.SetRelativeScreenPosition(new Vector2(0.48f,1.2f),0.00001f);
		backPanel.transform.parent = _slider.transform;

		_artifactDisplay = ArtifactSetDisplay.CreateArtifactDisplay(_artifactSet, false);
		// Placed at the slide's start height plus 0.065, so it moves in sitting slightly above the
		// backing panel's centre.
		_artifactDisplay.SetRelativeScreenPosition(new Vector2(0.65f,1.2f+0.065f),0.00000001f);
		_artifactDisplay.transform.parent = _slider.transform;
	}

	public static ArtifactSlideInPanel CreateArtifactSlider(ArtifactSet aSet) {
		GameObject newSetPanel = new GameObject(aSet._setName+"Slider");
		ArtifactSlideInPanel sliderContainer = newSetPanel.AddComponent<ArtifactSlideInPanel>();
		
		sliderContainer._artifactSet = aSet;

		sliderContainer.Initialize();
		sliderContainer.Show();

		// _slider exists only after Initialize, so the slide must start after it.
		sliderContainer._slider.StartSlide(true);
		
		return sliderContainer;
	}
}
