/*
 * Shows the spendable coin balance on a FastDigits counter, a TextMesh, or both. Wallet events,
 * enabling and level loads only mark the display dirty. Update then rereads `Wallet.GetCoins()`
 * once, so several changes in one frame cost one refresh, and the event arguments are ignored.
 */
using UnityEngine;

public class WalletDisplay : MonoBehaviour 
{
	public SlideOnOff slideOnOff;
	public FastDigits fastDigits;
	public TextMesh text;
	
	/// <summary>
	/// Starts true so the first Update shows the balance even before any wallet event arrives.
	/// </summary>
	private bool displayDirty = true;
	
	//references
	void Start()
	{
		Wallet.onCoinsAdded += CoinsAdded;
		Wallet.onCoinsSpent += CoinsChanged;
		Wallet.onCoinsSet += CoinsChanged;
		displayDirty = true;
	}
	
	//references
	void OnDestroy()
	{
		// The Wallet events are static, so without this they would keep calling into a destroyed
		// component.
		Wallet.onCoinsAdded -= CoinsAdded;
		Wallet.onCoinsSpent -= CoinsChanged;
		Wallet.onCoinsSet -= CoinsChanged;
	}
	
	// Turn on amount
	void OnEnable()
	{
		displayDirty = true;
	}
	
	// New level loaded, get a fresh dose of displays
	void OnLevelWasLoaded( int levelIndex )
	{
		displayDirty = true;	
	}
	
	// Sets up a display based on coins
	private void SetValues()
	{
		displayDirty = false;
		
		//set the values
	  	int walletCoins = Wallet.GetCoins();
		
		//fastDigits
		if (fastDigits)
		{
			fastDigits.SetDigits(walletCoins);
		}
		
		//textmesh
		if (text)
		{
			text.text = "r" + walletCoins.ToString();
		}
	}
	
	//added coins, play something cool
	// Make the sprites fly in place
	public void CoinsAdded( int totalCoins ) 
	{
		// Only additions slide the display on. Spending and setting just refresh the number.
		if (null != slideOnOff) slideOnOff.SlideOn();
		displayDirty = true;
	}
	
	// Not so cool
	public void CoinsChanged( int totalCoins )
	{
		displayDirty = true;	
	}
	
	//check textmesh update
	void Update()
	{
		if (displayDirty == true)
		{
			SetValues();
		}
	}
}
