/*
 * Reveals or hides a texture in steps by shifting its texture coordinates along one axis and,
 * optionally, moving the element by the same fraction of its screen size. A single size value,
 * clamped to [_minSize, _maxSize], drives the effect. Setup records the starting position,
 * AdvanceSection steps the size by _pixelIncrementSize, and SetCurrentSize maps a 0-to-1 fraction
 * onto it; each of them then applies the result through UpdateTexture.
 */
using UnityEngine;

[AddComponentMenu("UI/Masked Texture")]
public class MaskedTexture : UI3DIcon
{
    public float _maxSize;
    public float _minSize = -1.0f;
    public float _pixelIncrementSize;

    private int _currentSection;
    private float _currentSize;
    private float _lastSize;

    public bool _reverseMask;
    public bool _unmask;

    public bool _isVertical;
    public bool _updatePosition = true;
    private Vector2 _startPosition;

	void Start () 
    {
	
	}

    public void Setup()
    {
        if (_unmask)
            _currentSize = -1.0f;
        else
            _currentSize = 0.0f;

        ClampSize();
        _startPosition = GetRelativeScreenPosition();
        UpdateTexture();
    }
	
	void Update () 
    {
        
	}

    public int GetNumberOfSections()
    {
        // Truncates, so an increment of 0.25 gives 4 sections and 0.3 gives 3.
        return (int)(1.0f / _pixelIncrementSize);
    }

    public void AdvanceSection()
    {
        // Unmasking grows the size toward _maxSize and masking shrinks it toward _minSize;
        // ClampSize keeps it in range.
        if (_unmask)
            _currentSize += _pixelIncrementSize;
        else
            _currentSize -= _pixelIncrementSize;
        ClampSize();
        Debug.Log("Current size: " + _currentSize);
        UpdateTexture();
    }

    public void SetCurrentSize(float size)
    {
        if (_unmask)
            size = 1.0f - size;
        // Linear map from fraction to size: with _maxSize 0 and _minSize -1, a fraction of 0.25
        // gives -0.25, or -0.75 when unmasking flips it to 0.75.
        _currentSize = _maxSize + (-1.0f * (_maxSize - _minSize) * size);
        ClampSize();
        UpdateTexture();
    }

    private void ClampSize()
    {
        if (_currentSize > _maxSize)
            _currentSize = _maxSize;
        if (_currentSize < _minSize)
            _currentSize = _minSize;
    }

    private void UpdateTexture()
    {
        // Skips the work when the size hasn't changed since the last apply; _lastSize starts at 0,
        // so a first apply at size 0 leaves texture and position untouched.
        if (_currentSize == _lastSize)
            return;

        Vector2 textureCoordOffset;
        Vector2 textureOffset = _startPosition;
        Vector2 textureSize = GetRelativeScreenDimensions();

        float direction = 1;
        if (_reverseMask)
        {
            direction = -1;
        }

        float masking = 1;
        if (_unmask)
        {
            masking = -1;
        }

        // Both offsets use the same signed factor: horizontally, not reversed and not unmasking, a
        // size of -0.25 shifts the texture coordinates by +0.25 and moves the element right by
        // 0.25 of its relative width from _startPosition.
        if (_isVertical)
        {
            textureCoordOffset = new Vector2(0, -1 * _currentSize * direction * masking);
            textureOffset.y += -_currentSize * textureSize.y * direction * masking;
        }
        else
        {
            textureCoordOffset = new Vector2(-1 * _currentSize * direction * masking, 0);
            textureOffset.x += -_currentSize * textureSize.x * direction * masking;
        }

        renderer.material.SetTextureOffset("_MainTex", textureCoordOffset);
        if (_updatePosition)
			SetRelativeScreenPosition(textureOffset);

        _lastSize = _currentSize;
    }

    public static MaskedTexture CreateMaskedTexture(Texture textureToInstall)
    {
        GameObject maskTextureObj = MonoBehaviour.Instantiate(AssetLoader.Load("UI/UIMaskedTexture", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        MaskedTexture maskTexture = maskTextureObj.GetComponent<MaskedTexture>();
        maskTexture.Initialize();

        maskTexture.SetTexture(textureToInstall);
        return maskTexture;
    }

    public static MaskedTexture CreateMaskedTexture(string textureToInstall)
    {
        GameObject maskTextureObj = MonoBehaviour.Instantiate(AssetLoader.Load("UI/UIMaskedTexture", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        MaskedTexture maskTexture = maskTextureObj.GetComponent<MaskedTexture>();
        maskTexture.Initialize();

        maskTexture.SetTexture(textureToInstall);
        return maskTexture;
    }
}
