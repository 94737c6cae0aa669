/*
 * Reads command-line switches into an Options value and starts the program from it. Start first
 * keeps the options in a static field that scene builders read later, such as MoreGames choosing
 * its Android script. It then resets the engine with the data path, sets the platform from
 * --android, and registers the scene builders and prefabs. Finally it clears the Global singleton
 * and loads and runs the first HappyBox frame.
 */
using System;
using UnityEngine;

namespace Example
{
    public class Options
    {
        public string Data = "data";
        public bool Android;
        public string MoreGamesUrl = "http://127.0.0.1:8818/MoreGames/";
        public bool Offline;

        /// <summary>
        /// Options are read left to right, and a later repeat overwrites an earlier one. A
        /// value-taking option given last makes args[++i] throw IndexOutOfRangeException, which
        /// Main reports the same way as the ArgumentException for an unknown switch.
        /// </summary>
        public static Options Parse(string[] args)
        {
            var o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": o.Data = args[++i]; break;
                    case "--android": o.Android = true; break;
                    case "--moregames-url": o.MoreGamesUrl = args[++i]; break;
                    case "--offline": o.Offline = true; break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return o;
        }
    }

    /// <summary>The host's part: registers the scenes and prefabs, then loads the first scene.</summary>
    public static class Host
    {
        public static Options Options;

        public static void Start(Options options)
        {
            Options = options;
            Engine.Reset(options.Data);
            Engine.Offline = options.Offline;
            Application.platform = options.Android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
            Global.isIndex = true;
            Prefabs.Register();
            Engine.RegisterScene("HappyBox", Intro.HappyBoxScene);
            Engine.RegisterScene("PrePlay", Title.PrePlayScene);
            Engine.RegisterScene("MoreGame", MoreGames.MoreGameScene);
            // GameScenes.Register calls Global.GetInstance() to name its per-scene assets, so
            // registering can leave a Global instance behind; the reflection step below runs after
            // it for that reason.
            GameScenes.Register();
            // A launch is a fresh process: the scripts' process-wide singleton starts empty.
            typeof(Global).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // The first scene is loaded only after all four registration calls, so any scene or
            // Resources path it or a later scene asks for is already known.
            Engine.LoadScene("HappyBox");
            Engine.Frame();
        }
    }
}
