/*
 * One adventurer's log entry, created as a ScriptableObject and filled in by InitializeEvent, then
 * given a record ID and timestamp by MarkRecord when the log accepts it as new. The record ID is a
 * line offset into the log, and the start page, end page and number of lines spilling onto the end
 * page are all worked out from it with the log's lines-per-page and line-width constants. The type
 * decides which entries merge into a same-day entry of the same type, which ones count as future
 * events, and what title and description are shown. GenerateEventString joins these and adds a
 * time of day for types that never merge.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DateEvent : ScriptableObject {

	private DateEventType _type;
	private string _value;
	private string _value2;
	private string _title;
	private string _text;
	private DateTime _date; // when it occurred
	private int _recordID; //used to determine if the eventshould be displayed

	public void InitializeEvent(DateEventType eventType , string value1, string value2, string title, string text) {
		_type = eventType;
		_value = value1;
		_value2 = value2;
		_title = title;
		_text = text;
	}
	
	public void MarkRecord(int id, DateTime fullDate) {
		_recordID = id;
		_date = fullDate;
	}
	
	public int GetRecordID() {
		return _recordID;
	}
	public void SetText(string text) {
		_text = text;
	}
	
	public void SetValue(string newValue) {
		_value = newValue;
	}
	
	public void UpdateDatePerformed(DateTime date) {
		_date = date;
	}
	
	/// <summary>
	/// Example: record ID 25 gives 1 + 25/12 = page 3, and IDs 0 to 11 all fall on page 1.
	/// </summary>
	public int GetRecordStartPage() {
		if (GetRecordID() < 0) {
			return -1; //not displayed yet
		}
		return 1 + GetRecordID() / AdventurersLogManager.EVENTS_PER_PAGE; //1 index
	}
	
	public int GetRecordEndPage() {
		if (GetRecordID() < 0) {
			return -1; //not displayed yet
		}
		int lines = (UITextElement.CalculateTextLines(AdventurersLogManager.MAX_CHARS_PER_LINE, GetTitleString()));
		return 1 + (GetRecordID() + lines - 1) / AdventurersLogManager.EVENTS_PER_PAGE; //1 index
	}
	
	public int GetRecordsOnEndPage() {
		int lines = (UITextElement.CalculateTextLines(AdventurersLogManager.MAX_CHARS_PER_LINE, GetTitleString()));
		// For that same event, 10 + 3 - 12 = 1 line lands on page 2. The result is never below 0.
		return Mathf.Max(GetRecordID() + lines - (GetRecordEndPage() - 1) * AdventurersLogManager.EVENTS_PER_PAGE, 0);
	}
	
	public DateTime GetFullDate() {
		return _date;
	}
	
	public DateTime GetDateOnly() {
		return _date.Date;
	}
	
	public TimeSpan GetTimeRecorded() {
		return _date.TimeOfDay;
	}
	
	public DateEventType GetEventType() {
		return _type;
	}
	
	public string GetValue() {
		return _value;
	}
	
	public string GetValue2() {
		return _value2;
	}
	
	public void IncrementValue(string amount) {
		try {
			float floatValue = float.Parse(_value, System.Globalization.CultureInfo.InvariantCulture);
			float incrementValue = float.Parse(amount, System.Globalization.CultureInfo.InvariantCulture);
			// Parsing and formatting both use the invariant culture, as the events file does. On a
			// parse failure the value is left unchanged.
			_value = (floatValue + incrementValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		catch {
			Debug.LogWarning("Incrementing Non Float Event Value");
		}
	}
	
	public string GetText() {
		return _text;
	}
	
	/// <summary>
	/// Types not listed here, such as the gold and XP totals, the DateLog heading and the future
	/// and sale days, count as consolidatable. DateEventList merges each of these into the day's
	/// earlier entry of the same type.
	/// </summary>
	public bool IsConsolidatable() {
		switch(GetEventType()){
		case DateEventType.None:
		case DateEventType.PlayerLevelChanged:
		case DateEventType.LandmarkCompleted:
		case DateEventType.BossBeatForRegion:
		case DateEventType.EnemyBargainedWithFriend:
		case DateEventType.ResurrectWithFriend:
			return false;
		default:
			return true;
		}
	}
	public bool IsFutureEvent() {
		switch(GetEventType()){
			case DateEventType.FutureDoubleXPDay:
			case DateEventType.FutureDoubleGoldDay:
			case DateEventType.FutureDoubleFriendsDay:
			case DateEventType.FutureInviteBonusDay:
			case DateEventType.FindersKeepersDay:
			case DateEventType.AllItemsSaleDay:
			case DateEventType.UpgradeSaleDay:
			case DateEventType.CategorySaleDay:
			case DateEventType.SleepyEnemyDay:
			case DateEventType.ConsumableSaleDay:
				return true;
			default:
				return false;
		}
	}
	
	public string GetTitleString() {
		switch(GetEventType()){
		case DateEventType.DateLog:
			
			string newLinePadding = string.Empty;
			
			// double space every page for formatting
			if(_recordID % AdventurersLogManager.EVENTS_PER_PAGE == 0)
				newLinePadding = string.Empty;
			else
				newLinePadding = "\n";
			
			if (GetDateOnly() == DateTime.Today) {
				return newLinePadding + "- Today -\n";
			} else {
				// ToLongDateString follows the current culture, so the wording of older day
				// headings depends on the device's settings.
				return newLinePadding + "- " + _date.ToLongDateString() + " -\n";
			}
		case DateEventType.PlayerLevelChanged:
			// The stored string is shown as is. For merged totals this is whatever IncrementValue
			// last formatted.
			return "Reached level " + _value;
		case DateEventType.LandmarkCompleted:
			return "Finished Landmark: " + _text;
		case DateEventType.BossBeatForRegion:
			return "Beat the " + _text + " Dragon Boss";
		case DateEventType.TotalGoldEarned:
			return "Earned " + _value + " total gold";
		case DateEventType.TotalXPEarned:
			return "Earned " + _value + " total XP";
		case DateEventType.EnemyBargainedWithFriend:
			return _text;
		case DateEventType.ResurrectWithFriend:
			return _text;
		default:
			return _title;
		}
	}
	
	public string GetDescriptionString() {
		switch(GetEventType()){
		case DateEventType.DateLog:
			return string.Empty;			
		case DateEventType.PlayerLevelChanged:
			return string.Empty;
		case DateEventType.LandmarkCompleted:
			return string.Empty;
		case DateEventType.BossBeatForRegion:
			return string.Empty;
		case DateEventType.TotalGoldEarned:
			return string.Empty;
		case DateEventType.TotalXPEarned:
			return string.Empty;
		case DateEventType.FutureDoubleXPDay:
		case DateEventType.FutureDoubleGoldDay:
		case DateEventType.FutureDoubleFriendsDay:
		case DateEventType.FutureInviteBonusDay:
			return _text;
		case DateEventType.EnemyBargainedWithFriend:
			return string.Empty;
		case DateEventType.ResurrectWithFriend:
			return string.Empty;
		default:
			return _text;
		}
	}
	
	public string GenerateEventString() {
		string retVal = string.Empty;
		TimeSpan time = GetTimeRecorded();
		retVal = GetTitleString() + "\n" + GetDescriptionString();
		if (!IsConsolidatable()) {
			// The TimeSpan's ticks are placed on the first day of the calendar so that the 12-hour
			// "hh:mm tt" format can be used. For example, 14:05 prints as "02:05 PM" in an English
			// culture.
			retVal = new DateTime(time.Ticks).ToString("hh:mm tt") + "  " + retVal;
		}
		return retVal;
	}
	
	/// <summary>
	/// Orders events by record ID, which is their line order in the log.
	/// </summary>
	public class DateEventSorter : IComparer<DateEvent>
	{
		    public int Compare(DateEvent a, DateEvent b)
		    {
		        if (a._recordID > b._recordID)
		            return 1;
		        if (a._recordID < b._recordID)
		            return -1;
		        else
		            return 0;
		    }
	}
	
}
