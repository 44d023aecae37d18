/*
 * Draws a shield icon inside a fixed outline at screen centre, recolouring and resizing it as a
 * gesture progresses. DoInit creates both icons. Each GesturePerformed event carries a completion
 * fraction that picks the colour and scales the icon against the outline size. GestureStopped
 * swaps in the colour's end texture, hands the icon to a fade effect and hides the outline.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Renderers/Colored Shielding")]
public class ColoredShieldRendering : IHitControllerRendering {
	public float _goodCutoff;
	public float _okCutoff;
	public float _defaultSize;
	public float _targetSize;

	private string _lastShieldIcon;

	private UI3DIcon _shieldIcon;
	private UI3DIcon _shieldOutline;

	public override void DoInit(){
		_lastShieldIcon = "Shielding/Shielding_Red";

		_shieldIcon = UI3DIcon.Create3DIcon(_lastShieldIcon);
		_shieldOutline = UI3DIcon.Create3DIcon("Shielding/Shielding_BasicShield_Outline");


		_shieldIcon.SetPixelDimensions( _defaultSize, _defaultSize );
		_shieldOutline.SetPixelDimensions( _targetSize, _targetSize );

		_shieldIcon.SetRelativeScreenPosition( new Vector2(0.5f, 0.5f), 1f);
		_shieldOutline.SetRelativeScreenPosition( new Vector2(0.5f, 0.5f), 1f);
		
		_shieldIcon.Show();
		_shieldOutline.Show();
	}

	public override void FinishRendering(){
		if( _shieldIcon != null ){
			_shieldIcon.DestroyElement();
		}
		_shieldOutline.DestroyElement();
		_shieldIcon = null;
		_shieldOutline = null;
	}

	public override bool HandleCombatEvent( GameCombatEvent e){
		switch( e.GetEventType()){
		case CombatEventType.GestureStopped:
			_shieldIcon.SetTexture( (Texture) AssetLoader.Load("Textures/"+_lastShieldIcon+"End", typeof(Texture)) );

			FadeIconEffect fadeEffect = _shieldIcon.gameObject.AddComponent<FadeIconEffect>();
			fadeEffect._destroyWhenFinished = true;
			fadeEffect._fadeTime = 0.5f;

			// Dropping the reference hands the icon's lifetime to the fade effect, so
			// FinishRendering does not destroy it a second time.
			_shieldIcon = null;

			_shieldOutline.Hide();
			return true;
		case CombatEventType.GesturePerformed:
			ChangeShieldSize( (float) e.GetObject());
			return true;
		default:
			return false;
		}
	}

	private void ChangeShieldSize(float percComplete){

		// The colour depends on distance from full completion. Example with good 0.1 and ok 0.25:
		// 0.95 gives diff 0.05, green; 1.2 gives 0.2, yellow; 0.5 gives 0.5, red. The texture is
		// reloaded only when the colour changes.
		float diff = Mathf.Abs(percComplete - 1f);
		string nextIcon = string.Empty;
		if( diff <= _goodCutoff){
			nextIcon = "Shielding/Shielding_Green";
		}
		else if( diff <= _okCutoff){
			nextIcon = "Shielding/Shielding_Yellow";
		}
		else {
			nextIcon = "Shielding/Shielding_Red";
		}

		if( nextIcon != _lastShieldIcon ){
			_lastShieldIcon = nextIcon;
			_shieldIcon.SetTexture( (Texture) AssetLoader.Load("Textures/"+_lastShieldIcon, typeof(Texture)) );
		}
		// At a fraction of 1.0 the icon exactly fills the outline.
		_shieldIcon.SetPixelDimensions(_targetSize*percComplete, _targetSize*percComplete);
	}
}
