/*
 * Holds a player's save summary. It can be filled from live PlayerData, written as a
 * semicolon-separated string of nine fields, read back from that string, and used to re-equip
 * items by name. The field order in GenerateStatsString and InitializeWithStatString must match.
 * The equipment field is itself a colon-joined list of item names.
 */
using System;
using UnityEngine;

public class PlayerStatData : ScriptableObject 
{
	
	public void InitializeWithPlayer(PlayerData player)
	{
		_lastPlay = DateTime.Now;
		_level = player.GetLevel();
		_gold =  player.GetItemCount(ItemType.Gold);
		_lastRegion = player.GetLastRegion();
		_lastLandmark = player.GetLastLandmark();
		_lastMaze = player.GetLastMaze();
		_progress = StatsTracker.GetInstance().GetOverallProgress();
		_boastingsCompleted = StatsTracker.GetInstance().GetOverallBoastings();	
		_equipmentString = GenerateEquipmentString(player);
	}
	
	public void InitializeWithStatString(string statString)
	{
		// Defaults are set first, so an empty or short string leaves known values.
		_gold = _level = _boastingsCompleted = 0;
		_lastRegion = "Unknown";
		_lastLandmark = "Unknown";
		_lastMaze = "Unknown";
		_equipmentString = string.Empty;
		_progress = 0.0f;
		_lastPlay = new DateTime(0);
		
		if (statString==null || statString == string.Empty)
			return;
		
		string[] tokens = statString.Split(';');
		// A string with fewer than nine fields keeps every default.
		if (tokens.Length < 9)
			return;
		
		_lastPlay = DateTime.Parse(tokens[0]);
		// Level is parsed as a short, so the stored value must fit in that range.
		_level = short.Parse(tokens[1]);
		_gold = int.Parse(tokens[2]);
		_lastRegion = tokens[3];
		_lastLandmark = tokens[4];
		_lastMaze = tokens[5];
		_progress = float.Parse(tokens[6]);
		_boastingsCompleted = int.Parse(tokens[7]);	
		_equipmentString = tokens[8];			
	}
	
	public string GenerateStatsString()
	{
		string playerStatsString = string.Empty;
		
		// DateTime and float values are written in the current culture format, and they are parsed
		// back with the current culture as well.
		playerStatsString+=_lastPlay + ";";
		playerStatsString+=_level + ";";
		playerStatsString+=_gold + ";";
		playerStatsString+=_lastRegion + ";";
		playerStatsString+=_lastLandmark + ";";
		playerStatsString+=_lastMaze + ";";
		playerStatsString+=_progress + ";";
		playerStatsString+=_boastingsCompleted + ";";
		playerStatsString+=_equipmentString;

		return playerStatsString;
	}
	
	private string GenerateEquipmentString(PlayerData player)
	{
		string equipmentString = string.Empty;
		foreach (MountableData item in player.GetEquippedItems().Values)
		{
			UnlockableItem uItem = item.GetComponent<UnlockableItem>();
			// Each name is followed by a colon, as in "Sword:Helm:".
			equipmentString+=uItem.name+":";
		}

		return equipmentString;
	}
	
	public void EquipPlayer(PlayerData player)
	{	
		if (_equipmentString==null || _equipmentString == string.Empty)
			return;
		
		// The trailing colon makes Split give a final empty name. That name goes to CreateItem
		// like the others, and only non-null results are equipped.
		string [] itemNames = _equipmentString.Split(':');
		
		for (int i=0, count=itemNames.Length; i<count; ++i)
		{
			string itemName = itemNames[i];
			MountableData item = ItemStoreDataBase.getInstance().CreateItem(itemName);
			if (item!=null)
			{
				player.EquipItem(item);
			}			
		}
	}
	
	public DateTime _lastPlay;
	public int _level;
	public int _gold;
	public string _lastRegion;
	public string _lastLandmark;
	public string _lastMaze;
	public string _equipmentString;
	public float _progress;
	public int _boastingsCompleted;
}
