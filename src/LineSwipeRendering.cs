/*
 * Draws a swipe trail with a LineRenderer driven by gesture events. GestureStarted resets the line
 * at the touch point. GesturePerformed appends a vertex once the touch has moved far enough in
 * world space, and GestureEnded starts a fade. Unused vertices stay piled on the newest point so
 * the line never reaches stale positions.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Renderers/Line Swipe")]
public class LineSwipeRendering : IHitControllerRendering {
	/// <summary>
	/// Number of vertices holding real trail points, and the index where the next point goes.
	/// </summary>
	int _linesAdded;
	Vector3 _lastPosition;
	int _vertexBlockSize = 100;
	int _currentVertexSize;
	
	float _minSize;
	float _fadeOut;
	float _alphaFadeRate;
	bool _isFading;
	
	public override void DoInit(){
		LineRenderer current = gameObject.AddComponent<LineRenderer>();
		ResetLineRenderer();

		_minSize = 0.5f;
		_isFading = false;
		_alphaFadeRate = 0.025f;

		current.useWorldSpace = true;
		current.SetWidth(0.25f, 1f);
		current.castShadows = false;
		current.receiveShadows = false;
	}

	/// <summary>
	/// Puts all 100 vertices on one point at depth 2 so the fresh line shows nothing, and cancels
	/// any fade. Needs _combatCamera already set, since DoInit calls this.
	/// </summary>
	private void ResetLineRenderer() {
		LineRenderer current = gameObject.GetComponent<LineRenderer>();
		current.enabled = true;
		_fadeOut = 1f;
		_isFading = false;
		_linesAdded = 0;
		_currentVertexSize = _vertexBlockSize;
		current.SetVertexCount( _currentVertexSize);
		for( int i= 0; i < _currentVertexSize; i++){
			current.SetPosition( i, _combatCamera.GetPositionForLevel( 2f ));
		}
	}
	
	public void Update () {
		if( !_isFading ){
			return;
		}

		LineRenderer current = gameObject.GetComponent<LineRenderer>();
		if( current == null ){
			return; //we're done
		}
		
		// _fadeOut is only a countdown: at 0.025 per frame the line is disabled after 40 frames.
		_fadeOut -= _alphaFadeRate;
		
		if( _fadeOut <= 0 ){
			current.enabled = false;
		}
		
	}
	/// <summary>
	/// Fills every vertex from _linesAdded to the end with the last point, collapsing the tail onto
	/// the trail head.
	/// </summary>
	private void UpdateLines() {
		LineRenderer current = gameObject.GetComponent<LineRenderer>();
		for( int i= _linesAdded; i < _currentVertexSize; i++){
			current.SetPosition( i, _lastPosition );
		}
	}
	
	public override bool HandleCombatEvent( GameCombatEvent e){
		switch( e.GetEventType()){
		case CombatEventType.GestureStarted:
			return StartTrail( (Vector2) e.GetObject() );
		case CombatEventType.GesturePerformed:
			return MoveTrail((Vector2) e.GetObject());
		case CombatEventType.GestureEnded:
			FinishRendering();
			return true;
		default:
			return false;
		}
	}
	
	public bool StartTrail(Vector2 position){
		if( _combatCamera == null ){
			return false;
		}
		
		_lastPosition = _combatCamera.ConvertToWorldPosition( position, 2f);
		
		LineRenderer current = gameObject.GetComponent<LineRenderer>();
		ResetLineRenderer();
		gameObject.transform.position = _lastPosition;
		current.SetPosition( _linesAdded, _lastPosition );
		UpdateLines();
		_linesAdded++;
		
		
		return true;
	}
	
	public bool MoveTrail(Vector2 position){
		
		if( _combatCamera == null ){
			return false;
		}

		Vector3 eventPosition = _combatCamera.ConvertToWorldPosition( position, 2f );
		float dist =  Vector3.Distance(_lastPosition, eventPosition);		
		
		// Shorter moves are dropped without updating _lastPosition, so small steps add up until
		// the gap reaches 0.5.
		if( dist >= _minSize) {
			
			LineRenderer current = gameObject.GetComponent<LineRenderer>();
			// Example: with 100 vertices and _linesAdded at 100, the buffer grows to 200 before
			// index 100 is written.
			if( _linesAdded >= _currentVertexSize ){
				_currentVertexSize += _vertexBlockSize;
				current.SetVertexCount( _currentVertexSize );
			}
			current.SetPosition( _linesAdded, eventPosition );
			UpdateLines();
			_linesAdded++;
			
			_lastPosition = eventPosition;
		}
		return true;
	}
	
	public override void FinishRendering(){
		_isFading = true;
	}

	public override bool ChangeMaterial(string materialName){
		LineRenderer lineRender = gameObject.GetComponent<LineRenderer>();
		if( lineRender != null ){
			Material mat = (Material) AssetLoader.Load("Materials/"+materialName, typeof(Material));
			if( mat != null ){
				lineRender.material = mat;
				return true;
			}
			else {
				Debug.LogWarning("CombatInputRenderingScript: " +materialName + " not found.");
			}
		}
		return false;
	}
}
