/*
 * Builds the MoreGame catalogue scene. One of two scripts drives it, chosen by the --android
 * option, and both receive the same views, tab buttons, page prefab, sprites and audio source.
 * Three paged views share one indicator-dot prefab. Each page prefab holds a 3 by 3 grid of game
 * slots. Buttons target the chosen script by method name, so both script types are wired by the
 * same code.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    public static class MoreGames
    {
        /// <summary>MoreGame: three paged catalogues with tabs and arrows; AndroidMoreGame with --android.</summary>
        public static void MoreGameScene()
        {
            MainCamera();
            GameObject canvas = Canvas("Canvas");
            canvas.AddComponent<Image>().sprite = Blank("Canvas");
            canvas.AddComponent<WWWDemo>();
            GameObject root = Node("MoreGame", canvas.transform, 0, 0, 1920, 1080);
            // Held as a MonoBehaviour so the tab, arrow and back buttons below can target it
            // before its concrete type is checked.
            MonoBehaviour script = Host.Options.Android ? root.AddComponent<AndroidMoreGame>() : (MonoBehaviour)root.AddComponent<MoreGame>();
            AudioSource audio = root.AddComponent<AudioSource>();
            root.AddComponent<Image>().sprite = Blank("MoreGame");

            GameObject dot = Img("Dot", null, 0, 0, 40, 40).gameObject;
            Txt("Text", dot.transform);
            // The dot is turned into an asset before being given to each view as its indicator
            // prefab, so it stays out of the scene tree.
            Prefab(dot);
            PageViewMore[] views = new[] { "ChildrenView", "YoungView", "PuzzleView" }.Select(name => View(name, root.transform, dot)).ToArray();
            // Tabs sit at x = -400, 0 and 400 for i = 0, 1 and 2. Each passes its category string,
            // "children", "young" or "puzzle", to OnClick.
            GameObject[] tabs = new[] { ("ChildrenButton", "children"), ("YoungButton", "young"), ("PuzzleButton", "puzzle") }.Select((tab, i) =>
            {
                Button b = Btn(tab.Item1, root.transform, script, "OnClick", tab.Item2, -400 + 400 * i, 440, 300, 100);
                Img("CN", b.transform, 0, 0, 300, 100);
                Img("EN", b.transform, 0, 0, 300, 100);
                return b.gameObject;
            }).ToArray();
            Btn("LeftButton", root.transform, script, "OnPage", true, -880, -40);
            Btn("RightButton", root.transform, script, "OnPage", false, 880, -40);
            Btn("BackButton", root.transform, script, "OnBack", null, -860, 440);

            GameObject page = Node("Page", null, 0, 0, 1600, 800);
            for (int i = 0; i < 9; i++)
            {
                // Slots fill three columns and three rows. Integer division picks the row, so i =
                // 4 lands at x = -530 + 530 * 1 = 0 and y = 260 - 260 * 1 = 0, the centre.
                Image slot = Img("Slot", page.transform, -530 + 530 * (i % 3), 260 - 260 * (i / 3), 500, 240);
                Img("Icon", slot.transform, -160, 0, 160, 160);
                Txt("Name", slot.transform, "", 80, 40);
                // Download buttons have no click target; the label image sits on the button
                // itself.
                Img("Label", Btn("Download", slot.transform, null, null, null, 80, -60, 200, 70).transform, 0, 0, 200, 70);
            }
            Prefab(page);
            Sprite[] gameBar = { Blank("gameBar0"), Blank("gameBar1"), Blank("gameBar2") };

            if (script is AndroidMoreGame android)
            {
                android.view = views;
                android.gameBar = gameBar;
                android.download_EN = Blank("download_EN");
                android.download_CN = Blank("download_CN");
                // Only the Android script gets the catalogue URL from the options; only the other
                // script gets the three empty icon atlases below.
                android.pagePrefab = page;
                android.viewButton = tabs;
                android.url = Host.Options.MoreGamesUrl;
                android.audioSource = audio;
            }
            else if (script is MoreGame more)
            {
                more.view = views;
                more.iconAtlas = Enumerable.Range(0, 3).Select(i => new SpriteAtlas { name = "iconAtlas" + i }).ToArray();
                more.gameBar = gameBar;
                more.download_EN = Blank("download_EN");
                more.download_CN = Blank("download_CN");
                more.pagePrefab = page;
                more.viewButton = tabs;
                more.audioSource = audio;
            }
        }

        /// <summary>A paged view: Background, Viewport/Content (pages as wide as the viewport), Indicator last.</summary>
        static PageViewMore View(string name, Transform parent, GameObject dot)
        {
            ScrollRect scroll = Scroll(name, parent, 0, -40, 1600, 800);
            // The background is moved to first sibling so it draws beneath the Viewport created by
            // Scroll.
            Img("Background", scroll.transform, 0, 0, 1600, 800).transform.SetAsFirstSibling();
            // Added after Scroll's Viewport, the indicator becomes the last child, and its layout
            // group spaces the dots 20 units apart.
            Node("Indicator", scroll.transform, 0, -440, 400, 40).AddComponent<HorizontalLayoutGroup>().spacing = 20;
            PageViewMore view = scroll.gameObject.AddComponent<PageViewMore>();
            view.indicatorPrefab = dot;
            view.indicatorNormalSprite = Blank("indicatorNormalSprite");
            view.indicatorSelectSprite = Blank("indicatorSelectSprite");
            return view;
        }
    }
}
