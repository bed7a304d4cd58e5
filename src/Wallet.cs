/*
 * Keeps the player's coin balance in static fields as a running total of coins ever added
 * (`coins`) and a running total spent (`coinsSpent`). The spendable balance is always the
 * difference between the two. A single Wallet component must have run Awake before the static
 * methods that play sounds, spend, award or save will do anything. Changes are announced through
 * three static events. The state is saved and loaded in two tagged formats: a binary stream
 * (`Write`/`Read`) and a flat string list (`Save`/`Load`). Both formats end with `ID_WALLET_END`.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class Wallet : MonoBehaviour 
{
	/// <summary>
	/// Set by the first Wallet to run Awake. `SpendCoins`, `AwardCoins`, `AddCoins`,
	/// `DeactivateCoinMint` and `SaveWallet` return early while this is null.
	/// </summary>
	private static Wallet walletInstance = null;
	
	// Public
	public AudioClip coinsSound;
	public AudioClip coinSound;
	public AudioSource audioSource;
	public bool clearWalletData; //DEBUG
	
	// Events and handlers
	public static System.Action<int> onCoinsAdded = null;
	/// <summary>
	/// Like `onCoinsAdded`, this is raised with the gross `coins` total, not the spendable balance.
	/// `onCoinsSet` gets `coins` from `SetCoins` and `Load`, but `GetCoins()` from `Read`.
	/// </summary>
	public static System.Action<int> onCoinsSpent = null;
	public static System.Action<int> onCoinsSet = null;
	
	// CSV text, for testing
	private static Dictionary<string, int> eu = null;
	private static Dictionary<string, int> ev = null;
	
	// Saved data
	private static int coins = 0;
	/// <summary>
	/// Spending never lowers `coins`; it raises this counter instead. For example, `coins` 100 and
	/// `coinsSpent` 30 give a balance of 70.
	/// </summary>
	private static int coinsSpent = 0;
	private static int coinMintValue = 1; //how many coins should we shove when adding them
	
	// Coin awards
	private static List<string> awards = new List<string>(100);
	
	// Get the coin awards
	public static List<string> GetClaimedAwards()
	{
		// Returns the live list itself, so changes made by a caller change the wallet's awards.
		return awards;
	}
	
	// Set the coin awards
	public static void SetClaimedAwards( List<string> newAwards)
	{
		// Replaces the contents in place, so lists already obtained from `GetClaimedAwards` see
		// the new awards.
		List<string> copy = new List<string>(newAwards);
		awards.Clear();
		awards.AddRange(copy);
	}
	
	// Sets the internal coin Mint value to a particular value
	public static void SetCoinMintValue(int newValue)
	{
		coinMintValue = newValue;
	}
	
	// Sets the coins to a particular value. Extreme care should be used with this call!
	public static void SetCoins(int newValue)
	{
		coins = newValue;
		// `coinsSpent` is left as it is, so the balance becomes `newValue - coinsSpent`. For
		// example, `SetCoins(50)` with 20 spent leaves 30 spendable.
		if (null != onCoinsSet) onCoinsSet(coins);
	}
	
	// Get the current coin mint value
	public static int GetCoinMintValue()
	{
		return coinMintValue;
	}
	
	// Returns the coins the player can spend
	public static int GetCoins()
	{
		// Clamped so the balance never shows below zero. With `coins` 10 and `coinsSpent` 15 this
		// returns 0.
		return Mathf.Max(0, coins - coinsSpent);
	}
	
	// Spends coins from the user wallet. Returns TRUE if the player has the coins to spend.
	// FALSE otherwise
	public static bool SpendCoins( int cost ) 
	{
		if (null == walletInstance) return false;
		return walletInstance.SpendCoinsInternal(cost);
	}
	
	// Activates a coin mint to the specified level, which means there will be
	// an increase in the amount of money awarded when calling AddCoin(s)
	// This gets deactivated by calling DeactivateCoinMint()
	public static void ActivateCoinMint(int level)
	{
		// The mint can only be raised here. With the mint at 1, level 2 sets it to 3 and level 1
		// sets it to 2. Level 0 is below the current mint, so nothing changes.
		if (level >= coinMintValue)
		{
			coinMintValue = 1 + level;
		}
	}
	
	// Deactivates any coin mint up to a particular level
	public static void DeactivateCoinMint(int level)
	{
		if (null == walletInstance) return;
		// The mint becomes `level` itself whenever `level` does not exceed it. For example, after
		// `ActivateCoinMint(2)` has set 3, `DeactivateCoinMint(2)` gives 2 and
		// `DeactivateCoinMint(1)` gives 1.
		if (level <= coinMintValue)
		{
			coinMintValue = 1 + (level - 1);
		}
	}
	
	// References
	private void Awake() 
	{
		// The first instance becomes the singleton. Later ones remove only their own Wallet
		// component, not their GameObject.
		if (null == walletInstance) 
		{
			walletInstance = this;
		}else if (walletInstance != this)
		{
			Destroy(this);
		}

	}
	
	// Increments the coins in the player's wallet
	public static void AddCoinWithMint(int initialValue)
	{
		AddCoinWithMint(initialValue, true);
	}

	// Increments the coins in the player's wallet
	public static void AddCoinWithMint(int initialValue, bool playSound)
	{
		// No mint, just direct value
		int value = initialValue;
		// The multiplier is applied only when an instance exists. Without one, `AddCoins` returns
		// without adding anything anyway.
		if (null != walletInstance) value = initialValue * coinMintValue;
		AddCoins(value, playSound);
	}
	
	// Has the player gotten this award
	public static bool ClaimedAward(string awardName)
	{
		return awards.Contains(awardName);
	}
	
	// Increments the coins in the player's wallet based on the given award name
	public static void AwardCoins(string awardName, int newCoins)
	{
		// Awards default to silent, while plain `AddCoins` defaults to playing a sound.
		AwardCoins(awardName, newCoins, false );
	}
	
	// Increments the coins in the player's wallet based on the given award name
	public static void AwardCoins(string awardName, int newCoins, bool playSound)
	{
		if (null == walletInstance) return;
		// The name is recorded before the coins are paid, so each award name pays out at most
		// once.
		if (awards.Contains( awardName ) ) return;
		awards.Add( awardName );
		AddCoins( newCoins, playSound );	
	}
	
	// Increments the coins in the player's wallet
	public static void AddCoin()
	{
		AddCoins(1);
	}
	
	// Increments the coins in the player's wallet
	public static void AddCoins(int newCoins)
	{
		AddCoins( newCoins, true );
	}
		
	// Increments the coins in the player's wallet
	public static void AddCoins(int newCoins, bool playSound)
	{
		if (null == walletInstance) return;
		
		// Play a sound first
		if (newCoins > 0 && playSound == true)
		{
			AudioClip audioClip = walletInstance.coinsSound;
			// Integer division chooses the single-coin sound when the amount is one minted unit.
			// With a mint of 3, adding 3 or 4 gives 1 (single-coin sound), while adding 6 gives 2
			// (multi-coin sound).
			if ((newCoins / coinMintValue) == 1)
			{
				audioClip = walletInstance.coinSound;	
			}
			// The source is stopped before the clip is swapped, so each addition restarts the
			// sound from its beginning.
			walletInstance.audioSource.Stop();
			walletInstance.audioSource.clip = audioClip;
			walletInstance.audioSource.Play();
		}
		
		coins = coins + newCoins;
		// The achievement receives the spendable balance after the addition, not the amount just
		// added.
		InGameAchievementManager.ReportAchievement("money_bags", GetCoins());
		
		// Fire callbacks
		if (null != onCoinsAdded) onCoinsAdded(coins);
	}
	
	/// <summary>
	/// The spend is rejected when the balance is below `cost`. For example, a balance of 50 and a
	/// cost of 30 raise `coinsSpent` by 30 and leave 20.
	/// </summary>
	private bool SpendCoinsInternal( int cost )
	{
		// If the player does not have enough money to spend
		if (GetCoins() < cost) return false;
		
		// Check how much has been spent already
		coinsSpent = coinsSpent + cost;
		InGameAchievementManager.ReportAchievement("big_spender", cost);
		
		if (null != onCoinsSpent) onCoinsSpent(coins);
		
		return true;
	}
	
	public static void SaveWallet()
	{
		if (null == walletInstance) return;
		// Saving is handed to SaveGameManager's save-store event rather than writing anything
		// here.
		SaveGameManager.Trigger(SaveGameManager.onSaveStoreEvent, true);
	}
	
	// ID Tags
	const string ID_COINS = "ID_COINS";
	/// <summary>
	/// Each value is preceded by its tag, and `Read` and `Load` dispatch on these strings. Changing
	/// their text stops existing saves from matching.
	/// </summary>
	const string ID_COINS_SPENT = "ID_COINS_SPENT";
	const string ID_AWARDS = "ID_AWARDS";
	const string ID_COIN_MINT = "ID_COIN_MINT";
	const string ID_WALLET_END = "ID_WALLET_END";
	
	// Special save file work
	public static void Write(ref BinaryWriter writer)
	{
		// The binary layout is tag then Int32 for coins, spent and mint. Then come the `ID_AWARDS`
		// tag, the award count and each name, and finally the end tag, which `Read` needs in order
		// to stop.
		writer.Write(ID_COINS);
		writer.Write(coins);
				
		writer.Write(ID_COINS_SPENT);
		writer.Write(coinsSpent);
		
		writer.Write(ID_COIN_MINT);
		writer.Write(coinMintValue);
		
		writer.Write(ID_AWARDS);
		writer.Write(awards.Count);
		for (int i=0; i<awards.Count; ++i)
		{
			writer.Write(awards[i]);	
		}
		
		writer.Write(ID_WALLET_END);
	}
	
	// Special save file work
	public static void Read(ref BinaryReader reader, bool mergeLoad)
	{
		bool hasCoins = false;
		// Reads tags until `ID_WALLET_END`. The reader must be positioned at the start of a block
		// produced by `Write`.
		while (true)
		{
			string strMark = reader.ReadString();
			if (strMark == ID_COINS)
			{
				int tmpCoins = reader.ReadInt32();
				// A merge keeps the larger of the saved and current values. For example, 100 saved
				// coins against 120 current keeps 120.
				if (mergeLoad)
				{
					tmpCoins = Mathf.Max(tmpCoins, coins);	
				}
				coins = tmpCoins;
				hasCoins = true;
			}else if (strMark == ID_COINS_SPENT)
			{
				// Spent amount
				int tmpSpent = reader.ReadInt32();	
				if (mergeLoad)
				{
					tmpSpent = Mathf.Max(tmpSpent, coinsSpent);	
				}
				coinsSpent = tmpSpent;
				hasCoins = true;
			}else if (strMark == ID_COIN_MINT)
			{
				// Coin mint value again
				int tmpMintValue = reader.ReadInt32();
				if (mergeLoad)
				{
					tmpMintValue = Mathf.Max(tmpMintValue, coinMintValue);
				}
				coinMintValue = tmpMintValue;
			}else if (strMark == ID_AWARDS)
			{
				// Coin awards
				int awardCount = reader.ReadInt32();
				// A merge adds saved names to the current awards, while a plain load replaces
				// them. In both cases names already present are skipped.
				if (!mergeLoad)
				{
					awards.Clear();	
				}
				for (int i=0; i<awardCount; ++i)
				{
					string award = reader.ReadString();	
					if (!awards.Contains(award))
					{
						awards.Add(award);
					}
				}
			}else if (strMark == ID_WALLET_END)
			{
				break;	
			}
		}
		
		if (hasCoins)
		{
			// Clamping `coinsSpent` down to `coins` keeps the balance at zero or above. With
			// `coins` 40 and spent 55, spent becomes 40 and the balance is 0.
			if (coins < coinsSpent)
			{
				coinsSpent = coins;	
			}
			
			if (null != onCoinsSet) onCoinsSet(GetCoins());
		}
	}

	// Save a wallet state
	public static void Save( ref List<string> saveList )
	{
		// The text layout mirrors `Write` but carries no mint value, and `Load` never reads one.
		saveList.Add(ID_COINS);
		saveList.Add(coins.ToString());
		
		saveList.Add(ID_COINS_SPENT);
		saveList.Add(coinsSpent.ToString());
				
		// Coin awards
		saveList.Add(ID_AWARDS);
		saveList.Add(awards.Count.ToString());
		saveList.AddRange(awards);

		saveList.Add(ID_WALLET_END);
	}

	// Load wallet settings
	public static void Load( ref int index, string[] elements)
	{
		// In this mode the wallet block is skipped without loading, leaving `index` on the end tag
		// or at the end of the array.
		if (LegacyAwardPrompt.testLegacyLoadAward)
		{
			while (index < elements.Length && elements[index] != ID_WALLET_END) ++index;
			return;	
		}
		
		// After each tag, `index` is moved onto its value before parsing. `int.Parse` throws on
		// malformed text. Awards are appended to the current list. The loop breaks with `index` on
		// `ID_WALLET_END`.
		while (index < elements.Length)
		{
			if (elements[index] == ID_COINS)
			{
				++index;
				coins = int.Parse(elements[index]);
			}else if (elements[index] == ID_COINS_SPENT)
			{
				++index;
				coinsSpent = int.Parse(elements[index]);
			}else if (elements[index] == ID_AWARDS)
			{
				// Coin awards
				++index;
				int awardCount = int.Parse(elements[index]);
				for (int i=0; i<awardCount; ++i)
				{
					++index;
					awards.Add(elements[index]);
				}
			}else if (elements[index] == ID_WALLET_END)
			{
				// Spent amount
				if (coins < coinsSpent)
				{
					coinsSpent = coins;	
				}
				
				if (null != onCoinsSet) onCoinsSet(coins);
				break;
			}
			++index;
		}
	}
}
