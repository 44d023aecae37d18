/*
 * Turns gameplay stat events into achievement unlocks. CreateInstance builds one persistent
 * component, fills the AchievementIDs table and subscribes the component to StatsTracker, which
 * then calls HandleStatEvent for each stat event. HandleStatEvent branches on the event type and
 * compares the event's target or object against fixed maze names and thresholds. For each match it
 * reports the numeric id to Game Center and OpenFeint and sends an unlock message through
 * ReportingManager. Nothing here records which achievements were already unlocked, so a later
 * matching event repeats the reports.
 */
using System;
using UnityEngine;

public class AchievementsManager : MonoBehaviour, IStatsHandler
{
	/// <summary>
	/// Holds the single instance; only CreateInstance sets it, so GetInstance returns null until
	/// CreateInstance has run.
	/// </summary>
	public static AchievementsManager _instance;

	public AchievementsManager()
	{
	}

	/// <summary>
	/// Repeated calls do nothing once the instance exists, so the table is filled and the listener
	/// registered only once.
	/// </summary>
	public static void CreateInstance()
	{
		if (AchievementsManager._instance == null)
		{
			GameObject gameObject = new GameObject("AchievementsManager");
			AchievementsManager._instance = gameObject.AddComponent<AchievementsManager>();
			// Filled before the listener is registered, so the id lookups in HandleStatEvent find
			// their entries when the first event arrives.
			AchievementIDs.initDictionary();
			// Keeps the object, and with it the registered listener, alive across scene loads.
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			// From here on StatsTracker delivers its stat events to this instance through
			// HandleStatEvent.
			StatsTracker.GetInstance().AddListenerPersistent(AchievementsManager._instance);
		}
	}

	public static AchievementsManager GetInstance()
	{
		return AchievementsManager._instance;
	}

	public void Init()
	{
	}

