/*
 * Stores the player's cash and coin totals as PlayerPrefs integers, which read as zero before
 * anything is stored; an increment reads the total, adds the amount and writes the sum back.
 */
using UnityEngine;

public class PreferenceManager
{
	private const string PlayerCashKey = "PlayerCash";
	private const string PlayerCoinsKey = "PlayerCoins";

	public static int getPlayerCash()
	{
		return PlayerPrefs.GetInt(PlayerCashKey);
	}

	public static int getPlayerCoins()
	{
		return PlayerPrefs.GetInt(PlayerCoinsKey);
	}

	public static void incrementPlayerCash(int amount)
	{
		PlayerPrefs.SetInt(PlayerCashKey, getPlayerCash() + amount);
	}

	public static void incrementPlayerCoins(int amount)
	{
		PlayerPrefs.SetInt(PlayerCoinsKey, getPlayerCoins() + amount);
	}
}
