/*
 * Sends analytics messages for gameplay events to two sinks. Each Send method starts from
 * createBaseMessageData, adds an act key and its own fields, and passes the table to SendReport.
 * createBaseMessageData needs APP_ID from Initilize and a current player from GameManager.
 * SendReport serializes the table to JSON in the query string of an HTTP GET run as a coroutine,
 * then hands the same table to FlurryFacade, which takes act as the event name and turns the other
 * values into strings. Both classes are lazily created singletons whose GetInstance also runs
 * Initilize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlurryFacade : MonoBehaviour
{
    private static FlurryFacade _instance;
    private string API_KEY;

    public FlurryFacade()
    {
    }

    /// <summary>
    /// Lazily creates a persistent object, so Initilize starts the Flurry session only when the
    /// instance is created.
    /// </summary>
    public static FlurryFacade GetInstance()
    {
        if (_instance != null)
        {
            return _instance;
        }
        GameObject facadeObject = new GameObject("Flurry Facade");
        UnityEngine.Object.DontDestroyOnLoad(facadeObject);
        _instance = facadeObject.AddComponent<FlurryFacade>();
        _instance.Initilize();
        return _instance;
    }

    /// <summary>
    /// Ends the Flurry session whenever this component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        FlurryAndroid.onEndSession();
    }

    public void Initilize()
    {
        this.API_KEY = "YOUR_FLURRY_API_KEY";
        // Falls back to a fixed ID when no OpenFeint user is known, so setUserID is never passed
        // null.
        if (OpenFeint.localUserID != null)
        {
            FlurryAndroid.setUserID(OpenFeint.localUserID);
        }
        else
        {
            FlurryAndroid.setUserID("NOOPENFEINT");
        }
        FlurryAndroid.onStartSession(this.API_KEY);
    }

    public void logEvent(Hashtable data)
    {
        // Removes act from the caller's table in place; SendReport builds its URL before calling
        // this, so the HTTP report still contains act.
        string key = (string) data["act"];
        data.Remove("act");
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        foreach (DictionaryEntry entry in data)
        {
            // Values go through ToString, so nested tables and arrays such as price or weapons
            // arrive as type names like System.Collections.Hashtable, not their contents.
            dictionary.Add((string) entry.Key, entry.Value.ToString());
        }
        FlurryAndroid.logEvent(key, dictionary);
    }
}
public class ReportingManager : MonoBehaviour
{
	private static ReportingManager _instance;

	private string APP_ID;

	private string REPORTING_SERVICE;

	private static Dictionary<string, int> ar;

	public ReportingManager()
	{
	}

	public static ReportingManager GetInstance()
	{
		// Unity's overloaded == treats a destroyed component as null, so if this object has been
		// destroyed the next call builds and initializes a fresh one.
		if (ReportingManager._instance != null)
		{
			return ReportingManager._instance;
		}
		GameObject gameObject = new GameObject("Reporting Manager");
		ReportingManager._instance = gameObject.AddComponent<ReportingManager>();
		ReportingManager._instance.Initilize();
		return ReportingManager._instance;
	}

	public void Initilize()
	{
		// APP_ID selects the store variant, and createBaseMessageData maps it to the uPlat value.
		if (CrystalBuyer.isAmazon)
		{
			this.APP_ID = "lol-z";
		}
		else
		{
			this.APP_ID = "lol-a";
		}
		this.REPORTING_SERVICE = "reports.example";
	}

	public void SendMazeCompletionMessage(int gameProgress, string currentRegion, int regionProgress, string currentLandmark, int landmarkProgress, string currentMaze, int mazeProgress, int playerGold)
	{
		Hashtable hashtable = this.createBaseMessageData();
		hashtable.Add("act", "maze");
		// A c of true marks a completed maze; SendMazeFailedMessage sends the same act with c set
		// to false.
		hashtable.Add("c", true);
		hashtable.Add("goldFound", playerGold);
		hashtable.Add("id", currentMaze);
		hashtable.Add("mazePct", mazeProgress);
		hashtable.Add("cLandmark", currentLandmark);
		hashtable.Add("landmarkPct", landmarkProgress);
		hashtable.Add("cRegion", currentRegion);
		hashtable.Add("regionPct", regionProgress);
		hashtable.Add("gamePct", gameProgress);
		hashtable.Add("time", this.getTimeInMilliseconds());
		this.SendReport(hashtable);
	}

	public void SendMazeFailedMessage(bool died, string currentMaze, string currentMazeRoom)
	{
		Hashtable hashtable = this.createBaseMessageData();
		hashtable.Add("act", "maze");
		hashtable.Add("c", false);
		hashtable.Add("id", currentMaze);
		if (died)
		{
			hashtable.Add("reason", "died");
		}
		else
		{
			hashtable.Add("reason", "quit");
		}
		hashtable.Add("rld", currentMazeRoom);
		hashtable.Add("time", this.getTimeInMilliseconds());
		this.SendReport(hashtable);
	}

	public void SendPlayerCombatStatsMessage(string weaponUsed, bool won)
	{
		Hashtable hashtable = this.createBaseMessageData();
		hashtable.Add("act", "combat");
		hashtable.Add("win", won);
		// The weapon goes in a one-element array and k is fixed at 1, so each call reports one
		// fight.
		string[] array = new string[1];
		array[0] = weaponUsed;
		hashtable.Add("weapons", array);
		hashtable.Add("k", 1);
		hashtable.Add("time", this.getTimeInMilliseconds());
		this.SendReport(hashtable);
	}

	public void SendArtifactCollectedMessage(string artifactName)
	{
		Hashtable hashtable = this.createBaseMessageData();
		hashtable.Add("act", "free");
		hashtable.Add("reason", "found");
		hashtable.Add("itemSID", artifactName);
		hashtable.Add("time", this.getTimeInMilliseconds());
		this.SendReport(hashtable);
	}

	public void SendItemPurchasedMessage(string itemName, string purchaseType, int price, int fullPrice)
	{
		// Adds its own fields first and then copies in the base fields; Hashtable.Add throws
		// ArgumentException on a duplicate key, so these keys must stay distinct from those added
		// by createBaseMessageData.
		Hashtable hashtable = new Hashtable();
		hashtable.Add("act", "pItem");
		hashtable.Add("itemSID", itemName);
		hashtable.Add("price", this.createCurrencyField(purchaseType, price));
		hashtable.Add("fullPrice", this.createCurrencyField(purchaseType, fullPrice));
		hashtable.Add("time", this.getTimeInMilliseconds());
		Hashtable baseData = this.createBaseMessageData();
		foreach (DictionaryEntry dictionaryEntry in baseData)
		{
			hashtable.Add(dictionaryEntry.Key, dictionaryEntry.Value);
		}
		this.SendReport(hashtable);
	}

	public void SendPlayerDeclinesPurchaseMessage(string item, string itemType)
	{
		Hashtable hashtable = this.createBaseMessageData();
		hashtable.Add("act", "bItem");
		hashtable.Add("itemSID", item);
		hashtable.Add("iType", itemType);
		hashtable.Add("time", this.getTimeInMilliseconds());
		this.SendReport(hashtable);
	}

	public void SendUnlockAchievmentMessage(string achievment)
	{
		Hashtable hashtable = this.createBaseMessageData();
		hashtable.Add("act", "cQuest");
		hashtable.Add("qID", achievment);
		hashtable.Add("time", this.getTimeInMilliseconds());
		this.SendReport(hashtable);
	}

	public void SendPlayerRevivedMessage()
	{
		Hashtable hashtable = this.createBaseMessageData();
		hashtable.Add("act", "event");
		hashtable.Add("event", "revived");
		hashtable.Add("time", this.getTimeInMilliseconds());
		this.SendReport(hashtable);
	}

	public void SendWagerCompletedMessage()
	{
		Hashtable hashtable = this.createBaseMessageData();
		hashtable.Add("act", "event");
		hashtable.Add("event", "wager");
		hashtable.Add("cat", "completed");
		hashtable.Add("time", this.getTimeInMilliseconds());
		this.SendReport(hashtable);
	}

	public void SendFUEStepMessage(string stepComplete, bool lastStep)
	{
		Hashtable hashtable = this.createBaseMessageData();
		hashtable.Add("act", "fue");
		// The step name is sent under both Id and n, and c flags the last step.
		hashtable.Add("Id", stepComplete);
		hashtable.Add("n", stepComplete);
		hashtable.Add("c", lastStep);
		hashtable.Add("time", this.getTimeInMilliseconds());
		this.SendReport(hashtable);
	}

	private Hashtable createCurrencyField(string currency, int quantity)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("cType", currency);
		hashtable.Add("q", quantity);
		return hashtable;
	}

	private Hashtable createBaseMessageData()
	{
		Hashtable hashtable = new Hashtable();
		string text = this.APP_ID;
		// Both Android ids set uPlat to Android, and an APP_ID that matches no case leaves uPlat
		// out.
		switch (text)
		{
		case "lol-a":
		case "lol-z":
			hashtable.Add("uPlat", "Android");
			break;
		case "lol-i":
			hashtable.Add("uPlat", "iPhone");
			break;
		}
		if (OpenFeint.localUserName != null)
		{
			hashtable.Add("user", OpenFeint.localUserName);
		}
		else
		{
			hashtable.Add("user", "NoOpenFeint");
		}
		hashtable.Add("sess", "1");
		hashtable.Add("gID", this.APP_ID);
		hashtable.Add("gVer", "1");
		// Reads the current player's Crystal and Gold counts, so GameManager must have a current
		// player before any report is sent.
		hashtable.Add("h", GameManager.GetCurrentPlayer().GetItemCount(ItemType.Crystal));
		hashtable.Add("s", GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold));
		return hashtable;
	}

	private long getTimeInMilliseconds()
	{
		// The reference instant is eight hours after the Unix epoch, so the result is 28,800,000
		// less than Unix time in milliseconds; the cast drops the fractional part.
		DateTime dateTime = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
		TimeSpan timeSpan = DateTime.UtcNow - dateTime;
		return (long)timeSpan.TotalMilliseconds;
	}

	private void SendReport(Hashtable message)
	{
		// The table is turned into JSON and URL-escaped into the data parameter of a GET request
		// on port 8090.
		string url = "http://" + this.REPORTING_SERVICE + ":8090/report/track?data=" + WWW.EscapeURL(MiniJsonExtensions.toJson(message));
		// The request runs as a coroutine on this component, so it stops if the component is
		// destroyed first.
		base.StartCoroutine(this.send(url));
		// Must come after the URL is built, because logEvent removes act from this same table.
		FlurryFacade.GetInstance().logEvent(message);
	}

	private IEnumerator send(string url)
	{
		WWW post = new WWW(url);
		yield return post;
		// A failed request is only logged and never retried.
		if (post.error != null)
		{
			Debug.Log("Reporting manager error: " + post.error);
		}
		yield break;
	}
}
