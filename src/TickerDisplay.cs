/*
 * Floating notice, made of an icon and a signed amount, that fades out while easing toward
 * _targetPos. CreateTickerDisplay sets the texture, amount and shared list before calling
 * Initialize, because InitializeElement reads them. Each frame, Update lowers the alpha. Once
 * alpha reaches 0.05 or below, the ticker removes itself from the shared list and destroys its
 * GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class TickerDisplay : UIContainer
{
    /// <summary>
    /// List shared with the creator and other tickers; each ticker removes itself from it when it
    /// expires.
    /// </summary>
    List<TickerDisplay> _activeTickers;
    UI3DIcon _icon;
    UITextElement _text;
    string _texture;
    int _amount;
    float _alpha = 1.5f;
    public Vector2 _targetPos;

    public TickerDisplay()
        : base()
    {
    }


    protected override void InitializeElement()
    {
        _icon = UI3DIcon.Create3DIcon(_texture);
        _icon.SetPixelDimensions(64, 64);
        _icon.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 5.0f);
        _icon.transform.parent = transform;

        // Formatting: 2500 becomes "+ 2.5k", 1000 stays "+ 1000" because the test is strictly
        // greater, and -40 becomes "- 40".
        string str = "+ " + _amount;
        if (_amount > 1000) str = "+ " + ( _amount / 1000f ) + "k";
        else if ( _amount < 0 )
			str = "- " + Mathf.Abs( _amount );
        _text = UITextElement.CreateText(str, "GRF", 32, -1);
        _text.SetRelativeScreenPosition(new Vector2(0.52f, 0.5f), 5.0f);
        _text.SetAlignment( TextAnchor.MiddleLeft, TextAlignment.Left );
        _text.transform.parent = transform;
        
        CalculateContainerSettings();
    }

    void Update()
    {
        // Lerp by deltaTime removes that fraction of alpha each frame, roughly alpha × e^(−t).
        // Starting from 1.5, alpha reaches 0.05 after about ln 30 ≈ 3.4 seconds.
        _alpha = Mathf.Lerp( _alpha, 0, Time.deltaTime );
        _icon.SetTransparency( _alpha );
        _text.SetTransparency( _alpha );

        if (_alpha <= 0.05)
            {
            _activeTickers.Remove( this );
            Destroy( gameObject );
            }
        // Each frame the position moves 1.5 × deltaTime of the remaining gap toward _targetPos,
        // which is public and set from outside.
        if (GetRelativeScreenPosition() != _targetPos)
            {
            Vector2 pos = Vector2.Lerp(GetRelativeScreenPosition(), _targetPos, Time.deltaTime * 1.5f);
            SetRelativeScreenPosition(pos, 5.0f);
            }
    }

    public static TickerDisplay CreateTickerDisplay(string texture, int amount, List<TickerDisplay> activeTickers)
    {
        GameObject obj = new GameObject(texture + " ticker");
        TickerDisplay ret = obj.AddComponent<TickerDisplay>();
        ret._texture = texture;
        ret._amount = amount;
        ret._activeTickers = activeTickers;
        ret.Initialize();
		ret.SetCanBeHit( false );

		ret.Show();
        return ret;
    }
}
