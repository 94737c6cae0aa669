/*
 * Builds the Game and Custom scenes and registers, by Resources path, the praise prefab and
 * per-scene backgrounds and prints that they load. Both scenes share one builder, Build, which
 * lays siblings out in order: background, touch content, stars, UI, drawing tools, screenshot
 * layer and album. In UGUI, later siblings draw on top. Controllers get their child objects
 * through public fields or through Kit.Set for private ones. Prefab-only trees are built
 * parentless and turned into assets, never joining the scene.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    /// <summary>The Game and Custom scenes, and the prefabs they load: backgrounds, prints, praise.</summary>
    public static class GameScenes
    {
        public static void Register()
        {
            Engine.RegisterScene("Game", () => Build(false));
            Engine.RegisterScene("Custom", () => Build(true));
            Engine.RegisterAsset("Prefab/Praise", Praise);
            // Twelve scene indices each get one background and six prints, 72 print paths in all,
            // named after Global's scene name for that index.
            for (int s = 0; s < 12; s++)
            {
                string scene = Global.GetInstance().GetSceneName(s);
                Engine.RegisterAsset("Prefab/" + scene + "/Background", () => Background(scene));
                for (int i = 0; i < 6; i++)
                {
                    // A for-loop variable is shared by every closure made in the loop, so without
                    // this copy every Print lambda would read i after the loop ended, 6. The scene
                    // string needs no copy because it is declared inside the loop body.
                    int index = i;
                    Engine.RegisterAsset("Prefab/" + scene + "/prints/Print" + i, () => Print(index));
                }
            }
        }

        static void Build(bool custom)
        {
            MainCamera();
            GameObject root = Canvas(custom ? "Custom" : "Game");
            // Content is added after Background so it draws above it and receives the pointer-down
            // events set up below.
            GameObject background = Img("Background", root.transform, 0, 0, 1920, 1080).gameObject;
            GameObject content = Img("Content", root.transform, 0, 0, 1920, 1080).gameObject;
            MonoBehaviour controller;
            if (custom)
            {
                CustomController c = root.AddComponent<CustomController>();
                c.background = background;
                c.gameContent = content;
                // Both controller types get the same two fields, and controller is held as a
                // MonoBehaviour so one PointerDown entry below can target whichever was added.
                controller = c;
            }
            else
            {
                GameController g = root.AddComponent<GameController>();
                g.background = background;
                g.gameContent = content;
                controller = g;
            }
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            entry.callback.AddPersistentCall(controller, "OnPointerDown");
            content.AddComponent<EventTrigger>().triggers.Add(entry);

            GameObject stars = Node("Stars", root.transform, -780, 440, 200, 80);
            StarController starController = stars.AddComponent<StarController>();
            starController.text = Txt("Text", stars.transform);
            // The star image is built without a parent, so it belongs to no scene tree before
            // becoming an asset.
            starController.starPrefab = Prefab(Img("Star", null, 0, 0, 80, 80).gameObject);

            UI(root.transform, custom);
            Draw(root.transform);

            GameObject shot = Node("ScreenShot", root.transform, 0, 0, 1920, 1080);
            ScreenShotController shots = shot.AddComponent<ScreenShotController>();
            shots.balckMask = Img("BlackMask", shot.transform, 0, 0, 1920, 1080).gameObject;
            shots.imageMask = Node("ImageMask", shot.transform, 0, 0, 1920, 1080);
            shots.shotImage = Img("Photo", shots.imageMask.transform, 0, 0, 1920, 1080);
            // Img gave the photo a blank sprite; clearing it leaves the photo empty until a shot
            // is taken.
            shots.shotImage.sprite = null;

            Title.AlbumBlock(root.transform);
        }

        static void UI(Transform root, bool custom)
        {
            GameObject uiObject = Node("UI", root, 0, 0, 1920, 1080);
            UIController ui = uiObject.AddComponent<UIController>();
            ui.isCustom = custom;
            ui.backButton = Btn("BackButton", uiObject.transform, ui, "OnBack", null, -860, 460);
            // The print and scene buttons share OnOpenList, and the bool argument decides which
            // list it means: true for prints, false for scenes. The arrow buttons below use the
            // same pattern.
            ui.printButton = Btn("PrintButton", uiObject.transform, ui, "OnOpenList", true, -860, -440);
            ui.sceneButton = Btn("SceneButton", uiObject.transform, ui, "OnOpenList", false, -860, -300);
            ui.albumButton = Btn("AlbumButton", uiObject.transform, ui, "OnAlbum", null, 860, 300);
            ui.cameraButton = Btn("CameraButton", uiObject.transform, ui, "OnCamera", null, 860, 100);
            ui.deleteButton = Btn("DeleteButton", uiObject.transform, ui, "OnDelete", null, 860, -100);

            ui.printScroll = Scroll("PrintList", uiObject.transform, 0, -440, 1400, 180);
            Btn("LeftButton", ui.printScroll.transform, ui, "OnScrollPrint", true, -760, 0);
            Btn("RightButton", ui.printScroll.transform, ui, "OnScrollPrint", false, 760, 0);
            if (custom)
            {
                GameObject page = Node("Page", null, 0, 0, 1400, 180);
                // Twenty grid cells form two rows of ten filling the 1400 by 180 page. x = -630 +
                // (i % 10) * 140 runs from -630 for i = 0 to 630 for i = 9. Cells 0 to 9 sit at y
                // = 45 and cells 10 to 19 at y = -45.
                for (int i = 0; i < 20; i++) Node("Grid" + i, page.transform, -630 + i % 10 * 140, i < 10 ? 45 : -45, 140, 90);
                ui.printScroll.gameObject.AddComponent<PageViewMore>().pagePrefab = Prefab(page);
                // In Custom the print list starts hidden; only the Custom scene gets the paged
                // grid view.
                ui.printScroll.gameObject.SetActive(false);
            }

            ui.sceneScroll = Scroll("SceneList", uiObject.transform, 0, -440, 1400, 180);
            for (int i = 0; i < 12; i++)
            {
                // The twelve scene thumbnails have no click target, and each carries a slightly
                // larger select image, 250 by 170 against 240 by 160, as its highlight.
                Button scene = Btn("Scene" + i, ui.sceneScroll.content, null, null, null, 0, 0, 240, 160);
                Img("select", scene.transform, 0, 0, 250, 170);
            }
            Btn("LeftButton", ui.sceneScroll.transform, ui, "OnScrollScene", true, -760, 0);
            Btn("RightButton", ui.sceneScroll.transform, ui, "OnScrollScene", false, 760, 0);
            // The scene list starts visible only in Custom; in Game it is hidden.
            ui.sceneScroll.gameObject.SetActive(custom);

            if (!custom)
            {
                GameObject teacher = Node("Teacher", uiObject.transform, -500, -400);
                ui.playerTeacher = teacher.AddComponent<PlayerTeacher>();
                teacher.AddComponent<Animator>();
            }

            ui.lockPrefab = Prefab(Img("lock", null, 0, 0, 100, 100).gameObject);
            GameObject video = Node("video", null, 0, 0, 100, 100);
            Img("icon", video.transform);
            Node("particle", video.transform).AddComponent<ParticleSystem>();
            ui.videoPrefab = Prefab(video);
            ui.rightPrefab = Prefab(Img("right", null, 0, 0, 100, 100).gameObject);
            GameObject look = Node("LookVideo", null, 0, 0, 1000, 600);
            LookVideo lookVideo = look.AddComponent<LookVideo>();
            Set(lookVideo, "text", Txt("Text", look.transform, "", 0, 100));
            Btn("SureButton", look.transform, lookVideo, "OnSure", null, 200, -200, 300, 100);
            Btn("CloseButton", look.transform, lookVideo, "OnClose", null, 450, 250);
            ui.lookVideoPrefab = Prefab(look);
            // Both list-state sprite arrays hold two entries.
            ui.listOpenSprite = new[] { Blank("listOpenSprite0"), Blank("listOpenSprite1") };
            ui.listCloseSprite = new[] { Blank("listCloseSprite0"), Blank("listCloseSprite1") };
        }

        static void Draw(Transform root)
        {
            GameObject drawObject = Node("Draw", root, 0, 0, 1920, 1080);
            DrawController draw = drawObject.AddComponent<DrawController>();
            ScrollRect colors = Scroll("ColorList", drawObject.transform, 700, 0, 400, 800, false);
            colors.gameObject.AddComponent<Animator>();
            // The content is taller than the 800-unit viewport so the twenty pens can scroll.
            colors.content.sizeDelta = new Vector2(400, 2000);
            // Pens are spaced 100 units down from the top: y = 950 - i * 100 gives 950 for Pen0
            // and -950 for Pen19, within the 2000-unit content.
            for (int i = 0; i < 20; i++) Btn("Pen" + i, colors.content, null, null, null, 200, 950 - i * 100, 200, 90);
            // colorScroll, finishButton and shineParticle are filled through Set, while the cancel
            // button is wired only by its click and kept in no field.
            Set(draw, "colorScroll", colors);
            Set(draw, "finishButton", Btn("FinishButton", drawObject.transform, draw, "OnFinish", null, 700, -460).gameObject);
            Btn("CancelButton", drawObject.transform, draw, "OnCancelBuild", null, -860, 460);
            Set(draw, "shineParticle", Node("Shine", drawObject.transform).AddComponent<ParticleSystem>());
        }

        static GameObject Background(string scene)
        {
            // Sprites are named after the scene, so each registered background can be told apart
            // by its art names.
            Image background = Img("Background", null, 0, 0, 1920, 1080, Blank(scene + "_background"));
            Img("up", background.transform, 0, -300, 1920, 480, Blank(scene + "_up"));
            return background.gameObject;
        }

        /// <summary>A print: 0 select, 1 fingers, 2 quans, 3 line (with the line to reveal), 4 color (draw mask, action picture).</summary>
        static GameObject Print(int index)
        {
            GameObject root = Node("Print" + index, null, 0, 0, 300, 300);
            FingerPrint print = root.AddComponent<FingerPrint>();
            // The action type is offset by one from the print index, so Print0 gets enum value 1
            // and Print5 gets value 6.
            print.actionType = (PrintActionType)(index + 1);
            // Odd prints, Print1, Print3 and Print5, have the head on the left.
            print.isHeadLeft = index % 2 == 1;
            Img("select", root.transform, 0, 0, 320, 320);
            Image fingers = Img("fingers", root.transform, 0, 0, 300, 300);
            GameObject quans = Node("quans", root.transform, 0, 0, 300, 300);
            for (int k = 0; k < 2; k++)
            {
                // Finger k and quan k share coordinates, (-60, 40) and (60, -40), so each ring
                // sits over its finger.
                float x = k == 0 ? -60 : 60, y = k == 0 ? 40 : -40;
                Img("finger" + k, fingers.transform, x, y, 100, 100);
                GameObject quan = Node("quan" + k, quans.transform, x, y, 100, 100);
                QuanComponent component = quan.AddComponent<QuanComponent>();
                GameObject circle = Node("circle", quan.transform);
                Set(component, "quanLittle", Node("little", circle.transform));
                Set(component, "quanBig", Node("big", circle.transform));
                Node("tip", quan.transform);
            }
            RawImage line = Node("line", root.transform, 0, 0, 128, 128).AddComponent<RawImage>();
            line.texture = new Texture2D(128, 128) { name = "line" };
            Img("bg", line.transform, 0, 0, 128, 128, Filled("line_bg", 128, 128, Color.white));
            GameObject color = Node("color", root.transform, 0, 0, 128, 128);
            // The draw layer shows the disc mask from Disc, while line and action start as blank
            // 128 by 128 textures.
            Node("draw", color.transform, 0, 0, 128, 128).AddComponent<RawImage>().texture = Disc(128);
            RawImage action = Node("action", color.transform, 0, 0, 128, 128).AddComponent<RawImage>();
            action.texture = new Texture2D(128, 128) { name = "action" };
            action.gameObject.AddComponent<Animator>();
            // Only the RandApple print gets the extra stem, leaf and four animated apple nodes
            // under its action picture.
            if (print.actionType == PrintActionType.RandApple)
            {
                Node("stem", action.transform);
                Node("leaf", action.transform);
                GameObject apples = Node("apples", action.transform);
                for (int a = 0; a < 4; a++) Node("apple" + a, apples.transform).AddComponent<Animator>();
            }
            return root;
        }

        /// <summary>The colour region: an opaque white disc, clear around it.</summary>
        static Texture2D Disc(int size)
        {
            var tex = new Texture2D(size, size) { name = "draw_mask" };
            // c is the pixel-centre midpoint and r the disc radius. For size 128, c = 63.5 and r =
            // 56.32, so the disc is about 113 pixels across.
            float c = (size - 1) / 2f, r = size * 0.44f;
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                    tex.SetPixel(x, y, (x - c) * (x - c) + (y - c) * (y - c) <= r * r ? Color.white : Color.clear);
            return tex;
        }

        static GameObject Praise()
        {
            GameObject root = Node("Praise", null, 0, 0, 1920, 1080);
            PraiseController praise = root.AddComponent<PraiseController>();
            praise.endLogoImage = Img("EndLogo", root.transform, 0, 100, 800, 400);
            praise.unlcokLogoImage = Img("UnlockLogo", root.transform, 0, 0, 700, 500);
            praise.unlockTitleImage = Img("UnlockTitle", root.transform, 0, 350, 800, 200);
            praise.caidaiObject = Node("Caidai", root.transform, 0, 0, 1920, 1080);
            praise.logoSprites = new[] { Blank("logo_CN"), Blank("logo_EN") };
            praise.titleSprites = new[] { Blank("title_CN"), Blank("title_EN") };
            // praiseTime is set to 5.
            praise.praiseTime = 5;
            return root;
        }
    }
}
