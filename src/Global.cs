/*
 * Keeps one lazily created shared instance that holds the controllers each scene registers through
 * the setters, so other code can reach them through GetInstance. Static helpers keep progress in
 * PlayerPrefs: the star balance, the language flag, which scenes and coloring pictures are
 * unlocked, and which pictures still have a video. Star changes refresh the registered star
 * controller's text. Scene ids become names through a fixed list of twelve, which both the
 * current-scene lookup and the scene unlock keys use.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Global
{
    /// <summary>
    /// Frame budget: GetInstance targets twice this rate (15 gives 30 fps), and the level select
    /// spreads each page slide over this many frames.
    /// </summary>
    public static int defaultFps = 15;
    /// <summary>
    /// PrePlay clears this in OnGame and Select sets it again in OnHome; PrePlay.Start reads it to
    /// decide whether the title or the level select shows.
    /// </summary>
    public static bool isIndex = true;


    private UIController uiController;
    private GameController gameController;
    private CustomController customController;
    private AlbumController albumController;
    private ScreenShotController screenShotController;
    private StarController starController;
    private DrawController drawController;

    private static Global instance = null;
    private List<string> sceneArray;
    /// <summary>
    /// Index into the scene name list, set by SetScene and read by GetCurrentScene.
    /// </summary>
    private int selectSceneIndex;

    public static void ClearMemory()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public static Global GetInstance()
    {
        if (instance == null)
        {
            instance = new Global();
            // Set only when the instance is first created.
            Application.targetFrameRate = defaultFps * 2;
        }

        return instance;
    }

    public static void SetResolution()
    {
        Screen.SetResolution(1920, 1080, true);
        Screen.fullScreen = true;
    }
   

    //uicontroller
    public void SetUiController(UIController controller)
    {
        uiController = controller;
    }

    public UIController GetUIController()
    {
        return uiController;
    }

    //gamecontroller
    public void SetGameController(GameController controller)
    {
        gameController = controller;
    }

    public GameController GetGameController()
    {
        return gameController;
    }

    //customcontroller
    public void SetCustomController(CustomController controller)
    {
        customController = controller;
    }

    public CustomController GetCustomController()
    {
        return customController;
    }

    //screenshotcontroller
    public void SetScreenShotController(ScreenShotController controller)
    {
        screenShotController = controller;
    }

    public ScreenShotController GetScreenShotController()
    {
        return screenShotController;
    }
    //albumcontroller
    public void SetAlbumController(AlbumController controller)
    {
        albumController = controller;
    }

    public AlbumController GetAlbumController()
    {
        return albumController;
    }

    //starcontroller
    public void SetStarController(StarController controller)
    {
        starController = controller;
    }

    public StarController GetStarController()
    {
        return starController;
    }
    
    //drawcontroller
    public void SetDrawController(DrawController controller)
    {
        drawController = controller;
    }

    public DrawController GetDrawController()
    {
        return drawController;
    }

    public bool CanTouch()
    {
        // A registered game controller decides first; the custom controller is asked only when no
        // game controller is set, and with neither set, touch is allowed.
        if (GetGameController())
        {
            return GetGameController().CanTouch();
        }

        if (GetCustomController())
        {
            return GetCustomController().CanTouch();
        }

        return true;
    }

    public void SetScene(int index = 0)
    {
        selectSceneIndex = index;
    }

    public string GetSceneName(int id)
    {
        if (sceneArray == null)
        {
            sceneArray = new List<string>();
            // Built on first use; the position in this list is the scene id, so valid ids run from
            // 0 to 11 and any other id makes the list indexer throw.
            string[] tempList = {"LivingRoom", "Zoo", "City", "Town", "Seabed", "Garden", "SuperMarket", "Desert", "Forest", "DinosaurWorld", "Halloween", "Farm"};
            sceneArray.AddRange(tempList);
        }

        return sceneArray[id];
    }

    public string GetCurrentScene()
    {
        return GetSceneName(selectSceneIndex);
    }

    //游戏代码
    //首次打开游戏
    public static void RegisterGame()
    {
        // The body runs only while IsRegister is still 0, and it sets the flag first. It picks
        // Chinese for any Chinese system language and English otherwise, then grants a starting
        // balance of 15 stars.
        if (PlayerPrefs.GetInt("IsRegister", 0) == 0)
        {
            PlayerPrefs.SetInt("IsRegister", 1);
            if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.Chinese)
            {
                SetChinese();
            }
            else
            {
                SetEnglish();
            }

            SetStars(15);
        }
    }

    //获取玨星数量
    public static int GetStars()
    {
        return PlayerPrefs.GetInt("StarCounts", 0);
    }

    //设置玨星数量
    public static void SetStars(int stars)
    {
        PlayerPrefs.SetInt("StarCounts", stars);
        if (GetInstance().GetStarController())
        {
            GetInstance().GetStarController().UpdateText();
        }
    }

    public static void AddStars(int stars)
    {
        // A sum of zero or below is not stored, so a negative amount larger than the balance
        // changes nothing; e.g. 3 plus -5 gives -2 and nothing is written.
        int count = GetStars() + stars;
        if (count > 0) // 数量为0的时候不增加
        {
            SetStars(count);
        }
    }

    public static bool SubStars(int stars)
    {
        // Deducts only when the balance covers the cost: 5 minus 5 stores 0 and returns true,
        // while 4 minus 5 stores nothing and returns false.
        int count = GetStars() - stars;
        if (count >= 0)
        {
            SetStars(count);
            return true;
        }

        return false;
    }

    //是否是英语
    public static bool IsEnglish()
    {
        // Any stored value other than 0 counts as English; with no key yet, the default 0 means
        // Chinese.
        if (PlayerPrefs.GetInt("languase", 0) == 0)
        {
            return false;
        }
        return true;
    }
    //设置语言为中文
    public static void SetChinese()
    {
        PlayerPrefs.SetInt("languase",0);
    }
    //设置语言为英文
    public static void SetEnglish()
    {
        PlayerPrefs.SetInt("languase",1);
    }

    //场景是否已解锁
    public static bool IsSceneLock(int id)
    {
        //第一关未解锁
        if (id == 0)
        {
            return false;
        }
        
        //未解锁
        if (PlayerPrefs.GetInt("Is_" + GetInstance().GetSceneName(id) + "_LockScene", 0) == 0)
        {
            return true;
        }
        
        //已解锁
        return false;
    }
    
    //设置场景为解锁
    public static void SetSceneUnLock(int id)
    {
        PlayerPrefs.SetInt("Is_" + GetInstance().GetSceneName(id) + "_LockScene", 1);
    }
    
    //涂色图片是否已解锁
    public static bool IsPrintLock(string name, int id)
    {
        //第一二张未解锁
        if (id <= 1)
        {
            return false;
        }

        // The key combines the scene name and the picture id; a zero or missing value reads as
        // locked.
        if (PlayerPrefs.GetInt("Is_" + name + "_LockPrint_" + id, 0) == 0)
        {
            return true;
        }
        
        //已解锁
        return false;
    }
    
    //设置涂色图片解锁
    public static void SetPrintUnLock(string name, int id)
    {
        PlayerPrefs.SetInt("Is_" + name + "_LockPrint_" + id, 1);
    }
    
    //涂色图片是否存有视频
    public static bool IsPrintVideo(string name, int id)
    {
        //第一二张未解锁
        if (id <= 1)
        {
            return false;
        }

        // Only ids from 2 up to videoCount - 1 can report a video: 2 and 3 for most scenes, and 2
        // to 4 for SuperMarket.
        int videoCount = 4;
        if (name.Equals("SuperMarket"))
        {
            videoCount = 5;
        }

        if (id >= videoCount) //前四张无视频的图像
        {
            return false;
        }
        
        // Reports a video until SetPrintNotVideo writes 1 for this name and id. E.g. SuperMarket
        // id 4 returns true until then, while id 4 in any other scene returns false.
        if (PlayerPrefs.GetInt("Is_" + name + "_VideoPrint_" + id, 0) == 0)
        {
            return true;
        }
        
        return false;
    }
    
    //设置涂色图片已没有视频
    public static void SetPrintNotVideo(string name, int id)
    {
        PlayerPrefs.SetInt("Is_" + name + "_VideoPrint_" + id, 1);
    }
    
    //通关点赞,场景号为0则为自定义列表解锁
    public static void AddPraise(PraiseType type, Transform trans, int scene = 0)
    {
        // Loads and instantiates the Praise prefab on every call, then parents it to trans at
        // world origin with unit scale.
        GameObject praise = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Praise"));
        praise.transform.SetParent(trans);
        praise.transform.position = Vector3.zero;
        praise.transform.localScale = Vector3.one;
        switch (type)
        {
            case PraiseType.UnlockPraise:
                praise.GetComponent<PraiseController>().InitUnlock(scene);
                break;
            case PraiseType.EndPraise:
                // After SetParent the new object is the last child. Moving it to childCount - 2
                // puts it just before the child that was last, so that child stays after it in
                // sibling order.
                praise.transform.SetSiblingIndex(praise.transform.parent.childCount - 2);
                praise.GetComponent<PraiseController>().InitEnd();
                break;
        }
        praise = null;
    }
    
    //延迟事件
    public static IEnumerator DelayToInvoke(Action call, float delaySeconds)    
    {    
        // Coroutine: it runs only when handed to a MonoBehaviour's StartCoroutine, and the wait
        // uses scaled game time.
        yield return new WaitForSeconds(delaySeconds);    
        call();    
    }
}
