using UnityEngine;

[AddComponentMenu("UI/Horizontal Scroll")]
public class HorizontalScroll : UIContainer
{
	// Items push off screen by this amount (rel. screen position)
	public float _itemSpacing;
	
	// Level the added items are placed at
	public float _elementLevel;

    // What item are we at
    private int _itemCount;


    /// <summary>
    /// Clears the count so that the first added item lands at x = 0.5.
    /// </summary>
    protected override void InitializeElement()
    {
        _itemCount = 0;
    }
    public void AddElement(UIElement element)
    {
        element.gameObject.transform.parent = transform;
        // Each item sits one spacing further right, e.g. with spacing 1.0 the third item goes to x
        // = 2.5, the centre of the third screen width.
        element.SetRelativeScreenPosition(new Vector2(0.5f + (_itemSpacing * _itemCount), 0.5f), _elementLevel);

        // The count only ever grows; nothing here removes items or closes up the gaps between
        // them.
        ++_itemCount;
    }





    /// <summary>
    /// The spacing and level are set after Initialize, so InitializeElement cannot depend on them.
    /// </summary>
    public static HorizontalScroll CreateScroller(float scrollSpacing, float elementLevel)
    {
        HorizontalScroll scroller = (MonoBehaviour.Instantiate(AssetLoader.Load("UI/HorizontalScroll", typeof(GameObject))) as GameObject
                                                  ).GetComponent<HorizontalScroll>();
        scroller.Initialize();
        scroller._itemSpacing = scrollSpacing;
        scroller._elementLevel = elementLevel;

        return scroller;
    }
}
