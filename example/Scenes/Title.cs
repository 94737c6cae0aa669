/*
 * Builds the PrePlay scene and the album block shared with Game and Custom. PrePlay stacks, in
 * draw order, the Index title screen and the hidden Select carousel, then the star counter, then
 * the album. PrePlay and Select get their buttons, sprites and each other's roots through public
 * fields. The Select side list shows its five menu buttons only while its animator plays the open
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    public static class Title
    {
        /// <summary>PrePlay: the title (Index), the carousel (Select), the stars and the album.</summary>
        public static void PrePlayScene()
        {
            MainCamera();
            GameObject root = Canvas("PrePlay");

            GameObject index = Node("Index", root.transform, 0, 0, 1920, 1080);
            PrePlay pre = index.AddComponent<PrePlay>();
            pre.titleLogo = Img("Title", index.transform, 0, 250, 900, 400);
            pre.startButton = Btn("StartButton", index.transform, pre, "OnGame", null, 0, -250, 300, 150);
            // The language and audio fields take each button's Image, not the button, so the
            // script can swap the icons to the CN/EN and open/close sprites set below.
            pre.languageLogo = Btn("LanguageButton", index.transform, pre, "OnLanguage", null, 800, 420).image;
            pre.audioLogo = Btn("AudioButton", index.transform, pre, "OnAudio", null, 640, 420).image;
            pre.moreObject = Btn("MoreButton", index.transform, pre, "OnMoreGame", null, -800, 420).gameObject;
            pre.adsObject = Btn("AdsButton", index.transform, pre, "OnEraseAds", null, -640, 420).gameObject;
            Btn("AgreementButton", index.transform, pre, "OnPAgreement", null, 800, -420);
            pre.titleSprite_CN = Blank("titleSprite_CN");
            pre.titleSprite_EN = Blank("titleSprite_EN");
            pre.lanuageSprite_CN = Blank("lanuageSprite_CN");
            pre.lanuageSprite_EN = Blank("lanuageSprite_EN");
            pre.startSprite_CN = new[] { Blank("startSprite_CN0"), Blank("startSprite_CN1") };
            pre.startSprite_EN = new[] { Blank("startSprite_EN0"), Blank("startSprite_EN1") };
            pre.audioSprite_Open = Blank("audioSprite_Open");
            pre.audioSprite_Close = Blank("audioSprite_Close");

            // Select starts inactive. PrePlay holds it, and Select holds Index back, so each can
            // switch to the other.
            GameObject selectObject = Node("Select", root.transform, 0, 0, 1920, 1080, active: false);
            pre.selectObject = selectObject;
            Select select = selectObject.AddComponent<Select>();
            select.indexObject = index;
            Img("Background", selectObject.transform, 0, 0, 1920, 1080);
            for (int i = 1; i <= 4; i++)
            {
                // The four carousel pages have no click target and get a ClickEffectComponent
                // each.
                Button page = Btn("Page" + i, selectObject.transform, null, null, null, 0, 0, 700, 500);
                page.gameObject.AddComponent<ClickEffectComponent>();
                Img("Mask", page.transform, 0, 0, 700, 500);
                Img("Lock", page.transform, 0, 0, 150, 150);
            }
            GameObject list = Node("List", selectObject.transform, 820, 0, 150, 900);
            Animator listAnimator = list.AddComponent<Animator>();
            // When the list animator plays a state, the five menu buttons are shown only if that
            // state is "select_button_list_open" and hidden for any other. The ?. skips names not
            // found. Lookup happens at play time, so the buttons created after this handler are
            // found.
            listAnimator.onPlay = state =>
            {
                foreach (string name in new[] { "CustomButton", "AlbumButton", "HomeButton", "MoreButton", "AdsButton" })
                    list.transform.Find(name)?.gameObject.SetActive(state == "select_button_list_open");
            };
            // Menu buttons start inactive to match the closed list; ListButton is left out of the
            // handler's names and stays visible.
            Btn("CustomButton", list.transform, select, "OnCustom", null, 0, 380).gameObject.SetActive(false);
            Btn("AlbumButton", list.transform, select, "OnAlbum", null, 0, 240).gameObject.SetActive(false);
            Btn("HomeButton", list.transform, select, "OnHome", null, 0, 100).gameObject.SetActive(false);
            Btn("MoreButton", list.transform, select, "OnMoreGame", null, 0, -40).gameObject.SetActive(false);
            GameObject ads = Btn("AdsButton", list.transform, select, "OnEraseAds", null, 0, -180).gameObject;
            ads.SetActive(false);
            select.adsButton = ads;
            select.listButton = Btn("ListButton", list.transform, select, "OnList", null, 0, -380);
            GameObject teacher = Node("Teacher", selectObject.transform, 0, -200);
            select.playerTeacher = teacher.AddComponent<PlayerTeacher>();
            teacher.AddComponent<Animator>();

            GameObject stars = Node("Stars", root.transform, -780, 440, 200, 80);
            StarController starController = stars.AddComponent<StarController>();
            starController.text = Txt("Text", stars.transform);
            starController.starPrefab = Prefab(Img("Star", null, 0, 0, 80, 80).gameObject);

            AlbumBlock(root.transform);
        }

        /// <summary>The album, in PrePlay, Game and Custom.</summary>
        public static AlbumController AlbumBlock(Transform parent)
        {
            GameObject albumObject = Node("Album", parent, 0, 0, 1920, 1080);
            AlbumController album = albumObject.AddComponent<AlbumController>();
            Image frame = Img("Frame", albumObject.transform, 0, 0, 1400, 800);
            album.photoImage = Img("Photo", frame.transform, 0, 0, 1344, 756);
            // The album photo starts without a sprite until a picture is shown.
            album.photoImage.sprite = null;
            GameObject code = Node("Code", albumObject.transform, 700, -300, 200, 200);
            album.downloadCodeImage = Img("CodeImage", code.transform);
            album.downloadCodeSprite_IOS = Blank("downloadCodeSprite_IOS");
            album.downloadCodeSprite_Android = Blank("downloadCodeSprite_Android");
            album.deleteButton = Btn("DeleteButton", albumObject.transform, album, "OnDelete", null, 800, -420).gameObject;
            // Both arrows call OnPage, with true for left and false for right.
            album.leftButton = Btn("LeftButton", albumObject.transform, album, "OnPage", true, -800, 0).gameObject;
            album.rightButton = Btn("RightButton", albumObject.transform, album, "OnPage", false, 800, 0).gameObject;
            Btn("BackButton", albumObject.transform, album, "OnBack", null, -800, 420);
            Btn("ShareButton", albumObject.transform, album, "OnShare", null, 800, 420);
            // Callers in this code ignore the returned controller.
            return album;
        }
    }
}
