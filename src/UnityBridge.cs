/*
 * Connects the game to the host Android activity and manages the ad-related UI. GetBridge returns
 * the single instance, which forwards requests to methods on the current activity through JNI:
 * links, the store page, interstitial and rewarded ads, payments, permission screens and exit.
 * Several other entry points only log. Ad state is kept in PlayerPrefs: "AndroidRemove" marks ads
 * as removed, and "ShowADS" records whether remove-ads buttons should be visible. The button
 * methods find their targets by the GameObject names "AdsButton", "MoreButton" and "Permissions"
 * rather than through held references, and panels are instantiated from Resources under an object
 * named "PrePlay".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

/// <summary>
/// UnityBridge 用于与安卓SDK通讯
/// </summary>
public class UnityBridge : MonoBehaviour
{
    /// <summary>
    /// Lazily creates the single bridge object on first use; it needs a main camera, since the new
    /// object is parented to the camera's parent before it is made a root to be kept.
    /// </summary>
    public static UnityBridge GetBridge()
    {
        if (instance == null)
        {
            GameObject go = new GameObject();
            go.transform.SetParent(Camera.main.transform.parent);

            go.name = "UnityBridge";
            instance = go.AddComponent<UnityBridge>();
            // Kept across scene loads so one instance serves the game and keeps receiving native
            // calls by the name "UnityBridge"; only a root object can be kept.
            go.transform.SetParent(null);
            DontDestroyOnLoad(go);
        }
        return instance;
    }
    private static UnityBridge instance;
    private GameObject eraseAdsObject;
    /// <summary>
    /// The action to run when the rewarded video reports completion. Rewarded sets it and each
    /// later call replaces it, and nothing clears it, so it stays in place after it has run.
    /// </summary>
    private System.Action callback;
    private void Start() { }
    /// <summary>
    /// 打开浏览器
    /// </summary>
    /// <param name="url"></param>
    public void OpenURL(string url)
    {

        // UnityPlayer exposes the running activity in its static currentActivity field, and
        // CallStatic then invokes a static method of that activity's class, so the activity must
        // define openURL taking one string.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.CallStatic("openURL", url);
    }

    /// <summary>
    /// 打开游戏网址
    /// </summary>
    public void openGamesUrl(string packageName, string phone)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Uses the same Java method name as OpenURL but passes two string arguments, so it reaches
        // a two-parameter openURL.
        jo.CallStatic("openURL", packageName, phone);
    }


    /// <summary>
    /// 打开安卓市场
    /// </summary>
    public void ShowAdvice()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.CallStatic("openPlayStroreUrl");
    }

    /// <summary>
    /// 显示评论
    /// </summary>
    public void Comment(int count)
    {
        // Only logs, and count is unused; Shares, Connect, PushGame and Rank likewise stop at a
        // log line.
        Debug.Log("unity show comment");
    }

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="message"></param>
    /// <param name="file"></param>
    public void Shares(string message, string file)
    {
        Debug.Log("unity show share");
    }

    /// <summary>
    /// 连接服务器
    /// </summary>
    public void Connect()
    {
        Debug.Log("unity connect server");
    }
    /// <summary>
    /// 是否本地保存 去广告
    /// </summary>
    /// <returns></returns>
    public static bool IsAdsRemoved()
    {
        bool mBool = false;
        // GetInt returns 0 for a key never written, so a fresh install reports ads as not removed,
        // and any value other than 1 also counts as not removed.
        if (PlayerPrefs.GetInt("AndroidRemove") == 1)
        {
            mBool = true;
        }
        return mBool;
    }

    /// <summary>
    /// 设置广告移除的本地保存
    /// </summary>
    public static void SetAdsRemoved()
    {
        // Writes "AndroidRemove", the key IsAdsRemoved reads.
        PlayerPrefs.SetInt("AndroidRemove", 1);
    }

    /// <summary>
    /// 添加 去除广告按钮
    /// </summary>
    /// <param name="parent">父容器</param>
    /// <param name="image_1">按钮图片一</param>
    /// <param name="image_2">触摸消失后那个图片</param>
    /// <param name="position">渲染位置</param>
    /// <param name="scale">缩小比例</param>
    /// <param name="action">点击动作</param>
    public void AddEraseAdBtn(Transform parent, string image_1, string image_2, Vector3 position, float scale, UnityAction action)
    {
        if (!IsAdsRemoved())
        {
            GameObject btn = new GameObject();
            // HideEraseAdBtn and the other lookups search for "AdsButton".
            btn.name = "AdsButton";
            // Passing false keeps the object's local values, so the position and scale set next
            // are relative to parent.
            btn.transform.SetParent(parent, false);
            btn.transform.localPosition = position;
            btn.transform.localScale = new Vector3(scale, scale, scale);
            Image img = btn.AddComponent<Image>();
            img.sprite = Resources.Load(image_1, typeof(Sprite)) as Sprite;
            // Sizes the RectTransform to the sprite's pixel size before localScale shrinks it; for
            // example, a 200x80 sprite with scale 0.5 displays at 100x40.
            img.SetNativeSize();
            Button bt = btn.AddComponent<Button>();
            // With SpriteSwap the button shows image_2 while pressed and image_1 otherwise.
            bt.transition = Selectable.Transition.SpriteSwap;
            SpriteState state = new SpriteState();
            state.pressedSprite = Resources.Load(image_2, typeof(Sprite)) as Sprite;
            bt.spriteState = state;
            bt.onClick.AddListener(action);
            btn.AddComponent<CanvasGroup>();
            // ShowADS stays 0 until ShowEraseAdBtn writes 1, so by default the new button is
            // created and then immediately hidden together with every other active AdsButton.
            if (PlayerPrefs.GetInt("ShowADS") != 1)
            {
                HideEraseAdBtn();
            }
        }
    }

    /// <summary>
    /// 去广告
    /// </summary>
    public void PayToEraseAD(GameObject button)
    {
        Debug.Log("unity pay to eraseads");
        eraseAdsObject = button;
        // Needs an active object named PrePlay in the scene; GameObject.Find returns null
        // otherwise, and the parent assignment below would throw.
        GameObject pre = GameObject.Find("PrePlay");
        GameObject tmp = Instantiate(Resources.Load<GameObject>("Android/RemoveAds"));//display panel
        // Assigning parent keeps the world position, so local position and scale are reset right
        // after to center the panel inside PrePlay at unit scale.
        tmp.transform.parent = pre.transform;
        tmp.transform.localPosition = Vector3.zero;
        tmp.transform.localScale = Vector3.one;
        tmp.SetActive(true);
    }

    public void DeleteEraseAdBtn()
    {
        PlayerPrefs.SetInt("AndroidRemove", 1);
        // This overload returns only active objects, so AdsButtons already hidden by
        // HideEraseAdBtn are not destroyed here.
        var objs = (GameObject[])FindObjectsOfType(typeof(GameObject));
        foreach (var obj in objs)
        {
            if (obj.gameObject.name == "AdsButton")
            {
                // Destroy takes effect at the end of the frame, so deactivating first removes the
                // button from view and input at once.
                obj.gameObject.SetActive(false);
                Destroy(obj.gameObject);
            }
        }
    }

    public void ShowEraseAdBtn()
    {
        // Inactive objects are searched too, so buttons hidden by HideEraseAdBtn come back; once ads
        // are removed, hidden ones stay hidden.
        var objs = (GameObject[])FindObjectsOfType(typeof(GameObject), !IsAdsRemoved());
        foreach (var obj in objs)
        {
            if (obj.gameObject.name == "AdsButton")
            {
                obj.gameObject.SetActive(true);
                // HideEraseAdBtn also disabled the Button component, so reactivating the object
                // alone would leave it unclickable.
                obj.GetComponent<Button>().enabled = true;
            }
        }
        // Stored so that buttons created later by AddEraseAdBtn stay visible.
        PlayerPrefs.SetInt("ShowADS", 1);
    }

    public void HideEraseAdBtn()
    {
        var objs = (GameObject[])FindObjectsOfType(typeof(GameObject));
        foreach (var obj in objs)
        {
            if (obj.gameObject.name == "AdsButton")
            {
                obj.gameObject.SetActive(false);
                // Only active objects are found, so each call hides what is currently shown and
                // disables its Button.
                obj.GetComponent<Button>().enabled = false;
            }
        }
        // Persisted, so AddEraseAdBtn hides newly created buttons until ShowEraseAdBtn runs.
        PlayerPrefs.SetInt("ShowADS", 0);
    }

    public void HideMoreGameBtn()
    {
        // Follows the same search-and-disable pattern as HideEraseAdBtn, matched on the name
        // MoreButton.
        var objs = (GameObject[])FindObjectsOfType(typeof(GameObject));
        foreach (var obj in objs)
        {
            if (obj.gameObject.name == "MoreButton")
            {
                obj.gameObject.SetActive(false);
                obj.GetComponent<Button>().enabled = false;
            }
        }
        PlayerPrefs.SetInt("showMoreGameBtn", 0);
    }

    /// <summary>
    /// 显示推送
    /// </summary>
    public void PushGame()
    {
        Debug.Log("unity show push");
    }

    /// <summary>
    /// 插屏广告
    /// </summary>
    public void Interstitial()
    {
        Debug.Log("unity show interstitial");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.CallStatic("displayInterstitial");
    }

    /// <summary>
    /// 支付 海外
    /// </summary>
    public void Pay_W()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The method returns right after the Java call and receives no result from it; Pay_Z works
        // the same way.
        jo.CallStatic("Pay_W");
    }

    /// <summary>
    /// 支付 国内
    /// </summary>
    public void Pay_Z()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.CallStatic("Pay_Z");
    }

    public void ShowPermission()
    {
        Debug.Log("ShowPermission");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.CallStatic("showApplicationDetails");
    }

    public void DeletePermission()
    {
        var objs = (GameObject[])FindObjectsOfType(typeof(GameObject));
        foreach (var obj in objs)
        {
            if (obj.gameObject.name == "Permissions")
            {
                Debug.Log("unity export Permissions");
                obj.gameObject.SetActive(false);
                Destroy(obj.gameObject);
            }
        }
        // Writes 1 under the key Permissions after removing each active Permissions object.
        PlayerPrefs.SetInt("Permissions", 1);
    }

    public void ApplyPermission()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Call, unlike the CallStatic used elsewhere, invokes an instance method on the activity
        // object; ExitGame does the same for exitGame.
        jo.Call("applyPermission");
        Debug.Log("step ----- 3"); 
    }
    void RewardedFinished()
    {
        Debug.Log("unity show RewardedFinished");
        // Runs the action saved by the most recent Rewarded call; the null-conditional makes this
        // do nothing if Rewarded was never called or was given null.
        callback?.Invoke();
    }
    /// <summary>
    /// 激励视频
    /// </summary>
    public void Rewarded(System.Action call)
    {
        Debug.Log("unity show rewarded");
        // Stored before the video is requested so it is in place whenever RewardedFinished runs; a
        // second Rewarded call before completion replaces the first action.
        callback = call;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.CallStatic("showRewardedVideo");
    }

    /// <summary>
    /// 显示排行榜
    /// </summary>
    public void Rank()
    {
        Debug.Log("unity show rank");
    }


    /// <summary>
    /// 退出游戏
    /// </summary>
    public void ExitGame()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("exitGame");
    }

    //shows new permissions layer
    public void ShowPermissionLayer()
    {
        Debug.Log("Show Permission 11");
        GameObject pre = GameObject.Find("PrePlay");
        // Placed the same way as in PayToEraseAD and also needs PrePlay, but no SetActive(true)
        // follows, so the panel keeps the prefab's own active state.
        GameObject tmp = Instantiate(Resources.Load<GameObject>("Android/Permissions"));
        tmp.name = "Permissions";//the name DeletePermission looks for
        tmp.transform.parent = pre.transform;
        tmp.transform.localPosition = Vector3.zero;
        tmp.transform.localScale = Vector3.one;
    }
}
