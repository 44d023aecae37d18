/*
 * Counts down how long a hotspot must be worked before it can be destroyed. AddTime subtracts time
 * and SetTotalDifference sets it; each reports whether it reached zero. In any frame without such
 * a call, LateUpdate refills the time at _rechargeRate per second up to _timeToDestroy, or at
 * once.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Move Controllers/Timed Deletion")]
public class TimedDeletionController : IHotspotMoveController {
	
	public float _timeToDestroy;
	public float _rechargeRate = 1f;
	public bool _rechargeInstantly = false;
	
	private float _currentTime;
	private bool _addedTimeThisFrame;
	
	protected override void DoInitialMove () {
		_currentTime = _timeToDestroy;
		_addedTimeThisFrame = false;
	}

	protected override void DoCopyInto( IHotspotMoveController other ){
		TimedDeletionController otherMover = (TimedDeletionController) other;
		if( otherMover != null ){
			otherMover._timeToDestroy = _timeToDestroy;
			otherMover._rechargeInstantly = _rechargeInstantly;
			otherMover._rechargeRate =_rechargeRate;
		}
	}

	public float GetTimeRemainingPercentage(){
		return _currentTime/_timeToDestroy;
	}
	
	public bool CanBeDestroyed(){
		return _currentTime <= 0;
	}
	
	public bool SetTotalDifference(float deltaTime){
		_currentTime = _timeToDestroy - deltaTime;
		_addedTimeThisFrame = true;
		return CanBeDestroyed();
	}
	
	public bool AddTime(float deltaTime){
		_currentTime -= deltaTime;
		_addedTimeThisFrame = true;
		return CanBeDestroyed();
	}
	
	/// <summary>
	/// LateUpdate follows Update, so charging done in Update this frame blocks recharge. Example:
	/// rate 1 on a 2 s timer at 0.5 s refills after 1.5 s unheld.
	/// </summary>
	public void LateUpdate(){
		if( !_addedTimeThisFrame ){
			if( !_rechargeInstantly  ){
				_currentTime += Time.deltaTime * _rechargeRate;
				
				if( _currentTime > _timeToDestroy){
					_currentTime = _timeToDestroy;
				}
			}
			else {
				_currentTime = _timeToDestroy;
			}
		}
		_addedTimeThisFrame=false;
	}
}
