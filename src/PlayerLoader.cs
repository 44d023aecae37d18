/*
 * Restores a PlayerData from PlayerPrefs using keys prefixed with the character name. It reads
 * health, level, experience, item counts, the last region, landmark and maze from a stats string,
 * the friends list and equipped items. Missing keys fall back to defaults such as level 1, 10
 * gold, one crystal and one potion. Equipment is restored only when ItemStoreDataBase exists. That
 * happens after unlocking initial items and before loadPlayerEquippedData runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerLoader : GameObjectLoader
{
    public override void LoadObject(GameObject objectToLoad)
    {
        PlayerData player = objectToLoad.GetComponent<PlayerData>();

        if (null == player)
        {
            Debug.LogError("PlayerSaver: trying to save a non-player");
            return;
        }

        //load player stats
        player.SetHealth(PlayerPrefs.GetFloat(player._characterName + "_health", CharacterData.DEFAULT_MAX_HEALTH));
        player.SetLevel(PlayerPrefs.GetInt(player._characterName + "_level", 1));
        player.SetExperience(PlayerPrefs.GetInt(player._characterName + "_xp", 0));

        //load player's items
        player.SetItemQuantity(ItemType.Crystal, PlayerPrefs.GetInt(player._characterName + "_crystals", 1));
        player.SetItemQuantity(ItemType.Gold, PlayerPrefs.GetInt(player._characterName + "_gold", 10));
        player.SetItemQuantity(ItemType.Potion, PlayerPrefs.GetInt(player._characterName + "_potions", 1));
        player.SetItemQuantity(ItemType.Upgrade, PlayerPrefs.GetInt(player._characterName + "_upgrades", 0));

        //load player stat info
        string playerStatString = PlayerPrefs.GetString(player._characterName + "_stats", string.Empty);
        // An unsaved player gives an empty stats string to parse. Only the last-location fields
        // are used here.
        PlayerStatData stats = ScriptableObject.CreateInstance<PlayerStatData>();
        stats.InitializeWithStatString(playerStatString);
        player.SetLastLandmark(stats._lastRegion, stats._lastLandmark, stats._lastMaze);

        //load player's friends
        int numFriends = PlayerPrefs.GetInt(player._characterName + "_friends", 0);
        List<SocialUser> friends = new List<SocialUser>();
        // Friends are read from cache slots 0 to numFriends - 1 in order.
        for (int i = 0; i < numFriends; i++)
        {
            SocialUser newFriend = SocialUser.CreateUser();
            newFriend.LoadUserInfoFromCache(i);
            friends.Add(newFriend);
        }
        // With zero saved friends, SetFriends is not called, so the current user's list is left
        // unchanged.
        if (friends.Count > 0)
        {
            GameManager.GetCurrentUser().SetFriends(friends);
        }

        if (ItemStoreDataBase.Exists())
        {
            ItemStoreDataBase.getInstance().unlockInitialItems(player);
            //Load player equip
            foreach (MountLocation loc in Enum.GetValues(typeof(MountLocation)))
            {
                // The key ends with the MountLocation value's name. An empty string means no item
                // is saved for that slot, and it is skipped.
                string playerEquip = PlayerPrefs.GetString(player._characterName + "_equip" + loc, string.Empty);
                if (playerEquip != string.Empty)
                {
                    LoadPlayerEquip(player, playerEquip);
                }
            }
            ItemStoreDataBase.getInstance().loadPlayerEquippedData();
        }
    }

    private void LoadPlayerEquip(PlayerData player, string itemName)
    {
        //try to get item from items player has
        MountableData item = ItemStoreDataBase.getInstance().CreateItemByName(itemName);
        if (null == item)
        {
            //try to get an item that's not owned by player
            item = ItemStoreDataBase.getInstance().CreateItem(itemName);
            if (null == item)
            {
                Debug.LogWarning("PlayerLoader: can't find item " + itemName + " to equip player with.");
                return;
            }
        }
        player.EquipItem(item);
    }
}
