/*
 * Drives the game through Play sessions to check how it talks to the Android side: buying ad
 * removal behind a multiplication parent check, native messages to GlobalObject that switch the
 * ads button, permission panel and video flags, and the line each bridge call logs. Results are
 * read from the scene tree, PlayerPrefs and the text Take returns. A second Play made from
 * play.Data checks what carries over from the first session.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AndroidTests
{
    const string Agree = "tap PrePlay/Index/WarmPrompt(Clone)/Image/AgreeButton";
    const string Check = "PrePlay/RemoveAds(Clone)";
    /// <summary>
    /// Pad is the keypad step of the check: num1 and num2 hold the factors, jieguo the typed
    /// answer, and the digit buttons are named by the digit itself.
    /// </summary>
    const string Pad = Check + "/payment_1/Image";

    static string Answer(Play play) => play.Get<Text>(Pad + "/jieguo").text;

    /// <summary>
    /// Solves the check by multiplying both factors and tapping one button per digit of the
    /// product, most significant first; with num1 7 and num2 8 the product is 56, so .../5 and then
    /// .../6 are tapped. int.Parse throws if either label is not a plain integer.
    /// </summary>
    static void TypeProduct(Play play)
    {
        int product = int.Parse(play.Get<Text>(Pad + "/num1").text) * int.Parse(play.Get<Text>(Pad + "/num2").text);
        foreach (char digit in product.ToString()) play.Do($"tap {Pad}/{digit}");
    }

    [Fact]
    public void RemoveAdsPaysUnpaidAndOnlyACompletedPurchaseRemovesTheButtons()
    {
        var play = new Play();
        play.Do("wait 7", Agree);
        // Both payment buttons are tried in turn, and each pass reopens the check from the Index
        // AdsButton, since a pay tap closes it.
        foreach (string pay in new[] { "Z", "W" })
        {
            play.Do("tap PrePlay/Index/AdsButton");
            TypeProduct(play);
            // A correct product hides the keypad step, which leaves the payment step open.
            Assert.False(play.Active(Pad));
            // Earlier log text is taken first, so the next Take shows what the pay tap and the
            // following second wrote.
            play.Take();
            play.Do($"tap {Check}/payment_2/Pay{pay}Button", "wait 1");
            Assert.Contains($"android: Pay_{pay}()", play.Take());
            Assert.Null(play.Find(Check));
            Assert.True(play.Active("PrePlay/Index/AdsButton"));
        }
        // Starting either payment neither sets the removed flag nor hides the button; in this test
        // only the DeleteEraseAdBtn message below does that.
        Assert.False(UnityBridge.IsAdsRemoved());

        GameObject.Find("GlobalObject").SendMessage("DeleteEraseAdBtn"); // what billing sends for a completed purchase
        play.Do("frames 1");
        Assert.Null(play.Find("PrePlay/Index/AdsButton"));

        PlayerPrefs.SetString("IsTeached", "true");
        // The next session shows what was saved: AndroidRemove is 1, the Index button exists but
        // stays inactive even after ShowEraseAdBtn, and the carousel list never creates its own
        // AdsButton.
        var next = new Play(play.Data).ToCarousel();
        Assert.Equal(1, PlayerPrefs.GetInt("AndroidRemove"));
        Assert.False(next.Find("PrePlay/Index/AdsButton").activeSelf);
        Assert.Null(next.Find("PrePlay/Select/List/AdsButton"));
        next.Do("native GlobalObject ShowEraseAdBtn");
        Assert.False(next.Find("PrePlay/Index/AdsButton").activeSelf);
        next.Do("tap PrePlay/Select/List/ListButton");
        Assert.True(next.Active("PrePlay/Select/List/HomeButton"));
        Assert.False(next.Active("PrePlay/Select/List/ads_removed"));
    }

    [Fact]
    public void AndroidMessagesSwitchAdsButtonsPermissionsPanelAndVideos()
    {
        var play = new Play();
        // HideEraseAdBtn both hides the button and stores ShowADS 0, and ShowEraseAdBtn reverses
        // both, so the choice also reaches the session checked at the end.
        play.Do("wait 7", Agree, "native GlobalObject HideEraseAdBtn");
        Assert.False(play.Active("PrePlay/Index/AdsButton"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShowADS", 1));
        play.Do("native GlobalObject ShowEraseAdBtn");
        Assert.True(play.Active("PrePlay/Index/AdsButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("ShowADS"));

        play.Do("native GlobalObject ShowPermissionLayer");
        Assert.True(play.Active("PrePlay/Permissions"));
        play.Take();
        play.Do("tap PrePlay/Permissions/SetUpButton", "frames 1");
        Assert.Contains("android: showApplicationDetails()", play.Take());
        Assert.Null(play.Find("PrePlay/Permissions"));
        // DeletePermission sent right after ShowPermissionLayer leaves no panel after one frame
        // and stores Permissions 1.
        play.Do("native GlobalObject ShowPermissionLayer", "native GlobalObject DeletePermission", "frames 1");
        Assert.Null(play.Find("PrePlay/Permissions"));
        Assert.Equal(1, PlayerPrefs.GetInt("Permissions"));

        play.Do("native GlobalObject ShowRVideoBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("ShowRVideo"));
        play.Do("native GlobalObject HideRVideoBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("ShowRVideo"));
        play.Take();
        // No payment was started in this test, and this message is logged as refused and leaves
        // ads in place.
        play.Do("native GlobalObject DeleteEraseAdBtn");
        Assert.Contains("refused", play.Take());
        Assert.False(UnityBridge.IsAdsRemoved());

        // ShowADS was last set to 1, so the next session shows the button.
        var next = new Play(play.Data);
        next.Do("wait 7");
        Assert.True(next.Active("PrePlay/Index/AdsButton"));
    }

    [Fact]
    public void BridgeCallsReachTheActivityByName()
    {
        var play = new Play();
        play.Do("wait 7");
        // Made while the camera has a parent, the bridge and the audio are still kept across loads.
        Object.Destroy(UnityBridge.GetBridge().gameObject);
        Object.Destroy(AudioController.GetAudio().gameObject);
        // The frame lets the destroyed objects go, so the getters below build fresh ones while the
        // camera sits under Holder.
        play.Do("frames 1");
        Camera.main.transform.SetParent(new GameObject("Holder").transform);
        UnityBridge bridge = UnityBridge.GetBridge();
        AudioController audio = AudioController.GetAudio();
        // Tapping MoreButton loads the scene that holds Canvas/MoreGame, and the bridge and audio
        // made above are checked after that load.
        play.Do("tap PrePlay/Index/MoreButton", "frames 1");
        Assert.True(play.Active("Canvas/MoreGame"));
        Assert.True(bridge);
        Assert.True(audio);

        // Each bridge method is paired with the text it must log after the android: prefix;
        // openGamesUrl logs an openURL call with both arguments, and Rewarded accepts null.
        var calls = new (System.Action call, string line)[]
        {
            (() => bridge.OpenURL("u"), "openURL(u)"), (() => bridge.openGamesUrl("p", "t"), "openURL(p, t)"),
            (bridge.ShowAdvice, "openPlayStroreUrl()"), (bridge.Interstitial, "displayInterstitial()"),
            (bridge.Pay_W, "Pay_W()"), (bridge.Pay_Z, "Pay_Z()"), (bridge.ShowPermission, "showApplicationDetails()"),
            (bridge.ApplyPermission, "applyPermission()"), (() => bridge.Rewarded(null), "showRewardedVideo()"),
            (bridge.ExitGame, "exitGame()"),
        };
        foreach (var (call, line) in calls)
        {
            play.Take();
            call();
            Assert.Contains("android: " + line, play.Take());
        }
    }

    [Fact]
    public void EraseAdButtonIsFoundByHideShowAndDeleteAndSetAdsRemovedIsRead()
    {
        var play = new Play();
        play.Do("wait 7");
        UnityBridge bridge = UnityBridge.GetBridge();
        Transform pre = GameObject.Find("PrePlay").transform;
        bridge.AddEraseAdBtn(pre, "a", "b", Vector3.zero, 1, () => { });
        Assert.False(pre.Find("AdsButton").gameObject.activeSelf); // ShowADS unset: hidden by HideEraseAdBtn

        bridge.ShowEraseAdBtn();
        // The second button, made under a new Bar node after ShowEraseAdBtn, has its Button
        // disabled, so the next ShowEraseAdBtn is seen to find it and enable it again.
        bridge.AddEraseAdBtn(Kit.Node("Bar", pre).transform, "a", "b", Vector3.zero, 1, () => { });
        Button shown = GameObject.Find("PrePlay/Bar/AdsButton").GetComponent<Button>();
        shown.enabled = false;
        bridge.ShowEraseAdBtn();
        Assert.True(shown.enabled);
        bridge.DeleteEraseAdBtn();
        play.Do("frames 1");
        Assert.Null(play.Find("PrePlay/Bar/AdsButton"));

        // AndroidRemove is zeroed first, so IsAdsRemoved turning true can only come from
        // SetAdsRemoved.
        PlayerPrefs.SetInt("AndroidRemove", 0);
        UnityBridge.SetAdsRemoved();
        Assert.True(UnityBridge.IsAdsRemoved());
    }

    [Fact]
    public void ParentCheckFromTheCarouselKeepsOneWrongDigitClearsTwoAndDeletes()
    {
        var play = new Play();
        PlayerPrefs.SetString("IsTeached", "true");
        // With the tutorial marked done the carousel list opens, and its AdsButton leads to the
        // same check as the Index one.
        play.ToCarousel().Do("tap PrePlay/Select/List/ListButton", "tap PrePlay/Select/List/AdsButton");
        // DeleteButton on an empty answer leaves it empty.
        play.Do($"tap {Pad}/DeleteButton");
        Assert.Equal("", Answer(play));
        play.Do($"tap {Pad}/0", "wait 0.6"); // 0 is never the product (1 to 64)
        // A single wrong digit still stands 0.6 s after it was typed.
        Assert.Equal("0", Answer(play));
        play.Do($"tap {Pad}/0", "wait 0.4");
        Assert.Equal("00", Answer(play));
        // A second wrong digit is kept for at least 0.4 s, and the whole answer is cleared before
        // 0.6 s (0.4 + 0.2) have passed.
        play.Do("wait 0.2");
        Assert.Equal("", Answer(play));
        // Delete right after a digit removes it at once, without waiting.
        play.Do($"tap {Pad}/0", $"tap {Pad}/DeleteButton");
        Assert.Equal("", Answer(play));
        play.Do($"tap {Check}/payment_1/CloseButton", "frames 1");
        Assert.Null(play.Find(Check));
    }

    [Theory]
    [InlineData("ShowADS", 0)]
    [InlineData("AndroidRemove", 1)]
    public void AdsButtonHiddenAtLoad(string key, int value)
    {
        // Either stored value, set before the Index loads during wait 7, keeps the AdsButton
        // hidden from the start.
        var play = new Play();
        PlayerPrefs.SetInt(key, value);
        play.Do("wait 7");
        Assert.False(play.Active("PrePlay/Index/AdsButton"));
    }

    [Theory]
    [InlineData(1, 0, true)]
    [InlineData(0, 0, false)]
    [InlineData(1, 1, false)]
    public void VideoBadgeOnlyWithVideosOnAndAdsNotRemoved(int videos, int removed, bool shown)
    {
        var play = new Play();
        play.Do("wait 7");
        PlayerPrefs.SetInt("ShowRVideo", videos);
        PlayerPrefs.SetInt("AndroidRemove", removed);
        GameObject print = Kit.Node("Print");
        // Builds a Print node with children c0 to c4 and video last, and video starts active
        // exactly when it should end hidden, so FingerPrint must change it in every case: (1,0)
        // starts hidden and must show, while (0,0) and (1,1) start shown and must hide.
        for (int i = 0; i < 6; i++) Kit.Node(i == 5 ? "video" : "c" + i, print.transform, active: i != 5 || !shown);
        print.AddComponent<FingerPrint>();
        play.Do("frames 1");
        Assert.Equal(shown, print.transform.Find("video").gameObject.activeSelf);
    }
}
