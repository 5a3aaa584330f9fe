/*
 * Stores game progress in PlayerPrefs through static helpers: a vote total guarded by an MD5
 * digest, shoe levels, store unlock and "new item" flags, consumable counts, equipped items per
 * slot, tutorial and rate flags, local run stats, sound and music settings, and Facebook identity.
 * Flags are ints where 1 means set, and a missing key reads as 0, or as the default given. Item
 * keys join the StoreState enum name with the index. The vote total is written with its digest and
 * date in IncreaseTotalVotes, and LoadTotalVotes rebuilds the digest from the stored values,
 * reading 0 when they differ.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class SaveData : MonoBehaviour 
{
	/// <summary>
	/// The enum names are part of the "Equipped_&lt;name&gt;" keys, so renaming a value loses what
	/// players have saved for that slot.
	/// </summary>
	public enum EquipType
	{
		Character,
		Hat,
		Face,
		Suit,
		Follower,
		None
	}
	
	///----VOTE STORING-----///
	
	public static void IncreaseTotalVotes(int amount)
	{
		// Because LoadTotalVotes reads 0 when the digest fails, adding to a rejected total starts
		// again from amount; with a valid stored 50 and amount 10, the new total is 60.
		int votesToSave = LoadTotalVotes() + amount;
		PlayerPrefs.SetInt("TotalVotes", votesToSave);
		
		// The date string is hashed with the total and then saved, so the digest is rebuilt from
		// exactly the string that was stored.
		String dateString = DateTime.Now.ToString("MM_dd_yyyy");
		// The digest input is the total as text, then the MM_dd_yyyy date, then the fixed salt
		// string; for a total of 60 it starts with "60".
		PlayerPrefs.SetString("Meh", WebDB.Md5Sum("" + votesToSave + dateString + "VOTE_HASH_SALT_PLACEHOLDER" ));
		PlayerPrefs.SetString("Date", dateString);
	}
	
	public static int LoadTotalVotes()
	{
		int votes = PlayerPrefs.GetInt("TotalVotes", 0);
		
		// A total of 0 or less skips the digest check and is returned as read.
		if (votes > 0)
		{
			// If no date was stored, today's date is used instead, so only a digest made today
			// would match.
			String dateString = PlayerPrefs.GetString("Date", DateTime.Now.ToString("MM_dd_yyyy"));
			String hashString = PlayerPrefs.GetString("Meh", "");
			
			string md5 = WebDB.Md5Sum("" + votes + dateString + "VOTE_HASH_SALT_PLACEHOLDER" );
			
			// On a mismatch the event logs the stored total and the total reads as 0, but the
			// stored keys are left as they were.
			if (hashString != md5)
			{
				Dictionary<string, string> stats = new Dictionary<string,string>();
				stats.Add("votes", "" + votes);
      			FlurryManager.LogEventWithParameters("Votes_Corrupt", stats);
				
				votes = 0;
			}
		}
		
		return votes;
	}
	
	/// <summary>
	/// Marks BuyVotes item 0 as purchased through the normal unlock key and also sets a separate
	/// flag that HasCounterfeitVotes reads.
	/// </summary>
	public static void UnlockCounterfeitVotes()
	{
		UnlockItem(Store.StoreState.BuyVotes, 0);
		PlayerPrefs.SetInt("CounterfeitVotes", 1);
	}
	
	public static bool HasCounterfeitVotes()
	{
		return PlayerPrefs.GetInt("CounterfeitVotes") == 1 ? true : false;
	}
	
	///----SHOE STORING-----///
	public static void SaveShoeLevel(int ID, int level)
	{
		PlayerPrefs.SetInt("Shoe_" + ID + "_Level", level);
	}
	
	public static int GetShoeLevel(int ID)
	{
		// A shoe that was never saved reads as level 0.
		return PlayerPrefs.GetInt("Shoe_" + ID + "_Level");
	}
	
	///----ITEM STORING-----///
	
	public static bool IsItemPurchased(Store.StoreState state, int index)
	{
		// For state BuyVotes and index 0 the key is "BuyVotes_0_Unlocked".
		return PlayerPrefs.GetInt(Enum.GetName(typeof(Store.StoreState), state) + "_" + index + "_Unlocked") == 1 ? true : false;
	}
	
	public static void UnlockItem(Store.StoreState state, int index)
	{
		PlayerPrefs.SetInt(Enum.GetName(typeof(Store.StoreState), state) + "_" + index + "_Unlocked", 1); 
	}
	
	public static void NewItemClicked(Store.StoreState state, int index)
	{
		// Uses a different key with a "New Item " prefix, so whether an item has been clicked is
		// kept apart from whether it was bought.
		PlayerPrefs.SetInt("New Item " + Enum.GetName(typeof(Store.StoreState), state) + "_" + index + "_Unlocked", 1);
	}
	
	public static bool CheckNewItemClicked(Store.StoreState state, int index)
	{
		return PlayerPrefs.GetInt("New Item " + Enum.GetName(typeof(Store.StoreState), state) + "_" + index + "_Unlocked") == 1 ? true : false;
	}
	
	///----CONSUMABLE STORING-----///
	
	public static void AddConsumable(int count, int index)
	{
		// Read, add, write, with no clamping: a negative count subtracts, and the stored count can
		// drop below zero.
		PlayerPrefs.SetInt("Consumable_" + index + "_Count", PlayerPrefs.GetInt("Consumable_" + index + "_Count") + count);
	}

	public static int GetNumConsumables(Consumable index)
	{
		// The key uses the enum's integer value, so it matches the int index passed to
		// AddConsumable and UsedConsumable.
		return PlayerPrefs.GetInt("Consumable_" + (int)index + "_Count", 0);
	}
	
	public static bool HasAnyStartingConsumables()
	{	
		// Only Consumable values 0 through 5 are checked.
		for (int i = 0; i < 6; i++)
		{
			if (GetNumConsumables((Consumable)i) > 0)
			{
				return true;	
			}
		}	
		
		return false;
	}
	
	public static void UsedConsumable(int index)
	{
		// Decrements by one with no lower bound, so calling it at 0 stores -1.
		PlayerPrefs.SetInt("Consumable_" + index + "_Count", PlayerPrefs.GetInt("Consumable_" + index + "_Count") - 1);
	}

	///----ACCESSORY STORING-----///
	
	public static void EquipItem(EquipType type, int index)
	{
		PlayerPrefs.SetInt("Equipped_" + type.ToString(), index);
	}
	
	public static int GetEquipItem(EquipType type)
	{
		// -1 is returned when nothing has been equipped for that slot.
		return PlayerPrefs.GetInt("Equipped_" + type.ToString(), -1);
	}
	
	public static bool InitialMoneyGiven()
	{
		// Checks the vote digest key, which is first written by IncreaseTotalVotes, so this tells
		// whether a vote total has ever been saved.
		if (PlayerPrefs.GetString("Meh", String.Empty) == String.Empty)
			return false;
		return true;
	}
	
	public static void SaveTutorialShown()
	{
		PlayerPrefs.SetInt("ShownTutorial", 1);
	}	
	
	public static bool ShownTutorial()
	{
		return PlayerPrefs.GetInt("ShownTutorial") == 1 ? true : false;
	}
	
	///----RATE BUTTON REMOVE-----///
	public static void RateButtonClicked()
	{
		PlayerPrefs.SetInt("Rated", 1);	
	}
	
	public static bool GetRateButtonClicked() 
	{
		return PlayerPrefs.GetInt("Rated") == 1 ? true : false;	
	}
	
	
	///-----LOCAL STATS-----///
	public static bool LocalStatUpdate(int distance, int votes)
	{
		bool newRecord = false;
		int storedValue = PlayerPrefs.GetInt("LocalBestDistance", 0);
		// Only a strictly greater distance counts as a record; equalling the best returns false.
		if (distance > storedValue)
		{
			PlayerPrefs.SetInt("LocalBestDistance", distance);
			newRecord = true;
		}
		
		storedValue = PlayerPrefs.GetInt("LocalBestVotes", 0);
		// The best vote count is updated here but does not affect the returned record flag.
		if (votes > storedValue)
		{
			PlayerPrefs.SetInt("LocalBestVotes", votes);
		}
		
		// The running totals and the game count grow on every call, whether or not a record was
		// set.
		storedValue = PlayerPrefs.GetInt("TotalDistanceRun", 0);
		PlayerPrefs.SetInt("TotalDistanceRun", storedValue + distance);
		
		storedValue = PlayerPrefs.GetInt("TotalVotesCollected", 0);
		PlayerPrefs.SetInt("TotalVotesCollected", storedValue + votes);
		
		storedValue = PlayerPrefs.GetInt("TotalGames", 0);
		PlayerPrefs.SetInt("TotalGames", storedValue + 1);
		
		return newRecord;
	}
	
	public static int GetLocalBestDistance()
	{
		return PlayerPrefs.GetInt("LocalBestDistance", 0);
	}
	
	public static int GetLocalBestVotes()
	{
		return PlayerPrefs.GetInt("LocalBestVotes", 0);
	}
	
	public static int GetTotalDistanceRun()
	{
		return PlayerPrefs.GetInt("TotalDistanceRun", 0);
	}
	
	public static int GetTotalVotesCollected()
	{
		return PlayerPrefs.GetInt("TotalVotesCollected", 0);
	}
	
	public static int GetTotalGames()
	{
		return PlayerPrefs.GetInt("TotalGames", 0);
	}
	
	///----SETTINGS-----///
	public static void SaveSoundEnabled(bool value)
	{
		PlayerPrefs.SetInt("SoundEnabled", value ? 1 : 0);
	}
	
	public static void SaveMusicEnabled(bool value)
	{
		PlayerPrefs.SetInt("MusicEnabled", value ? 1 : 0);
	}
	
	public static bool GetSoundEnabled()
	{
		// Sound and music default to enabled when never saved, while Facebook defaults to
		// disabled.
		return PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
	}
	
	public static bool GetMusicEnabled()
	{
		return PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
	}

	///----FACEBOOK-----///
	public static void SetFacebookInfo(string id, string name)
	{		
		PlayerPrefs.SetString("FBID", id);
		PlayerPrefs.SetString("FBName", name);
	}
	
	public static string GetFacebookID()
	{
		// Without a default, a missing key reads as an empty string.
		return PlayerPrefs.GetString("FBID");
	}
	
	public static string GetFacebookName()
	{
		return PlayerPrefs.GetString("FBName");
	}
	
	public static void SaveFacebookEnabled(bool value)
	{
		PlayerPrefs.SetInt("FacebookEnabled", value ? 1 : 0);
	}
	
	public static bool GetFacebookEnabled()
	{
		return PlayerPrefs.GetInt("FacebookEnabled", 0) == 1;
	}

}
