/*
 * Turns a horizontal ScrollRect into snapping pages. AddPage moves page objects into the content
 * and, when an indicator prefab is set, adds a numbered dot under this object's last child. Each
 * page's normalized scroll position is computed once into posList, which PageTo, JumpTo and the
 * drag handlers all index. PageTo sets a target that Update eases toward while no drag is under
 * way, and OnEndDrag picks the page nearest to where the drag ended.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PageViewMore : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public GameObject pagePrefab;
    //指示器预制体
    public GameObject indicatorPrefab;
    public Sprite indicatorNormalSprite;
    public Sprite indicatorSelectSprite;

    //滑动时的速度
    public float smooting = 4f;

    //滑动灵敏度
    public float sensitivity;

    ScrollRect scrollRect;
    //每个位置点
    private List<Transform> indicatorList = new List<Transform>();
    //滑动页面指示器的父控件
    private Transform indicator;

    //页面的位置
    private List<float> posList = new List<float>();

    //当前页码
    private int currentPageIndex = 0;

    //时间
    private float startTime = 0;
    //目标位置
    private float targethorizontal = 0;

    /// <summary>
    /// Update animates only while canMove is set and isDrag is clear, so a drag suspends the easing
    /// until OnEndDrag sets a new target.
    /// </summary>
    private bool isDrag = false;
    private bool canMove = false;

    //滑动前的值
    private float startDragHorizontal = 0;
    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Safe to repeat, and AddPage calls it too, so a view whose Awake has not run yet, such as one
    /// that is still inactive, can receive pages.
    /// </summary>
    void Init()
    {
        //初始化ScrollRect组件
        if (!scrollRect)
        {
            scrollRect = transform.GetComponent<ScrollRect>();
        }

        //如果有指示器
        if (indicatorPrefab)
        {
            //获取指示器的父控件
            indicator = transform.GetChild(transform.childCount - 1);
        }
    }
    public void AddPage(GameObject page)
    {
        Init();
        //设置page布局信息匹配content
        page.transform.SetParent(scrollRect.content);
        page.transform.localScale = Vector3.one;

        //创建并初始化指示器
        if (indicatorPrefab)
        {
            //实例化指示器对象
            GameObject go = Instantiate(indicatorPrefab);
            //设置他的布局信息匹配indicator
            go.transform.SetParent(indicator);
            go.transform.localScale = Vector3.one;
            //修改指示器上文本内容
            go.transform.GetChild(0).GetComponent<Text>().text = (indicatorList.Count + 1).ToString();
            //将页码添加到list
            indicatorList.Add(go.transform);

            // The first dot is highlighted after every addition; currentPageIndex itself does not
            // change.
            SetIndicator(0);
        }
    }
    void Update()
    {
        //如果没在拖拽
        //并且
        //允许切换
        if (!isDrag && canMove)
        {
            startTime += Time.deltaTime;
            // t grows with the time since PageTo, and each frame lerps from the current position,
            // so the target is reached exactly when t hits 1; with smooting 4 that takes 0.25 s.
            float t = startTime * smooting;
            //使用插值让page位置一下一下的切换
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targethorizontal, t);

            //如果t》1，停止切换
            if (t >= 1)
            {
                canMove = false;
            }
        }
    }
    /// <summary>
    /// 跳转到某一页
    /// </summary>
    /// <param name="index"></param>
    public void JumpTo(int index)
    {
        // Sets the position at once, with no easing, unlike PageTo.
        SetPos();

        if (index >= 0 && index < posList.Count)
        {
            scrollRect.horizontalNormalizedPosition = posList[index];
            SetPageIndex(index);
        }
        else
        {
            Debug.LogWarning("页码不存在");
        }
    }

    /// <summary>
    /// 滚动到某一页
    /// </summary>
    /// <param name="index"></param>
    public void PageTo(int index)
    {
        // Out-of-range indices only log a warning, so PageNext on the last page or PagePre on the
        // first leaves the view where it is.
        SetPos();
        if (index >= 0 && index < posList.Count)
        {
            SetPageIndex(index);

            targethorizontal = posList[index];

            canMove = true;
            startTime = 0;
        }
        else
        {
            Debug.LogWarning("页码不存在");
        }
    }

    public void PageNext()
    {
        PageTo(currentPageIndex + 1);
    }

    public void PagePre()
    {
        PageTo(currentPageIndex - 1);
    }
    /// <summary>
    /// 设置页面信息
    /// </summary>
    /// <param name="index"></param>
    void SetPageIndex(int index)
    {
        if (currentPageIndex != index)
        {
            currentPageIndex = index;
            SetIndicator(index);
        }
    }
    /// <summary>
    /// 设置滚动条值代表的位置
    /// </summary>
    void SetPos()
    {
        //位置值尚未存储时计算
        if (posList.Count == 0)
        {
            //滚动条位置从左到右分别是0-1
            posList.Add(0);

            //所有偏移量
            float offset = scrollRect.content.sizeDelta.x - scrollRect.viewport.sizeDelta.x;

            // The first and last pages get the fixed ends 0 and 1. For three pages 1000 wide in a
            // 1000-wide viewport, offset is 2000 and page 1 sits at 1000 * 1 / 2000 = 0.5.
            for (int i = 1; i < scrollRect.content.transform.childCount - 1; i++)
            {
                float pos = scrollRect.content.GetChild(i).GetComponent<RectTransform>().rect.width * i / offset;
                posList.Add(pos);
            }
            posList.Add(1);
        }
    }
    /// <summary>
    /// The indicator at the page index gets the selected sprite and full white text, the others 45%
    /// alpha.
    /// </summary>
    void SetIndicator(int index)
    {
        for (int i = 0; i < indicatorList.Count; i++)
        {
            Transform _transform = indicatorList[i];
            if (i == index)
            {
                _transform.GetComponent<Image>().sprite = indicatorSelectSprite;
                _transform.GetChild(0).GetComponent<Text>().color = Color.white;
            }
            else
            {
                _transform.GetComponent<Image>().sprite = indicatorNormalSprite;
                _transform.GetChild(0).GetComponent<Text>().color = new Color(1, 1, 1, 0.45f);
            }
        }
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Fills posList if no page move has done so yet; the list is built only once, so pages
        // added after that get no position.
        SetPos();
        isDrag = true;
        startDragHorizontal = scrollRect.horizontalNormalizedPosition;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        float endDragHorizontal = scrollRect.horizontalNormalizedPosition;

        //计算差异值 * 敏感度， 修正结束时的位置
        endDragHorizontal += (endDragHorizontal - startDragHorizontal) * sensitivity;

        //让结束位置不超出界限
        endDragHorizontal = endDragHorizontal < 1 ? endDragHorizontal : 1;
        endDragHorizontal = endDragHorizontal > 0 ? endDragHorizontal : 0;

        int index = 0;

        //检查结束位置距离哪一页更加的接近
        float offset = Mathf.Abs(posList[index] - endDragHorizontal);
        // Strict less-than keeps the lower page on a tie.
        for (int i = 1; i < posList.Count; i++)
        {
            float offsetTemp = Mathf.Abs(posList[i] - endDragHorizontal);

            if (offsetTemp < offset)
            {
                index = i;
                offset = offsetTemp;
            }
        }
        PageTo(index);
        // Cleared after PageTo, so Update resumes easing toward the chosen page on the next frame.
        isDrag = false;
    }
}
