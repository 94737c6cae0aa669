/*
 * Registers, by Resources path, the shared prefabs the scripts load: the audio rig and the Android
 * dialogs, built on demand by the functions below. It also registers twelve named blank sprites
 * for Select. Each builder makes a parentless tree, adds its script, fills the fields that script
 * reads, and wires buttons to its methods by name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    /// <summary>The prefabs and sprites the scripts load from Resources.</summary>
    public static class Prefabs
    {
        public static void Register()
        {
            Engine.RegisterAsset("Prefab/Audio", Audio);
            Engine.RegisterAsset("Android/WarmPrompt", WarmPrompt);
            Engine.RegisterAsset("Android/returnWindow", ReturnWindow);
            Engine.RegisterAsset("Android/PrivateBox", PrivateBox);
            Engine.RegisterAsset("Android/PrivateLayer", PrivateLayer);
            Engine.RegisterAsset("Android/RemoveAds", RemoveAds);
            Engine.RegisterAsset("Android/Permissions", Permissions);
            // Paths run from Select/1 to Select/12. These register sprites, not GameObjects, and
            // the name is declared inside the loop so each closure keeps its own value.
            for (int i = 1; i <= 12; i++)
            {
                string name = i.ToString();
                Engine.RegisterAsset("Select/" + name, () => Blank(name));
            }
        }

        static GameObject Audio()
        {
            GameObject root = Node("Audio");
            AudioController audio = root.AddComponent<AudioController>();
            audio.musicPlayer = Node("Music", root.transform).AddComponent<AudioSource>();
            audio.soundPlayer = Node("Sound", root.transform).AddComponent<AudioSource>();
            audio.voicePlayer = Node("Voice", root.transform).AddComponent<AudioSource>();
            audio.musicClip = new[] { "Main", "Level" }.Select(Clip).ToArray();
            // Enum.GetNames lists members in order of their underlying values, so sound clip k is
            // named after the k-th SoundType member.
            audio.soundClip = System.Enum.GetNames(typeof(AudioController.SoundType)).Select(Clip).ToArray();
            audio.appreciateClip_CN = new[] { "appreciate_CN0", "appreciate_CN1", "appreciate_CN2" }.Select(Clip).ToArray();
            audio.appreciateClip_EN = new[] { "appreciate_EN0", "appreciate_EN1", "appreciate_EN2" }.Select(Clip).ToArray();
            audio.voiceClip = new[] { "voice0", "voice1", "voice2" }.Select(Clip).ToArray();
            return root;
        }

        static GameObject WarmPrompt()
        {
            GameObject root = Node("WarmPrompt", null, 0, 0, 1920, 1080);
            WarmPrompt prompt = root.AddComponent<WarmPrompt>();
            // The prompt's own root is handed back to it, so the prompt can act on its whole
            // window.
            prompt.WarmPObject = root;
            Image image = Img("Image", root.transform, 0, 0, 1000, 700);
            Txt("text", image.transform, "", 0, 100);
            Btn("AgreeButton", image.transform, prompt, "clickYesAgree", null, 200, -250, 300, 100);
            Btn("DisagreeButton", image.transform, prompt, "clickNoAgree", null, -200, -250, 300, 100);
            Btn("PrivacyButton", image.transform, prompt, "onPrivate", null, 200, -100, 300, 60);
            Btn("AgreementButton", image.transform, prompt, "onAgree", null, -200, -100, 300, 60);
            // The toast starts inactive.
            prompt.toastObject = Img("toast", root.transform, 0, -400, 600, 100, active: false).gameObject;
            return root;
        }

        static GameObject ReturnWindow()
        {
            GameObject root = Node("returnWindow", null, 0, 0, 1920, 1080);
            ReturnWindow window = root.AddComponent<ReturnWindow>();
            // Only the confirm button is kept in a field; cancel is reached through its click
            // alone.
            window.confirmBtn = Btn("ConfirmButton", root.transform, window, "OnExistGame", null, 200, -100, 300, 100);
            Btn("CancelButton", root.transform, window, "OnCancelBtn", null, -200, -100, 300, 100);
            return root;
        }

        static GameObject PrivateBox()
        {
            GameObject root = Node("PrivateBox", null, 0, 0, 1000, 700);
            PrivateBox box = root.AddComponent<PrivateBox>();
            Btn("CloseButton", root.transform, box, "onCloseBtn", null, 450, 300);
            Btn("PrivacyButton", root.transform, box, "onPrivate", null, 0, 100, 400, 100);
            Btn("AgreementButton", root.transform, box, "onAgree", null, 0, -100, 400, 100);
            return root;
        }

        static GameObject PrivateLayer()
        {
            GameObject root = Node("PrivateLayer", null, 0, 0, 1920, 1080);
            PrivateLayer layer = root.AddComponent<PrivateLayer>();
            Txt("Text", root.transform, "", 0, 480);
            GameObject panel = Node("Panel", root.transform, 0, 0, 1600, 800);
            Txt("scrollText", panel.transform);
            Btn("ReturnButton", root.transform, layer, "onReturnBtn", null, -860, 460);
            return root;
        }

        /// <summary>The parent check (a product to type) and then the two payment choices.</summary>
        static GameObject RemoveAds()
        {
            GameObject root = Node("RemoveAds", null, 0, 0, 1920, 1080);
            RemoveAds ads = root.AddComponent<RemoveAds>();
            ads.paymentObject_1 = Node("payment_1", root.transform, 0, -80, 1000, 700);
            Image image = Img("Image", ads.paymentObject_1.transform, 0, 0, 900, 600);
            ads.num1 = Txt("num1", image.transform, "", -200, 200);
            ads.num2 = Txt("num2", image.transform, "", 0, 200);
            ads.jieGuoNum = Txt("jieguo", image.transform, "", 200, 200);
            // Ten digit keys run left to right: x = -360 + 80 * i gives -360 for key 0 and 360 for
            // key 9.
            for (int i = 0; i <= 9; i++)
            {
                Button b = Btn(i.ToString(), image.transform, null, null, null, -360 + 80 * i, -100, 70, 70);
                // Each key is built without a target and then gets a call that passes its own
                // GameObject, named after its digit, so one ComputingResult method can tell the
                // keys apart.
                b.onClick.AddPersistentCall(ads, "ComputingResult", b.gameObject);
            }
            Btn("DeleteButton", image.transform, ads, "deleteNumBtn", null, 360, -220, 120, 70);
            Btn("CloseButton", ads.paymentObject_1.transform, ads, "OnCloseBtn", null, 450, 300);
            // The payment choices start hidden behind the check panel, and each panel has its own
            // close button calling OnCloseBtn.
            ads.paymentObject_2 = Node("payment_2", root.transform, 0, -80, 1000, 700, active: false);
            Btn("PayZButton", ads.paymentObject_2.transform, ads, "GoPay_z", null, -200, 0, 300, 150);
            Btn("PayWButton", ads.paymentObject_2.transform, ads, "GoPay_w", null, 200, 0, 300, 150);
            Btn("CloseButton", ads.paymentObject_2.transform, ads, "OnCloseBtn", null, 450, 300);
            return root;
        }

        static GameObject Permissions()
        {
            GameObject root = Node("Permissions", null, 0, 0, 1920, 1080);
            // The Permissions script is added inline and used directly as the button's target,
            // since no field needs it.
            Btn("SetUpButton", root.transform, root.AddComponent<Permissions>(), "GoSetUpPermissions", null, 0, -200, 300, 100);
            return root;
        }
    }
}
