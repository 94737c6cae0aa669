/*
 * Drives one fingerprint item through the PrintState stages, reacting to pointer input only while
 * Global.CanTouch allows it. A print still in WaitBuild at Start is set up as a locked or buyable
 * list entry. SetState(Building) pairs each finger under child 1 with a QuanComponent under child
 * 2, whose callback OnSetFingerPrint starts line drawing once every finger is fully shown. Placed
 * prints switch between WaitSelect and WaitOption through SetSelect and CancelSelect, pausing or
 * resuming the ActionComponent, and can be dragged while selected. Game and custom controllers are
 * both called null-conditionally, so either may be absent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 指纹事件、动作控制
/// </summary>
public class FingerPrint : MonoBehaviour,IDragHandler,IPointerDownHandler,IPointerUpHandler
{
    /// <summary>
    /// printState only changes in SetState, SetSelect and CancelSelect, and its default WaitBuild
    /// is the value Start checks.
    /// </summary>
    public enum PrintState
    {
        WaitBuild,          //未解锁或者未达到购买条件下
        Building,           //购买状态
        WaitAdd,            //已购买待添加到主界面
        WaitSelect,         //已添加到主界面待选择
        WaitOption,         //等待选中操作
        Actioning,          //动作状态
    }
    public PrintActionType actionType;      //绑定的动作类型
    public bool isHeadLeft;                 //绘制顺序
    [System.NonSerialized] public ClickEffectComponent clickComponent;

    [System.Serializable]
    public struct LineOrder
    {
        public GameObject obj;
        public int index;
    }
    public List<LineOrder> lineOrderArray = new List<LineOrder>();
    [System.Serializable]
    public struct ColorOrder
    {
        public GameObject draw;
        public GameObject action;
    }
    public List<ColorOrder> colorOrderArray = new List<ColorOrder>();

    private ActionComponent actionComponent;
    private PrintState printState;
    private List<GameObject> fingerArray;             //所有指腹的物体
    private GameObject colorObject;                      //关联draw的染色物
    private GameObject lineObject;                    //画线的容器
    private GameObject selectFlag;                    //flag

    private void Awake()
    {
        // Reuses a ClickEffectComponent already on the object or adds one, so clickComponent is
        // set before InitBuild turns off its touch.
        clickComponent = gameObject.GetComponent<ClickEffectComponent>();
        if (!clickComponent)
        {
            clickComponent = gameObject.AddComponent<ClickEffectComponent>();
        }
    }

    void Start()
    {
        // printState still holds its default WaitBuild unless SetState ran before Start, so only
        // such prints get the list-entry setup.
        switch (printState)
        {
            case PrintState.WaitBuild:
                InitDefault();
                break;
        }
    }

    /// <summary>
    /// Only Building triggers extra setup; any other state is just stored.
    /// </summary>
    public void SetState(PrintState state)
    {
        printState = state;
        switch (printState)
        {
            case PrintState.Building:
                InitBuild();
                break;
        }
    }

    /// <summary>
    /// 默认初始化
    /// </summary>
    private void InitDefault()
    {
        // Lets drags on this entry scroll the print list instead of stopping at the item.
        gameObject.AddComponent<ItemOnDrag>();
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        // Child 4 is optional, and the count check keeps GetChild from going out of range on
        // prints without it.
        if (transform.childCount >= 5)
        {
            transform.GetChild(4).gameObject.SetActive(false);
        }
        if (transform.Find("video"))
        {
            // Child 5 is hidden when ads are removed or ShowRVideo is 0, which is also what GetInt
            // returns when the key was never set. OnPointerUp uses the same test to decide whether
            // a video is needed.
            if (UnityBridge.IsAdsRemoved() || PlayerPrefs.GetInt("ShowRVideo") == 0)
            {
                transform.GetChild(5).gameObject.SetActive(false);
            }
            else
            {
                transform.GetChild(5).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 购买初始化
    /// </summary>
    private void InitBuild()
    {
        // Click effects stay off while fingers are being placed.
        clickComponent.touchEnable = false;
        selectFlag = transform.GetChild(0).gameObject;
        selectFlag.SetActive(false);

        lineObject = transform.GetChild(3).gameObject;
        lineObject.SetActive(false);
        if (transform.childCount >= 5)
        {
            colorObject = transform.GetChild(4).gameObject;
            colorObject.SetActive(false);
        }
        fingerArray = new List<GameObject>();
        Transform fingers = transform.GetChild(1);
        Transform quans = transform.GetChild(2);
        quans.gameObject.SetActive(true);
        // With children, finger i is paired with circle child i, so the circle container needs at
        // least as many children. An empty finger container is itself the single finger, paired
        // with the circle container's own QuanComponent.
        if(fingers.childCount > 0)
        {
            for (int i = 0; i < fingers.childCount; i++)
            {
                GameObject finger = fingers.GetChild(i).gameObject;
                // Fingers start hidden; their QuanComponent shows and scales each one when its
                // circle is clicked.
                finger.SetActive(false);
                fingerArray.Add(finger);

                QuanComponent com = quans.GetChild(i).GetComponent<QuanComponent>();
                com.callback = OnSetFingerPrint;
                com.finger = finger;
            }
        }
        else
        {
            fingers.gameObject.SetActive(false);
            fingerArray.Add(fingers.gameObject);

            QuanComponent com = quans.GetComponent<QuanComponent>();
            com.callback = OnSetFingerPrint;
            com.finger = fingers.gameObject;
        }
    }
    /// <summary>
    /// 购买点击回调
    /// </summary>
    public void OnSetFingerPrint()
    {
        // Each QuanComponent calls this when its finger finishes growing. The loop returns until
        // every finger is active with scale exactly one, which QuanComponent sets just before the
        // call, so only the last circle to finish gets past it. With three fingers, the first two
        // calls return and the third continues.
        foreach (var item in fingerArray)
        {
            if (item.activeSelf)
            {
                if (!item.transform.localScale.Equals(Vector3.one))
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        
        fingerArray.Clear();
        // Removes the circle container before drawing starts.
        Destroy(transform.GetChild(2).gameObject);
        // The DrawComponent is added only after ShowShine invokes this callback. It uses the line
        // and color objects kept by InitBuild, and colorObject stays null on prints with fewer
        // than five children.
        Global.GetInstance().GetDrawController().ShowShine(() =>
        {
            DrawComponent draw = gameObject.AddComponent<DrawComponent>();
            draw.SetData(lineObject, colorObject);
            draw.StartDrawLine();
        });
    }

    /// <summary>
    /// 设置pipe的颜色
    /// </summary>
    /// <param name="color"></param>
    public void SetDrawColor(Color color)
    {
        // Does nothing until OnSetFingerPrint has added a DrawComponent.
        DrawComponent draw = gameObject.GetComponent<DrawComponent>();
        if (draw)
        {
            draw.SetDrawColor(color);
        }
    }

    /// <summary>
    /// 设置为选中状态
    /// </summary>
    public void SetSelect()
    {
        // Only a placed, unselected print can be selected, so repeated presses do not notify the
        // controllers again.
        if (printState == PrintState.WaitSelect)
        {
            // selectFlag is cached only by InitBuild, so prints that skipped it look it up here.
            if (!selectFlag)
            {
                selectFlag = transform.GetChild(0).gameObject;
            }
            printState = PrintState.WaitOption;
            selectFlag.SetActive(true);
            // Moving to the last sibling draws the selected print above the others under the same
            // parent.
            transform.SetSiblingIndex(transform.parent.childCount - 1);
            Global.GetInstance().GetGameController()?.SetOptionPrint(this);
            Global.GetInstance().GetCustomController()?.SetOptionPrint(this);
            Global.GetInstance().GetUIController().SetDeleteButtonActive(true);
            // The action stays paused while selected; CancelSelect resumes it.
            actionComponent?.StopAction();
        }
    }
    /// <summary>
    /// 取消选中
    /// </summary>
    public void CancelSelect()
    {
        if (printState == PrintState.WaitOption)
        {
            if (!selectFlag)
            {
                selectFlag = transform.GetChild(0).gameObject;
            }
            printState = PrintState.WaitSelect;
            selectFlag.SetActive(false);
            actionComponent?.RunAction();
        }
    }
    /// <summary>
    /// 拖动到主界面
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        if (Global.GetInstance().CanTouch())
        {
            switch (printState)
            {
                case PrintState.WaitAdd:
                    // A vertical move of more than 15 pixels in one drag event counts as pulling
                    // the print out of the list; smaller moves are left to scrolling.
                    if (System.Math.Abs(eventData.delta.y) > 15)
                    {
                        Global.GetInstance().GetGameController()?.AddPrintToGame(gameObject);
                        Global.GetInstance().GetCustomController()?.AddPrintToGame(gameObject);
                    }
                    break;
                case PrintState.WaitOption:
                    Vector3 screenPos = eventData.position;
                    // The pointer's screen position goes through the main camera and is flattened
                    // to z 0 so the print follows the finger. UpdateDefaultPosition then passes
                    // the new spot to the action.
                    Vector3 position = Camera.main.ScreenToWorldPoint(screenPos);
                    position.z = 0;
                    transform.position = position;
                    actionComponent?.UpdateDefaultPosition();
                    break;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        bool canTouch = Global.GetInstance().CanTouch();
        // Until IsTeached reports true, only the first sibling under the parent accepts touches.
        if (!Global.GetInstance().GetUIController().IsTeached())
        {
            canTouch = canTouch && transform.GetSiblingIndex() == 0;
        }
        if (canTouch)
        {
            switch (printState)
            {
                case PrintState.WaitSelect:
                    SetSelect();
                    break;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        bool canTouch = Global.GetInstance().CanTouch();
        if (!Global.GetInstance().GetUIController().IsTeached())
        {
            canTouch = canTouch && transform.GetSiblingIndex() == 0;
        }
        if (canTouch)
        {
            if (printState == PrintState.WaitBuild)
            {
                // A release that ended a drag is ignored, so scrolling the list across an entry
                // does not open it.
                if (!eventData.dragging)
                {
                    // A lock child sends the print to UnlockPrint. Otherwise, a video child asks
                    // for a video unless ads are removed or ShowRVideo is 0, and a plain entry
                    // opens its build view directly.
                    if (transform.Find("lock"))
                    {
                        Global.GetInstance().GetUIController().UnlockPrint(gameObject);
                    }
                    else if (transform.Find("video"))
                    {
                        //广告解锁判断
                        if (UnityBridge.IsAdsRemoved() || PlayerPrefs.GetInt("ShowRVideo") == 0)
                        {
                            Global.GetInstance().GetGameController()?.ShowBuildPrint(gameObject);
                            Global.GetInstance().GetCustomController()?.ShowBuildPrint(gameObject);
                        }
                        else
                        {
                            Global.GetInstance().GetUIController().SetNotVideo(gameObject);
                        }
                    }
                    else
                    {
                        Global.GetInstance().GetGameController()?.ShowBuildPrint(gameObject);
                        Global.GetInstance().GetCustomController()?.ShowBuildPrint(gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 添加action动作
    /// </summary>
    public void AddActionCommponent()
    {
        // At most one ActionComponent is added, and none for the None type.
        if(!actionComponent && actionType != PrintActionType.None)
        {
            actionComponent = gameObject.AddComponent<ActionComponent>();
            actionComponent?.SetAction(actionType);
        }
    }

    /// <summary>
    /// 删除本身
    /// </summary>
    public void Delete()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // fingerArray exists only after InitBuild, hence the null check.
        if(fingerArray != null)
        {
            fingerArray.Clear();
            fingerArray = null;
        }
        selectFlag = null;
        lineObject = null;
        colorObject = null;
        actionComponent = null;

        // Also removes the DrawComponent added by OnSetFingerPrint.
        DrawComponent draw = gameObject.GetComponent<DrawComponent>();
        if (draw)
        {
            Destroy(draw);
        }
    }

}
