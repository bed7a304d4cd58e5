/*
 * Drives a gift code end to end through the bridge's Java side and checks what the wallet and
 * store hold afterwards. The constructor builds the bridge and helper objects by name, and a Store
 * whose two items have ids matching their GameObject names. Each test feeds a reward string
 * through the Java side and runs a frame so the grant lands.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 34: a gift code goes from ExchangeGift through nativeJNI to the Java side, whose gift service hands
/// the reward text back to SKGameHelper, which grants coins and items.</summary>
public class GiftCodeTests : TestWorld
{
    readonly nativeJNI bridge;

    public GiftCodeTests()
    {
        bridge = Make<nativeJNI>("nativeJNI");
        Make<SKGameHelper>("SKGameHelper");
        GameObject store = new GameObject("Store");
        foreach (string id in new[] { "air_strike_1", "shotgun" })
        {
            GameObject item = new GameObject(id);
            item.transform.parent = store.transform;
            item.AddComponent<StoreItem>().storeItemID = id;
        }
        store.AddComponent<Store>();
        store.AddComponent<Wallet>();
    }

    [Fact]
    public void ACodeOpenedAfterLoginGrantsItsCoinsAndItems()
    {
        ExchangeGift exchange = Make<ExchangeGift>();
        exchange.OpenExchange();                     // the 360 channel logs in first
        // The frame lets the login finish before its flag is checked and the exchange is opened
        // again.
        Engine.Frame();
        Assert.True(bridge.is360LoginIn);
        Assert.DoesNotContain("Android: gift code dialog open", Engine.Log);
        exchange.OpenExchange();
        Assert.Contains("Android: gift code dialog open", Engine.Log);

        AndroidJava.UnityPlayerNativeActivity.Gift("S150,1_2,16_1");
        Engine.Frame();

        Assert.Equal(150, Wallet.GetCoins());
        Assert.Equal(2, Store.GetItemQuantity("air_strike_1"));
        Assert.True(Store.GetStoreItem("shotgun").GetOwned());
    }

    [Fact]
    public void AMalformedRewardIsLoggedAndGrantsOnlyWhatCameBeforeIt()
    {
        // The coins of the first part stay granted, the item part that fails to parse and
        // everything after it give nothing, and the failure shows up once in the error log.
        AndroidJava.UnityPlayerNativeActivity.Gift("S20,1_x,1_1");
        Engine.Frame();
        Assert.Equal(20, Wallet.GetCoins());
        Assert.Equal(0, Store.GetItemQuantity("air_strike_1"));
        Assert.Single(Engine.Errors, e => e.Contains("FormatException"));
    }
}
