using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Passes drags on a list item to the print ScrollRect, so swiping across a print still scrolls the
/// list. PageViewMore receives begin and end for paging. InitDefault adds this only to prints in
/// WaitBuild.
/// </summary>
public class ItemOnDrag : MonoBehaviour, IBeginDragHandler,IDragHandler, IEndDragHandler
{
    private ScrollRect mScrollRect;

    void Start()
    {
        mScrollRect = Global.GetInstance().GetUIController().printScroll;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (mScrollRect)
        {
            mScrollRect.OnBeginDrag(eventData);
            mScrollRect.GetComponent<PageViewMore>()?.OnBeginDrag(eventData);
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (mScrollRect)
        {
            mScrollRect.OnDrag(eventData);
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (mScrollRect)
        {
            mScrollRect.OnEndDrag(eventData);
            mScrollRect.GetComponent<PageViewMore>()?.OnEndDrag(eventData);
        }
    }

    private void OnDestroy()
    {
        mScrollRect = null;
    }
}