	/// <summary>
	/// Always returns true, whatever the event; event types not listed below pass through with no
	/// effect.
	/// </summary>
	public bool HandleStatEvent(StatEvent e)
	{
		if (e.GetEventType() == StatEventType.dungeonsCompletedChanged)
		{
			// For this event type the target is compared as a maze name; each listed maze triggers
			// its own actions and any other maze does nothing.
			if (e.GetTarget().Equals("Egypt_01_01"))
			{
				// The id becomes a string for Game Center, with 100 as the progress value, and is
				// cast to long for OpenFeint; every branch below repeats this pattern.
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["AndSoItBegins"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["AndSoItBegins"]);
				UnityEngine.Debug.Log("Achievement: AndSoItBegins");
				// Sends the first step of the first-use flow as not the last; the Egypt_02_01
				// branch sends the closing step with true.
				ReportingManager.GetInstance().SendFUEStepMessage("firstMaze", false);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("AndSoItBegins");
			}
			else if (e.GetTarget().Equals("Egypt_02_01"))
			{
				ReportingManager.GetInstance().SendFUEStepMessage("secondMaze", true);
			}
			else if (e.GetTarget().Equals("Egypt_05_06"))
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["EarlKarmaFun"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["EarlKarmaFun"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("EarlKarmaFun");
				// Stores a persistent flag that this region is beaten; the Medieval and Mayan
				// branches set their own keys, the two Asian branches set none.
				PlayerPrefs.SetInt("Egypt_beat", 1);
				UnityEngine.Debug.Log("Achievement: EarlKarmaFun");
			}
			else if (e.GetTarget().Equals("Medieval_05_05"))
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["SirLaughalot"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["SirLaughalot"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("SirLaughalot");
				PlayerPrefs.SetInt("Europe_beat", 1);
				UnityEngine.Debug.Log("Achievement: SirLaughalot");
			}
			else if (e.GetTarget().Equals("Mayan_06_05"))
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["ElDesperado"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["ElDesperado"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("ElDesperado");
				PlayerPrefs.SetInt("Mayan_beat", 1);
				UnityEngine.Debug.Log("Achievement: ElDesperado");
			}
			else if (e.GetTarget().Equals("Asian_06_05"))
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["EmperorQuickHit"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["EmperorQuickHit"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("EmperorQuickHit");
				UnityEngine.Debug.Log("Achievement: EmperorQuickHit");
			}
			else if (e.GetTarget().Equals("Asian_07_05"))
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["Gladiator"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["Gladiator"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("Gladiator");
				UnityEngine.Debug.Log("Achievement: Gladiator");
			}
		}
		else if (e.GetEventType() == StatEventType.monsterKilled)
		{
			// GetObject is unboxed to int, so a boxed value of another type throws
			// InvalidCastException. Matches are exact: if the count goes from 99 straight to 101,
			// MonsterBasher is never reported.
			if ((int)e.GetObject() == 1)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["DukeSlashalot"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["DukeSlashalot"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("DukeSlashalot");
			}
			else if ((int)e.GetObject() == 100)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["MonsterBasher"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["MonsterBasher"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("MonsterBasher");
			}
		}
		else if (e.GetEventType() == StatEventType.boastingComplete)
		{
			if ((int)e.GetObject() == 100)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["LordBoastalot"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["LordBoastalot"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("LordBoastalot");
			}
		}
		else if (e.GetEventType() == StatEventType.chestOpened)
		{
			if ((int)e.GetObject() == 100)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["OpenSaysMe"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["OpenSaysMe"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("OpenSaysMe");
			}
		}
		else if (e.GetEventType() == StatEventType.artifactSetFound)
		{
			// Exact set counts of 1 and 5 select the two collector achievements.
			if ((int)e.GetObject() == 1)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["Collector"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["Collector"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("Collector");
			}
			else if ((int)e.GetObject() == 5)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["Collectorama"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["Collectorama"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("Collectorama");
			}
		}
		else if (e.GetEventType() == StatEventType.gotPlatinum)
		{
			if ((int)e.GetObject() == 60)
			{
				// Fires only when the value is exactly 60; Mazecrafty below needs exactly 90.
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["99Complete"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["99Complete"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("99Complete");
			}
			else if ((int)e.GetObject() == 90)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["Mazecrafty"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["Mazecrafty"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("Mazecrafty");
			}
		}
		else if (e.GetEventType() == StatEventType.upgradeItem)
		{
			// The event does not say which kind was upgraded, so both first-upgrade counts are
			// checked; one that is already unlocked is reported again.
			if (StatsTracker.GetInstance()._armorUpgraded == 1)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["ArmorSmithy"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["ArmorSmithy"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("ArmorSmithy");
			}
			// The else branch runs only when the weapon count is not 1, and it needs at least 53
			// armor and 58 weapon upgrades; with 53 and 57 nothing is reported.
			if (StatsTracker.GetInstance()._weaponsUpgraded == 1)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["WeaponSmithy"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["WeaponSmithy"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("WeaponSmithy");
			}
			else if (StatsTracker.GetInstance()._armorUpgraded >= 53 && StatsTracker.GetInstance()._weaponsUpgraded >= 58)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["SmithingMachine"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["SmithingMachine"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("SmithingMachine");
			}
		}
		else if (e.GetEventType() == StatEventType.foundWeapon)
		{
			if ((int)e.GetObject() == 10)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["WeaponRack"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["WeaponRack"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("WeaponRack");
			}
			else if ((int)e.GetObject() == 22)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["Arsenal"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["Arsenal"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("Arsenal");
			}
		}
		else if (e.GetEventType() == StatEventType.foundArmor)
		{
			if ((int)e.GetObject() == 20)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["Boutique"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["Boutique"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("Boutique");
			}
			else if ((int)e.GetObject() == 99)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["OutletMall"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["OutletMall"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("OutletMall");
			}
		}
		else if (e.GetEventType() == StatEventType.goldChanged)
		{
			// Here the target is read as the gold total. This chain reports only the highest tier
			// reached, and the separate 5000 check below also runs: 80000 gold reports
			// DragonsHoard and OoooShiny, and 20000 reports TemplarStash and OoooShiny.
			if ((int)e.GetTarget() >= 150000)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["FortKnox"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["FortKnox"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("FortKnox");
			}
			else if ((int)e.GetTarget() >= 75000)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["DragonsHoard"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["DragonsHoard"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("DragonsHoard");
			}
			else if ((int)e.GetTarget() >= 40000)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["SwissBank"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["SwissBank"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("SwissBank");
			}
			else if ((int)e.GetTarget() >= 15000)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["TemplarStash"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["TemplarStash"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("TemplarStash");
			}
			// This check is separate from the chain above, so every gold event at or over 5000
			// reports this achievement again.
			if ((int)e.GetTarget() >= 5000)
			{
				GameCenterBinding.reportAchievement(string.Empty + AchievementIDs.id["OoooShiny"], 100f);
				OpenFeint.UnlockAchievement((long)AchievementIDs.id["OoooShiny"]);
				ReportingManager.GetInstance().SendUnlockAchievmentMessage("OoooShiny");
			}
		}
		return true;
	}
}
