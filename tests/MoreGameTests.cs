/*
 * Drives the More Games screen end to end through the command-line Play harness and checks its
 * pages, tabs, paging arrows, drag, localisation and link taps. Catalogues come from one of two
 * places. WithCatalogues swaps JSON files into StreamingAssets and always restores the shipped
 * ones. Server serves CSV rows and icon images over local HTTP. The Slot and Name helpers index
 * the scroll content as page, then slot, so assertions can name one cell exactly.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoreGameTests
{
    const string More = "Canvas/MoreGame";

    /// <summary>
    /// Waits out the intro, accepts the consent prompt, opens More Games, then runs 30 frames so
    /// the pages can be built before any assertion.
    /// </summary>
    static Play ToMoreGames(Play play)
    {
        play.Do("wait 7", "tap PrePlay/Index/WarmPrompt(Clone)/Image/AgreeButton", "tap PrePlay/Index/MoreButton", "frames 30");
        return play;
    }

    /// <summary>
    /// Counts only children named "Page(Clone)", so a view whose catalogue is empty or not yet
    /// loaded gives 0.
    /// </summary>
    static int Pages(Play play, string view) => play.Count($"{More}/{view}/Viewport/Content", "Page(Clone)");
    static Transform Slot(Play play, string view, int page, int slot) => play.Find($"{More}/{view}/Viewport/Content").transform.GetChild(page).GetChild(slot);
    static string Name(Play play, string view, int page, int slot) => Slot(play, view, page, slot).Find("Name").GetComponent<Text>().text;

    static string Json(int n) => "{\"games\":[" + string.Join(",", Enumerable.Range(0, n).Select(i =>
        $"{{\"id\":{i},\"name_en\":\"Game {i}\",\"name_ch\":\"游戏{i}\",\"url_a\":\"market://game{i}\",\"url_i\":\"https://apps.example/game{i}\"}}")) + "]}";

    /// <summary>Runs with catalogues of these sizes in StreamingAssets, then puts the shipped ones back.</summary>
    static void WithCatalogues(int[] counts, Action run)
    {
        // Reads every shipped file before any is overwritten. The finally block writes them back
        // even when an assertion inside run throws.
        string dir = Path.Combine(Application.streamingAssetsPath, "MoreGameData");
        string[] files = { "data_children.json", "data_young.json", "data_puzzle.json" };
        string[] shipped = files.Select(f => File.ReadAllText(Path.Combine(dir, f))).ToArray();
        try
        {
            // counts[i] pairs with files[i], so new[] { 10, 2, 0 } gives children 10 games, young
            // 2 and puzzle none.
            for (int i = 0; i < 3; i++) File.WriteAllText(Path.Combine(dir, files[i]), Json(counts[i]));
            run();
        }
        finally
        {
            for (int i = 0; i < 3; i++) File.WriteAllText(Path.Combine(dir, files[i]), shipped[i]);
        }
    }

    /// <summary>A header row, then a row a game (column 1 package, 2 image, 10 shown text), each ending in a newline.</summary>
    static byte[] Csv(int n) => Encoding.UTF8.GetBytes("id,package,image,3,4,5,6,7,8,9,text" +
        string.Concat(Enumerable.Range(0, n).Select(i => $"\r\n{i},\"com.kids.game{i}\",\"icon{i}\",,,,,,,,\"Game {i}\"")) + "\r\n");

    /// <summary>Serves its files on 127.0.0.1 at a free port; 404 for any other.</summary>
    sealed class Server : IDisposable
    {
        /// <summary>
        /// A concurrent map, because tests add entries on their own thread while Serve reads them
        /// on a pool thread; one test adds PuzzleGames.csv mid-run.
        /// </summary>
        public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
        public readonly string Url;
        readonly HttpListener listener = new HttpListener();

        public Server()
        {
            // Binding port 0 lets the OS pick a free loopback port. The probe is stopped so the
            // HttpListener prefix can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/MoreGames/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            // Serve runs in the background so the constructor returns at once.
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                // GetContextAsync throws once Dispose closes the listener, and that exception ends
                // the loop.
                try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
                // The key is the last URL segment only, so a request for
                // ".../MoreGames/ChildrenGame.csv" looks up "ChildrenGame.csv".
                bool found = Files.TryGetValue(c.Request.Url.Segments.Last(), out byte[] body);
                c.Response.StatusCode = found ? 200 : 404;
                if (found) c.Response.OutputStream.Write(body);
                c.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }

    [Fact]
    public void MoreGamesPagesTabsArrowsDragLinkAndBack() => WithCatalogues(new[] { 10, 2, 0 }, () =>
    {
        var play = ToMoreGames(new Play());
        // With 10 games the test expects two pages, and the tenth game ("Game 9") opening page 1
        // at slot 0, so a page holds nine slots.
        Assert.Equal(2, Pages(play, "ChildrenView"));
        Assert.Equal("Game 9", Name(play, "ChildrenView", 1, 0));
        Assert.True(play.Active($"{More}/ChildrenButton/EN"));

        play.Do($"tap {More}/YoungButton");
        Assert.False(play.Active($"{More}/ChildrenView"));
        Assert.True(play.Active($"{More}/YoungView"));
        Assert.Equal(1, Pages(play, "YoungView"));

        // RightButton moves to the last page, so the normalised position becomes 1 and indicator
        // dot 1 takes the selected sprite.
        play.Do($"tap {More}/ChildrenButton", $"tap {More}/RightButton", "wait 0.5");
        Transform dots = play.Find($"{More}/ChildrenView/Indicator").transform;
        Assert.Equal(1, play.Get<ScrollRect>($"{More}/ChildrenView").horizontalNormalizedPosition);
        Assert.Equal("indicatorSelectSprite", dots.GetChild(1).GetComponent<Image>().sprite.name);
        // Dragging 1000 units to the right snaps back to page 0 and dot 0.
        play.Do($"drag {More}/ChildrenView 1000 0", "wait 0.5");
        Assert.Equal(0, play.Get<ScrollRect>($"{More}/ChildrenView").horizontalNormalizedPosition);
        Assert.Equal("indicatorSelectSprite", dots.GetChild(0).GetComponent<Image>().sprite.name);

        play.Take();
        // Off Android and in English, the first slot's Download opens url_i.
        play.Do($"tap {More}/ChildrenView/Viewport/Content/Page(Clone)/Slot/Download");
        Assert.Contains("open url: https://apps.example/game0", play.Take());
        play.Do($"tap {More}/BackButton");
        Assert.True(play.Active("PrePlay/Index"));
        Assert.Null(play.Find("Canvas"));
    });

    /// <summary>
    /// Sets the Android option with a server URL, so catalogues are read as CSV from Server.
    /// </summary>
    [Fact]
    public void ServerCataloguesFillAtStartAndOnFirstTab()
    {
        using var server = new Server();
        server.Files["ChildrenGame.csv"] = Csv(10);
        server.Files["YoungChildrenLearn.csv"] = Csv(2);
        // A 3×2 PNG exists only on the server. Icons 0 to 8 are registered locally as 2×2, so a
        // slot icon width of 3 shows that icon9 was downloaded.
        server.Files["icon9.png"] = new Texture2D(3, 2).EncodeToPNG();
        var play = new Play(setup: o => { o.Android = true; o.MoreGamesUrl = server.Url; });
        foreach (int i in Enumerable.Range(0, 9)) Engine.RegisterAsset("AndroidMoreGamesImg/icon" + i, () => new Texture2D(2, 2));
        ToMoreGames(play);
        Assert.Equal(2, Pages(play, "ChildrenView"));
        Assert.Equal("Game 8", Name(play, "ChildrenView", 0, 8));
        // The second slot of page 1 stays hidden because only one game is left over for that page.
        Assert.False(Slot(play, "ChildrenView", 1, 1).gameObject.activeSelf);
        Assert.Equal("Game 9", Name(play, "ChildrenView", 1, 0));
        Assert.Equal(3, Slot(play, "ChildrenView", 1, 0).Find("Icon").GetComponent<Image>().sprite.texture.width);
        Assert.Equal("MoreGame", play.Get<Image>(More).sprite.name);
        play.Take();
        play.Do($"tap {More}/ChildrenView/Viewport/Content/Page(Clone)/Slot/Download");
        // The Android link passes the package column, not a URL.
        Assert.Contains("android: openURL(com.kids.game0, ", play.Take());
        // The young tab stays empty until it is first tapped.
        Assert.Equal(0, Pages(play, "YoungView"));

        play.Do($"tap {More}/YoungButton", "frames 10");
        Assert.Equal(1, Pages(play, "YoungView"));
        Assert.Equal("Game 1", Name(play, "YoungView", 0, 1));
    }

    [Fact]
    public void PagesRoundUpLeftoverSlotsHideChineseNamesAndAndroidLink() => WithCatalogues(new[] { 9, 10, 0 }, () =>
    {
        var play = new Play(language: SystemLanguage.ChineseSimplified);
        // Set after Play is built, so the links are chosen for Android and the assertion below
        // expects url_a.
        Application.platform = RuntimePlatform.Android;
        ToMoreGames(play);
        Assert.Equal(1, Pages(play, "ChildrenView"));
        Assert.Equal(2, Pages(play, "YoungView"));
        Assert.Equal(0, Pages(play, "PuzzleView"));
        Assert.All(Enumerable.Range(0, 9), i => Assert.True(Slot(play, "ChildrenView", 0, i).gameObject.activeSelf));
        Assert.True(Slot(play, "YoungView", 1, 0).gameObject.activeSelf);
        // Ten games fill page 0 and put one on page 1; the eight slots left over there are hidden.
        Assert.All(Enumerable.Range(1, 8), i => Assert.False(Slot(play, "YoungView", 1, i).gameObject.activeSelf));

        Assert.Equal("游戏0", Name(play, "ChildrenView", 0, 0));
        Assert.Equal("download_CN", Slot(play, "ChildrenView", 0, 0).Find("Download/Label").GetComponent<Image>().sprite.name);
        Assert.True(play.Active($"{More}/ChildrenButton/CN"));
        Assert.False(play.Active($"{More}/ChildrenButton/EN"));
        play.Take();
        play.Do($"tap {More}/ChildrenView/Viewport/Content/Page(Clone)/Slot/Download");
        Assert.Contains("open url: market://game0", play.Take());
    });

    [Fact]
    public void ServerTabLoadsOnceAndAFailedDownloadIsRetriedOnTheNextTap()
    {
        using var server = new Server();
        server.Files["ChildrenGame.csv"] = Csv(2);
        server.Files["YoungChildrenLearn.csv"] = Csv(2);
        var play = ToMoreGames(new Play(setup: o => { o.Android = true; o.MoreGamesUrl = server.Url; }));
        AndroidMoreGame more = play.Get<AndroidMoreGame>(More);
        // Two direct clicks on the young tab, plus the tap that follows, must still leave just one
        // page, so each tab loads only once.
        more.OnClick("young");
        more.OnClick("young");
        play.Do("frames 10", $"tap {More}/ChildrenButton", $"tap {More}/YoungButton", "frames 10");
        Assert.Equal(1, Pages(play, "ChildrenView"));
        Assert.Equal(1, Pages(play, "YoungView"));

        play.Do($"tap {More}/PuzzleButton", "frames 10");
        // PuzzleGames.csv is missing, so the server answers 404 and the view stays empty.
        Assert.Equal(0, Pages(play, "PuzzleView"));
        server.Files["PuzzleGames.csv"] = Csv(3);
        // After the file is added, the same tab tap downloads it again, which shows that the
        // earlier failure was not kept.
        play.Do($"tap {More}/PuzzleButton", "frames 10");
        Assert.Equal(1, Pages(play, "PuzzleView"));
    }
}
