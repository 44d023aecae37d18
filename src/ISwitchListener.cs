/// <summary>
/// Object reacting to a switch being entered, exited or toggled; the triggers here call only
/// onSwitchToggle.
/// </summary>
public interface ISwitchListener {
	bool onSwitchEnter ();
	bool onSwitchExit ();
	bool onSwitchToggle ();
}
