/*
 * Writes the Adventurers Log attached to a GameObject into PlayerPrefs. The events are first
 * sorted with DateEvent.DateEventSorter. Each event that has a record ID is then stored under keys
 * prefixed d0, d1, and so on, and the number written is stored last under dateEventCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdvLogSaver : GameObjectSaver
{
    public override void SaveObject(GameObject objectToSave)
    {
        AdventurersLogManager log = objectToSave.GetComponent<AdventurersLogManager>();

        // just in case somebody has some super bizarre setup
        if (log == null)
        {
            Debug.LogError("Trying to save Adventurers Log with null object.");
            return;
        }

        // order the entries by date
        List<DateEvent> eventsToSave = log.GetAllEvents();
        DateEvent.DateEventSorter sorter = new DateEvent.DateEventSorter();
        eventsToSave.Sort(sorter);
        int count = 0;
        foreach (DateEvent dEvent in eventsToSave)
        {
            // An event whose record ID is -1 is skipped without advancing count, so the key
            // indices stay contiguous. For example, three events with the middle one at -1 are
            // written as d0 and d1, and dateEventCount becomes 2.
            if (dEvent.GetRecordID() == -1) continue;

            string keyVal = "d" + count;

            PlayerPrefs.SetInt(keyVal + "_rid", dEvent.GetRecordID());
            PlayerPrefs.SetInt(keyVal + "_type", (int)dEvent.GetEventType());
            PlayerPrefs.SetString(keyVal + "_date", dEvent.GetFullDate().ToString());
            PlayerPrefs.SetString(keyVal + "_value", dEvent.GetValue());
            PlayerPrefs.SetString(keyVal + "_value2", dEvent.GetValue2());
            PlayerPrefs.SetString(keyVal + "_text", dEvent.GetText());
            PlayerPrefs.SetString(keyVal + "_title", dEvent.GetTitleString());

            count++;
        }
        PlayerPrefs.SetInt("dateEventCount", count);
    }
}
