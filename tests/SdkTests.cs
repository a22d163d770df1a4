/*
 * Exercises the UnityCallSDK bridge against U3dPlugin and checks the level and menu panels that
 * react to it, plus the no-ads in-app purchase. U3dPlugin.answers supplies each id's
 * comma-separated reply, whose first field the tests treat as a state, and U3dPlugin.calls records
 * every forwarded request; ids with no answer read as 0,0,0,0. Native messages go through Send to
 * the GameObject named UnityCallSDK, so a bridge or level must exist first. Panel builds offer
 * panels with their named children wired, and Shown lists which children end up visible.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SdkTests : GameTest
{
    /// <summary>A panel whose GameObject fields are children of the same names, built as a scene holds it.</summary>
    static T Panel<T>() where T : MonoBehaviour
    {
        GameObject gameObject = new GameObject(typeof(T).Name);
        // The object stays inactive while the component is added and its fields are filled, so its
        // activation code runs only at SetActive(true), with every named child in place.
        gameObject.SetActive(false);
        T panel = gameObject.AddComponent<T>();
        // Each public GameObject field gets a child of the same name, which is also the name Shown
        // reports.
        foreach (FieldInfo field in typeof(T).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            field.SetValue(panel, Scenes.Child(gameObject, field.Name));
        gameObject.SetActive(true);
        return panel;
    }

    static string[] Shown(MonoBehaviour panel)
    {
        // Names of the children whose own active flag is set, in child order.
        return Enumerable.Range(0, panel.transform.childCount).Select(i => panel.transform.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }

    static string State(string id, string state, string interval)
    {
        // JSON for a ThreadGetState message; act is always 0 here.
        return "{\"id\":\"" + id + "\",\"state\":\"" + state + "\",\"timeInterval\":\"" + interval + "\",\"act\":\"0\"}";
    }

    [Fact]
    public void BridgePassesTheIdAndAtMostTwoParameters()
    {
        // Each call is recorded as the id plus two parameters, with strNull for each absent one;
        // the five calls must leave exactly these four records.
        U3dPlugin.answers["9"] = "3,10,0,20";
        UnityCallSDK.U3dCallSDK("9");
        UnityCallSDK.U3dCallSDK("9", "a");
        UnityCallSDK.U3dCallSDK("9", "a", "b");
        UnityCallSDK.U3dCallSDK("9", "a", "b", "c");
        UnityCallSDK.U3dCallSDK("9", "a", null);
        Assert.Equal(new[] { "9,strNull,strNull", "9,a,strNull", "9,a,b", "9,strNull,strNull" }, U3dPlugin.calls);
        // The return-string call gives the id's answer, or 0,0,0,0 for an id with none; the
        // return-id call gives the id for state 3 and an empty string for state 0.
        Assert.Equal("3,10,0,20", UnityCallSDK.U3dCallSDKReturnString("9", "9"));
        Assert.Equal("0,0,0,0", UnityCallSDK.U3dCallSDKReturnString("8"));
        Assert.Equal("9", UnityCallSDK.U3dCallSDKReturnid("9", "9"));
        Assert.Equal("", UnityCallSDK.U3dCallSDKReturnid("8", "8"));

        foreach (string state in new[] { "0", "1", "2", "3" })
        {
            U3dPlugin.calls.Clear();
            U3dPlugin.answers["20"] = state + ",0,0,0";
            UnityCallSDK.U3dCallSDKForAD("20");
            // The ad helper forwards the request only when the id's state is 1 or 3.
            Assert.Equal(state == "1" || state == "3", U3dPlugin.calls.Count == 1);
        }
    }

    [Fact]
    public void AwakeAndStartReadTheirSettings()
    {
        U3dPlugin.answers["104"] = "1,30,0,60";
        U3dPlugin.answers["128"] = "3,20,0,45";
        U3dPlugin.answers["129"] = "2,10,0,5";
        U3dPlugin.answers["7"] = "1,0,0,0";
        U3dPlugin.answers["106"] = "3,40,0,0";
        // With 104 in state 1 and 128 in state 3, the banner id becomes 128, and 128's second and
        // fourth fields become the 20 s and 45 s banner times. 106 in state 3 sets ad50bool, and
        // its 40 becomes ad50timer.
        UnityCallSDK sdk = new GameObject("sdk").AddComponent<UnityCallSDK>();
        Engine.Step(0.02f);
        // The bridge renames its GameObject, so native messages addressed to UnityCallSDK reach
        // it.
        Assert.Equal("UnityCallSDK", sdk.name);
        Assert.Equal(("128", 20f, 45f), (UnityCallSDK.bannerid, sdk.bannerTime30, sdk.bannerTime60));
        Assert.True(UnityCallSDK.banner30);
        // With no answer for 57, time is expected at 120; in the next test, 57 in state 3 gives
        // 80.
        Assert.Equal(120f, sdk.time);
        Assert.True(sdk.ad50bool);
        Assert.Equal(40, sdk.ad50timer);
    }

    [Fact]
    public void SettingsFallBackAsWrittenAndASecondBridgeGoes()
    {
        U3dPlugin.answers["126"] = "1,0,0,60";
        U3dPlugin.answers["57"] = "3,80,0,0";
        U3dPlugin.answers["7"] = "1,30,0,0";
        U3dPlugin.answers["106"] = "1,0,0,0";
        UnityCallSDK sdk = new GameObject("sdk").AddComponent<UnityCallSDK>();
        UnityCallSDK second = new GameObject("second").AddComponent<UnityCallSDK>();
        Engine.Step(0.02f);
        // With 128 and 129 unanswered and 104 in state 0, the banner falls back to id 126 with its
        // 60, and banner30 stays off.
        Assert.False(UnityCallSDK.banner30);
        Assert.Equal(("126", 60f), (UnityCallSDK.bannerid, sdk.bannerTime60));
        Assert.Equal(80f, sdk.time);
        // 106 in state 1 leaves ad50timer at 50.
        Assert.Equal(50, sdk.ad50timer);
        // The second bridge's component is destroyed but its GameObject is kept, and the first
        // bridge remains Instance.
        Assert.True(second == null);
        Assert.True(second.gameObject != null);
        Assert.Same(sdk, UnityCallSDK.Instance);
    }

    [Fact]
    public void TimedAdAsksOnceItsUnpausedIntervalHasPassed()
    {
        U3dPlugin.answers["106"] = "3,1,0,0";
        new GameObject("sdk").AddComponent<UnityCallSDK>();
        UnityCallSDK.starttimer = false;
        UnityCallSDK.timer = 0.5f;
        // Run(0.4) is 20 frames, short of the 0.5 s countdown; the next 10 frames pass it and set
        // starttimer again.
        Run(0.4f);
        Assert.False(UnityCallSDK.starttimer);
        Run(0.2f);
        Assert.True(UnityCallSDK.starttimer);
        Time.timeScale = 0;
        // With time paused, nothing is requested even after a full second; the request comes only
        // once time runs again, and showing the ad sets timeScale to 0.
        Run(1);
        Assert.Empty(U3dPlugin.calls);
        Time.timeScale = 1;
        Run(0.6f);
        Assert.Equal(new[] { "106,106,strNull" }, U3dPlugin.calls);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void BannerCyclesOnUnscaledTimeAndTheSixtySecondWindowHandsBack()
    {
        // 104 in state 3 gives a 2 s first banner time and a 3 s second one, both counted on
        // unscaled time since timeScale is 0 throughout.
        U3dPlugin.answers["104"] = "3,2,0,3";
        new GameObject("sdk").AddComponent<UnityCallSDK>();
        Time.timeScale = 0;
        Run(1.9f);
        Assert.Empty(U3dPlugin.calls);
        Run(0.2f);
        Assert.Equal(new[] { "104,104,strNull" }, U3dPlugin.calls);

        U3dPlugin.calls.Clear();
        // Message 150 switches to the 60 window; after its 3 s the banner is asked for again and
        // the 30 window resumes.
        Send("SDKCallU3D", "150");
        Assert.True(UnityCallSDK.banner60 && !UnityCallSDK.banner30);
        Run(2.9f);
        Assert.Empty(U3dPlugin.calls);
        Run(0.2f);
        Assert.Equal(new[] { "104,104,strNull" }, U3dPlugin.calls);
        Assert.True(UnityCallSDK.banner30 && !UnityCallSDK.banner60);
    }

    [Fact]
    public void ThreadGetStateShowsTheAdOrBannerItReports()
    {
        U3dPlugin.answers["104"] = "1,30,0,60";
        U3dPlugin.answers["106"] = "3,0,0,0";
        UnityCallSDK sdk = new GameObject("sdk").AddComponent<UnityCallSDK>();
        // A state 1 report for 106, whose own answer is state 3, shows the ad and pauses time.
        Send("ThreadGetState", State("106", "1", "0"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { "106,106,strNull" }, U3dPlugin.calls);

        Time.timeScale = 1;
        Send("ThreadGetState", State("106", "0", "0"));
        // The four later reports add two banner requests and keep time running, and the 15 from
        // 126's interval becomes bannerTime30.
        Send("ThreadGetState", State("126", "3", "15"));
        Send("ThreadGetState", State("129", "1", "0"));
        Send("ThreadGetState", State("128", "0", "5"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new[] { "106,106,strNull", "104,104,strNull", "104,104,strNull" }, U3dPlugin.calls);
        Assert.Equal(15f, sdk.bannerTime30);
    }

    [Fact]
    public void LevelRewardsPayAndHideTheirOffers()
    {
        U3dPlugin.answers["4"] = "2,0,0,0";
        GameController game = StartLevel();
        game.luckPackage.SetActive(true);
        // Id 4 pays 2000 in state 2 and 50 in state 1, and hides the lucky package.
        Send("SDKCallU3D", "4");
        Assert.Equal(2000, Prefs.Instance.CurrentCash);
        Assert.False(game.luckPackage.activeSelf);
        U3dPlugin.answers["4"] = "1,0,0,0";
        Send("SDKCallU3D", "4");
        Assert.Equal(2050, Prefs.Instance.CurrentCash);

        foreach (string id in new[] { "6", "56" })
        {
            game.doubleCash.SetActive(true);
            // Both 6 and 56 add 100, make the win text end with 100 and hide the double-cash
            // offer.
            Send("SDKCallU3D", id);
            Assert.EndsWith("100", game.winCash.text);
            Assert.False(game.doubleCash.activeSelf);
        }
        Assert.Equal(2150, Prefs.Instance.CurrentCash);
        Assert.True(game.tip.activeSelf);
        Assert.Equal("恭喜您获得100钞票", game.tip.GetComponentInChildren<Text>().text);

        Kill(2);
        // Message 1 keeps the two kills in enemiesnum and reloads the level within 1.1 s.
        Send("SDKCallU3D", "1");
        Assert.Equal(2, UnityCallSDK.enemiesnum);
        Run(1.1f);
        Assert.True(game == null);
    }

    [Fact]
    public void MenuRewardsPayAndHideTheirOffers()
    {
        U3dPlugin.answers["7"] = "1,90,0,0";
        MainMenuNew menu = BuildMenu();
        GameObject loginPanel = GameObject.Find("LoginPanel");
        Scenes.BuildStart();
        Engine.Step(0.02f);
        // Login reward by id 2's state: 0 pays nothing and keeps the panel, 1 adds 50, and 3 adds
        // 2000; each paying state hides the panel.
        foreach (var (state, cash, shown) in new[] { ("0", 0, true), ("1", 50, false), ("3", 2050, false) })
        {
            U3dPlugin.answers["2"] = state + ",0,0,0";
            loginPanel.SetActive(true);
            Send("SDKCallU3D", "2");
            Assert.Equal((cash, shown), (Prefs.Instance.CurrentCash, loginPanel.activeSelf));
        }

        GameObject coin = GameObject.Find("coin");
        // Message 7 adds 50, hides the coin and restarts the timed-ad countdown from 7's second
        // field, 90.
        Send("SDKCallU3D", "7");
        Assert.Equal(2100, Prefs.Instance.CurrentCash);
        Assert.False(coin.activeSelf);
        Assert.Equal((false, 90f), (UnityCallSDK.starttimer, UnityCallSDK.timer));

        coin.SetActive(true);
        // 57 also adds 50 and hides the coin, then shows the tip with the amount.
        Send("SDKCallU3D", "57");
        Assert.Equal(2150, Prefs.Instance.CurrentCash);
        Assert.False(coin.activeSelf);
        Assert.True(menu.tip.activeSelf);
        Assert.Equal("恭喜您获得50钞票", menu.tip.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void TimeLoadingAndMenuAdMessages()
    {
        GameController game = StartLevel();
        // Messages 15, 106 and 115 each restore timeScale to 1.
        foreach (string id in new[] { "15", "106", "115" })
        {
            Time.timeScale = 0;
            Send("SDKCallU3D", id);
            Assert.Equal(1, Time.timeScale);
        }

        foreach (var (state, asked) in new[] { ("0", true), ("1", true), ("3", false) })
        {
            U3dPlugin.calls.Clear();
            U3dPlugin.answers["109"] = state + ",0,0,0";
            // Message 102 asks for 109 unless 109 is in state 3.
            Send("SDKCallU3D", "102");
            Assert.Equal(asked, U3dPlugin.calls.Contains("109,109,strNull"));
        }

        // With loadingindex 2, message 113 reloads the level after about a second; with 1, it
        // loads the scene stored in LastLevel on the next frame.
        UnityCallSDK.Instance.loadingindex = 2;
        Send("SDKCallU3D", "113");
        Run(1.1f);
        Assert.True(game == null);

        UnityCallSDK.Instance.loadingindex = 1;
        PlayerPrefs.SetInt("LastLevel", 2);
        Send("SDKCallU3D", "113");
        Engine.Step(0.02f);
        Assert.Equal("2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoginPackageShowsOncePerRun()
    {
        U3dPlugin.answers["2"] = "1,0,0,0";
        LoginPackage first = Panel<LoginPackage>();
        Engine.Step(0.02f);
        Assert.True(first.gameObject.activeSelf);
        // setactive, reset to true by the base class, lets the first panel show, with only its ad
        // child visible in state 1; a second panel in the same run hides itself.
        Assert.Equal(new[] { "ad" }, Shown(first));
        LoginPackage second = Panel<LoginPackage>();
        Engine.Step(0.02f);
        Assert.False(second.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("2", true)]
    [InlineData("0", false)]
    [InlineData("9", false)]
    public void LoginPackagePaidOfferOrHidden(string state, bool shown)
    {
        // State 2 shows the paid children, and GetPackage then ClosePackage call 2 and then 700
        // with 2. States 0 and 9 hide the panel, leave every child as built, and closing adds no
        // call.
        U3dPlugin.answers["2"] = state + ",0,0,0";
        LoginPackage package = Panel<LoginPackage>();
        Engine.Step(0.02f);
        Assert.Equal(shown, package.gameObject.activeSelf);
        Assert.Equal(shown ? new[] { "jifei", "price" } : new[] { "jifei", "ad", "price", "adVideo" }, Shown(package));
        package.GetPackage();
        package.ClosePackage();
        Assert.Equal(shown ? new[] { "2,购买道具,strNull", "700,2,strNull" } : new[] { "2,购买道具,strNull" }, U3dPlugin.calls);
    }

    [Fact]
    public void LuckyPackageFollowsIdFourEachTimeItShows()
    {
        // The panel reads id 4 on each enable: state 2 shows the paid offer, state 1 shows the ad
        // and makes no call on close, and state 0 deactivates the panel.
        U3dPlugin.answers["4"] = "2,0,0,0";
        LuckyPackage package = Panel<LuckyPackage>();
        Assert.Equal(new[] { "jifei", "price" }, Shown(package));
        package.GetPackage();
        package.ClosePackage();
        Assert.Equal(new[] { "4,购买道具,strNull", "700,4,strNull" }, U3dPlugin.calls);

        package.gameObject.SetActive(false);
        U3dPlugin.answers["4"] = "1,0,0,0";
        package.gameObject.SetActive(true);
        Assert.Equal(new[] { "ad" }, Shown(package));
        package.ClosePackage();
        Assert.Equal(2, U3dPlugin.calls.Count);

        package.gameObject.SetActive(false);
        U3dPlugin.answers["4"] = "0,0,0,0";
        package.gameObject.SetActive(true);
        Assert.False(package.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("1", "0", "adVideo", "1,购买道具,strNull", "")]
    [InlineData("0", "3", "jifeiHei", "1,购买道具,strNull", "700,1,strNull")]
    [InlineData("3", "9", "jifeiHei", "51,购买道具,strNull", "700,51,strNull")]
    [InlineData("3", "0", "jifeiBai", "51,购买道具,strNull", "700,51,strNull")]
    [InlineData("0", "1", "ad", "1,购买道具,strNull", "")]
    public void ReliveOffersFollowIdsFiftyOneAndOne(string s51, string s1, string shown, string get, string close)
    {
        // Each row's ids 51 and 1 choose the single visible child. GetRelive asks for 1 or 51 as
        // the row gives, GetVideoRelive always asks for 51, and ClosePackage calls 700 only in the
        // paid rows.
        U3dPlugin.answers["51"] = s51 + ",0,0,0";
        U3dPlugin.answers["1"] = s1 + ",0,0,0";
        GameRelive relive = Panel<GameRelive>();
        Engine.Step(0.02f);
        Assert.Equal(new[] { shown }, Shown(relive));
        relive.GetRelive();
        relive.GetVideoRelive();
        relive.ClosePackage();
        Assert.Equal(new[] { get, "51,购买道具,strNull", close }.Where(c => c != ""), U3dPlugin.calls);
    }

    [Fact]
    public void ReceiveMsgReadsTheSignInImagesOnAndroidOnly()
    {
        // The info string splits into groups by @ and items by #: names, x, y, text, text size,
        // then alpha, red, green and blue out of 255. The repeated a keeps its first entry, so a
        // sits at (10, 5) with alpha 255, red 128, green 0 and blue 255. b's alpha of 51 gives
        // 0.2.
        com.unity3d.player.UnityPlayer.currentActivity.info = "a#b#a@10#20#30@5#6#7@签到#hi#x@24#12#1@255#51#0@128#0#0@0#255#0@255#0#0";
        UnityCallSDK sdk = new GameObject("sdk").AddComponent<UnityCallSDK>();
        sdk.ReceiveMsg("");
        Assert.Equal(2, sdk.TextureInfo.Count);
        TextureInfo a = sdk.TextureInfo["a"];
        Assert.Equal((10f, 5f, "签到", 24f), (a.Pos.x, a.Pos.y, a.Text, a.Textsize));
        Assert.Equal(new Color(128 / 255f, 0, 1, 1), a.Color);
        Assert.Equal(0.2f, sdk.TextureInfo["b"].Color.a, 3);

        sdk.TextureInfo.Clear();
        // On iPhone ReceiveMsg reads nothing.
        Application.platform = RuntimePlatform.IPhonePlayer;
        sdk.ReceiveMsg("");
        Assert.Empty(sdk.TextureInfo);
    }

    [Fact]
    public void AndroidMethodRunsTheSuccessCallbackAtOnce()
    {
        UnityCallSDK sdk = new GameObject("sdk").AddComponent<UnityCallSDK>();
        int result = 0;
        sdk.UnityCallAndroidMethod("m", () => result += 1, () => result += 100);
        Application.platform = RuntimePlatform.OSXPlayer;
        sdk.UnityCallAndroidMethod("m", () => result += 1, () => result += 100);
        // A result of 2 means the success callback ran once on Android and once on OSX, and the
        // failure callback never ran.
        Assert.Equal(2, result);
    }

    [Fact]
    public void NoAdsIsBoughtOnlyWhenPaid()
    {
        // Clearing the static store controller makes IAP start uninitialized even if an earlier
        // test initialized it.
        typeof(IAP).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured to check the logged messages and is restored in finally.
        System.Console.SetOut(log);
        try
        {
            new GameObject("Prefs").AddComponent<Prefs>();
            IAP iap = new GameObject("IAP").AddComponent<IAP>();
            iap.RestorePurchases();
            iap.BuyNoAds();
            Assert.Contains("RestorePurchases FAIL. Not initialized.", log.ToString());
            Assert.Contains("BuyProductID FAIL. Not initialized.", log.ToString());

            // One frame initializes the store; the product id is the application identifier plus
            // _noads.
            Engine.Step(0.02f);
            Assert.Equal(Application.identifier + "_noads", IAP.k_NoAds);
            iap.BuyNoAds();
            Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + IAP.k_NoAds, log.ToString());
            Assert.False(Prefs.Instance.IsNoAdsPurchased);
            // A purchase fails until PayNextPurchase, and only a paid one sets IsNoAdsPurchased.
            StandInStore.PayNextPurchase();
            iap.BuyNoAds();
            Assert.True(Prefs.Instance.IsNoAdsPurchased);

            iap.RestorePurchases();
            // RestorePurchases is refused on Android, while on iPhone it starts.
            Assert.Contains("Not supported on this platform. Current = Android", log.ToString());
            Application.platform = RuntimePlatform.IPhonePlayer;
            iap.RestorePurchases();
            Assert.Contains("RestorePurchases started ...", log.ToString());
        }
        finally
        {
            System.Console.SetOut(console);
        }
    }
}
