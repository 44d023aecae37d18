using System;
using System.Linq;
using UnityEngine;

public class PlayerSaver : GameObjectSaver
{
    /// <summary>
    /// Every key starts with the character name, so characters with the same name share saved data.
    /// </summary>
    public override void SaveObject(GameObject objectToSave)
    {
        PlayerData player = objectToSave.GetComponent<PlayerData>();

        // just in case somebody has some super bizarre setup
        if (player == null)
        {
            Debug.LogError("PlayerSaver: trying to save a non-player");
            return;
        }

        PlayerPrefs.SetFloat(player._characterName + "_health", player.GetHealth());
        PlayerPrefs.SetInt(player._characterName + "_level", player.GetLevel());
        PlayerPrefs.SetInt(player._characterName + "_xp", player.GetExperiencePoints());
        PlayerPrefs.SetInt(player._characterName + "_crystals", player.GetItemCount(ItemType.Crystal));
        PlayerPrefs.SetInt(player._characterName + "_gold", player.GetItemCount(ItemType.Gold));
        PlayerPrefs.SetInt(player._characterName + "_potions", player.GetItemCount(ItemType.Potion));
        PlayerPrefs.SetInt(player._characterName + "_upgrades", player.GetItemCount(ItemType.Upgrade));
        // Only filled mount slots are written. An empty slot has any earlier saved entry removed.
        foreach (MountLocation location in Enum.GetValues(typeof(MountLocation)))
        {
            MountableData mountedItem = player.GetEquippedItem(location);
            if (mountedItem != null)
            {
                UnlockableItem itemInfo = mountedItem.gameObject.GetComponent<UnlockableItem>();
                PlayerPrefs.SetString(player._characterName + "_equip" + location, itemInfo.name);
            }
            else
            {
                PlayerPrefs.DeleteKey(player._characterName + "_equip" + location);
            }
        }

        // save all item data
        ItemStoreDataBase.getInstance().saveData();

        // save current stats lol.
        PlayerStatData stats = ScriptableObject.CreateInstance<PlayerStatData>();
        stats.InitializeWithPlayer(player);
        string statsBlobString = stats.GenerateStatsString();

        // Stats are stored locally and submitted only when a PlayerStats leaderboard ID is
        // registered. Otherwise neither happens.
        if (MazeLeaderboardID.id != null && MazeLeaderboardID.id.ContainsKey("PlayerStats"))
        {
            // save it in PlayerPrefs in case the device does not have an internet connection
            PlayerPrefs.SetString(player._characterName + "_stats", statsBlobString);

            // submit the player's stats to the server
            OpenFeint.SubmitBlobScore((long)MazeLeaderboardID.id["PlayerStats"], statsBlobString);
        }

        // The friend count is saved first so a loader knows to read cache indices 0 to count-1.
        if (GameManager.GetCurrentUser().HasFriends())
        {
            PlayerPrefs.SetInt(player._characterName + "_friends", GameManager.GetCurrentUser().GetFriends().Count);
            int count = 0;
            foreach (SocialUser friend in GameManager.GetCurrentUser().GetFriends())
            {
                // The index comes from enumeration order, so it must match how friends are read
                // back.
                friend.CacheUser(count);
                count++;
            }
        }
    }
}
