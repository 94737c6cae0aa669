/*
 * Checks the intro and title screen through Play, using timed waits: the title and two voice clips
 * in the intro, the consent prompt with its toast and document links, first-launch star and
 * language registration, and language and audio toggles that persist. The Escape exit window is
 * covered too. Tests that start a second Play on the same Data check what a later launch keeps.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
    const string Prompt = "PrePlay/Index/WarmPrompt(Clone)";

    [Fact]
    public void IntroShowsTitlePlaysBothVoicesThenLoadsPrePlay()
    {
        var play = new Play();
        // The title must not appear by 1.9 seconds and must appear by 2.1.
        play.Do("wait 1.9");
        Assert.False(play.Active("HappyBox/Title"));
        play.Do("wait 0.2");
        Assert.True(play.Active("HappyBox/Title"));
        Assert.Contains("audio: HappyBox PlayOneShot happyBoxClip_EN", play.Take());
        // At 3.1 seconds the Chinese clip has not played; by 3.4 it has.
        play.Do("wait 1.0");
        Assert.DoesNotContain("happyBoxClip_CN", play.Take());
        play.Do("wait 0.3");
        Assert.Contains("audio: HappyBox PlayOneShot happyBoxClip_CN", play.Take());
        play.Do("wait 0.3");
        Assert.Equal(3, play.Get<SpriteRenderer>("HappyBox/BoxMask").sortingOrder);
        play.Do("wait 2.5");
        // By about 6.2 seconds the push call is logged, PrePlay/Index is up and HappyBox is
        // destroyed.
        Assert.Contains("unity show push", play.Take());
        Assert.True(play.Active("PrePlay/Index"));
        Assert.Null(play.Find("HappyBox"));
    }

    [Fact]
    public void ConsentPromptToastLinksAndAgreement()
    {
        var play = new Play();
        // The toast shows 2 seconds after the first tap; the second tap at 1.5 seconds does not
        // extend it, so at 2.1 it is gone.
        play.Do("wait 7", $"tap {Prompt}/Image/DisagreeButton", "wait 1.5", $"tap {Prompt}/Image/DisagreeButton", "wait 0.6");
        Assert.False(play.Active($"{Prompt}/toast"));

        play.Do($"tap {Prompt}/Image/PrivacyButton");
        // Each button loads its own text asset into the shared PrivateLayer.
        Assert.Equal(Resources.Load<TextAsset>("yinsi").text, play.Get<Text>("PrePlay/PrivateLayer(Clone)/Panel/scrollText").text);
        play.Do("tap PrePlay/PrivateLayer(Clone)/ReturnButton");
        Assert.Null(play.Find("PrePlay/PrivateLayer(Clone)"));
        play.Do($"tap {Prompt}/Image/AgreementButton");
        Assert.Equal(Resources.Load<TextAsset>("xieyi").text, play.Get<Text>("PrePlay/PrivateLayer(Clone)/Panel/scrollText").text);
        play.Do("tap PrePlay/PrivateLayer(Clone)/ReturnButton");

        play.Take();
        play.Do($"tap {Prompt}/Image/AgreeButton");
        // Agreeing requests permissions and stores IsFirstRun as 1.
        Assert.Contains("android: applyPermission()", play.Take());
        Assert.Equal(1, PlayerPrefs.GetInt("IsFirstRun"));
        Assert.False(play.Active(Prompt));

        // A second launch on the same data folder does not show the prompt again.
        var next = new Play(play.Data);
        next.Do("wait 7");
        Assert.Null(next.Find(Prompt));
    }

    [Fact]
    public void ToastHidesTwoSecondsAfterTheFirstTap()
    {
        var play = new Play();
        play.Do("wait 7", $"tap {Prompt}/Image/DisagreeButton", "wait 1.9");
        Assert.True(play.Active($"{Prompt}/toast"));
        play.Do("wait 0.1");
        Assert.False(play.Active($"{Prompt}/toast"));
    }

    [Fact]
    public void FirstLaunchRegistersAndTitleButtonsSwitchAndAreKept()
    {
        var play = new Play();
        play.Do("wait 7");
        Assert.Contains("audio: Music Play Main", play.Take());
        // A first launch gives 15 stars, both stored and shown.
        Assert.Equal(15, PlayerPrefs.GetInt("StarCounts"));
        Assert.Equal("15", play.Get<Text>("PrePlay/Stars/Text").text);
        Assert.Equal("titleSprite_EN", play.Get<Image>("PrePlay/Index/Title").sprite.name);

        play.Do("tap PrePlay/Index/LanguageButton");
        Assert.Equal("titleSprite_CN", play.Get<Image>("PrePlay/Index/Title").sprite.name);
        // After the switch to Chinese, the language button shows the EN sprite.
        Assert.Equal("lanuageSprite_EN", play.Get<Image>("PrePlay/Index/LanguageButton").sprite.name);
        Assert.Equal("startSprite_CN0", play.Get<Image>("PrePlay/Index/StartButton").sprite.name);

        play.Do("tap PrePlay/Index/AudioButton");
        Assert.Contains("audio: Music Pause", play.Take());
        Assert.Equal("audioSprite_Close", play.Get<Image>("PrePlay/Index/AudioButton").sprite.name);

        Global.SubStars(5);
        // The star label updates straight away when stars are spent outside the UI.
        Assert.Equal("10", play.Get<Text>("PrePlay/Stars/Text").text);

        var next = new Play(play.Data);
        next.Do("wait 7");
        Assert.Equal("titleSprite_CN", next.Get<Image>("PrePlay/Index/Title").sprite.name);
        Assert.Equal("audioSprite_Close", next.Get<Image>("PrePlay/Index/AudioButton").sprite.name);
        Assert.Equal(10, PlayerPrefs.GetInt("StarCounts"));
        // The stored closed-audio setting stops the music from starting on the next launch.
        Assert.DoesNotContain("Music Play", next.Take());

        next.Do("tap PrePlay/Index/AudioButton");
        Assert.Contains("audio: Music Play Main", next.Take());
        next.Do("tap PrePlay/Index/StartButton");
        Assert.True(next.Active("PrePlay/Select"));
        Assert.False(next.Active("PrePlay/Index"));
    }

    [Fact]
    public void ChineseMachineRegistersChinese()
    {
        var play = new Play(language: SystemLanguage.ChineseSimplified);
        play.Do("wait 7");
        // On a Chinese system the "languase" key is stored as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("languase", -1));
        Assert.Equal("titleSprite_CN", play.Get<Image>("PrePlay/Index/Title").sprite.name);
    }

    [Fact]
    public void PrivacyBoxSwapsForTheMatchingLayerAndCloses()
    {
        var play = new Play();
        play.Do("wait 7", "tap PrePlay/Index/AgreementButton", "tap PrePlay/Index/PrivateBox(Clone)/AgreementButton");
        Assert.Null(play.Find("PrePlay/Index/PrivateBox(Clone)"));
        // Tapping a link in PrivateBox closes the box and opens the layer titled for that
        // document.
        Assert.Equal("用户许可协议", play.Get<Text>("PrePlay/PrivateLayer(Clone)/Text").text);
        Assert.Equal(Resources.Load<TextAsset>("xieyi").text, play.Get<Text>("PrePlay/PrivateLayer(Clone)/Panel/scrollText").text);

        play.Do("tap PrePlay/PrivateLayer(Clone)/ReturnButton", "tap PrePlay/Index/AgreementButton", "tap PrePlay/Index/PrivateBox(Clone)/PrivacyButton");
        Assert.Equal("隐私政策", play.Get<Text>("PrePlay/PrivateLayer(Clone)/Text").text);
        play.Do("tap PrePlay/Index/AgreementButton", "tap PrePlay/Index/PrivateBox(Clone)/CloseButton");
        Assert.Null(play.Find("PrePlay/Index/PrivateBox(Clone)"));
    }

    [Fact]
    public void EscapeOpensOneExitPromptThatCancelsOrExits()
    {
        var play = new Play().ToCarousel();
        play.Do("key Escape", "key Escape");
        // Two presses of Escape still open only one window.
        Assert.Equal(1, play.Count("PrePlay/Select", "returnWindow(Clone)"));
        play.Do("tap PrePlay/Select/returnWindow(Clone)/CancelButton");
        Assert.Null(play.Find("PrePlay/Select/returnWindow(Clone)"));

        play.Take();
        play.Do("key Escape");
        // Do returns false because confirming ends the program.
        Assert.False(play.Do("tap PrePlay/Select/returnWindow(Clone)/ConfirmButton"));
        Assert.Contains("android: exitGame()", play.Take());
    }

    [Fact]
    public void EscapeOnTitleAndMusicNotRestartedAndVoicesOnlyWhileOpen()
    {
        var play = new Play();
        play.Do("wait 7", "key Escape");
        Assert.True(play.Active("PrePlay/Index/returnWindow(Clone)"));
        play.Take();
        AudioController.GetAudio().PlayMusic(AudioController.MusicType.Main);
        AudioController.GetAudio().PlayVoice(1);
        // Music that is already playing is not started again, so the only line is the voice.
        Assert.Equal("audio: Voice PlayOneShot voice1", play.Take().Trim());
        play.Do("tap PrePlay/Index/AudioButton");
        play.Take();
        AudioController.GetAudio().PlayVoice(1);
        AudioController.GetAudio().PlaySound(AudioController.SoundType.Touch);
        AudioController.GetAudio().PlayAppreciate();
        // With audio off, voice, sound and appreciation calls log nothing.
        Assert.Equal("", play.Take());
    }
}
