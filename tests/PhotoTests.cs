/*
 * Exercises the photo features through Play: taking a screenshot and the falling-star reward,
 * paging, deleting and sharing in the album, and the Custom mode's scene and print lists. Photo
 * writes PNGs of a known width into the run's ScreenShot folder before the game starts, so an
 * image's texture width tells which file is shown. Shots lists that folder, letting tests check
 * saves and deletes on disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PhotoTests
{
    /// <summary>
    /// Writes "IsTeached" as "true" just after the run starts and before any command line is run.
    /// </summary>
    static Play Taught(string data = null)
    {
        var play = new Play(data);
        PlayerPrefs.SetString("IsTeached", "true");
        return play;
    }

    static void Photo(string data, int size)
    {
        // The square size also ends up in the file name, so a deleted photo can be found by width.
        // For example, size 3 gives "Screenshot_3.png".
        var tex = new Texture2D(size, size);
        Directory.CreateDirectory(Path.Combine(data, "ScreenShot"));
        File.WriteAllBytes(Path.Combine(data, "ScreenShot", "Screenshot_" + size + ".png"), tex.EncodeToPNG());
    }

    static string[] Shots(Play play) => Directory.GetFiles(Path.Combine(play.Data, "ScreenShot"));

    [Fact]
    public void CameraSavesAPhotoThenStarsFallAndTheCarouselReturns()
    {
        var play = Taught().ToGame();
        Assert.False(play.Active("Game/UI/AlbumButton"));
        play.Paint("Print0(Clone)");
        // Drags the painted print up by 300 onto the scene and taps the content before pressing
        // the camera; the UI must then be hidden.
        play.Do($"drag {List}Print0(Clone) 0 300", "tap Game/Content", "tap Game/UI/CameraButton");
        Assert.False(play.Active("Game/UI"));
        // Calls OnCamera directly. The test then expects exactly one camera sound, one saved file
        // and a 1920-wide photo on show.
        Global.GetInstance().GetUIController().OnCamera();
        Assert.Single(play.Take().Split('\n'), l => l.Contains("PlayOneShot Camera"));
        Assert.Single(Shots(play));
        Assert.True(play.Active("Game/ScreenShot/ImageMask/Photo"));
        Assert.Equal(1920, play.Get<Image>("Game/ScreenShot/ImageMask/Photo").sprite.texture.width);

        play.Do("wait 5.5");
        Assert.True(play.Active("Game/UI/AlbumButton"));
        Assert.Equal(5, play.Count("Game", "Star(Clone)"));
        play.Do("tap Game/Star(Clone)", "wait 1", "tap Game/Star(Clone)", "wait 1");
        // The first run starts at 15 stars, and each tapped star adds one: 15 + 2 = 17. Three of
        // the five remain.
        Assert.Equal(17, Global.GetStars());
        Assert.Equal(3, play.Count("Game", "Star(Clone)"));
        play.Do("wait 3.5");
        // The three stars left untapped are still counted once their time runs out: 15 + 5 = 20,
        // and the carousel comes back.
        Assert.Equal(20, Global.GetStars());
        Assert.True(play.Active("PrePlay/Select"));
    }

    [Fact]
    public void AlbumPagesRoundDeletesAndShares()
    {
        var play = Taught();
        // Two photos, 2 and 3 pixels wide, so First tells them apart.
        Photo(play.Data, 2);
        Photo(play.Data, 3);
        play.ToGame();
        play.Do("tap Game/UI/AlbumButton");
        int First() => play.Get<Image>("Game/Album/Frame/Photo").sprite.texture.width;
        int first = First();
        play.Do("tap Game/Album/LeftButton");
        Assert.NotEqual(first, First());
        play.Do("tap Game/Album/RightButton");
        Assert.Equal(first, First());

        play.Do("tap Game/Album/DeleteButton");
        // A Frame(Clone) copy stays on screen during the delete and is gone one second later.
        Assert.True(play.Find("Game/Album/Frame(Clone)"));
        Assert.DoesNotContain(Shots(play), f => f.EndsWith("_" + first + ".png"));
        // With one photo left, LeftButton is hidden while delete stays available.
        Assert.False(play.Active("Game/Album/LeftButton"));
        Assert.True(play.Active("Game/Album/DeleteButton"));
        play.Do("wait 1");
        Assert.Null(play.Find("Game/Album/Frame(Clone)"));

        play.Take();
        play.Do("tap Game/Album/ShareButton");
        // Sharing writes Share/share.png under the run's data folder and logs the share call.
        Assert.True(File.Exists(Path.Combine(play.Data, "Share", "share.png")));
        Assert.Contains("unity show share", play.Take());

        play.Do("tap Game/Album/DeleteButton", "wait 1");
        Assert.Empty(Shots(play));
        Assert.False(play.Active("Game/Album/DeleteButton"));
        Assert.False(play.Active("Game/Album/Frame"));
        play.Do("tap Game/Album/BackButton");
        // With the album empty, the album button no longer shows in the game UI.
        Assert.False(play.Active("Game/UI/AlbumButton"));
    }

    [Fact]
    public void CustomListsUnlockedScenesAndPrintsAndMarksTheTappedScene()
    {
        var play = Taught();
        // Unlocking scene 2 alongside scene 0 gives two rows in the scene list, named Scene0 and
        // Scene2.
        Global.SetSceneUnLock(2);
        Global.SetPrintUnLock("LivingRoom", 4);
        play.ToCarousel();
        play.Do("tap PrePlay/Select/List/ListButton", "tap PrePlay/Select/List/CustomButton", "frames 1");
        const string scenes = "Custom/UI/SceneList/Viewport/Content/";
        Assert.Equal(2, play.Find(scenes.TrimEnd('/')).transform.childCount);
        Assert.Equal("LivingRoom_background", play.Get<Image>("Custom/Background(Clone)").sprite.name);
        // Tapping a row swaps the background and moves the select mark to that row.
        play.Do($"tap {scenes}Scene2");
        Assert.Equal("City_background", play.Get<Image>("Custom/Background(Clone)").sprite.name);
        Assert.True(play.Active($"{scenes}Scene2/select"));
        Assert.False(play.Active($"{scenes}Scene0/select"));

        play.Do("tap Custom/UI/PrintButton");
        Assert.False(play.Active("Custom/UI/SceneList"));
        const string page = "Custom/UI/PrintList/Viewport/Content/Page(Clone)/";
        Assert.True(play.Find(page + "Grid2/Print4(Clone)"));
        Assert.True(play.Find(page + "Grid4/Print1(Clone)"));
        // The test expects Grid5 on the first page to be empty.
        Assert.Equal(0, play.Find(page + "Grid5").transform.childCount);
        play.Do("tap Custom/UI/SceneButton");
        Assert.False(play.Active("Custom/UI/PrintList"));
        Assert.True(play.Active("Custom/UI/SceneList"));
    }

    [Fact]
    public void CustomPagesOfTwentyAndPaintPlacePhotographDelete()
    {
        var play = Taught();
        // Scenes 1 to 11 are unlocked. The print list then spans two pages, and the second has
        // four grids holding a print.
        for (int i = 1; i < 12; i++) Global.SetSceneUnLock(i);
        Photo(play.Data, 2);
        play.ToCarousel();
        play.Do("tap PrePlay/Select/List/ListButton", "tap PrePlay/Select/List/CustomButton", "frames 1", "tap Custom/UI/PrintButton");
        Assert.Equal(2, play.Find("Custom/UI/PrintList/Viewport/Content").transform.childCount);
        Assert.Equal(4, play.Find("Custom/UI/PrintList/Viewport/Content").transform.GetChild(1).Cast<Transform>().Count(g => g.childCount > 0));
        play.Do("tap Custom/UI/PrintList/RightButton", "wait 0.5");
        // The arrows move the list fully right (1) and back (0) within half a second.
        Assert.Equal(1f, play.Get<ScrollRect>("Custom/UI/PrintList").horizontalNormalizedPosition);
        play.Do("tap Custom/UI/PrintList/LeftButton", "wait 0.5");
        Assert.Equal(0f, play.Get<ScrollRect>("Custom/UI/PrintList").horizontalNormalizedPosition);

        const string print = "Custom/UI/PrintList/Viewport/Content/Page(Clone)/Grid0/Print0(Clone)";
        play.Do($"tap {print}", "tap Custom/Draw/Print0(Clone)/quans/quan0", "tap Custom/Draw/Print0(Clone)/quans/quan1", "wait 2",
            "rub Custom/Draw/Print0(Clone)/line", "wait 1.5", "tap Custom/Draw/ColorList/Viewport/Content/Pen9",
            "rub Custom/Draw/Print0(Clone)/color/draw", "tap Custom/Draw/FinishButton", "wait 2.5");
        Assert.True(play.Find(print + "/right"));
        play.Do($"drag {print} 0 300");
        // Expects the pen 9 colour at pixel (64,64) of the placed print's action texture.
        Assert.Equal(0x127DC8FFu, play.Pixel("Custom/Content/Print0(Clone)/color/action", 64, 64));
        play.Do("tap Custom/UI/CameraButton", "wait 4");
        // The preset photo plus the one just taken.
        Assert.Equal(2, Shots(play).Length);
        Assert.Null(play.Find("Custom/UI/Praise(Clone)"));
        play.Do("tap Custom/UI/AlbumButton");
        // The album opens on the new 1920-wide screenshot rather than the 2-pixel one.
        Assert.Equal(1920, play.Get<Image>("Custom/Album/Frame/Photo").sprite.texture.width);
        play.Do("tap Custom/Album/BackButton");
        play.Do("tap Custom/Content/Print0(Clone)", "tap Custom/UI/DeleteButton", "wait 1");
        Assert.Equal(0, play.Find("Custom/Content").transform.childCount);
        // With nothing left on the content, the camera button is hidden.
        Assert.False(play.Active("Custom/UI/CameraButton"));
    }
}
