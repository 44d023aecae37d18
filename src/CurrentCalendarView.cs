/// <summary>
/// Selects which of three views, AdvLog, Calendar or Glossary, is current.
/// </summary>
public enum CurrentCalendarView {
	AdvLog,
	Calendar,
	Glossary
}
