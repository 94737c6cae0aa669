/*
 * Drives the title screen. Awake forces 1920x1080 full screen, shows the first-run prompt while
 * IsFirstRun is 0, and hides the erase-ad button when ads are off. Start registers first-run
 * defaults through Global, starts the main music, applies the language and audio sprites, and
 * shows either this screen or the level select depending on Global.isIndex. Button handlers toggle
 * the audio or language setting and then redraw the matching sprites, or open prompts, the
 * more-games scene and the ad purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PrePlay : MonoBehaviour
{
    public GameObject selectObject;
    public GameObject moreObject;
    public GameObject adsObject;
    public Button startButton;

    public Image titleLogo;
    public Image languageLogo;
    public Image audioLogo;
    public Sprite titleSprite_CN;
    public Sprite titleSprite_EN;
    public Sprite lanuageSprite_CN;
    public Sprite lanuageSprite_EN;
    public Sprite[] startSprite_CN;
    public Sprite[] startSprite_EN;
    public Sprite audioSprite_Open;
    public Sprite audioSprite_Close;

    public Transform GlobalObject;

    private void Awake()
    {
        Screen.SetResolution(1920, 1080, true);
        Screen.fullScreen = true;

        if (PlayerPrefs.GetInt("IsFirstRun", 0) == 0)
        {
            GameObject prompt = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Android/WarmPrompt"));
            prompt.transform.parent = this.transform;
            prompt.transform.localPosition = Vector3.zero;
            prompt.transform.localScale = Vector3.one;
        }

        // Ads count as off when ShowADS has been set to 0 or the bridge reports them removed.
        if (PlayerPrefs.GetInt("ShowADS", 1) == 0 || UnityBridge.IsAdsRemoved())
        {
            // 移除点击广告位置
            UnityBridge.GetBridge().HideEraseAdBtn();
        }

    }

    void Start()
    {
        Global.RegisterGame();

        AudioController.GetAudio().PlayMusic(AudioController.MusicType.Main);

        SetLanguage();

        SetAudio();

        // OnGame clears isIndex, so when this component starts again after play has begun, the
        // title stays hidden and the level select shows directly.
        if (Global.isIndex)
        {
            selectObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(false);
            selectObject.SetActive(true);
        }

        if (UnityBridge.IsAdsRemoved())
        {
            adsObject?.SetActive(false);
        }

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Instantiated copies get the (Clone) suffix on their name, so this finds a return
            // window opened by an earlier press and keeps a second one from stacking on it.
            if (transform.Find("returnWindow(Clone)"))
            {
                return;
            }

            GameObject prompt = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Android/returnWindow"));
            prompt.transform.parent = this.transform;
            prompt.transform.localPosition = Vector3.zero;
            prompt.transform.localScale = Vector3.one;
            prompt.SetActive(true);
        }
    }


    //设置语言相关
    private void SetLanguage()
    {
        // The language button shows the sprite of the other language, the one OnLanguage would
        // switch to.
        if (Global.IsEnglish())
        {
            this.titleLogo.sprite = this.titleSprite_EN;
            this.languageLogo.sprite = this.lanuageSprite_CN;

            // Each start sprite array needs at least two entries: index 0 is the highlighted and
            // selected look and the button's base image, and index 1 is the pressed and disabled
            // look.
            SpriteState start_EN = new SpriteState() { highlightedSprite = startSprite_EN[0], pressedSprite = startSprite_EN[1], selectedSprite = startSprite_EN[0], disabledSprite = startSprite_EN[1] };
            startButton.spriteState = start_EN;
            startButton.image.sprite = startSprite_EN[0];
        }
        else
        {
            this.titleLogo.sprite = this.titleSprite_CN;
            this.languageLogo.sprite = this.lanuageSprite_EN;

            SpriteState start_CN = new SpriteState() { highlightedSprite = startSprite_CN[0], pressedSprite = startSprite_CN[1], selectedSprite = startSprite_CN[0], disabledSprite = startSprite_CN[1] };
            startButton.spriteState = start_CN;
            startButton.image.sprite = startSprite_CN[0];
        }
    }

    private void SetAudio()
    {
        if (AudioController.IsAudioOpen())
        {
            this.audioLogo.sprite = this.audioSprite_Open;
        }
        else
        {
            this.audioLogo.sprite = this.audioSprite_Close;
        }
    }

    //开始游戏
    public void OnGame()
    {
        Global.isIndex = false;
        // Hiding this object before activating the select screen leaves only one of the two
        // visible.
        this.gameObject.SetActive(false);
        selectObject.SetActive(true);
    }

    public void OnAudio()
    {
        // Toggles the global audio setting, then redraws the icon from the new state.
        if (AudioController.IsAudioOpen())
        {
            AudioController.CloseAudio();
        }
        else
        {
            AudioController.OpenAudio();
        }

        SetAudio();
    }

    public void OnLanguage()
    {
        if (Global.IsEnglish())
        {
            Global.SetChinese();
        }
        else
        {
            Global.SetEnglish();
        }

        SetLanguage();
    }

    public void OnMoreGame()
    {
        MoreGame.LoadScene();
    }

    public void OnEraseAds()
    {
        UnityBridge.GetBridge().PayToEraseAD(adsObject);
    }

    public void OnPAgreement()
    {
        GameObject prompt = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Android/PrivateBox"));
        prompt.transform.parent = this.transform;
        prompt.transform.localPosition = Vector3.zero;
        prompt.transform.localScale = Vector3.one;
        prompt.SetActive(true);
    }

    private void OnDestroy()
    {
        selectObject = null;
        moreObject = null;
        adsObject = null;
        startButton = null;
        titleLogo = null;
        languageLogo = null;
        audioLogo = null;
        titleSprite_CN = null;
        titleSprite_EN = null;
        lanuageSprite_CN = null;
        lanuageSprite_EN = null;
        startSprite_CN = null;
        startSprite_EN = null;
        audioSprite_Open = null;
        audioSprite_Close = null;
    }
}
