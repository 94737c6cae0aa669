/*
 * Runs the level scene with the same state machine as the free-form scene, plus tutorial hooks
 * through the UI controller's playerTeacher. Start loads the current scene's background once.
 * ShowBuildPrint hands a list object to the DrawController. The drawn print returns through
 * BuildFinish and the per-frame fly-back in Update, and AddPrintToGame places it on the canvas
 * while a copy refills the list slot. Selection and deletion share optionPrint, and only the
 * Waiting state accepts input. Until the tutorial is done, its hint is hidden while drawing and
 * shown again on cancel or arrival. Placing a print marks the tutorial as done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by the current scene's prefab, but only if a background is assigned in the
    /// scene.
    /// </summary>
    public GameObject background;
    public GameObject gameContent;
    private DrawController drawController;
    /// <summary>
    /// At most one selected print, because SetOptionPrint deselects the old one first.
    /// </summary>
    private FingerPrint optionPrint;

    //构建图片，或者自由图片
    private GameObject selectObjectInList;

    //一共的图片数量
    private readonly List<FingerPrint> printList = new List<FingerPrint>();
    /// <summary>
    /// Starts at the enum default; Update picks an animation from it, and CanTouch allows input
    /// only in Waiting.
    /// </summary>
    private GameState gameState;
    /// <summary>
    /// Both animations share this per-frame step, which works because gameState allows only one of
    /// them at a time.
    /// </summary>
    private float maxDistanceDeltaPosiiton;

    //每帧的放缩值
    private float maxDistanceDeltaScale;

    private void Awake()
    {
        //清理图片缓存
        Global.ClearMemory();

        //设置演示类
        Global.GetInstance().SetGameController(this);

        //设置背景音乐
        AudioController.GetAudio().PlayMusic(AudioController.MusicType.Level);
    }

    private void Start()
    {
        //根据地址创建背景图
        if (background != null)
        {
            // The background is loaded only once here, from the current scene name, as Resources
            // path Prefab/X/Background for a name X.
            Destroy(background);

            string name = Global.GetInstance().GetCurrentScene();

            Debug.Log(name);

            GameObject original = Resources.Load<GameObject>("Prefab/" + name + "/Background");
            background = Instantiate(original);

            background.transform.SetParent(transform);

            background.transform.position = Vector3.zero;
            background.transform.localScale = Vector3.one;
            background.transform.SetAsFirstSibling();

            // Override sorting puts the background on the BackGround layer independent of sibling
            // order.
            Canvas canvas = background.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "BackGround";

            // An optional up child moves to sibling index 3 on its own BackGround_Up layer, with
            // raycasts off so it takes no clicks.
            Transform up = background.transform.Find("up");

            if (up)
            {
                up.SetParent(transform);
                up.SetSiblingIndex(3);
                up.GetComponent<Image>().raycastTarget = false;
                up.name = "BackGround_Up";
                Canvas canvasUp = up.gameObject.AddComponent<Canvas>();
                canvasUp.overrideSorting = true;
                canvasUp.sortingLayerName = "BackGround_Up";
            }
        }

        //获取绘制界面
        drawController = Global.GetInstance().GetDrawController();
    }


    private void Update()
    {
        // Only BuildFinish and RemoveFromGame need work each frame.
        switch (gameState)
        {
            case GameState.BuildFinish:
                UpdateMoveBuildPrintToList();
                break;
            case GameState.RemoveFromGame:
                UpdateMoveOptionPrintToTrush();
                break;
        }
    }


    /// <summary>
    /// 显示构建图片
    /// </summary>
    /// <param name="obj"></param>
    public void ShowBuildPrint(GameObject obj)
    {
        // Building makes CanTouch false for the whole drawing session.
        gameState = GameState.Building;
        selectObjectInList = obj;
        drawController.ShowDraw(obj);
        Global.GetInstance().GetUIController().HideUI();

        // Until the tutorial is done, its hint is hidden during drawing; HideBuildPrint and the
        // fly-back show it again.
        if (!Global.GetInstance().GetUIController().IsTeached())
        {
            Global.GetInstance().GetUIController().playerTeacher.HideTeacher();
        }
    }


    /// <summary>
    /// 隐藏构建图片
    /// </summary>
    public void HideBuildPrint()
    {
        // Reached on cancel through DrawController.OnCancelBuild; the list object stays where it
        // was.
        gameState = GameState.Waiting;
        Global.GetInstance().GetUIController().ShowUI();
        Global.ClearMemory();
        if (!Global.GetInstance().GetUIController().IsTeached())
        {
            Global.GetInstance().GetUIController().playerTeacher.ShowTeacher();
        }
    }


    /// <summary>
    /// 构建图片完成
    /// </summary>
    public void BuildFinish()
    {
        gameState = GameState.BuildFinish;
        Global.GetInstance().GetUIController().ShowUI();

        // Steps are fixed here. Example: a 240 unit gap with defaultFps 60 gives 4 units per
        // frame, arriving in about 60 frames.
        float dis = Vector3.Distance(
            drawController.GetPrint().transform.position, selectObjectInList.transform.position);
        float scaleDis = Vector3.Distance(
            drawController.GetPrint().transform.localScale, selectObjectInList.transform.localScale);

        maxDistanceDeltaPosiiton = dis / Global.defaultFps;
        maxDistanceDeltaScale = scaleDis / Global.defaultFps;
    }


    /// <summary>
    /// 设置构建好的图片回到list中
    /// </summary>
    private void UpdateMoveBuildPrintToList()
    {
        drawController.GetPrint().transform.position = Vector3.MoveTowards(
            drawController.GetPrint().transform.position, selectObjectInList.transform.position, maxDistanceDeltaPosiiton);

        // Scale has its own step, so it and position finish in about the same number of frames.
        drawController.GetPrint().transform.localScale = Vector3.MoveTowards(
            drawController.GetPrint().transform.localScale, selectObjectInList.transform.localScale, maxDistanceDeltaScale);

        // Arrival depends on position alone, within 0.1.
        if (Vector3.Distance(drawController.GetPrint().transform.position, selectObjectInList.transform.position) < 0.1f)
        {
            gameState = GameState.Waiting;

            drawController.GetPrint().transform.SetParent(selectObjectInList.transform.parent);
            // Only position is snapped; scale keeps the last MoveTowards value, which is near the
            // target by this point.
            drawController.GetPrint().transform.position = selectObjectInList.transform.position;

            // Placed right after the list object, which is destroyed below, so the print takes
            // over its slot in the order.
            drawController.GetPrint().transform.SetSiblingIndex(selectObjectInList.transform.GetSiblingIndex() + 1);

            drawController.GetPrint().SetState(FingerPrint.PrintState.WaitAdd);
            // The draw flow turned touch off for the flight; it is turned back on here.
            drawController.GetPrint().clickComponent.touchEnable = true;

            //添加右上角的actioncomponent
            Global.GetInstance().GetUIController().AddRight(drawController.GetPrint().transform);

            //移除列表中对应的图片
            Destroy(selectObjectInList);
            selectObjectInList = null;
            Global.ClearMemory();

            // While the tutorial is still open, the teacher reappears with its drag animation.
            if (!Global.GetInstance().GetUIController().playerTeacher.IsTeached())
            {
                Global.GetInstance().GetUIController().playerTeacher.ShowTeacher();
                Global.GetInstance().GetUIController().playerTeacher.ShowDragAnimation();
            }
        }
    }

    /// <summary>
    /// 添加构建好的图片到游戏中
    /// </summary>
    /// <param name="obj"></param>
    public void AddPrintToGame(GameObject obj)
    {
        // obj is leaving its list slot for the canvas, so a copy is made first to keep the slot
        // filled.
        FingerPrint print = obj.GetComponent<FingerPrint>();
        // Reset before Instantiate, so the copy inherits the default scale.
        print.clickComponent.DefaultScale();

        //生成一个新的指纹
        GameObject copy = Instantiate(obj);
        copy.name = obj.name;
        copy.transform.SetParent(obj.transform.parent);
        copy.transform.position = obj.transform.position;
        copy.transform.localScale = obj.transform.localScale;
        // Directly after obj, so the copy takes obj's place once obj moves to the canvas.
        copy.transform.SetSiblingIndex(obj.transform.GetSiblingIndex() + 1);

        FingerPrint copyPrint = copy.GetComponent<FingerPrint>();
        copyPrint.SetState(FingerPrint.PrintState.WaitAdd);
        copyPrint.clickComponent.touchEnable = true;


        //将当前指纹添加到画布中
        obj.transform.SetParent(gameContent.transform);
        // Scale is reset to one after the move into the canvas.
        obj.transform.localScale = Vector3.one;

        //修改当前指纹行为
        print.clickComponent.UpdateDefault();
        print.AddActionCommponent();
        print.SetState(FingerPrint.PrintState.WaitSelect);
        print.SetSelect();
        // SetSelect runs while in WaitSelect, and the print is left in WaitOption.
        print.SetState(FingerPrint.PrintState.WaitOption);

        // printList backs IsContentEmpty, and the delete animation removes entries again.
        printList.Add(print);

        print = null;

        // A child named right, if present, is removed from the placed print; the copy in the list
        // keeps its own.
        Transform right = obj.transform.Find("right");
        if (right)
        {
            Destroy(right.gameObject);
            right = null;
        }

        //显示界面
        Global.GetInstance().GetUIController().SetList(true);
        Global.GetInstance().GetUIController().SetCameraButtonActive(true);

        // Placing a print marks the tutorial as done, which the fly-back's playerTeacher.IsTeached
        // check then reads.
        if (!Global.GetInstance().GetUIController().playerTeacher.IsTeached())
        {
            Global.GetInstance().GetUIController().playerTeacher.SetTeached();
        }
    }

    /// <summary>
    /// 设置选中的指纹
    /// </summary>
    /// <param name="print"></param>
    public void SetOptionPrint(FingerPrint print)
    {
        // Deselecting first hides the delete button and cancels the previous selection.
        CancelOptionPrintSelect();

        optionPrint = print;
    }


    /// <summary>
    /// 取消选中的指纹
    /// </summary>
    public void CancelOptionPrintSelect()
    {
        // Unity's bool check also treats a destroyed print as absent.
        if (optionPrint)
        {
            Global.GetInstance().GetUIController().SetDeleteButtonActive(false);
            optionPrint.CancelSelect(); //取消选择;
            optionPrint = null;
        }
    }

    /// <summary>
    /// 删掉当前指纹图
    /// </summary>
    public void DeleteOptionPrint()
    {
        // Needs a selection and the Waiting state; otherwise the call is ignored.
        if (optionPrint && CanTouch())
        {
            Debug.Log("delete print!!");
            gameState = GameState.RemoveFromGame;

            // Touch is switched off so the print takes no input in flight.
            optionPrint.clickComponent.touchEnable = false;

            Transform deleteBtn = Global.GetInstance().GetUIController().deleteButton.transform;

            float dis = Vector3.Distance(optionPrint.transform.position, deleteBtn.position);
            // The print shrinks toward 0.1 on each axis. Example: from scale one the distance is
            // about 1.56, and with defaultFps 60 the step is about 0.026.
            float scaleDis = Vector3.Distance(optionPrint.transform.localScale, new Vector3(0.1f, 0.1f, 0.1f));
            maxDistanceDeltaPosiiton = dis / Global.defaultFps;
            maxDistanceDeltaScale = scaleDis / Global.defaultFps;
        }
    }


    /// <summary>
    /// 删除
    /// </summary>
    private void UpdateMoveOptionPrintToTrush()
    {
        // The delete button is read every frame, so the print follows where the button is now.
        Transform deleteBtn = Global.GetInstance().GetUIController().deleteButton.transform;
        optionPrint.transform.position = Vector3.MoveTowards(
            optionPrint.transform.position, deleteBtn.position, maxDistanceDeltaPosiiton);

        optionPrint.transform.localScale = Vector3.MoveTowards(
            optionPrint.transform.localScale, new Vector3(0.1f, 0.1f, 0.1f), maxDistanceDeltaScale);

        if (Vector3.Distance(optionPrint.transform.position, deleteBtn.position) < 0.1f)
        {
            // Removed before Delete, so the IsContentEmpty check below sees the new count.
            printList.Remove(optionPrint);
            optionPrint.Delete();
            optionPrint = null;
            gameState = GameState.Waiting;

            // Counterpart of AddPrintToGame, which turns the camera button on.
            if (IsContentEmpty())
            {
                //背景为空，显示生成图片按钮
                Global.GetInstance().GetUIController().SetCameraButtonActive(false);
            }

            Global.GetInstance().GetUIController().SetDeleteButtonActive(false);

            Global.ClearMemory();
        }
    }


    /// <summary>
    /// 点击背景事件
    /// </summary>
    public void OnPointerDown()
    {
        // Background taps deselect only in Waiting, so a tap during an animation keeps the
        // selection.
        if (CanTouch())
        {
            CancelOptionPrintSelect();
        }
    }

    /// <summary>
    /// 设置为等待
    /// </summary>
    public void SetWaiting()
    {
        Debug.Log("Set Game State  Waiting");
        this.gameState = GameState.Waiting;
    }

    /// <summary>
    /// ShowBuy, ShowCollect and ShowScreenShot block touches and leave Update idle until
    /// SetWaiting.
    /// </summary>
    public void SetShowBuy()
    {
        Debug.Log("Set Game State  ShowBuy");
        gameState = GameState.ShowBuy;
    }

    public void SetShowCollect()
    {
        Debug.Log("Set Game State  ShowCollect");
        gameState = GameState.ShowCollect;
    }

    public void SetShowScreenShot()
    {
        Debug.Log("Set Game State  ShowScreenShot");
        gameState = GameState.ShowScreenShot;
    }

    /// <summary>
    /// 当前是否可以点击
    /// </summary>
    /// <returns></returns>
    public bool CanTouch()
    {
        return gameState == GameState.Waiting;
    }


    /// <summary>
    /// 内容是否为空
    /// </summary>
    /// <returns></returns>
    public bool IsContentEmpty()
    {
        // Counts prints placed by AddPrintToGame that have not yet been deleted.
        return printList.Count == 0;
    }

    /// <summary>
    /// 显示截图的喝彩
    /// </summary>
    public void AddPraise()
    {
        Global.AddPraise(PraiseType.EndPraise, Global.GetInstance().GetUIController().transform, 0);
    }

    private void OnDestroy()
    {
        background = null;

        gameContent = null;

        drawController = null;

        optionPrint = null;

        printList.Clear();

        // Unregisters so Global stops handing out this destroyed controller.
        Global.GetInstance().SetGameController(null);
    }
}
