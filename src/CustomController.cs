/*
 * Runs a free-form editing scene around one state value, gameState. ShowBuildPrint passes the
 * chosen list object to the DrawController and hides the UI. When drawing ends, DrawController
 * calls BuildFinish, and Update flies the drawn print back into that list slot. AddPrintToGame
 * moves a print onto the canvas, leaves a fresh copy in its slot and records the print in
 * printList. Selecting through SetOptionPrint and deleting through DeleteOptionPrint share
 * optionPrint, and deletion is accepted only while CanTouch reports Waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomController : MonoBehaviour
{
    /// <summary>
    /// Replaced by SetBackGround with a newly loaded prefab, but only when this field is already
    /// assigned, so a background must be set in the scene for switching to work.
    /// </summary>
    public GameObject background;
    public GameObject gameContent;
    /// <summary>
    /// Looked up from Global in Start, so it is null during this class's Awake.
    /// </summary>
    private DrawController drawController;
    /// <summary>
    /// At most one selected print, since SetOptionPrint deselects the previous one before storing a
    /// new one.
    /// </summary>
    private FingerPrint optionPrint;

    //构建图片，或者自由图片
    private GameObject selectObjectInList;

    //一共的图片数量
    private readonly List<FingerPrint> printList = new List<FingerPrint>();
    /// <summary>
    /// Starts at the enum's default value; Update reads it to choose an animation and CanTouch
    /// reads it to gate input.
    /// </summary>
    private GameState gameState;
    /// <summary>
    /// One per-frame step serves both the fly-back and the delete animation, which works because
    /// gameState lets only one of them run at a time.
    /// </summary>
    private float maxDistanceDeltaPosiiton;

    //每帧的放缩值
    private float maxDistanceDeltaScale;


    private void Awake()
    {
        //清理图片缓存
        Global.ClearMemory();

        Global.GetInstance().SetCustomController(this);

        //设置背景音乐
        AudioController.GetAudio().PlayMusic(AudioController.MusicType.Level);
    }

    private void Start()
    {
        //添加背景
        SetBackGround(0);

        // DrawController registers itself with Global in its own Awake, so this lookup in Start
        // finds it; ShowBuildPrint, BuildFinish and the fly-back all need it.
        drawController = Global.GetInstance().GetDrawController();
    }


    private void Update()
    {
        // Only the two animating states need per-frame work; every other state leaves Update idle.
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
    /// 设置背景
    /// </summary>
    /// <param name="index"></param>
    public void SetBackGround(int index)
    {
        if (background != null)
        {
            // Removes the top layer split off by an earlier call; without this, each call would
            // leave another BackGround_Up behind.
            Transform backgroud_Top = transform.Find("BackGround_Up");
            if (backgroud_Top != null)
            {
                GameObject top = backgroud_Top.gameObject;
                Destroy(top);
            }

            Destroy(background);

            // The scene name is the folder name, so a name X loads the prefab at
            // Prefab/X/Background from Resources.
            string name = Global.GetInstance().GetSceneName(index);

            Debug.Log(name);

            GameObject original = Resources.Load<GameObject>("Prefab/" + name + "/Background");
            background = Instantiate(original);

            background.transform.SetParent(transform);

            background.transform.position = Vector3.zero;
            background.transform.localScale = Vector3.one;
            // As first sibling it sits under every other child in hierarchy order.
            background.transform.SetAsFirstSibling();

            // An override-sorting Canvas puts the background on the BackGround sorting layer
            // whatever its sibling order.
            Canvas canvas = background.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "BackGround";

            // An optional child named up is moved out to sibling index 3 and put on its own
            // sorting layer. With raycastTarget off it never takes clicks, and the new name lets
            // the next call find and remove it.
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
    }


    /// <summary>
    /// 显示构建图片
    /// </summary>
    /// <param name="obj"></param>
    public void ShowBuildPrint(GameObject obj)
    {
        // Building makes CanTouch false, so selection and deletion are blocked while drawing.
        gameState = GameState.Building;
        // Kept until the fly-back ends, because its position and scale are the target of that
        // animation.
        selectObjectInList = obj;
        drawController.ShowDraw(obj);
        Global.GetInstance().GetUIController().HideUI();
    }


    /// <summary>
    /// 隐藏构建图片
    /// </summary>
    public void HideBuildPrint()
    {
        // Cancel path: the list object is left in place, since nothing here destroys
        // selectObjectInList.
        gameState = GameState.Waiting;
        Global.GetInstance().GetUIController().ShowUI();
        Global.ClearMemory();
    }


    /// <summary>
    /// 构建图片完成
    /// </summary>
    public void BuildFinish()
    {
        gameState = GameState.BuildFinish;
        Global.GetInstance().GetUIController().ShowUI();

        // The distances are fixed once here, so each frame moves by the same step. Example: a 300
        // unit gap with defaultFps 30 gives 10 units per frame, arriving in about 30 frames.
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
        // Scale has its own step, so it reaches the target in about the same number of frames as
        // position.
        drawController.GetPrint().transform.position = Vector3.MoveTowards(
            drawController.GetPrint().transform.position, selectObjectInList.transform.position, maxDistanceDeltaPosiiton);

        drawController.GetPrint().transform.localScale = Vector3.MoveTowards(
            drawController.GetPrint().transform.localScale, selectObjectInList.transform.localScale, maxDistanceDeltaScale);

        // Arrival depends on position alone, within 0.1; the assignments below snap position and
        // scale exactly.
        if (Vector3.Distance(drawController.GetPrint().transform.position, selectObjectInList.transform.position) < 0.1f)
        {
            gameState = GameState.Waiting;

            // The print takes the list object's parent, position and scale, filling the slot of
            // the original, which is destroyed below.
            drawController.GetPrint().transform.SetParent(selectObjectInList.transform.parent);
            drawController.GetPrint().transform.position = selectObjectInList.transform.position;
            drawController.GetPrint().transform.localScale = selectObjectInList.transform.localScale;
            // The draw flow turned touch off before the fly-back; here it is turned back on and
            // the print waits to be added.
            drawController.GetPrint().SetState(FingerPrint.PrintState.WaitAdd);
            drawController.GetPrint().clickComponent.touchEnable = true;

            //添加右上角的actioncomponent
            Global.GetInstance().GetUIController().AddRight(drawController.GetPrint().transform);

            //移除列表中对应的图片
            Destroy(selectObjectInList);
            selectObjectInList = null;
            Global.ClearMemory();
        }
    }

    /// <summary>
    /// 添加构建好的图片到游戏中
    /// </summary>
    /// <param name="obj"></param>
    public void AddPrintToGame(GameObject obj)
    {
        // obj leaves its list slot for the canvas, so a copy is made first to keep that slot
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
        // Index plus one puts the copy directly after obj, which leaves it in obj's place once obj
        // is moved to the canvas.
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
        // SetSelect runs while the state is WaitSelect, and the print ends in WaitOption.
        print.SetState(FingerPrint.PrintState.WaitSelect);
        print.SetSelect();
        print.SetState(FingerPrint.PrintState.WaitOption);

        // printList backs IsContentEmpty, so each print added here is removed again by the delete
        // animation.
        printList.Add(print);

        print = null;

        // A child named right, if any, is dropped from the print now on the canvas; the copy left
        // in the list keeps its own.
        Transform right = obj.transform.Find("right");
        if (right)
        {
            Destroy(right.gameObject);
            right = null;
        }

        //显示界面
        Global.GetInstance().GetUIController().SetList(true);
        Global.GetInstance().GetUIController().SetCameraButtonActive(true);
    }

    /// <summary>
    /// 设置选中的指纹
    /// </summary>
    /// <param name="print"></param>
    public void SetOptionPrint(FingerPrint print)
    {
        // Deselecting first hides the delete button and cancels the old selection, keeping at most
        // one print selected.
        CancelOptionPrintSelect();

        optionPrint = print;
    }


    /// <summary>
    /// 取消选中的指纹
    /// </summary>
    public void CancelOptionPrintSelect()
    {
        // Unity's overloaded bool check also treats a destroyed print as absent.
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
        // Ignored when nothing is selected or when the state is anything but Waiting.
        if (optionPrint && CanTouch())
        {
            Debug.Log("delete print!!");
            gameState = GameState.RemoveFromGame;

            // Touch is switched off so the print takes no input while it moves.
            optionPrint.clickComponent.touchEnable = false;

            Transform deleteBtn = Global.GetInstance().GetUIController().deleteButton.transform;

            float dis = Vector3.Distance(optionPrint.transform.position, deleteBtn.position);
            // Target scale is 0.1 on every axis. Example: from scale one the distance is about
            // 1.56, so with defaultFps 30 the scale step is about 0.052.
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
        // The button is read every frame, so the print follows its current position.
        Transform deleteBtn = Global.GetInstance().GetUIController().deleteButton.transform;
        optionPrint.transform.position = Vector3.MoveTowards(
            optionPrint.transform.position, deleteBtn.position, maxDistanceDeltaPosiiton);

        optionPrint.transform.localScale = Vector3.MoveTowards(
            optionPrint.transform.localScale, new Vector3(0.1f, 0.1f, 0.1f), maxDistanceDeltaScale);

        if (Vector3.Distance(optionPrint.transform.position, deleteBtn.position) < 0.1f)
        {
            // Removed from printList before Delete, so IsContentEmpty below sees the new count.
            printList.Remove(optionPrint);
            optionPrint.Delete();
            optionPrint = null;
            gameState = GameState.Waiting;

            // Counterpart of AddPrintToGame, which activates the camera button when a print is
            // placed.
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
    /// ShowScreenShot and Others are neither Waiting nor animating, so they block touches and leave
    /// Update idle until SetWaiting.
    /// </summary>
    public void SetShowScreenShot()
    {
        Debug.Log("Set Game State  ShowScreenShot");
        gameState = GameState.ShowScreenShot;
    }

    public void SetCustomOthers()
    {
        Debug.Log("Set Game State  Others");
        gameState = GameState.Others;
    }



    /// <summary>
    /// 当前是否可以点击
    /// </summary>
    /// <returns></returns>
    public bool CanTouch()
    {
        // Logs the state on every call, including each background tap.
        Debug.Log("GameState is " + gameState);
        return gameState == GameState.Waiting;
    }


    /// <summary>
    /// 内容是否为空
    /// </summary>
    /// <returns></returns>
    public bool IsContentEmpty()
    {
        // Counts only prints placed by AddPrintToGame and not yet deleted.
        return printList.Count == 0;
    }

    /// <summary>
    /// 显示截图的喝彩
    /// </summary>
    public void AddPraise()
    {
        Global.AddPraise(PraiseType.EndPraise, Global.GetInstance().GetUIController().transform, 0);
    }

    /// <summary>
    /// Unregisters from Global so it no longer returns this destroyed controller.
    /// </summary>
    private void OnDestroy()
    {
        background = null;

        gameContent = null;

        drawController = null;

        optionPrint = null;

        printList.Clear();

        Global.GetInstance().SetCustomController(null);
    }
}
