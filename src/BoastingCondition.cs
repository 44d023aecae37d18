/*
 * Tracks one numeric goal as a current value measured against _desiredValue and turns it into a
 * status. The setters clamp the value and then call CheckStatus, which moves _status to Success or
 * Failed depending on _type. FinalizeStatus settles the goal at the end, turning anything not
 * Failed into Success. Within this class only Reset moves _status back to InProgress or to another
 * chosen status.
 */
using System;
using UnityEngine;

[Serializable]
public class BoastingCondition {
	public float _desiredValue = 0.0f;
	/// <summary>
	/// Private, so Unity does not serialize it; Initialize and the three setters are its only
	/// writers here.
	/// </summary>
	private float _currentValue = 0.0f;

	public BoastingConditionType _type = BoastingConditionType.GreaterThanEqualTo;
	public BoastingStatus _status = BoastingStatus.InProgress;

	public BoastingCondition() {}
	
	/// <summary>
	/// Leaves _status untouched, so a condition keeps its old status until Reset is called.
	/// </summary>
	public void Initialize(float currentValue, BoastingConditionType type) {
		_currentValue = currentValue;
		_type = type;
	}

	public bool IsBoolean() {
		return (_type == BoastingConditionType.NegativeBool || _type == BoastingConditionType.PositiveBool);
	}

	public override string ToString() {
		if (IsBoolean() == true) {
			if (_status == BoastingStatus.Success) return "Pass";
			else if (_status == BoastingStatus.Failed) return "Fail";
		}
		else {
			// Values are truncated for display: current 2.7 against desired 5 shows "2/5".
			return string.Empty + (int)_currentValue + "/" + (int)_desiredValue;
		}

		// Boolean conditions whose status is neither Success nor Failed show an empty string.
		return string.Empty;
	}
	
	public void Reset(BoastingStatus status = BoastingStatus.InProgress) {
		_status = status;
	}
	
	public float GetCurrentValue() {
		return _currentValue;
	}

	/// <summary>
	/// Clamps into [0, _desiredValue] before checking the status; with desired 3 and current 2,
	/// SetValue(5) stores 3 and returns true, and a second SetValue(5) returns false because the
	/// value stays 3.
	/// </summary>
	public bool SetValue(float newValue) {
		float tmp = _currentValue;
		_currentValue = newValue;
		
		if (_currentValue > _desiredValue) _currentValue = _desiredValue;
		if (_currentValue < 0.0f) _currentValue = 0.0f;
		CheckStatus();
		
		return _currentValue != tmp;
	}

	/// <summary>
	/// Clamps only at _desiredValue; only SetValue and DecrementValue clamp at zero.
	/// </summary>
	public bool IncrementValue(float deltaValue) {
		float tmp = _currentValue;
		_currentValue += deltaValue;
		if (_currentValue > _desiredValue) _currentValue = _desiredValue;
		CheckStatus();
		
		return _currentValue != tmp;
	}

	public bool DecrementValue(float deltaValue) {
		float tmp = _currentValue;
		_currentValue -= deltaValue;
		if (_currentValue < 0.0f) _currentValue = 0.0f;
		CheckStatus();
		
		return _currentValue != tmp;
	}
	
	public BoastingStatus GetCurrentStatus() {
		return _status;
	}
	
	/// <summary>
	/// Any status other than Failed becomes Success, including InProgress on a LessThan or boolean
	/// condition that was never broken.
	/// </summary>
	public BoastingStatus FinalizeStatus() {
		if (CheckStatus(true) != BoastingStatus.Failed) _status = BoastingStatus.Success;
		else _status = BoastingStatus.Failed;
		
		return _status;
	}
	
	/// <summary>
	/// Only GreaterThanEqualTo can reach Success here, once its value meets the target, and it
	/// fails only when finalize is set. The other types can only become Failed, as soon as
	/// HasPassed is false.
	/// </summary>
	public BoastingStatus CheckStatus(bool finalize = false) {
		switch(_type) {
			case BoastingConditionType.GreaterThanEqualTo:
				if (HasPassed() == true) _status = BoastingStatus.Success;
				else if (finalize == true) _status = BoastingStatus.Failed;
				break;
			// Because of clamping, this fails once the target is reached: with desired 60,
			// SetValue(61) stores 60, and 60 < 60 is false, so the status becomes Failed.
			case BoastingConditionType.LessThan:
				if (HasPassed() == false) _status = BoastingStatus.Failed;
				break;
			case BoastingConditionType.NegativeBool:
				if (HasPassed() == false) _status = BoastingStatus.Failed;
				break;
			case BoastingConditionType.PositiveBool:
				if (HasPassed() == false) _status = BoastingStatus.Failed;
				break;
		}
		
		return _status;
	}
	
	/// <summary>
	/// Both boolean types pass when the value is at least 1, so a stored 0 fails them.
	/// </summary>
	public bool HasPassed() {
		switch(_type) {
		case BoastingConditionType.GreaterThanEqualTo:
			return _currentValue >= _desiredValue;
		case BoastingConditionType.LessThan:
			return _currentValue < _desiredValue;
		case BoastingConditionType.NegativeBool:
			return _currentValue >= 1.0f;
		case BoastingConditionType.PositiveBool:
			return _currentValue >= 1.0f;
		}
		return false;
	}
}
