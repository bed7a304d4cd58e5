/*
 * Runs game code that speaks HTTP against a local GameServer. The constructor starts the server
 * and points the game's hostnames at it through Settings.HostMap, and Dispose undoes both.
 * RunUntil pumps frames until a reply has been handled. RankScreen and Shop build the ranking and
 * store screens by hand, keeping each object inactive while its fields are assigned. The tests
 * cover server time, ranking registration and upload, name refusal, and real-money purchase
 * answers.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetTests : TestWorld
{
    readonly GameServer server = new GameServer();

    public NetTests()
    {
        // Port 0 lets the system choose a free port, which is then read back from server.Port.
        server.Start(0);
        string to = "=127.0.0.1:" + server.Port;
        Settings.HostMap = "timeserver.example" + to + ",ranking.example" + to + ",api.example" + to;
    }

    public override void Dispose()
    {
        // The server is stopped and the map cleared before the base class resets the engine.
        server.Stop();
        Settings.HostMap = "";
        base.Dispose();
    }

    /// <summary>Runs frames, leaving the HTTP requests time to finish, until the condition holds.</summary>
    static void RunUntil(Func<bool> done)
    {
        // At most 500 rounds of a 10 ms sleep plus one frame, about five seconds, before the final
        // assert fails the test.
        for (int i = 0; i < 500 && !done(); i++) { Thread.Sleep(10); Engine.Frame(); }
        Assert.True(done());
    }

    static Text NewText() { return new GameObject("Text").AddComponent<Text>(); }

    [Fact]
    public void ActivityManagerGetsServerTimeAndActivityCountsDownFromIt()
    {
        Make<ActivityManager>();
        // A default DateTime has year 1, so a year past 2000 shows that the server's time has
        // arrived.
        RunUntil(() => ActivityManager.serverTime.Year > 2000);
        Assert.InRange((ActivityManager.serverTime - DateTime.Now).Duration().TotalSeconds, 0, 5);
        GameObject go = new GameObject("Activity");
        // The object stays inactive until timeshow is assigned, so the text target is in place
        // before the component becomes active.
        go.SetActive(false);
        ActivityLimitedControl control = go.AddComponent<ActivityLimitedControl>();
        control.timeshow = new ActivityLimitedControl.TimeShow { activityTypeDes = new GameObject("Des").AddComponent<TextMesh>() };
        go.SetActive(true);
        Engine.Frame();
        // Either text form is accepted: a countdown in hours, minutes and seconds, or the message
        // that the activity has opened.
        Assert.Matches(@"^\d+小时\d+分钟\d+秒 周.活动开启$|^周.活动开启,点击进入$", control.timeshow.activityTypeDes.text);
    }

    GetRankfromFW RankScreen()
    {
        GameObject go = new GameObject("Rank");
        go.SetActive(false);
        GetRankfromFW r = go.AddComponent<GetRankfromFW>();
        r.InputName = NewText(); r.warning = NewText(); r.rankwarning = NewText(); r.scoretext = NewText();
        r.registName = new GameObject("Register"); r.Rank = new GameObject("List");
        r.UserName = new GameObject("UserName"); r.Messageinfo = new GameObject("Message");
        // The screen gets 51 rows. The test reads rows 0 and 1 as the top of the list and row 50
        // as the current player's own entry.
        r.rankitem = new rankItems[51];
        for (int i = 0; i < r.rankitem.Length; i++)
        {
            r.rankitem[i] = new GameObject("Item" + i).AddComponent<rankItems>();
            r.rankitem[i].T_rank = NewText(); r.rankitem[i].T_name = NewText(); r.rankitem[i].T_score = NewText();
        }
        go.SetActive(true);
        return r;
    }

    [Fact]
    public void RankingRegistersUploadsAndListsTwoUsers()
    {
        GetRankfromFW r = RankScreen();
        GetRankfromFW.killnums = 5;
        r.InputName.text = "alpha";
        r.DecidetoUser();
        // Row 50's score matching killnums shows that alpha's score has been uploaded and read
        // back.
        RunUntil(() => r.rankitem[50].T_score.text == "5");
        GetRankfromFW.killnums = 9;
        r.InputName.text = "beta";
        r.DecidetoUser();
        RunUntil(() => r.rankitem[50].T_score.text == "9");
        // beta, with 9 kills, ranks above alpha, with 5.
        Assert.Equal(new[] { "1", "beta", "9", "2", "alpha", "5" }, new[] { r.rankitem[0].T_rank.text, r.rankitem[0].T_name.text, r.rankitem[0].T_score.text,
            r.rankitem[1].T_rank.text, r.rankitem[1].T_name.text, r.rankitem[1].T_score.text });
        Assert.Equal("1", r.rankitem[50].T_rank.text);
        // Once a name is registered, the register panel is hidden.
        Assert.False(r.registName.activeSelf);
    }

    [Fact]
    public void AnEmptyOrTakenNameIsRefused()
    {
        GetRankfromFW r = RankScreen();
        // A name that is only a space is refused as empty, and no user id is saved.
        r.InputName.text = " ";
        r.DecidetoUser();
        Engine.Frames(5);
        Assert.Equal("请登记你的名字！", r.warning.text);
        Assert.False(PlayerPrefs.HasKey("userid"));
        r.InputName.text = "alpha";
        r.DecidetoUser();
        RunUntil(() => PlayerPrefs.HasKey("userid"));
        // Registering the same name a second time is refused with the already-registered warning.
        r.DecidetoUser();
        RunUntil(() => r.warning.text == "这个名字已经被登记了！");
    }

    /// <summary>The store with a real-money item, the Java bridge and a menu manager that knows "FailPay".</summary>
    StoreItem Shop()
    {
        // The bridge object must be named nativeJNI so that GameObject.Find can reach it in the
        // paid test.
        new GameObject("nativeJNI").AddComponent<nativeJNI>();
        GameObject ui = new GameObject("UI");
        // The UI stays inactive until its menu list is assigned, so the manager starts up already
        // knowing FailPay.
        ui.SetActive(false);
        UIMenuManager menus = ui.AddComponent<UIMenuManager>();
        UIMenu failPay = new GameObject("FailPay").AddComponent<UIMenu>();
        failPay.transitions = new UIMenu.UIMenuTransition[0];
        menus.menus = new[] { failPay };
        menus.menusPrefabs = new GameObject[0];
        ui.SetActive(true);
        ui.AddComponent<StoreMenu>();
        GameObject pack = new GameObject("CoinPack");
        pack.SetActive(false);
        StoreItem item = pack.AddComponent<StoreItem>();
        item.storeItemID = "coin_pack";
        item.currencyType = StoreItem.CurrencyType.RealWorld;
        // The leading 5 of the payCallback answer matches this payID.
        item.payID = 5;
        pack.SetActive(true);
        Engine.Frame();
        return item;
    }

    [Fact]
    public void RealMoneyPurchaseIsRefusedWithFailPay()
    {
        StoreItem item = Shop();
        // StartPurchase reports false. A frame later the FailPay menu is shown and nothing has
        // been granted.
        Assert.False(item.StartPurchase(null));
        Engine.Frame();
        Assert.Equal("FailPay", CurrentMenu());
        Assert.Equal(0, item.GetQuantity());
    }

    [Fact]
    public void PaidAnswerFromTheTestGrantsTheItem()
    {
        StoreItem item = Shop();
        item.StartPurchase(null);
        // What the Java side would send after a real payment; the stand-in itself only ever answers unpaid.
        GameObject.Find("nativeJNI").SendMessage("payCallback", "5:1");
        Engine.Frame();
        Assert.Equal(1, item.GetQuantity());
        // After the item is granted, no menu is left open.
        Assert.Null(UIMenuManager.GetInstance().GetCurrentMenu());
    }
}
