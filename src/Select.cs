/*
 * Runs a level-select carousel over twelve levels. Four page buttons, children 1 to 4 of this
 * object, share five slots from PreLeft to PreRight, so one slot is always empty. A swipe, or a
 * tap on a side page, shifts every page one slot, and the page pushed past an outer edge jumps to
 * the opposite outer slot with a new level number and image. Update slides pages toward their
 * targets each frame, and when the middle page arrives it saves that page's level as current.
 * Tapping the middle page enters the Game scene or buys its unlock with stars, and most buttons
 * wait until the finger tutorial is done.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Select : MonoBehaviour, IDragHandler
{
    /// <summary>
    /// Mutable struct: a change to a copy is lost unless the copy is written back into pageArray.
    /// </summary>
    private struct Page
    {
        public Button button;
        public GameObject maskObj;
        public GameObject lockObj;
        public PageState state;//页面状态
        public int pageCount;//关卡数值，用于识别图片和下一关
        public bool isAction;//是否在进行位置替换
        public Vector3 nextPosition;//进行地址替换的下一个位置
        public Vector3 nextScale;//进行大小替换的下一个大小
    };

    /// <summary>
    /// Slot order from far left to far right; Start casts indices 0 to 3 to these values, so the
    /// order matters.
    /// </summary>
    private enum PageState
    {
        PreLeft, Left, Mid, Right, PreRight
    }

    public PlayerTeacher playerTeacher;
    public GameObject indexObject;

    public Button listButton;
    public GameObject adsButton;
    /// <summary>
    /// Level shown in the middle slot, restored from and saved to CurrentPageCount. It changes only
    /// when a move finishes, so GetNextStateByDirection wraps using the value from before the move.
    /// </summary>
    private int currentCount;//当前关卡序号

    /// <summary>
    /// Per-frame MoveTowards steps, computed by GetDistanceDelta on the first move and zero until
    /// then.
    /// </summary>
    private float maxDistanceDeltaPosition;//每一帧移动最大距离
    private float maxDistanceDeltaScale;//每一帧移动最大距离

    /// <summary>
    /// True while a star-payment unlock plays; CanTouch blocks all input while it is set.
    /// </summary>
    private bool isAction = false;

    private List<Page> pageArray = new List<Page>();
    private int maxCount = 12;

    private bool isListOpen = false;

    private Vector3 preLeftPosition = new Vector3(-1600, -100, 0);
    private Vector3 leftPosition = new Vector3(-800, -100, 0);
    private Vector3 midPosition = new Vector3(0, -80, 0);
    private Vector3 rightPosition = new Vector3(800, -100, 0);
    private Vector3 preRightPosition = new Vector3(1600, -100, 0);

    private Vector3 midScale = Vector3.one;
    private Vector3 otherScale = new Vector3(0.5f, 0.5f, 1f);

    void Start()
    {
        // With saved level c, the four pages start as PreLeft c-2, Left c-1, Mid c and Right c+1,
        // wrapped into 0..11. E.g. c = 0 gives 10, 11, 0, 1, and PreRight starts empty.
        currentCount = PlayerPrefs.GetInt("CurrentPageCount", 0);

        for (int i = 0; i < 4; i++)
        {
            Page p;
            p.button = transform.GetChild(i + 1).GetComponent<Button>();
            p.maskObj = p.button.transform.GetChild(0).gameObject;
            p.lockObj = p.button.transform.GetChild(1).gameObject;
            p.pageCount = GetTrueCount(i + currentCount - 2);
            p.state = (PageState)i;
            p.button.transform.position = GetPositionByPageState(p.state);
            p.button.transform.localScale = GetScaleByPageState(p.state);
            // Copy of the loop variable: a for loop shares one variable across iterations, so
            // capturing i directly would make every listener see 4.
            int index = i;
            p.button.onClick.AddListener(() => { OnClick(index); });
            p.isAction = false;
            p.nextPosition = Vector3.zero;
            p.nextScale = Vector3.zero;

            SetPageImage(p);

            pageArray.Add(p);

            // Unlocked levels hide their mask and lock now; locked ones keep whatever active state
            // the objects already have.
            if (!Global.IsSceneLock(p.pageCount))
            {
                p.maskObj.SetActive(false);
                p.lockObj.SetActive(false);
            }

            // Only the middle page gives click feedback; side pages still receive clicks, which
            // OnClick turns into moves.
            ClickEffectComponent click = p.button.GetComponent<ClickEffectComponent>();
            if (p.state != PageState.Mid)
            {
                click.touchEnable = false;
            }
            else
            {
                click.touchEnable = true;
            }
        }

        if (UnityBridge.IsAdsRemoved())
        {
            adsButton?.SetActive(false);
            adsButton.name = "ads_removed";
        }

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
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

        // Transforms are reference objects, so they move without writing the struct back;
        // pageArray[i] = p is needed only once isAction flips on arrival.
        for (int i = 0; i < pageArray.Count; i++)
        {
            Page p = pageArray[i];
            if (p.isAction)
            {
                p.button.transform.position = Vector3.MoveTowards(p.button.transform.position, p.nextPosition, maxDistanceDeltaPosition);
                p.button.transform.localScale = Vector3.MoveTowards(p.button.transform.localScale, p.nextScale, maxDistanceDeltaScale);
                // Arrival is judged by position alone; on arrival, both position and scale snap to
                // their targets.
                if (Vector3.Distance(p.button.transform.position, p.nextPosition) < 0.1f)
                {
                    p.isAction = false;
                    p.button.transform.position = p.nextPosition;
                    p.button.transform.localScale = p.nextScale;
                    pageArray[i] = p;
                    if (p.state == PageState.Mid)
                    {
                        currentCount = p.pageCount;
                        PlayerPrefs.SetInt("CurrentPageCount", currentCount);
                    }

                    ClickEffectComponent click = p.button.GetComponent<ClickEffectComponent>();
                    if (p.state != PageState.Mid)
                    {
                        click.touchEnable = false;
                    }
                    else
                    {
                        click.touchEnable = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slot offsets are in this object's local space; TransformPoint turns them into the world
    /// positions the buttons are placed at.
    /// </summary>
    private Vector3 GetPositionByPageState(PageState state)
    {
        Vector3 position = Vector3.zero;

        switch (state)
        {
            case PageState.PreLeft:
                position = transform.TransformPoint(preLeftPosition);
                break;
            case PageState.Left:
                position = transform.TransformPoint(leftPosition);
                break;
            case PageState.Mid:
                position = transform.TransformPoint(midPosition);
                break;
            case PageState.Right:
                position = transform.TransformPoint(rightPosition);
                break;
            case PageState.PreRight:
                position = transform.TransformPoint(preRightPosition);
                break;
        }

        return position;
    }

    private Vector3 GetScaleByPageState(PageState state)
    {
        if (state == PageState.Mid)
        {
            return midScale;
        }

        return otherScale;
    }

    /// <summary>
    /// Wraps by a single step of maxCount, so it is correct only for inputs from -12 to 23: -2
    /// becomes 10 and 13 becomes 1.
    /// </summary>
    private int GetTrueCount(int count)
    {
        if (count < 0)
        {
            count += maxCount;
        }
        else if (count >= maxCount)
        {
            count -= maxCount;
        }

        return count;
    }

    private void SetPageImage(Page page)
    {
        // Images are numbered from 1, so level 0 loads Select/1.
        page.button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Select/" + (page.pageCount + 1));
    }

    /// <summary>
    /// Returns the updated copy, which the caller must store. A left move shifts each page one slot
    /// left; the PreLeft page cannot go further, so it jumps to the PreRight position, takes level
    /// currentCount + 2 and slides into Right. E.g. with currentCount 0, the page showing 10
    /// becomes level 2. A right move mirrors this with PreRight and currentCount - 2.
    /// </summary>
    private Page GetNextStateByDirection(bool isLeft, Page page)
    {
        if (isLeft)
        {
            switch (page.state)
            {
                case PageState.PreLeft:
                    page.button.transform.position = GetPositionByPageState(PageState.PreRight);
                    page.pageCount = GetTrueCount(currentCount + 2);
                    SetPageImage(page);
                    page.state = PageState.Right;
                    break;
                case PageState.Left:
                    page.state = PageState.PreLeft;
                    break;
                case PageState.Mid:
                    page.state = PageState.Left;
                    break;
                case PageState.Right:
                    page.state = PageState.Mid;
                    break;
                case PageState.PreRight:
                    page.state = PageState.Right;
                    break;
            }
        }
        else
        {
            switch (page.state)
            {
                case PageState.PreLeft:
                    page.state = PageState.Left;
                    break;
                case PageState.Left:
                    page.state = PageState.Mid;
                    break;
                case PageState.Mid:
                    page.state = PageState.Right;
                    break;
                case PageState.Right:
                    page.state = PageState.PreRight;
                    break;
                case PageState.PreRight:
                    page.button.transform.position = GetPositionByPageState(PageState.PreLeft);
                    page.pageCount = GetTrueCount(currentCount - 2);
                    SetPageImage(page);
                    page.state = PageState.Left;
                    break;
            }
        }
        return page;
    }

    /// <summary>
    /// Blocks input while an unlock payment runs or any page is still moving, which also keeps
    /// currentCount in step with the page positions for the next move.
    /// </summary>
    private bool CanTouch()
    {
        if (isAction)
        {
            return false;
        }

        for (int i = 0; i < pageArray.Count; i++)
        {
            if (pageArray[i].isAction)
            {
                return false;
            }
        }

        return true;
    }

    private void OnClick(int index)
    {
        if (!CanTouch())
        {
            return;
        }

        // Side pages move the carousel only after the tutorial is done. A Left tap moves the pages
        // right to bring the earlier level to the middle; a Right tap moves them left.
        if (pageArray[index].state == PageState.Left && playerTeacher.IsTeached())
        {
            OnMovePage(false);
            return;
        }
        else if (pageArray[index].state == PageState.Right && playerTeacher.IsTeached())
        {
            OnMovePage(true);
            return;
        }
        else if (pageArray[index].state == PageState.Mid)
        {
            GameObject lockobj = pageArray[index].lockObj;
            if (!lockobj.activeSelf)//如果关卡已经解锁则进入相应关卡
            {
                Global.GetInstance().SetScene(pageArray[index].pageCount);
                Debug.Log("click button mid-" + pageArray[index].pageCount);
                SceneManager.LoadScene("Game");
            }
            else if (Global.SubStars(5)) //解锁关卡消耗5个星星
            {
                isAction = true;
                ClickEffectComponent click = pageArray[index].button.GetComponent<ClickEffectComponent>();
                click.touchEnable = false;
                //解锁关卡
                Global.SetSceneUnLock(pageArray[index].pageCount);
                Global.GetInstance().GetStarController().ShowPay(10, lockobj.transform.position, () =>
                {
                    isAction = false;
                    click.touchEnable = true;
                    Global.AddPraise(PraiseType.UnlockPraise, transform, pageArray[index].pageCount);
                    pageArray[index].lockObj.SetActive(false);
                    pageArray[index].maskObj.SetActive(false);
                    lockobj = null;
                });
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        //处理滑动，滑动动作,向左滑动查看后续进度，向右滑动查看之前进度
        if (!CanTouch() || !playerTeacher.IsTeached())
        {
            return;
        }

        // delta is the movement of a single drag event, so only a swipe fast enough to exceed 50
        // pixels in one event moves the pages; slower drags are ignored.
        bool isLeft = false;
        if (eventData.delta.x > 50)
        {
            isLeft = false;
        }
        else if (eventData.delta.x < -50)
        {
            isLeft = true;
        }
        else
        {
            return;
        }

        AudioController.GetAudio().PlaySound(AudioController.SoundType.Button);

        OnMovePage(isLeft);
    }

    private void OnMovePage(bool isLeft)
    {
        GetDistanceDelta();
        for (int i = 0; i < pageArray.Count; i++)
        {
            Page p = pageArray[i];

            p = GetNextStateByDirection(isLeft, p);

            p.nextPosition = GetPositionByPageState(p.state);
            p.nextScale = GetScaleByPageState(p.state);
            p.isAction = true;

            // Lock and mask follow the page's new level, since a wrapped page may now show a
            // different one.
            if (!Global.IsSceneLock(p.pageCount))
            {
                p.maskObj.SetActive(false);
                p.lockObj.SetActive(false);
            }
            else
            {
                p.maskObj.SetActive(true);
                p.lockObj.SetActive(true);
            }

            // All pages stop giving click feedback while moving; Update re-enables the one that
            // arrives in Mid.
            p.button.GetComponent<ClickEffectComponent>().touchEnable = false;
            pageArray[i] = p;
        }
    }

    public void OnCustom()
    {
        if (!playerTeacher.IsTeached())
        {
            return;
        }

        Debug.Log("Go Custom Game!");
        SceneManager.LoadScene("Custom");
    }

    public void OnAlbum()
    {
        if (!playerTeacher.IsTeached())
        {
            return;
        }

        Global.GetInstance().GetAlbumController()?.ShowAlbum();
    }

    public void OnHome()
    {
        if (!playerTeacher.IsTeached())
        {
            return;
        }

        UnityBridge.GetBridge().Interstitial();

        Global.isIndex = true;
        this.gameObject.SetActive(false);
        indexObject.SetActive(true);

        Transform listTrans = listButton.transform.parent;
        // Hides every child of the list button's parent except the last one, and resets isListOpen
        // so the next OnList plays the open animation.
        for (int i = 0; i < listTrans.childCount - 1; i++)
        {
            listTrans.GetChild(i).gameObject.SetActive(false);
        }
        isListOpen = false;
    }

    public void OnMoreGame()
    {
        if (!playerTeacher.IsTeached())
        {
            return;
        }

        MoreGame.LoadScene();
    }

    public void OnEraseAds()
    {
        if (!playerTeacher.IsTeached())
        {
            return;
        }

        UnityBridge.GetBridge().PayToEraseAD(adsButton);
    }

    public void OnList()
    {
        if (!playerTeacher.IsTeached())
        {
            return;
        }

        isListOpen = !isListOpen;
        if (isListOpen)
        {
            listButton.transform.parent.GetComponent<Animator>().Play("select_button_list_open");
        }
        else
        {
            listButton.transform.parent.GetComponent<Animator>().Play("select_button_list_close");
        }
    }

    private void GetDistanceDelta()
    {
        // Runs once. The step is the Left-to-Mid distance, about 800 units before this object's
        // transform is applied, divided by defaultFps, so with 15 a slide takes about 15 frames,
        // roughly half a second at the 30 fps target. Scale travels about 0.707 (1 to 0.5 on x and
        // y) over the same frames, about 0.047 per frame.
        if (maxDistanceDeltaPosition == 0)
        {
            float positionDis = Vector3.Distance(GetPositionByPageState(PageState.Left), GetPositionByPageState(PageState.Mid));
            float scaleDis = Vector3.Distance(midScale, otherScale);
            maxDistanceDeltaPosition = positionDis / Global.defaultFps;
            maxDistanceDeltaScale = scaleDis / Global.defaultFps;
        }
    }

    private void OnDestroy()
    {
        indexObject = null;
        listButton = null;
        pageArray.Clear();
    }
}
