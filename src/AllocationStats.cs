/*
 * Shows a persistent on-screen frame-rate readout that refreshes on a timer, and can optionally
 * force generation-0 garbage collections on a second timer. Awake keeps the object alive across
 * scene loads and calls Init, which builds a right-aligned text element near the top-right corner
 * and records the start time. Update counts frames and counts both timers down by Time.deltaTime.
 * When the display timer expires it calls UpdateData, which writes the fps of the last frame and
 * the average fps since Init.
 */
using System;
using UnityEngine;
using System.Text;

public class AllocationStats : MonoBehaviour
{
	public float UPDATE_FREQUENCY = 1f;		// in seconds
	public float GCCLEAR_FREQUENCY = 5f;	// in seconds

	public float _currentTime = 0.0f;
	float lastAllocSet = -9999.0f;

	float lastCollect = 0;
	float lastCollectNum = 0;
	float delta = 0;
	float lastDeltaTime = 0.0f;
	int allocRate = 0;
	int lastAllocMemory = 0;
	int allocMem;
	int collectAlloc;
	int peakAlloc;
	
	public bool DO_GC_CLEANUP = false;
	public float _currentClearTime = 0.0f;

	public Color _color = Color.white;
	
	UIContainer _container;
	UITextElement _text;
	
	float overallFrameTime = 0;
	int totalFrames = 0;
	
	float _numFrames = 0;
	float _timeStarted = 0;

	public void Awake() 
	{
		_color = Color.white;
		_currentClearTime = _currentTime = 0.0f;
		_numFrames = 0.0f;

		DontDestroyOnLoad(this.gameObject);
		Init ();
	}
	
	private static AllocationStats _instance;
	
	/// <summary>
	/// Creates the GameObject only when no instance is stored; AddComponent runs Awake, which
	/// builds the UI.
	/// </summary>
	public static void CreateInstance()
	{
		if(_instance == null)
		{
			GameObject g = new GameObject("AllocationStats");
			_instance = g.AddComponent<AllocationStats>();
		}
	}
	
	public static AllocationStats GetInstance()
	{
		return _instance;
	}
	
	public static bool Exists()
	{
		return _instance != null;
	}
	
	/// <summary>
	/// Clearing _instance afterwards lets a later CreateInstance build a fresh object.
	/// </summary>
	public static void DestroyInstance()
	{
		Destroy (_instance.gameObject);
		_instance = null;
	}

	public void Init()
	{
		_container = UIContainer.CreateContainer();
		
		_text = UITextElement.CreateText(string.Empty, "GRF", 26, 70);
		_text.SetRelativeScreenPosition(new Vector2(.95f,.9f));
		_text.SetAlignment(TextAnchor.UpperRight, TextAlignment.Right);
		
		this._container.transform.parent = this.transform;
		this._text.transform.parent = this._container.transform;
		_container.Show();
		
		_timeStarted = Time.realtimeSinceStartup;
  }

  public void Update()
	{
		_numFrames ++;
		
    _currentTime -= Time.deltaTime;

    // _currentTime starts at 0, so the first Update refreshes the text at once and then every
    // UPDATE_FREQUENCY seconds.
    if (_currentTime <= 0.0f)
    {
      _currentTime = UPDATE_FREQUENCY;

      UpdateData();
    }
    
    if(DO_GC_CLEANUP)
    {
      _currentClearTime -= Time.deltaTime;
      
      if(_currentClearTime <= 0.0f)
      {
        _currentClearTime = GCCLEAR_FREQUENCY;

        System.GC.Collect( 0 );
      }
    }
  }
	
	public void UpdateData()
	{
	int check = GC.CollectionCount( 0 );
	
	  StringBuilder sb = new StringBuilder();

		overallFrameTime += Time.deltaTime;	
		totalFrames++;

		sb.Append ((1.0f/Time.deltaTime).ToString("0.0"));
		sb.Append (" fps\n");
		// Frames counted since Awake divided by real seconds since Init, e.g. 300 frames over 10 s
		// prints 30.0 avg fps.
		sb.Append ((_numFrames/(Time.realtimeSinceStartup - _timeStarted)).ToString("0.0"));
		sb.Append (" avg fps\n");
		_text.SetText (sb.ToString());
		_text.SetColor (_color);
  }
}
