/*
 * Builds and drives the in-level toolbar in custom mode (isCustom) or game mode: the print list,
 * the scene list, and the back, camera, album and delete buttons. Start fills the print list once.
 * In custom mode it gathers the unlocked prints of the unlocked scenes into paged grids; in game
 * mode it lists the current scene's prints in one scroll list with lock and video badges. Arrow
 * presses set a normalized target that Update eases toward while uiState blocks other input.
 * Button handlers pass through CanTouch and forward work to the game, custom, album and screenshot
 * controllers registered in Global.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class UIController : MonoBehaviour
{
    public bool isCustom = false;
    public Button backButton;
    public Button printButton;
    public Button sceneButton;
    public Button albumButton;
    public Button cameraButton;
    public Button deleteButton;
    public ScrollRect printScroll;
    public ScrollRect sceneScroll;
    public Sprite[] listOpenSprite;
    public Sprite[] listCloseSprite;
    public GameObject lockPrefab;
    public GameObject videoPrefab;
    public GameObject rightPrefab;
    public GameObject lookVideoPrefab;
    /// <summary>
    /// Must be assigned in game mode, because IsTeached calls it whenever isCustom is false.
    /// </summary>
    public PlayerTeacher playerTeacher = null;

    private enum UIState
    {
        Wait,
        PrintAction,
        SceneAction
    }

    private UIState uiState = UIState.Wait;
    /// <summary>
    /// Both scroll states share these, which works because a scroll can only start from Wait.
    /// </summary>
    private float scrollStartTime = 0f;
    private float scrollTargethorizontal = 0;
    /// <summary>
    /// Normalized distance one arrow press moves each list; zero makes OnScrollPrint derive the
    /// print step from the viewport width.
    /// </summary>
    private float printScrollDetal = 0;
    private float sceneScrollDetal = 0;

    void Awake()
    {
        Global.GetInstance().SetUiController(this);
    }

    void Start()
    {
        SetDeleteButtonActive(false);
        SetCameraButtonActive(false);
        if (isCustom)
        {
            Global.GetInstance().GetStarController().gameObject.SetActive(false);
            InitCustom();
        }
        else
        {
            InitGame();
        }
    }

    private void InitCustom()
    {
        PageViewMore pageView = printScroll.GetComponent<PageViewMore>();

        GameObject page = null;
        int fillCount = 0;

        // Expects sceneScroll.content to hold one button child per scene, in scene order, for
        // scenes 0 to 11.
        for (int i = 0; i < 12; i++)
        {
            if (Global.IsSceneLock(i))
            {
                // Destroy is deferred to the end of the frame, so later GetChild(i) calls in this
                // loop still line up with scene i.
                Destroy(sceneScroll.content.GetChild(i).gameObject);
                continue;
            }

            Button button = sceneScroll.content.GetChild(i).GetComponent<Button>();
            button?.gameObject.AddComponent<ClickEffectComponent>();
            GameObject select = button?.transform.GetChild(0)?.gameObject;
            if (i == 0)
            {
                select?.SetActive(true);
            }
            else
            {
                select?.SetActive(false);
            }
            // Copy of i for the lambda: a for loop shares one variable, so capturing i itself
            // would give every listener the final value.
            int index = i;
            button?.onClick.AddListener(() => {
                Global.GetInstance().GetCustomController()?.SetBackGround(index);
                // Marks only the clicked button by turning its first child on and the others'
                // first children off.
                for (int j = 0; j < sceneScroll.content.childCount; j++)
                {
                    if(sceneScroll.content.GetChild(j) == button.transform)
                    {
                        sceneScroll.content.GetChild(j)?.GetChild(0)?.gameObject.SetActive(true);
                    }
                    else
                    {
                        sceneScroll.content.GetChild(j)?.GetChild(0)?.gameObject.SetActive(false);
                    }
                }
            });
            string scene = Global.GetInstance().GetSceneName(i);
            GameObject[] objs = Resources.LoadAll<GameObject>("Prefab/" + scene + "/prints");
            for (int j = 0; j < objs.Length; j++)
            {
                if (Global.IsPrintLock(scene, j))
                {
                    continue;
                }

                // Uses Unity's null check: a page is created for the first unlocked print and
                // again after each full page.
                if (!page)
                {
                    page = GameObject.Instantiate(pageView.pagePrefab);
                    pageView.AddPage(page);
                }

                Transform grid = page.transform.GetChild(fillCount);
                GameObject print = GameObject.Instantiate(objs[j]);
                print.transform.SetParent(grid);
                print.transform.localPosition = Vector3.zero;

                // The shot image is child 1 of the print, or that child's first child when child 1
                // has no Image.
                Transform shotTransform = print.transform.GetChild(1);
                if (!shotTransform.GetComponent<Image>())
                {
                    shotTransform = shotTransform.GetChild(0);
                }
                RectTransform rectTransform = (RectTransform)shotTransform;
                float deltaWidth = 200 / rectTransform.sizeDelta.x;
                float deltaHeught = 160 / rectTransform.sizeDelta.y;
                // Shrinks the print to fit a 200 by 160 cell without enlarging it: a 400 by 200
                // shot gives min(0.5, 0.8) = 0.5, while a 100 by 100 shot gives 1.
                float delta = Math.Min(Math.Min(deltaWidth, 1), Math.Min(deltaHeught, 1));
                print.transform.localScale = new Vector3(delta, delta, 1);

                fillCount++;
                // Each page has 20 grid cells; clearing page makes the next print open a new one.
                if (fillCount >= 20)
                {
                    fillCount = 0;
                    page = null;
                }
            }
        }

        // Each scene arrow press moves half the scroll range.
        sceneScrollDetal = 0.5f;
        sceneButton.image.sprite = listCloseSprite[1];
    }

    private void InitGame()
    {
        string scene = Global.GetInstance().GetCurrentScene();
        GameObject[] objs = Resources.LoadAll<GameObject>("Prefab/" + scene + "/prints");
        for (int i = 0; i < objs.Length; i++)
        {
            GameObject print = GameObject.Instantiate(objs[i]);
            print.transform.SetParent(printScroll.content);

            Transform shotTransform = print.transform.GetChild(1);
            if (!shotTransform.GetComponent<Image>())
            {
                shotTransform = shotTransform.GetChild(0);
            }
            RectTransform rectTransform = (RectTransform)shotTransform;
            float deltaWidth = 200 / rectTransform.sizeDelta.x;
            // Game-mode cells fit 200 by 150 instead of 200 by 160.
            float deltaHeught = 150 / rectTransform.sizeDelta.y;
            float delta = Math.Min(Math.Min(deltaWidth, 1), Math.Min(deltaHeught, 1));
            print.transform.localScale = new Vector3(delta, delta, 1);

            // Locked prints get a badge whose name, video or lock, is how other code finds it, as
            // UnlockPrint does by looking up the child named lock.
            if (Global.IsPrintLock(scene, i))
            {
                if (Global.IsPrintVideo(scene, i))
                {
                    GameObject go = GameObject.Instantiate(videoPrefab);
                    go.transform.SetParent(print.transform);
                    go.transform.localScale = Vector3.one;
                    go.transform.position = print.transform.position + new Vector3(0.8f, -0.45f, 0);
                    go.name = "video";
                    // Dividing by delta cancels the print's scale, so the badge shows at half size
                    // whatever the print was scaled to; with delta 0.5 its local scale is 1.
                    go.transform.GetChild(0).localScale = new Vector3(0.5f / delta, 0.5f / delta, 1);
                }
                else
                {
                    GameObject go = GameObject.Instantiate(lockPrefab);
                    go.transform.SetParent(print.transform);
                    go.transform.localScale = new Vector3(0.5f / delta, 0.5f / delta, 1);
                    go.transform.position = print.transform.position + new Vector3(0.8f, -0.45f, 0);
                    go.name = "lock";
                }
            }
        }
        // A step of 1 sends each arrow press to the end of the list in that direction.
        printScrollDetal = 1;
    }

    public void AddRight(Transform parent)
    {
        float delta = parent.localScale.x;
        GameObject go = GameObject.Instantiate(rightPrefab);
        go.transform.SetParent(parent);
        // 1/delta cancels the parent's scale so the right badge keeps its prefab size.
        go.transform.localScale = new Vector3(1 / delta, 1 / delta, 1);
        go.transform.position = parent.position + new Vector3(0.8f, -0.45f, 0);
        go.name = "right";
    }

    void Update()
    {
        switch (uiState)
        {
            case UIState.PrintAction:
                scrollStartTime += Time.deltaTime;
                float progress = scrollStartTime * 4;
                // Lerp starts from the current position each frame, so the motion eases out. Its
                // t, elapsed time times 4, reaches 1 after 0.25 seconds, when Lerp returns the
                // target exactly and input is released.
                printScroll.horizontalNormalizedPosition = Mathf.Lerp(printScroll.horizontalNormalizedPosition, scrollTargethorizontal, progress);
                if (progress >= 1)
                {
                    uiState = UIState.Wait;
                }
                break;
            case UIState.SceneAction:
                scrollStartTime += Time.deltaTime;
                float progress2 = scrollStartTime * 4;
                sceneScroll.horizontalNormalizedPosition = Mathf.Lerp(sceneScroll.horizontalNormalizedPosition, scrollTargethorizontal, progress2);
                if (progress2 >= 1)
                {
                    uiState = UIState.Wait;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 显示UI
    /// </summary>
    public void ShowUI()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏UI
    /// </summary>
    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击后退
    /// </summary>
    public void OnBack()
    {
        if (CanTouch())
        {
            UnityBridge.GetBridge().Comment(0);
            UnityBridge.GetBridge().Interstitial();
            SceneManager.LoadScene("PrePlay");
        }
    }

    /// <summary>
    /// 点击相机
    /// </summary>
    public void OnCamera()
    {
        // Requires a ScreenShotController registered in Global.
        ScreenShotController controller = Global.GetInstance().GetScreenShotController();
        if (CanTouch() && controller.CanShot())
        {
            // Hiding the toolbar first keeps it out of the screenshot;
            // ScreenShotController.StartSavePhoto shows it again.
            HideUI();
            Global.GetInstance().GetGameController()?.CancelOptionPrintSelect();
            Global.GetInstance().GetCustomController()?.CancelOptionPrintSelect();
            controller.OnScreenShot();
        }
    }

    /// <summary>
    /// 点击相册
    /// </summary>
    public void OnAlbum()
    {
        if (CanTouch())
        {
            Global.GetInstance().GetAlbumController().ShowAlbum();
        }
    }

    /// <summary>
    /// 点击删除
    /// </summary>
    public void OnDelete()
    {
        if (CanTouch())
        {
            Global.GetInstance().GetGameController()?.DeleteOptionPrint();
            Global.GetInstance().GetCustomController()?.DeleteOptionPrint();
        }
    }

    public void SetList(bool isPrint = true)
    {
        if (isPrint)
        {
            // Each call toggles the chosen list. Opening one list closes the other, except that
            // opening the print list in game mode leaves the scene list as it is.
            bool isShow = !printScroll.gameObject.activeSelf;
            printScroll.gameObject.SetActive(isShow);
            if (isCustom)
            {
                if (isShow)
                {
                    sceneScroll.gameObject.SetActive(!isShow);
                    Global.GetInstance().GetCustomController().CancelOptionPrintSelect();
                    printButton.image.sprite = listOpenSprite[1];
                    sceneButton.image.sprite = listCloseSprite[0];
                }
                else
                {
                    printButton.image.sprite = listOpenSprite[0];
                }
            }
            else
            {
                if (isShow)
                {
                    // In game mode the button swaps both its sprite and its whole SpriteState
                    // between the close and open sets, so its pressed and highlighted looks match
                    // the list state.
                    printButton.image.sprite = listCloseSprite[0];
                    SpriteState spriteState = new SpriteState() { highlightedSprite = listCloseSprite[0], pressedSprite = listCloseSprite[1], selectedSprite = listCloseSprite[0], disabledSprite = listCloseSprite[1] };
                    printButton.spriteState = spriteState;
                }
                else
                {
                    printButton.image.sprite = listOpenSprite[0];
                    SpriteState spriteState = new SpriteState() { highlightedSprite = listOpenSprite[0], pressedSprite = listOpenSprite[1], selectedSprite = listOpenSprite[0], disabledSprite = listOpenSprite[1] };
                    printButton.spriteState = spriteState;
                }
            }
        }
        else
        {
            bool isShow = !sceneScroll.gameObject.activeSelf;
            sceneScroll.gameObject.SetActive(isShow);
            if (isShow)
            {
                printScroll.gameObject.SetActive(!isShow);
                printButton.image.sprite = listOpenSprite[0];
                sceneButton.image.sprite = listCloseSprite[1];
            }
            else
            {
                sceneButton.image.sprite = listCloseSprite[0];
            }
        }
    }

    /// <summary>
    /// SetList itself has no CanTouch gate, so other code can toggle lists while input is blocked.
    /// </summary>
    public void OnOpenList(bool isPrint = true)
    {
        if (!CanTouch())
        {
            return;
        }
        SetList(isPrint);
    }

    public void OnScrollPrint(bool isLeft)
    {
        // Unlike OnScrollScene, this also waits for the tutorial.
        if (uiState != UIState.Wait || !IsTeached())
        {
            return;
        }

        // Custom mode pages through PageViewMore instead of animating the scroll here.
        if (isCustom)
        {
            if (isLeft)
            {
                printScroll.GetComponent<PageViewMore>().PagePre();
            }
            else
            {
                printScroll.GetComponent<PageViewMore>().PageNext();
            }
        }
        else
        {
            if (printScrollDetal == 0)
            {
                float delta = printScroll.content.sizeDelta.x - printScroll.viewport.sizeDelta.x;
                // One viewport width in normalized units: content 3000 wide and a viewport 1000
                // wide give 1000 / 2000 = 0.5.
                printScrollDetal = printScroll.viewport.sizeDelta.x / delta;
            }

            float start = printScroll.horizontalNormalizedPosition;
            scrollTargethorizontal = start;
            if (isLeft)
            {
                scrollTargethorizontal -= printScrollDetal;
            }
            else
            {
                scrollTargethorizontal += printScrollDetal;
            }

            // Clamped to the 0 to 1 range; for example, start 0.8 with step 0.5 gives 1.3, clamped
            // to 1.
            if (scrollTargethorizontal <= 0)
            {
                scrollTargethorizontal = 0;
            }

            if (scrollTargethorizontal > 1)
            {
                scrollTargethorizontal = 1;
            }

            // At an end, the clamped target equals start, so no animation starts and input stays
            // free.
            if (start != scrollTargethorizontal)
            {
                scrollStartTime = 0;
                uiState = UIState.PrintAction;
            }
        }
    }

    public void OnScrollScene(bool isLeft)
    {
        if (uiState != UIState.Wait)
        {
            return;
        }

        // Same clamped step as OnScrollPrint, but sceneScrollDetal is set only by InitCustom; in
        // game mode it stays 0, so this never starts a scroll.
        float start = sceneScroll.horizontalNormalizedPosition;
        scrollTargethorizontal = start;
        if (isLeft)
        {
            scrollTargethorizontal -= sceneScrollDetal;
        }
        else
        {
            scrollTargethorizontal += sceneScrollDetal;
        }

        if (scrollTargethorizontal <= 0)
        {
            scrollTargethorizontal = 0;
        }

        if (scrollTargethorizontal > 1)
        {
            scrollTargethorizontal = 1;
        }

        if (start != scrollTargethorizontal)
        {
            scrollStartTime = 0;
            uiState = UIState.SceneAction;
        }
    }

    public void SetAlbumButton(bool isActive)
    {
        albumButton.gameObject.SetActive(isActive);
    }

    public void SetDeleteButtonActive(bool isActive)
    {
        deleteButton.gameObject.SetActive(isActive);
    }

    public void SetCameraButtonActive(bool isActive)
    {
        cameraButton.gameObject.SetActive(isActive);
    }

    public void UnlockPrint(GameObject print)
    {
        // Nothing happens unless Global.SubStars(5) returns true.
        if (Global.SubStars(5))
        {
            Transform lockTrans = print.transform.Find("lock");
            Global.GetInstance().GetGameController()?.SetShowBuy();
            // The sibling index serves as the print index, matching the order in which InitGame
            // added prints to printScroll.content. The unlock is recorded before the animation
            // starts.
            Global.SetPrintUnLock(Global.GetInstance().GetCurrentScene(), print.transform.GetSiblingIndex());
            // The lock badge is destroyed only after all five paid stars arrive, when
            // StarController.PayCallBack empties its list.
            Global.GetInstance().GetStarController().ShowPay(5, lockTrans.position, () => { 
                Global.GetInstance().GetGameController()?.SetWaiting();
                Destroy(lockTrans.gameObject);
                lockTrans = null;
            });
        }
    }

    public void SetNotVideo(GameObject print)
    {
        GameObject go = GameObject.Instantiate(lookVideoPrefab);
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // The overlay is parented to this toolbar, so hiding the toolbar hides it too.
        go.GetComponent<LookVideo>().OpenVideo(print);
    }

    private bool CanTouch()
    {
        // Touches are refused while a list scroll animates, until the tutorial is done, and
        // whenever Global.CanTouch returns false.
        if (uiState != UIState.Wait || !IsTeached())
        {
            return false;
        }
        return Global.GetInstance().CanTouch();
    }

    public bool IsTeached()
    {
        // Custom mode never waits on playerTeacher.
        return isCustom || playerTeacher.IsTeached();
    }

    private void OnDestroy()
    {
        backButton = null;
        printButton = null;
        albumButton = null;
        cameraButton = null;
        deleteButton = null;
        printScroll = null;
        sceneScroll = null;
        listOpenSprite = null;
        listCloseSprite = null;
        lockPrefab = null;
        rightPrefab = null;

        // Unregistering keeps Global from handing out this destroyed controller.
        Global.GetInstance().SetUiController(null);
    }
}
