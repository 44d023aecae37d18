/// <summary>
/// Names four ways a boasting condition is tested: two numeric comparisons and two boolean states.
/// </summary>
public enum BoastingConditionType {
	GreaterThanEqualTo,
	LessThan,
	PositiveBool,
	NegativeBool
}
