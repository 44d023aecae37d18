using UnityEngine;

[AddComponentMenu("UI/Tiled Texture")]
public class TiledTexture : MonoBehaviour 
{
	
	public bool isPlaying;
	public bool horizontalPlay = true;			//if true, increments left to right, then top to bottom.  else play up to down then left to right
	public bool looping;
	public int numRows;
	public int numColumns;
	public Vector2 currentTile;
	private Vector2 previousTile;
	public int fps;
	
	private Vector2 offset;
	private Vector2 size;
	
	/// <summary>
	/// Reading the renderer's material creates a per-object copy, and that copy has to be destroyed
	/// here.
	/// </summary>
	public void OnDestroy ()
	{
		if (renderer.material)
		{
			Destroy(renderer.material);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Each tile covers one column's width and one row's height of the sheet, e.g. 4 columns by
		// 2 rows gives (0.25, 0.5).
		size = new Vector2(1.0f / numColumns, 1.0f / numRows);
		previousTile = new Vector2(currentTile.x, currentTile.y);
	}
	
	void Update ()
	{
		if (isPlaying)
		{
			// Determine Frame
			int frame = (int)(Time.time * fps);
			int len = numColumns * numRows;
			
			if (!horizontalPlay)
			{
				len = numRows;
			}
			
			// Horizontal frames wrap over the whole sheet, row by row; vertical frames wrap within
			// a single column.
			frame %= len;
			float x = frame % numColumns;
			float y = frame / numColumns;
			if (!horizontalPlay)
			{
				y = frame % numRows;
				x = frame / numRows;
			}
			
			// Set tile
			currentTile.x = x;
			currentTile.y = y;
			// Rows are counted from the top while UVs start at the bottom, hence the flip, e.g.
			// row 0 of 2 gives y = 0.5.
			offset = new Vector2(x * size.x, 1.0f - size.y - (y * size.y));
			
			// If the tile has changed, adjust renderer
			if (! currentTile.Equals(previousTile))
			{
				setRenderer();
				
				// If not looping, check if at end of animation and stop
				if (!looping)
				{
					// Stops on the last tile when playing horizontally, or on the last row when
					// playing vertically.
					if (horizontalPlay && currentTile.x == (numColumns - 1) && currentTile.y == (numRows - 1))
					{
						isPlaying = false;
					}
					else if (!horizontalPlay && currentTile.y == (numRows - 1))
					{
						isPlaying = false;
					}
				}
			}
			
			// Store the current frame as the old frame for next iteration
			previousTile = new Vector2(currentTile.x, currentTile.y);
		}
	}
	
	public void setTile(int x, int y)
	{
		offset = new Vector2(x * size.x, 1.0f - size.y - (y * size.y));
		setRenderer();
	}
	
	private void setRenderer()
	{
		renderer.material.SetTextureOffset("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", size);
	}
}
