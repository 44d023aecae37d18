/*
 * Static helpers that make a Boasting playable and give it its display text, icon and sound.
 * SetupBoasting makes sure the boasting has a condition, resets it to in progress, builds the
 * name, and then chooses a comparison type for the condition from the boasting type. The other
 * methods look up the icon path, status line, name and sound. Counted boasts read the condition's
 * desired and current values, while the rest return fixed text. An unlisted type falls back to an
 * empty string, or to null for the sound.
 */
using UnityEngine;

public class BoastingSetup
{
	public BoastingSetup ()
	{
	}
	
	//Boasting Type is Initially Setup With No Value. Call this to determine additional parameters when randomized
	public static void SetupBoasting(Boasting boasting)
	{
		// A boasting with no condition gets a new one, so every later step here can rely on
		// _condition being set.
		if(boasting._condition == null)
			boasting._condition = new BoastingCondition();
		// Resetting comes first so the boast always restarts as InProgress, whatever state a
		// reused condition was left in.
		boasting._condition.Reset(BoastingStatus.InProgress);
		// The name is built after Reset but before the per-type Initialize call, so counted names
		// use the desired value the condition holds at that point.
		boasting._name = GetBoastingName(boasting);
		// The six counted types pass 0 with GreaterThanEqualTo. FinishMazeInTime and
		// AntiTeleporter pass 0 with LessThan. Every other listed type passes 1 with NegativeBool
		// (PositiveBool only for GetHitByHazard) and then sets _desiredValue to 1.
		switch(boasting._boastingType)
		{
		case BoastingType.EnemiesKilled:
			boasting._condition.Initialize(0,BoastingConditionType.GreaterThanEqualTo);
		break;
		case BoastingType.FindSecretAreas:
			boasting._condition.Initialize(0,BoastingConditionType.GreaterThanEqualTo);
		break;
		case BoastingType.FinishMazeInTime:
			boasting._condition.Initialize(0,BoastingConditionType.LessThan);
		break;
		case BoastingType.DeactivateHazards:
			boasting._condition.Initialize(0,BoastingConditionType.GreaterThanEqualTo);
		break;
		case BoastingType.TakeNoDamage:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			// Only these bool-style cases overwrite the desired value. The counted and timed cases
			// keep whatever value the condition holds after Initialize.
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.FleeAll:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.DontDie:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.OpenDoors:
			boasting._condition.Initialize(0,BoastingConditionType.GreaterThanEqualTo);
		break;
		case BoastingType.DontEngageEnemy:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.SwitchSwitches:
			boasting._condition.Initialize(0,BoastingConditionType.GreaterThanEqualTo);
		break;
		case BoastingType.FindAllCollectibles:
			boasting._condition.Initialize(0,BoastingConditionType.GreaterThanEqualTo);
		break;
		case BoastingType.DontGetHitByHazard:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.GetHitByHazard:
			boasting._condition.Initialize(1,BoastingConditionType.PositiveBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.AntiTeleporter:
			boasting._condition.Initialize(0,BoastingConditionType.LessThan);
		break;
		case BoastingType.PerfectVictories:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.NonBarrelBreaker:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.HealthPotionLess:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.AvoidPrecipices:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.DontGetHitByFire:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		case BoastingType.DontTakeDamageFromFireworks:
			boasting._condition.Initialize(1,BoastingConditionType.NegativeBool);
			boasting._condition._desiredValue = 1;
		break;
		// A type with no case keeps the condition just as Reset left it, without any Initialize
		// call.
		default:
			break;
		}
	}
	
	/// <summary>
	/// Returns a texture path under UITextures for each listed type. DeactivateHazards and
	/// SwitchSwitches have no case, so they get an empty string, as does any other unlisted type.
	/// </summary>
	public static string GetBoastingIcon(BoastingType type)
	{
		switch(type)
		{
		case BoastingType.DontDie:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingDontDie";
		case BoastingType.DontEngageEnemy:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingStealth";
		case BoastingType.DontGetHitByHazard:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingTrapMonkey";
		case BoastingType.EnemiesKilled:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingSlayer";
		case BoastingType.FindAllCollectibles:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingBountiful";
		case BoastingType.FindSecretAreas:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingObservationist";
		case BoastingType.FleeAll:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingPacifist";
		case BoastingType.GetHitByHazard:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingPlaceholder";
		case BoastingType.OpenDoors:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingDoorOpen";
		case BoastingType.TakeNoDamage:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingUnbreakable";
		case BoastingType.FinishMazeInTime:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingClockWatcher";
		case BoastingType.AntiTeleporter:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingAntiTeleporter";
		case BoastingType.PerfectVictories:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingPerfectionist";
		case BoastingType.NonBarrelBreaker:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingFragile";
		case BoastingType.HealthPotionLess:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingAntiHealer";
		case BoastingType.AvoidPrecipices:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingAfraidofHeights";
		case BoastingType.DontGetHitByFire:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingFlammable";
		case BoastingType.DontTakeDamageFromFireworks:
			return "UITextures/BoastingSelectPanel/BoastingIcons/BoastingFireworker";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Counted types show current/desired as ints, with any fraction truncated by the cast.
	/// FinishMazeInTime shows the time remaining, the rest show a fixed label, and an unlisted type
	/// yields an empty string.
	/// </summary>
	public static string GenerateStatusDescription(Boasting boasting)
	{
		// Generates description string like this:
		// Enemies Killed: 4/7
		string statusString = string.Empty;
		switch(boasting._boastingType)
		{
		case BoastingType.DeactivateHazards:
			{
				// Example: a current value of 2.7 against a desired value of 5 reads "Hazards
				// Deactivated: 2/5".
				statusString = statusString + "Hazards Deactivated: " + (int)boasting._condition.GetCurrentValue() + "/" + (int)boasting._condition._desiredValue;
			}
		break;
		case BoastingType.DontDie:
			{
				statusString = statusString + "Don't Die";
			}
		break;
		case BoastingType.DontEngageEnemy:
			{
				statusString = statusString + "Don't Engage Enemy";
			}
		break;
		case BoastingType.DontGetHitByHazard:
			{
				statusString = statusString + "Don't Take Damage From Hazard";
			}
		break;
		case BoastingType.EnemiesKilled:
			{
				statusString = statusString + "Enemies Killed: " + (int)boasting._condition.GetCurrentValue() + "/" + (int)boasting._condition._desiredValue;
			}
		break;
		case BoastingType.FindAllCollectibles:
		{
				statusString = statusString + "Collectibles: " + (int)boasting._condition.GetCurrentValue() + "/" + (int)boasting._condition._desiredValue;
		}
		break;
		case BoastingType.FindSecretAreas:
		{
				statusString = statusString + "Secret Areas: " + (int)boasting._condition.GetCurrentValue() + "/" + (int)boasting._condition._desiredValue;
		}
		break;
		case BoastingType.FleeAll:
		{
				statusString = statusString + "Flee All";
		}
		break;
		case BoastingType.GetHitByHazard:
		{
				statusString = statusString + "Take Damage From Hazard";
		}
		break;
		case BoastingType.OpenDoors:
		{
				statusString = statusString + "Doors Opened: " + (int)boasting._condition.GetCurrentValue() + "/" + (int)boasting._condition._desiredValue;
		}
		break;
		case BoastingType.SwitchSwitches:
		{
				statusString = statusString + "Switches Used: " + (int)boasting._condition.GetCurrentValue() + "/" + (int)boasting._condition._desiredValue;
		}
		break;
		case BoastingType.TakeNoDamage:
		{
				statusString = statusString + "Don't Take Damage";
		}
		break;
		case BoastingType.FinishMazeInTime:
		{
			// Example: a desired value of 90 with a current value of 15 leaves 75, shown as
			// "1:15". A current value of 85 leaves 5, shown as "0:05" thanks to the zero padding.
			// A current value past 90 clamps to "0:00".
			int time = (int)(boasting._condition._desiredValue - boasting._condition.GetCurrentValue());
			if(time < 0)
				time = 0;
			int min = 0;
			if(time >= 60)
			{
				min = time / 60;
			}
			// Takes the whole minutes off so only the leftover seconds, 0 to 59, remain for the
			// seconds field.
			time -= 60 * min;
			if(time < 10)
				statusString = statusString + "Time Remaining: " + min + ":0" + time;
			else
				statusString = statusString + "Time Remaining: " + min + ":" + time;
		}
		break;
		case BoastingType.AntiTeleporter:
		{
				// AntiTeleporter uses the LessThan comparison, so this count shows uses against a
				// limit rather than progress toward a goal.
				statusString = statusString + "Teleporters used: " + (int)boasting._condition.GetCurrentValue() + "/" + (int)boasting._condition._desiredValue;
		}
		break;
		case BoastingType.PerfectVictories:
		{
				statusString = statusString + "Perfect Victory battles";
		}
		break;
		case BoastingType.NonBarrelBreaker:
		{
				statusString = statusString + "Don't Break Barrels";
		}
		break;
		case BoastingType.HealthPotionLess:
		{
				statusString = statusString + "Don't Use Health Potion or Die";
		}
		break;
		case BoastingType.AvoidPrecipices:
		{
				statusString = statusString + "Don't Fall off a Precipice";
		}
		break;
		case BoastingType.DontGetHitByFire:
		{
				statusString = statusString + "Don't Get Burnt";
		}
		break;
		case BoastingType.DontTakeDamageFromFireworks:
		{
				statusString = statusString + "Don't Take Damage From Fireworks";
		}
		break;
		}
		return statusString;
	}
	
	//Gets the string based on the value of the boasting
	public static string GetBoastingName(Boasting boasting)
	{
		// Plural applies only when the desired value is above 1: a value of 1 gives "Kill 1 Enemy"
		// and 3 gives "Kill 3 Enemies".
		bool plural = (boasting._condition._desiredValue > 1) ? true : false;
		switch(boasting._boastingType)
		{
		case BoastingType.DeactivateHazards:
			if(plural)
				return "Deactivate " + boasting._condition._desiredValue + " Hazards";
			else
				return "Deactivate " + boasting._condition._desiredValue + " Hazard";
		case BoastingType.DontDie:
				return "Don't Die";
		case BoastingType.DontEngageEnemy:
				return "Don't Engage Enemy";
		case BoastingType.DontGetHitByHazard:
				return "Don't Get Hit By Hazards";
		case BoastingType.EnemiesKilled:
			if(plural)
				return "Kill " + boasting._condition._desiredValue + " Enemies";
			else
				return "Kill " + boasting._condition._desiredValue + " Enemy";
		case BoastingType.FindAllCollectibles:
			if(plural)
				return "Find " + boasting._condition._desiredValue + " Collectibles";
			else
				return "Find " + boasting._condition._desiredValue + " Collectible";
		case BoastingType.FindSecretAreas:
			if(plural)
				return "Find " + boasting._condition._desiredValue + " Secret Areas";
			else
				return "Find " + boasting._condition._desiredValue + " Secret Area";
		case BoastingType.FleeAll:
			return "Always Flee";
		case BoastingType.GetHitByHazard:
			return "Get Hit By Hazard";
		case BoastingType.OpenDoors:
			if(plural)
				return "Open " + boasting._condition._desiredValue + " Doors";
			else
				return "Open " + boasting._condition._desiredValue + " Door";
		case BoastingType.SwitchSwitches:
			if(plural)
				return "Use " + boasting._condition._desiredValue + " Switches";
			else
				return "Use " + boasting._condition._desiredValue + " Switch";
		case BoastingType.TakeNoDamage:
			return "Don't Take Damage";
		case BoastingType.FinishMazeInTime:
				// Uses the same minutes-and-seconds format as the status line, but applied to the
				// full desired time: 125 gives "Finish in: 2:05", and a negative value shows as
				// "0:00".
				int time = (int)boasting._condition._desiredValue;
				if(time < 0)
					time = 0;
				int min = 0;
				if(time >= 60)
				{
					min = time / 60;
				}
				time -= 60 * min;
				if(time < 10)
					return "Finish in: " + min + ":0" + time;
				else
					return "Finish in: " + min + ":" + time;
		case BoastingType.AntiTeleporter:
			// The plural check also applies to the limit here, so a limit of 1 reads "Use less
			// than 1 teleporter".
			if(plural)
				return "Use less than " + boasting._condition._desiredValue + " teleporters";
			else
				return "Use less than " + boasting._condition._desiredValue + " teleporter";
		case BoastingType.PerfectVictories:
				return "Perfect Victory Battles";
		case BoastingType.NonBarrelBreaker:
				return "Don't Break Barrels";
		case BoastingType.HealthPotionLess:
				return "Don't Use Health Potion or Die";
		case BoastingType.AvoidPrecipices:
				return "Don't Fall off a Precipice";
		case BoastingType.DontGetHitByFire:
				return "Don't Get Burnt";
		case BoastingType.DontTakeDamageFromFireworks:
				return "Don't Take Damage From Fireworks";
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Each of the three statuses loads its own clip through AssetLoader. Any other status returns
	/// null, so callers must handle a missing clip.
	/// </summary>
	public static AudioClip GetBoastingSound(BoastingType type, BoastingStatus status)
	{
		switch(status)
		{
		case BoastingStatus.Failed:			
			return (AudioClip)AssetLoader.Load("Sounds/Items/boasting_fail", typeof(AudioClip));
		case BoastingStatus.Success:
			return (AudioClip)AssetLoader.Load("Sounds/Items/boasting_success", typeof(AudioClip));
		case BoastingStatus.InProgress:
			return (AudioClip)AssetLoader.Load("Sounds/Items/boasting_progress", typeof(AudioClip));
		}
		
		return null;
	}
}
