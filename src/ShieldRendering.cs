/*
 * Shows a shield silhouette growing inside a fixed outline at screen centre. DoInit creates both
 * icons, the silhouette at _defaultSize and the outline at _targetSize. Each performed gesture
 * step resizes the silhouette to the completed fraction of _targetSize. A stopped gesture shows a
 * coloured shield that fades over one second, and FinishRendering destroys the two base icons.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Renderers/Shielding")]
public class ShieldRendering : IHitControllerRendering
{

	private UI3DIcon _shieldIcon;
	private UI3DIcon _shieldOutline;

	public float _defaultSize;
	public float _targetSize;

	public override void DoInit()
	{
	
		_shieldIcon = UI3DIcon.Create3DIcon( "Shielding/Shielding_BasicShield_Silhouette" );
		_shieldOutline = UI3DIcon.Create3DIcon( "Shielding/Shielding_BasicShield_Outline" );

		_shieldIcon.SetPixelDimensions( _defaultSize, _defaultSize );
		_shieldOutline.SetPixelDimensions( _targetSize, _targetSize );

		_shieldIcon.SetRelativeScreenPosition( new Vector2( 0.5f,0.5f ), 1.0f );
		_shieldOutline.SetRelativeScreenPosition( new Vector2( 0.5f, 0.5f ), 1.0f );

		_shieldIcon.Show();
		_shieldOutline.Show();
	}

	public override void FinishRendering()
	{
		_shieldIcon.DestroyElement();
		_shieldOutline.DestroyElement();
	}
	public override bool HandleCombatEvent( GameCombatEvent e )
	{
		switch( e.GetEventType() )
		{
		case CombatEventType.GestureStopped:
		{
			// Do effects
			UI3DIcon icon = UI3DIcon.Create3DIcon( "Shielding/Shielding_BasicShield_Colored" );
			icon.SetPixelDimensions( _targetSize, _targetSize );
			// The coloured icon is placed at depth 0.5, while the silhouette and outline use 1.0.
			icon.SetRelativeScreenPosition( new Vector2( 0.5f, 0.5f ), 0.5f );
			FadeIconEffect Fader = icon.gameObject.AddComponent<FadeIconEffect>();
			Fader._fadeTime = 1.0f;
			icon.Show();
			return true;
		}
		case CombatEventType.GesturePerformed:
			// Move it!
			ChangeShieldSize( (float)e.GetObject() );
			return true;
		}
		return false;
	}	

	private void ChangeShieldSize(float percComplete )
	{
		// For example, _targetSize 256 at 0.5 complete gives a 128 by 128 pixel silhouette; at 1.0
		// it fills the outline exactly.
		_shieldIcon.SetPixelDimensions( _targetSize * percComplete, _targetSize * percComplete );
	}
}
