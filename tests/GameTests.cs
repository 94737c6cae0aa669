/*
 * Plays the game's main flow through Play sessions: sliding the scene carousel and unlocking
 * scenes with stars, opening a print, tracing its line and painting its colour regions, placing
 * the finished print in the room and selecting, moving and deleting it, plus the tutorial and the
 * star and rewarded-video unlocks. Steps are command strings for Play.Do, and results are read
 * back from the scene tree, PlayerPrefs, Global, logged lines and texture pixels. The List prefix
 * comes from Play through using static, and a Play made from play.Data checks what carries into a
 * next session.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameTests
{
    const string Select = "PrePlay/Select/";

    /// <summary>
    /// Marks the tutorial as done, so the limits seen in the fresh sessions below do not apply;
    /// data, when given, comes from an earlier session.
    /// </summary>
    static Play Taught(string data = null)
    {
        var play = new Play(data);
        PlayerPrefs.SetString("IsTeached", "true");
        return play;
    }

    [Fact]
    public void CarouselSlidesUnlocksKeepsItsPageAndEntersAScene()
    {
        var play = Taught().ToCarousel();
        // Dragging Page3 300 px left slides the carousel one page on, which is stored as
        // CurrentPageCount 1 and shows the locked Page4.
        play.Do($"drag {Select}Page3 -300 0", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentPageCount"));
        Assert.True(play.Active($"{Select}Page4/Lock"));

        // Tapping the locked page spends 5 stars (15 to 10), stores Is_Zoo_LockScene and removes
        // Lock and Mask; the Praise popup is gone five seconds later.
        play.Do($"tap {Select}Page4", "wait 1");
        Assert.Equal(10, Global.GetStars());
        Assert.Equal(1, PlayerPrefs.GetInt("Is_Zoo_LockScene"));
        Assert.False(play.Active($"{Select}Page4/Lock"));
        Assert.False(play.Active($"{Select}Page4/Mask"));
        Assert.Equal("2", play.Get<Image>($"{Select}Praise(Clone)/UnlockLogo").sprite.name);
        play.Do("wait 5");
        Assert.Null(play.Find($"{Select}Praise(Clone)"));

        // Tapping a side page only slides to it, here back to page 0, so Page4 is tapped twice:
        // once to bring it in and once to enter its scene.
        play.Do($"tap {Select}Page3", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentPageCount"));
        play.Do($"tap {Select}Page4", "wait 1", $"tap {Select}Page4", "frames 1");
        Assert.Equal("Zoo_background", play.Get<Image>("Game/Background(Clone)").sprite.name);
        Assert.Equal(6, play.Find("Game/UI/PrintList/Viewport/Content").transform.childCount);

        // The next session keeps the unlock; ListButton toggles the list's HomeButton, and
        // HomeButton returns to the Index.
        var next = new Play(play.Data).ToCarousel();
        Assert.Equal("2", next.Get<Image>($"{Select}Page3").sprite.name);
        next.Do($"tap {Select}List/ListButton");
        Assert.True(next.Active($"{Select}List/HomeButton"));
        next.Do($"tap {Select}List/ListButton");
        Assert.False(next.Active($"{Select}List/HomeButton"));
        next.Do($"tap {Select}List/ListButton", $"tap {Select}List/HomeButton");
        Assert.True(next.Active("PrePlay/Index"));
    }

    [Fact]
    public void LockedSceneRefusedWithFewStarsAndOnlyTheCentreWorksBeforeTheTutorial()
    {
        var play = Taught().ToCarousel();
        // 3 stars is below the 5 an unlock costs, so the tap spends nothing and the lock stays.
        Global.SetStars(3);
        play.Do($"drag {Select}Page3 -300 0", "wait 1", $"tap {Select}Page4", "wait 1");
        Assert.Equal(3, Global.GetStars());
        Assert.True(play.Active($"{Select}Page4/Lock"));

        // In a fresh session the drag, the side tap and ListButton change nothing, and only
        // tapping Page3 enters the game.
        var fresh = new Play().ToCarousel();
        fresh.Do($"drag {Select}Page3 -300 0", "wait 1", $"tap {Select}Page4", "wait 1", $"tap {Select}List/ListButton");
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentPageCount"));
        Assert.Equal(15, Global.GetStars());
        Assert.False(fresh.Active($"{Select}List/HomeButton"));
        fresh.Do($"tap {Select}Page3", "frames 1");
        Assert.True(fresh.Active("Game"));
    }

    [Fact]
    public void PaintingAPrintFliesItBackPaintedWithATick()
    {
        var play = new Play();
        play.Do("native GlobalObject ShowRVideoBtn");
        play.ToGame();
        Assert.Equal("LivingRoom_background", play.Get<Image>("Game/Background(Clone)").sprite.name);
        Assert.Null(play.Find(List + "Print1(Clone)/video"));
        Assert.True(play.Active(List + "Print2(Clone)/video"));
        Assert.True(play.Active(List + "Print3(Clone)/video"));
        Assert.True(play.Active(List + "Print4(Clone)/lock"));
        Assert.True(play.Active(List + "Print5(Clone)/lock"));

        play.Do($"tap {List}Print0(Clone)");
        Assert.True(play.Active("Game/Draw/Print0(Clone)/quans/quan1"));
        Assert.False(play.Active("Game/UI"));
        // Tapping quan0 then quan1, waiting, and rubbing the line brings up the colour list 1.5 s
        // later; two seconds after that the list sits at the top (normalized 1).
        play.Do("tap Game/Draw/Print0(Clone)/quans/quan0", "tap Game/Draw/Print0(Clone)/quans/quan1", "wait 2", "rub Game/Draw/Print0(Clone)/line", "wait 1.5");
        Assert.True(play.Active("Game/Draw/ColorList"));
        play.Do("wait 2");
        Assert.Equal(1f, play.Get<ScrollRect>("Game/Draw/ColorList").verticalNormalizedPosition);
        // Pen6 picks a colour, rubbing draw fills the region, and Finish plus 2.5 s returns the
        // print to the list.
        play.Do("tap Game/Draw/ColorList/Viewport/Content/Pen6", "rub Game/Draw/Print0(Clone)/color/draw", "tap Game/Draw/FinishButton", "wait 2.5");

        Assert.True(play.Active(List + "Print0(Clone)/right"));
        // The painted entry moves to the front of the list, and its action image holds Pen6's
        // value at the centre while the corner reads 0.
        Assert.Equal(0, play.Find(List + "Print0(Clone)").transform.GetSiblingIndex());
        Assert.Equal(0xFF2C2BFFu, play.Pixel(List + "Print0(Clone)/color/action", 64, 64));
        Assert.Equal(0u, play.Pixel(List + "Print0(Clone)/color/action", 0, 0));
    }

    [Fact]
    public void LineNeedsNinetyNinePercentAndPaintNeedsAColour()
    {
        var play = Taught().ToGame();
        const string print = "Game/Draw/Print1(Clone)";
        // A 100 px vertical stroke in 10 steps over the line is not enough to bring up the colour
        // list, while a full rub is.
        play.Do($"tap {List}Print1(Clone)", $"tap {print}/quans/quan0", $"tap {print}/quans/quan1", "wait 2", $"drag {print}/line 0 100 10", "wait 2");
        Assert.False(play.Active("Game/Draw/ColorList"));
        play.Do($"rub {print}/line", "wait 1.5");
        Assert.True(play.Active("Game/Draw/ColorList"));

        // Rubbing before any pen is picked leaves the region white and shows no Finish button.
        play.Do($"rub {print}/color/draw");
        Assert.False(play.Active("Game/Draw/FinishButton"));
        Assert.Equal(0xFFFFFFFFu, play.Pixel($"{print}/color/draw", 64, 64));

        play.Do("tap Game/Draw/ColorList/Viewport/Content/Pen6", $"rub {print}/color/draw", "tap Game/Draw/FinishButton", "wait 2");
        Assert.Equal(0xFF2C2BFFu, play.Pixel(List + "Print1(Clone)/color/action", 64, 64));
    }

    [Fact]
    public void FinishMovesToTheNextColourRegion()
    {
        var play = Taught().ToGame();
        const string print = "Game/Draw/Print1(Clone)";
        play.Do($"tap {List}Print1(Clone)");
        Transform color = play.Find($"{print}/color").transform;
        RawImage Region(string name, Texture texture)
        {
            RawImage image = new GameObject(name).AddComponent<RawImage>();
            image.transform.SetParent(color, false);
            image.texture = texture;
            return image;
        }
        // A second region pair is added by hand, draw2 with a white 64 by 64 texture and action2
        // empty, and colorOrderArray lists both pairs so Finish moves from the first to the
        // second.
        RawImage draw2 = Region("draw2", Example.Kit.Filled("draw2", 64, 64, Color.white).texture), action2 = Region("action2", null);
        play.Get<FingerPrint>(print).colorOrderArray = new List<FingerPrint.ColorOrder> {
            new FingerPrint.ColorOrder { draw = color.Find("draw").gameObject, action = color.Find("action").gameObject },
            new FingerPrint.ColorOrder { draw = draw2.gameObject, action = action2.gameObject } };
        play.Do($"tap {print}/quans/quan0", $"tap {print}/quans/quan1", "wait 2", $"rub {print}/line", "wait 1.5",
            "tap Game/Draw/ColorList/Viewport/Content/Pen6", $"rub {print}/color/draw", "tap Game/Draw/FinishButton");
        // After the first Finish the print stays open, Finish is hidden again and draw2 becomes
        // the last sibling of color.
        Assert.True(play.Active(print));
        Assert.False(play.Active("Game/Draw/FinishButton"));
        Assert.Equal(color.childCount - 1, draw2.transform.GetSiblingIndex());
        // Here draw2 is filled by a single tap rather than a rub.
        play.Do("tap Game/Draw/ColorList/Viewport/Content/Pen8", $"tap {print}/color/draw2", "tap Game/Draw/FinishButton", "wait 2.5");
        Assert.Equal(0xFF2C2BFFu, play.Pixel(List + "Print1(Clone)/color/action", 64, 64));
        Assert.Equal(0x079BD1FFu, play.Pixel(List + "Print1(Clone)/color/action2", 32, 32)); // a tap in the middle of a 64 px region
        Assert.Equal(0u, play.Pixel(List + "Print1(Clone)/color/action2", 0, 0));
    }
    [Fact]
    public void CancelDropsTheCopyAndReturns()
    {
        var play = Taught().ToGame();
        // Cancel destroys the opened copy, brings back the UI and hides Draw, and another print
        // opens right after.
        play.Do($"tap {List}Print1(Clone)", "tap Game/Draw/CancelButton");
        Assert.Null(play.Find("Game/Draw/Print1(Clone)"));
        Assert.True(play.Active("Game/UI"));
        Assert.False(play.Active("Game/Draw"));
        play.Do($"tap {List}Print2(Clone)");
        Assert.True(play.Active("Game/Draw/Print2(Clone)"));
    }

    [Fact]
    public void PlacedPrintsSelectMoveAnimateAndGoToTheBin()
    {
        var play = Taught().ToGame();
        play.Paint("Print0(Clone)");
        play.Paint("Print1(Clone)");
        // Dragging a list entry 300 px up places a selected copy in Content, the list keeps its
        // entry, and DeleteButton appears.
        play.Do($"drag {List}Print0(Clone) 0 300");
        Assert.True(play.Active("Game/Content/Print0(Clone)/select"));
        Assert.True(play.Find(List + "Print0(Clone)"));
        Assert.True(play.Active("Game/UI/DeleteButton"));
        // PrintButton reopens the list, and placing a second print deselects the first.
        play.Do("tap Game/UI/PrintButton", $"drag {List}Print1(Clone) 0 300");
        Assert.False(play.Active("Game/Content/Print0(Clone)/select"));

        // Tapping empty Content clears the selection, and within five frames the idle animation
        // moves Print0.
        play.Do("tap Game/Content");
        Assert.False(play.Active("Game/Content/Print1(Clone)/select"));
        Transform first = play.Find("Game/Content/Print0(Clone)").transform;
        float y = first.position.y;
        play.Do("frames 5");
        Assert.NotEqual(y, first.position.y);

        play.Do("tap Game/Content/Print0(Clone)");
        Vector3 before = first.position;
        // A drag of 200 by 100 px in four steps moves the print by 2 by 1 world units, one unit
        // per 100 px.
        play.Do("drag Game/Content/Print0(Clone) 200 100 4");
        Assert.Equal(before.x + 2, first.position.x, 3);
        Assert.Equal(before.y + 1, first.position.y, 3);
        // Deleting each print in turn, with a second for each to go, empties Content and hides
        // CameraButton and DeleteButton.
        play.Do("tap Game/UI/DeleteButton", "wait 1", "tap Game/Content/Print1(Clone)", "tap Game/UI/DeleteButton", "wait 1");
        Assert.Equal(0, play.Find("Game/Content").transform.childCount);
        Assert.False(play.Active("Game/UI/CameraButton"));
        Assert.False(play.Active("Game/UI/DeleteButton"));
    }

    [Fact]
    public void IdleAnimationsWaitWhileSelectedAndResumeWhenReleased()
    {
        var play = Taught();
        // Print5 is unlocked through Global before the game loads, so it can be painted without
        // spending stars.
        Global.SetPrintUnLock("LivingRoom", 5);
        play.ToGame();
        play.Paint("Print1(Clone)"); // Jump
        play.Paint("Print5(Clone)"); // RandApple
        // Print5 stays selected after its drag; for the six seconds it is selected no Play
        // animation line is logged, and deselecting it starts one.
        play.Do($"drag {List}Print5(Clone) 0 300");
        play.Take();
        play.Do("wait 6");
        Assert.DoesNotContain("Play animation", play.Take()); // the apples
        play.Do("tap Game/Content");
        Assert.Contains("Play animation", play.Take());

        // Print1 is placed, released for two seconds and then selected again, and its height must
        // not change in any of the next 660 frames while it stays selected.
        play.Do("tap Game/UI/PrintButton", $"drag {List}Print1(Clone) 0 300", "tap Game/Content", "wait 2", "tap Game/Content/Print1(Clone)");
        Transform jumper = play.Find("Game/Content/Print1(Clone)").transform;
        float y = jumper.position.y;
        for (int frame = 0; frame < 660; frame++)
        {
            play.Do("frames 1");
            Assert.Equal(y, jumper.position.y);
        }
    }

    [Fact]
    public void TutorialGuidesTheFirstPrintAndEndsWhenItIsPlaced()
    {
        var play = new Play().ToGame();
        // Before the tutorial ends, tapping Print1 does not open Draw; Open then brings Print0 to
        // the point where a pen can be tapped.
        play.Do($"tap {List}Print1(Clone)");
        Assert.False(play.Active("Game/Draw"));
        play.Open("Print0(Clone)");
        Assert.False(play.Active("Game/UI/Teacher"));
        // The Teacher stays hidden while painting and comes back with the finger_drag animation
        // once the print is in the list; dragging the print into the room ends the tutorial and
        // stores IsTeached, which the next session reads.
        play.Do("tap Game/Draw/ColorList/Viewport/Content/Pen3", "rub Game/Draw/Print0(Clone)/color/draw", "tap Game/Draw/FinishButton", "wait 2.5");
        Assert.True(play.Active("Game/UI/Teacher"));
        Assert.Contains("animator: Teacher Play finger_drag", play.Take());
        play.Do($"drag {List}Print0(Clone) 0 300");
        Assert.False(play.Active("Game/UI/Teacher"));
        Assert.Equal("true", PlayerPrefs.GetString("IsTeached"));
        var next = new Play(play.Data).ToGame();
        Assert.False(next.Active("Game/UI/Teacher"));
    }

    [Fact]
    public void LockedPrintsCostFiveStarsAndVideoPrintsUnlockByTheAd()
    {
        var play = Taught();
        play.Do("native GlobalObject ShowRVideoBtn", "wait 7", "tap PrePlay/Index/AudioButton"); // audio closed while Main plays
        play.ToGame();
        // A locked print costs 5 stars (15 to 10), stores its unlock flag and loses its lock
        // marker, while with 4 stars Print5 is refused.
        play.Do($"tap {List}Print4(Clone)", "wait 1");
        Assert.Equal(10, Global.GetStars());
        Assert.Equal(1, PlayerPrefs.GetInt("Is_LivingRoom_LockPrint_4"));
        Assert.Null(play.Find(List + "Print4(Clone)/lock"));
        Global.SetStars(4);
        play.Do($"tap {List}Print5(Clone)", "wait 1");
        Assert.Equal(4, Global.GetStars());
        Assert.True(play.Find(List + "Print5(Clone)/lock"));

        // A video print opens the LookVideo popup, and CloseButton removes it without unlocking.
        play.Do($"tap {List}Print3(Clone)", "tap Game/UI/LookVideo(Clone)/CloseButton");
        Assert.Null(play.Find("Game/UI/LookVideo(Clone)"));
        play.Take();
        // SureButton shows the rewarded video, and 1.2 s later the print is unlocked, with its
        // marker gone and both the LockPrint and VideoPrint flags at 1.
        play.Do($"tap {List}Print2(Clone)", "tap Game/UI/LookVideo(Clone)/SureButton", "wait 1.2");
        string ad = play.Take();
        Assert.Contains("android: showRewardedVideo()", ad);
        // Audio was closed on the Index, so no music is resumed after the ad.
        Assert.DoesNotContain("Music UnPause", ad);
        Assert.Null(play.Find(List + "Print2(Clone)/video"));
        Assert.Equal(1, PlayerPrefs.GetInt("Is_LivingRoom_LockPrint_2"));
        Assert.Equal(1, PlayerPrefs.GetInt("Is_LivingRoom_VideoPrint_2"));
        play.Do($"tap {List}Print2(Clone)");
        Assert.True(play.Active("Game/Draw/Print2(Clone)"));

        // The setup callback makes this session offline: the popup then shows its offline text,
        // and SureButton logs showSettingUI instead of showing a video.
        var offline = new Play(setup: o => o.Offline = true);
        PlayerPrefs.SetString("IsTeached", "true");
        offline.Do("native GlobalObject ShowRVideoBtn");
        offline.ToGame();
        offline.Do($"tap {List}Print2(Clone)");
        Assert.Equal("请检查网络", offline.Get<Text>("Game/UI/LookVideo(Clone)/Text").text);
        offline.Take();
        offline.Do("tap Game/UI/LookVideo(Clone)/SureButton");
        Assert.Contains("android: showSettingUI()", offline.Take());

        // Without ShowRVideoBtn the video marker stays inactive and Print2 opens straight away.
        var videosOff = Taught().ToGame();
        Assert.False(videosOff.Active(List + "Print2(Clone)/video"));
        videosOff.Do($"tap {List}Print2(Clone)");
        Assert.True(videosOff.Active("Game/Draw/Print2(Clone)"));
    }
}
