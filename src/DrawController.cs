/*
 * Runs the drawing screen. ShowDraw puts a scaled copy of a list print under this object in the
 * Building state, and a palette of 20 buttons sends colours to it through SelectColorPen. OnFinish
 * asks the print's DrawComponent for the next colour step. When no steps remain, it plays the
 * shine, and one second later it calls BuildFinish on whichever of GameController or
 * CustomController is registered in Global. OnCancelBuild instead deletes the copy and calls their
 * HideBuildPrint. isAction and scrollStartTime drive a palette scroll-in inside Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 绘制指纹
/// </summary>
public class DrawController : MonoBehaviour
{
    [SerializeField] private ScrollRect colorScroll; //颜色选择框
    [SerializeField] private GameObject finishButton; //完成按钮
    [SerializeField] private ParticleSystem shineParticle; //亮光

    /// <summary>
    /// Both lists are filled in the same index order in Start, so entry i of one matches entry i of
    /// the other.
    /// </summary>
    private readonly List<GameObject> colorObjects = new List<GameObject>();
    private readonly List<Color32> colorValues = new List<Color32>();

    /// <summary>
    /// The copy made by ShowDraw; GetPrint gives the controllers access to it for the fly-back.
    /// </summary>
    private FingerPrint fingerPrint;
    /// <summary>
    /// True while the palette scroll-in runs; choosing a colour or hiding the palette stops it.
    /// </summary>
    private bool isAction;

    private float scrollStartTime;


    private void Awake()
    {
        // Registering in Awake lets GameController and CustomController find this object when
        // their Start runs.
        Global.GetInstance().SetDrawController(this);
    }

    private void Start()
    {
        // The content needs at least 20 children in palette order, or GetChild fails inside the
        // loop.
        RectTransform content = colorScroll.content;
        //添加每个颜色的监听
        for (int i = 0; i < 20; i++)
        {
            GameObject obj = content.GetChild(i).gameObject;
            colorObjects.Add(obj);
            // Each listener needs its own copy of the index, because the for loop variable is
            // shared and capturing i would give every button the final value 20.
            int index = i;
            obj.GetComponent<Button>().onClick.AddListener(() =>
            {
                //播放音效
                AudioController.GetAudio().PlaySound(AudioController.SoundType.Touch);

                SelectColorPen(index);
            });
        }

        //添加颜色值
        Color32[] colors = new[]
        {
            new Color32(0xFF, 0xFF, 0xFF, 0xFF),
            new Color32(0xFF, 0xDD, 0x52, 0xFF),
            new Color32(0xFF, 0xC0, 0x00, 0xFF),
            new Color32(0xFF, 0x90, 0x02, 0xFF),
            new Color32(0xE0, 0x30, 0x5E, 0xFF),
            new Color32(0xFF, 0xC3, 0xCF, 0xFF),
            new Color32(0xFF, 0x2C, 0x2B, 0xFF),
            new Color32(0x74, 0xD9, 0xFF, 0xFF),
            new Color32(0x07, 0x9B, 0xD1, 0xFF),
            new Color32(0x12, 0x7D, 0xC8, 0xFF),
            new Color32(0x73, 0x3C, 0x8E, 0xFF),
            new Color32(0xCC, 0xAC, 0xDD, 0xFF),
            new Color32(0x00, 0x63, 0x26, 0xFF),
            new Color32(0x00, 0x9B, 0x44, 0xFF),
            new Color32(0x1B, 0xC9, 0x49, 0xFF),
            new Color32(0x3C, 0x1D, 0x07, 0xFF),
            new Color32(0x61, 0x3E, 0x2A, 0xFF),
            new Color32(0xB2, 0x63, 0x3C, 0xFF),
            new Color32(0x19, 0x19, 0x19, 0xFF),
            new Color32(0x9F, 0x9F, 0x9F, 0xFF)
        };
        // Twenty colours, one for each palette button read above.
        colorValues.AddRange(colors);


        // The screen starts hidden, and ShowDraw activates it later.
        gameObject.SetActive(false);
        colorScroll.gameObject.SetActive(false);
        HideFinishButton();
    }

    private void Update()
    {
        if (isAction)
        {
            // Half of deltaTime per frame makes the timer reach 1 after about two seconds, and
            // Lerp from 0 to 1 maps it directly; after one second the position is 0.5.
            scrollStartTime += Time.deltaTime * 0.5f;
            colorScroll.verticalNormalizedPosition = Mathf.Lerp(0, 1, scrollStartTime);

            // Once within 0.01 of the top, the position snaps to 1 and the timer resets for the
            // next run.
            if (colorScroll.verticalNormalizedPosition >= 0.99)
            {
                isAction = false;
                scrollStartTime = 0;
                colorScroll.verticalNormalizedPosition = 1;
            }
        }
    }

    /// <summary>
    /// 显示绘制界面
    /// </summary>
    /// <param name="obj"></param>
    public void ShowDraw(GameObject obj)
    {
        GameObject copy = Instantiate(obj);
        copy.name = obj.name;
        copy.transform.SetParent(transform);
        // The copy goes to a fixed local offset of this object, turned into world space.
        copy.transform.position = transform.TransformPoint(new Vector3(-50, -80));
        //获取图片显示对象
        Transform childTrans = copy.transform.GetChild(1);
        RectTransform childRect;
        if (!childTrans.GetComponent<Image>())
        {
            childTrans = childTrans.GetChild(0);
        }

        childRect = (RectTransform) childTrans;

        //计算缩放值 图片最大：918 , 合适的画布范围 918 * 612
        //图片X轴缩放值
        float xScale = 918 / childRect.sizeDelta.x;

        //图片Y轴缩放值
        float yScale = 612 / childRect.sizeDelta.y;

        //缩小缩放值
        float scale = System.Math.Min(xScale, yScale);
        Debug.Log("width: " + childRect.sizeDelta.x + " - height: " + childRect.sizeDelta.y);
        Debug.Log("X: " + xScale + " - Y: " + yScale + " - scale: " + scale);
        // The smaller ratio fits the picture inside 918 by 612. Example: a 459 by 459 picture
        // gives xScale 2 and yScale about 1.33, so both axes use 1.33. A zero size gives an
        // infinite ratio, and the other axis then decides.
        copy.transform.localScale = new Vector3(scale, scale, 1);


        //设置亮光大小
        var shape = shineParticle.shape;
        // The shine area follows the scaled picture size divided by 100; the example above gives
        // 6.12 by 6.12.
        shape.scale = new Vector3(childRect.sizeDelta.x * scale / 100, childRect.sizeDelta.y * scale / 100, 1);

        //改变指纹为可绘制状态
        fingerPrint = copy.GetComponent<FingerPrint>();
        fingerPrint.SetState(FingerPrint.PrintState.Building);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏绘制界面
    /// </summary>
    public void HideDraw()
    {
        HideDrawColor();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示绘画颜色
    /// </summary>
    public void ShowDrawColor()
    {
        // Index -1 matches no button, so every swatch returns to x 200 and no colour is sent.
        SelectColorPen(-1);
        colorScroll.gameObject.SetActive(true);
        // Starting just above 0, with the timer at 0, lets Update scroll the palette into view.
        colorScroll.verticalNormalizedPosition = 0.01f;
        scrollStartTime = 0;
        isAction = true;

        // The animator is optional; without one, only the scroll moves.
        Animator animator = colorScroll.GetComponent<Animator>();
        if (animator)
        {
            animator.Play("colorpen");
        }
    }


    /// <summary>
    /// 隐藏绘画颜色
    /// </summary>
    public void HideDrawColor()
    {
        colorScroll.gameObject.SetActive(false);
        isAction = false;
    }

    /// <summary>
    /// 选择颜料方块
    /// </summary>
    /// <param name="index"></param>
    private void SelectColorPen(int index)
    {
        // Any colour choice stops the scroll-in wherever it is.
        if (isAction)
        {
            isAction = false;
        }

        for (int i = 0; i < colorObjects.Count; i++)
        {
            RectTransform trans = (RectTransform) colorObjects[i].transform;
            Vector3 pos = trans.anchoredPosition;
            // The chosen swatch moves to x 150 and the others to 200; index 3 shifts only the
            // fourth button and sends colorValues[3].
            if (i == index)
            {
                pos.x = 150;
                Color col = colorValues[i];
                Debug.Log(i + " / " + colorValues[i] + " / " + col);
                // Needs fingerPrint from ShowDraw; index -1 never reaches this line.
                fingerPrint.SetDrawColor(col);
            }
            else
            {
                pos.x = 200;
            }

            trans.anchoredPosition = pos;
        }
    }

    /// <summary>
    /// 取消绘制
    /// </summary>
    public void OnCancelBuild()
    {
        // Removes the copy, not the list object it was made from.
        fingerPrint.Delete();
        fingerPrint = null;
        HideDraw();
        HideFinishButton();
        // Null-conditional calls notify whichever controller is registered in Global and skip a
        // missing one.
        Global.GetInstance().GetGameController()?.HideBuildPrint();
        Global.GetInstance().GetCustomController()?.HideBuildPrint();
    }

    /// <summary>
    /// 完成构建
    /// </summary>
    public void OnFinish()
    {
        HideFinishButton();

        DrawComponent component = fingerPrint.gameObject.GetComponent<DrawComponent>();

        // DrawNextColor returning true means more colour steps remain, so the screen stays open;
        // with no DrawComponent nothing happens. The finish button is hidden in either case.
        if (component && !component.DrawNextColor())
        {
            component.FinishDraw();
            HideDrawColor();
            // This callback runs after ShowShine's one-second delay.
            ShowShine(() =>
            {
                gameObject.SetActive(false);
                fingerPrint.SetState(FingerPrint.PrintState.Actioning);
                // Moving the print under the UI keeps it visible after this screen deactivates;
                // touch stays off until the controller's fly-back ends.
                fingerPrint.transform.SetParent(Global.GetInstance().GetUIController().transform);
                fingerPrint.clickComponent.touchEnable = false;
                Global.GetInstance().GetGameController()?.BuildFinish();
                Global.GetInstance().GetCustomController()?.BuildFinish();
                AudioController.GetAudio().PlayAppreciate();
            });
        }
    }


    /// <summary>
    /// 显示完成按钮
    /// </summary>
    public void ShowFinishButton()
    {
        finishButton.SetActive(true);
        // As last sibling it draws above the other children.
        finishButton.transform.SetAsLastSibling();
    }

    /// <summary>
    /// 隐藏完成按钮
    /// </summary>
    public void HideFinishButton()
    {
        finishButton.SetActive(false);
    }

    /// <summary>
    /// 获取绘制的指纹
    /// </summary>
    /// <returns></returns>
    public FingerPrint GetPrint()
    {
        return fingerPrint;
    }

    /// <summary>
    /// 显示亮光，结束后回调
    /// </summary>
    /// <param name="call"></param>
    public void ShowShine(System.Action call)
    {
        AudioController.GetAudio().PlaySound(AudioController.SoundType.Star);
        shineParticle.Play();
        // The one-second wait is fixed and does not follow the particle's own duration.
        StartCoroutine(Global.DelayToInvoke(call, 1f)); //等待了argicle之后再回调
    }


    private void OnDestroy()
    {
        colorScroll = null;
        finishButton = null;
        shineParticle = null;
        fingerPrint = null;
        colorObjects.Clear();
        colorValues.Clear();

        // Unregisters from Global so callers no longer receive this destroyed screen.
        Global.GetInstance().SetDrawController(null);
    }
}
