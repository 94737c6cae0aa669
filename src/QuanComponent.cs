/*
 * Shows a pulsing tap target for one finger of a print: two rings grow from zero toward their
 * target scales and reset together whenever the big ring arrives. One click removes the trigger,
 * aims both rings at zero, moves the finger's pivot to this circle and grows the finger from zero
 * in Update. On arrival the scale is set to exactly one, callback runs and this object is
 * destroyed. FingerPrint.InitBuild supplies finger and callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class QuanComponent : MonoBehaviour
{
    [HideInInspector] public System.Action callback;   //回调
    [HideInInspector] public GameObject finger;        //关联的指纹
    [SerializeField] private GameObject quanLittle;    //小圈
    [SerializeField] private GameObject quanBig;       //大圈

    private Vector3 targetLittle = new Vector3(0.5f, 0.5f, 1f);
    private Vector3 targetBig = Vector3.one;
    private readonly float maxDistanceDelta = 0.1f;  //最大变化值
    private bool isClicked;

    void Start()
    {
        quanLittle.transform.localScale = Vector3.zero;
        quanBig.transform.localScale = Vector3.zero;
        // The circle is made square on its larger axis, and child 1 gets the inverse ratio so its
        // own shape is kept. For example, scale (2,1) becomes (2,2) with child 1 at (1,0.5).
        Vector2 size = transform.localScale;
        float max = Mathf.Max(size.x, size.y);
        transform.localScale = new Vector2(max, max);
        transform.GetChild(1).localScale = new Vector2(size.x / max, size.y / max);
        var trigger = gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener((eve) =>
        {
            AudioController.GetAudio().PlaySound(AudioController.SoundType.Touch);
            finger.SetActive(true);
            finger.transform.localScale = Vector3.zero;
            targetLittle = Vector3.zero;
            targetBig = Vector3.zero;
            isClicked = true;
            SetFingerPivot();
            // Removing the trigger means only the first click counts.
            Destroy(trigger);
            Destroy(transform.GetChild(1).gameObject);
        });
        trigger.triggers.Add(entry);
    }

    private void Update()
    {
        if (isClicked)
        {
            // At 0.1 per frame the finger grows from zero to full size in about 18 frames, since
            // the distance is √3 ≈ 1.73.
            finger.transform.localScale = Vector3.MoveTowards(finger.transform.localScale, Vector3.one, maxDistanceDelta);
            if (Vector3.Distance(finger.transform.localScale, Vector3.one) < 0.01f)
            {
                isClicked = false;
                quanLittle = quanBig = null;
                finger.transform.localScale = Vector3.one;
                callback?.Invoke();
                Destroy(gameObject);
                return;
            }
        }
        ScaleQuan();
    }

    private void ScaleQuan()
    {
        float littleDis = Vector3.Distance(quanLittle.transform.localScale, targetLittle);
        // A small leftover gap snaps straight to the target; an exact zero gap goes to
        // MoveTowards, which leaves the scale as it is.
        if (littleDis < 0.01f && littleDis > 0)
        {
            quanLittle.transform.localScale = targetLittle;
        }
        else
        {
            quanLittle.transform.localScale = Vector3.MoveTowards(quanLittle.transform.localScale, targetLittle, maxDistanceDelta);
        }
        // When the big ring arrives, both rings restart at zero, which makes the repeating pulse.
        // After a click the targets are zero, so the rings collapse and stay there.
        if (Vector3.Distance(quanBig.transform.localScale, targetBig) < 0.01f)
        {
            quanBig.transform.localScale = Vector3.zero;
            quanLittle.transform.localScale = Vector3.zero;
            return;
        }
        quanBig.transform.localScale = Vector3.MoveTowards(quanBig.transform.localScale, targetBig, maxDistanceDelta);
    }

    private void SetFingerPivot()
    {
        RectTransform quanRect = gameObject.GetComponent<RectTransform>();
        RectTransform fingerRect = finger.GetComponent<RectTransform>();
        float width = fingerRect.sizeDelta.x;
        float height = fingerRect.sizeDelta.y;
        // On each axis, pivot = 0.5 + circle position / size, which puts the pivot under the
        // circle. Width 200 and circle x 50 give pivotX 150 / 200 = 0.75, and the finger then
        // scales out from that point.
        float x = -width * 0.5f;
        float y = -height * 0.5f;
        float addLeft = quanRect.anchoredPosition.x - x;  //当前显示最左边
        float addTop = quanRect.anchoredPosition.y - y;  //顶端
        float pivotX = addLeft / width;    //由于实际显示区域相对于完整的自身大小的中心点偏移多少
        float pivotY = addTop / height;    //同上
        fingerRect.pivot = new Vector2(pivotX, pivotY);
        fingerRect.anchoredPosition = quanRect.anchoredPosition;
    }
    private void OnDestroy()
    {
        callback = null;
        finger = null;
        quanLittle = null;
        quanBig = null;
    }
}
