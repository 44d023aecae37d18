/*
 * Rebuilds the adventurer's log from PlayerPrefs. It reads a saved count, then for each index i
 * reads the keys prefixed "d" plus i, such as "d0_type" and "d0_date", into a new DateEvent. Each
 * event gets its saved record id and time before being handed to the AdventurersLogManager on the
 * given object.
 */
using UnityEngine;
using System;

public class AdvLogLoader : GameObjectLoader
{
    public override void LoadObject(GameObject objectToLoad)
    {
        AdventurersLogManager manager = objectToLoad.GetComponent<AdventurersLogManager>();
        // Without the manager component nothing is read, so the log stays as it was.
        if (null == manager)
        {
            Debug.LogError("Trying to load Adventurers Log with null object.");
            return;
        }
        int count = PlayerPrefs.GetInt("dateEventCount", 0);
        for (int i = 0; i < count; ++i)
        {
            string baseNum = "d" + i;
            int recordId = PlayerPrefs.GetInt(baseNum + "_rid", -1);
            DateEventType type = (DateEventType)PlayerPrefs.GetInt(baseNum + "_type", 0);
            // DateTime.Parse uses the current culture and throws FormatException if the stored
            // text can't be parsed. A missing key falls back to today's date.
            DateTime time = DateTime.Parse(PlayerPrefs.GetString(baseNum + "_date", DateTime.Today.ToString()));
            string value = PlayerPrefs.GetString(baseNum + "_value", "0");
            string value2 = PlayerPrefs.GetString(baseNum + "_value2", "0");
            string text = PlayerPrefs.GetString(baseNum + "_text", string.Empty);
            string title = PlayerPrefs.GetString(baseNum + "_title", string.Empty);
            
            DateEvent evnt = ScriptableObject.CreateInstance<DateEvent>();
            evnt.InitializeEvent(type,value,value2,title,text);
            evnt.MarkRecord(recordId, time);
            manager.AddPreviouslyLoggedEvent(evnt);
        } 
    }
}
