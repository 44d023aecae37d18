/*
 * Base behaviour for objects the player can tap or switch. Its virtual hooks do nothing until a
 * subclass overrides them, and Unity's Start and Update forward to start and update. Update clears
 * an outline highlight unless highlight is called again within 0.1 s. It calls update only in maze
 * mode, and it fades a search icon above the player. Camera, player, grid and icon are static, so
 * all instances share them; loadSearchIcon fills them in. highlightAll shows the icon and calls
 * onTouch on every nearby interactable.
 */
using UnityEngine;
using System.Collections;

public class InteractableObject : MazeEventSubject, ITappableListener, ISwitchListener
{
	private bool highlighted = false;
	/// <summary>
	/// Time after which Update clears the highlight; each highlight call pushes it 0.1 s ahead.
	/// </summary>
	private float unHighlightTime = 0f;
	
	public int _baseXP;
	public LayerMask interactionBlockers;

	/// <summary>
	/// Width restored when the highlight is cleared; setDefaultOutline can replace the 0.05
	/// default.
	/// </summary>
	private float originalOutlineWidth = 0.05f;
	
	/// <summary>
	/// Shared by every instance and filled lazily by loadSearchIcon.
	/// </summary>
	private static GameObject cameraPoint;
	private static GameObject player;
    protected static AStarGrid astar;
	private static GameObject playerSearchIcon;
	private static float iconActivateTime;
	/// <summary>
	/// Fade length in seconds; the icon goes from opaque to hidden over this time.
	/// </summary>
	private static int iconFadeTime = 1;
	protected float _pathWeight = PathNode.DEFAULT_WEIGHT;	//Default layer weight
	
	public float pathWeight
	{
		get{ return _pathWeight;}
	}
	
	public virtual bool onTouch(GameObject obj) 
	{ 
		return false; 
	}
	
	public virtual bool onRelease(GameObject obj)
	{
		return false;
	}
	
   	public virtual void update() {}
   
   	public virtual void start() {}
    
    public virtual bool onSwitchEnter() { return false; }
    public virtual bool onSwitchExit() {return false;}
    public virtual bool onSwitchToggle() {return false;}
	
	public virtual bool isTappable
	{
		get
		{
			return true;
		}
	}
	
	void Start()
	{
		// Shared references are loaded before the subclass start runs, so start can use astar and
		// player.
		loadSearchIcon();
		start();
	}
	
	public void setDefaultOutline()
	{
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		// If several child renderers have an outline, the last one read sets the width.
		for(int i = 0; i < rends.Length; i++)
		{
            if (rends[i].material.HasProperty("_Outline"))
			{
				originalOutlineWidth = rends[i].material.GetFloat("_Outline");
			}
		}
	}
	
	public void Update()
	{
		if(Application.isPlaying)
		{
			if(highlighted && Time.time > unHighlightTime)
			{
				highlight(Color.black);
			}
			
			if(GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode)
			{
			    update();
			}
			
			if(playerSearchIcon && playerSearchIcon.active)
			{
				// Resets world rotation each frame, so the icon does not turn with the player.
				playerSearchIcon.transform.transform.rotation = Quaternion.identity;
				// Example: icon shown at 10.0 s, now 10.25 s, so 0.75 remains and alpha is 0.75;
				// after 11.0 s the icon is hidden.
				float currentFadeTime = iconFadeTime - (Time.time - iconActivateTime);
				if(currentFadeTime >= 0)
				{
					float colorA = currentFadeTime / iconFadeTime;
					Color transparentWhite = new Color(1,1,1,colorA);
					playerSearchIcon.renderer.material.SetColor("_Color", transparentWhite);
				}
				else
				{
					playerSearchIcon.active = false;
				}
			}
		}
	}
	
	public void highlight(Color color)
	{
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		// Pulses between 0.05 and 0.09, so repeated calls animate the outline.
		float outlineWidth = 0.02f * Mathf.Sin(3 * Time.time) + 0.07f;
		for(int i = 0; i < rends.Length; i++)
		{
		    if (rends[i].material.HasProperty("_Outline"))
			{
				rends[i].material.SetColor("_OutlineColor", color);
				rends[i].material.SetFloat("_Outline",outlineWidth);
			}
		}
		highlighted = true;
		unHighlightTime = Time.time + 0.1f;
		// Black means off: the flag is cleared and the original width is restored, so Update stops
		// re-clearing.
		if(color.Equals(Color.black))
		{
			highlighted = false;
			for(int i = 0; i < rends.Length; i++)
			{
			    if (rends[i].material.HasProperty("_Outline"))
				{
					rends[i].material.SetFloat("_Outline", originalOutlineWidth);
				}
			}
		}
	}
	
