using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;

/// <summary>One run of the game from the start, as example/ joins it, with its printed lines captured.</summary>
public sealed class Play
{
    public readonly StringWriter Log = new StringWriter();
    public readonly Shell Shell = new Shell();
    public readonly string Data;

    public Play(string data = null, Action<Options> setup = null, SystemLanguage language = SystemLanguage.English)
    {
        Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Engine.Out = Log;
        Application.systemLanguage = language;
        var options = new Options { Data = Data };
        setup?.Invoke(options);
        Host.Start(options);
    }

    /// <summary>Runs command lines; false once the program has ended.</summary>
    public bool Do(params string[] lines) => lines.All(Shell.Run);

    public GameObject Find(string path) => Shell.Lookup(path, false);
    public bool Active(string path) => Shell.Lookup(path) != null;
    public T Get<T>(string path) => Find(path).GetComponent<T>();
    public int Count(string path, string childName) => Find(path).transform.Cast<Transform>().Count(t => t.name == childName);

    /// <summary>The lines printed since the last call.</summary>
    public string Take()
    {
        string s = Log.ToString();
        Log.GetStringBuilder().Clear();
        return s;
    }

    public const string List = "Game/UI/PrintList/Viewport/Content/";

    /// <summary>A print's texture pixel as 0xRRGGBBAA.</summary>
    public uint Pixel(string path, int x, int y)
    {
        Color32 c = ((Texture2D)Get<UnityEngine.UI.RawImage>(path).texture).GetPixel(x, y);
        return (uint)(c.r << 24 | c.g << 16 | c.b << 8 | c.a);
    }

    /// <summary>From the start into Game with the centre page's scene.</summary>
    public Play ToGame()
    {
        ToCarousel();
        Do("tap PrePlay/Select/Page3", "frames 1");
        return this;
    }

    /// <summary>Opens a print from the list, places its fingers and reveals its line.</summary>
    public void Open(string print)
    {
        Do($"tap {List}{print}", $"tap Game/Draw/{print}/quans/quan0", $"tap Game/Draw/{print}/quans/quan1", "wait 2",
            $"rub Game/Draw/{print}/line", "wait 1.5");
    }

    /// <summary>Paints a print with a pen and finishes it; it flies back into the list.</summary>
    public void Paint(string print, int pen = 6)
    {
        Open(print);
        Do($"tap Game/Draw/ColorList/Viewport/Content/Pen{pen}", $"rub Game/Draw/{print}/color/draw", "tap Game/Draw/FinishButton", "wait 2.5");
    }

    /// <summary>From the start to the carousel, with the consent given.</summary>
    public Play ToCarousel()
    {
        Do("wait 7", "tap PrePlay/Index/WarmPrompt(Clone)/Image/AgreeButton", "tap PrePlay/Index/StartButton", "frames 1");
        return this;
    }
}
