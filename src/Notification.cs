/*
 * Plain data for one popup: title, body text, optional extra lines.
 */
using System.Collections.Generic;

public class Notification
{
	public string _title;
	public string _message;
	public List<string> _subMessages;
}