	public void flash(Vector3 point)
	{
		GameObject flash = (GameObject)GameObject.Instantiate(AssetLoader.Load("Effects/open_flash", typeof(GameObject)), point, Quaternion.identity);
		flash.transform.parent = this.transform;
	}
	
	public static void highlightAll()
	{
	    if( !cameraPoint )
	    {
		    cameraPoint = GameObject.FindGameObjectWithTag("MainCamera");
	    }

	    loadSearchIcon();
		
		iconActivateTime = Time.time;
		playerSearchIcon.active = true;
		
		// Sphere centre sits on the ground plane, 5 units ahead of the camera along world z.
		Vector3 center = new Vector3(cameraPoint.transform.position.x,0,cameraPoint.transform.position.z+5);
		
		// astar was set by loadSearchIcon earlier in this call.
		Collider[] world = Physics.OverlapSphere(center, 15, astar.interactiveLayers);
		for(int i =0; i< world.Length; i++)
		{
			InteractableObject obj = world[i].gameObject.GetComponent<InteractableObject>();
			if(obj != null && player != null)
			{
			    obj.onTouch(player);
			}
		}
	}
	
	private IEnumerator delayedAnimation(string anim,float time)
	{
		yield return new WaitForSeconds(time);
		animation.Play(anim);
	}
	
	protected void PlayDelayedAnimation(string anim,float time)
	{
		StartCoroutine(delayedAnimation(anim,time));
	}
	
	/// <summary>
	/// True when the player is within 1.5 tile widths on a flat plane and no other blocker lies
	/// between them; e.g. tileWidth 2 gives at most 3 units.
	/// </summary>
	protected bool inRange(GameObject player)
	{
		Vector3 playerPos = player.transform.position;
		Vector3 mePos = this.gameObject.transform.position;
		
		playerPos.y = .5f;
		mePos.y = .5f;
		
		Vector3 difference = playerPos-mePos;
		float distance = difference.magnitude;
		if(distance > InteractableObject.astar.tileWidth * 1.5 )
		{	
			return false;
		}
		
		RaycastHit hit;
		if(Physics.Linecast(playerPos,mePos,out hit,interactionBlockers))
		{
			// A hit on this object itself does not block.
			if (hit.collider.gameObject != this.gameObject )
			{			
				return false;
			}
		}
		return true;
		
	}
	
	private static void loadSearchIcon()
	{
        // The grid is looked up again on every call; player and camera only while the player is
        // missing.
        astar = GameObject.Find( "LevelLoader" ).GetComponent<AStarGrid>();

		if( !player && Application.isPlaying )
		{
		    player = GameObject.FindGameObjectWithTag( "Player" );
		    cameraPoint = GameObject.FindGameObjectWithTag( "MainCamera" );
		}

	    if( player && !playerSearchIcon && Application.isPlaying )
	    {
			playerSearchIcon = (GameObject)GameObject.Instantiate( AssetLoader.Load("FeedbackIcons/PlayerClickedIcon", typeof(GameObject) ) );
			playerSearchIcon.transform.parent = player.transform;
			playerSearchIcon.active = false;
			playerSearchIcon.transform.localPosition = new Vector3(0,3,0);
			playerSearchIcon.transform.transform.localRotation = Quaternion.identity;
			playerSearchIcon.transform.Rotate(new Vector3(-40,0,0));
			// Draws the icon later than other materials in its queue.
			playerSearchIcon.renderer.material.renderQueue += 10;
	    }
	}
	
	public void grantXP()
	{
		int mazeLevel = MazeSystem.GetInstance().mazeLevel;
		int playerLevel = GameManager.GetCurrentPlayer().GetLevel();
		// Integer division comes first, e.g. base 10, maze 5, player 5: 10*5/5 = 10, ratio
		// 20^2.5/20^2.5 = 1, so 11 XP. Base 3 at maze 1 gives 0 before the +1, so 1 XP. The ratio
		// exceeds 1 when the player level is below the maze level.
		int earnedXP = (int)(_baseXP * mazeLevel / 5 * (Mathf.Pow((float)(2 * mazeLevel + 10), 2.5f) / Mathf.Pow((float)(playerLevel + mazeLevel + 10), 2.5f)) + 1f);
		
		GameManager.GetCurrentPlayer().AddExperiencePoints(earnedXP,false);
	}
}
