/*
 * Flies a picked-up coin from its spot to the on-screen coin counter and credits the wallet on
 * arrival. Start fixes the start point and the counter's world position, then calls Collect at
 * once or after startDelay. Update raises blend and lerps the coin between the two points; when
 * blend reaches 1 it credits coins and returns the object to the pool.
 */
using UnityEngine;

public class CoinPickedUp : MonoBehaviour
{
	public float blendSpeed = 3.0F;
	public int coinsValue = 1;//The value added when the coin is collected
	public string cameraTag = "MainCamera";
	public float startDelay;
	public int repeat;
	
	Vector3 viewPortCoinCounterPostion = new Vector3(0.15F, 0.95f, 0);
	
	public Transform collectNode;
	
	float blend;
	
	Vector3 worldSpaceCoinCounterPosition;
	Vector3 pickedUpPosition;
	BlinkerParameters blinker;
	
	Camera cam;
	
	bool pickedUp;
	
	int addcoinvalue;
	
	void Start()
	{
		cam = CachedUniqueTagObjectMap.GetObject(cameraTag).camera;
		collectNode.renderer.enabled = true;	//Make the coin sprite visible
		pickedUp = false;
		blend = 0;
		collectNode.localPosition = Vector3.zero;
		// The start point is taken once, after the node is reset onto the coin.
		pickedUpPosition = collectNode.position;
		
		// The z distance from camera to coin is used as the viewport depth, so the counter target
		// sits at the coin's depth; it is fixed here and does not follow later camera moves.
		viewPortCoinCounterPostion.z = pickedUpPosition.z - cam.transform.position.z;
		worldSpaceCoinCounterPosition = cam.ViewportToWorldPoint(viewPortCoinCounterPostion);
		
		if(startDelay>0)	//Delay before the coin starts flying to the counter
		{
			// While waiting, Update keeps the coin at pickedUpPosition because blend is 0.
			Invoke("Collect",startDelay);
		}
		else
		{
			Collect();
		}
	}
	
	//Change the status to picked up
	void Collect()
	{
		pickedUp = true;
		blend = 0;
	}
	void Update()
	{
		if(pickedUp)
		{
			// At the default blendSpeed of 3, blend reaches 1 after about 0.33 seconds of the
			// capped real-time delta.
			blend += DeltaRealtime.deltaRealtimeCapped*blendSpeed; 
			if(blend >= 1)//The coin has reached the counter
			{
				// The credited amount depends on Store.TaoZhuangNumber: 0, 2 and 4 give
				// coinsValue, 3 and 5 give double, 1 doubles on a random draw, and any other value
				// credits nothing but still removes the coin.
				switch (Store.TaoZhuangNumber)
                {
                    case 0:
                        InGameAchievementManager.ReportAchievement("gold_farmer", coinsValue);
                        Wallet.AddCoins(coinsValue, false);
                        break;
                    case 1:
                        // A draw above 0.5 doubles, giving roughly even odds.
                        bool bIsRandom = (0.5f < UnityEngine.Random.Range(0f, 1f)) ? true : false;

                        if ( bIsRandom )
                        {
                            InGameAchievementManager.ReportAchievement("gold_farmer", coinsValue * 2);
                            Wallet.AddCoins(coinsValue * 2, false);
                        }
                        else
                        {
                            InGameAchievementManager.ReportAchievement("gold_farmer", coinsValue);
                            Wallet.AddCoins(coinsValue, false);
                        }
                        break;
                    case 2:
                        InGameAchievementManager.ReportAchievement("gold_farmer", coinsValue);
                        Wallet.AddCoins(coinsValue, false);
                        break;
                    case 3:
                        InGameAchievementManager.ReportAchievement("gold_farmer", (coinsValue * 2));
                        Wallet.AddCoins(coinsValue * 2, false);
                        break;
                    case 4:
                        InGameAchievementManager.ReportAchievement("gold_farmer", coinsValue);
                        Wallet.AddCoins(coinsValue, false);
                        break;
                    case 5:
                        InGameAchievementManager.ReportAchievement("gold_farmer", (coinsValue * 2));
                        Wallet.AddCoins(coinsValue * 2, false);
                        break;
                    default:
                        break;
                }

				collectNode.renderer.enabled = false;//Hide the coin sprite
				pickedUp = false;//back to not picked mode
				// The coin goes back to the pool only after its value is credited and the sprite
				// is hidden.
				ObjectPoolManager.DestroyPooled(gameObject);
			}
		}
		// Runs every frame, picked up or not, so the lerp with blend 0 holds the coin at its
		// start.
		collectNode.position = Vector3.Lerp(pickedUpPosition,worldSpaceCoinCounterPosition,blend);//Update the coin position
	}
}
