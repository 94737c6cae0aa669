/*
 * Moves a star through short animation states chosen by InitStar and advanced each Update. Pay
 * stars fly to a target, shrink, and report through PayCallBack. Collect stars fall, hop up one
 * unit and drop back, then wait for a click or OnCollect before flying to the star controller and
 * reporting through CollectCallBack. Each leg's speed is set from its distance at the start, so
 * the leg takes about Global.defaultFps frames.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StarComponent : MonoBehaviour
{
    public enum ActionType
    {
        None,
        Pay,
        Fall,
        Jump,
        FallAgain,
        Collect,
    }

    private float maxDistanceDelta;             //最大变化值
    private Vector3 targetPosition;             //目标位置
    /// <summary>
    /// None leaves Update idle, both before a delayed start and after the bounce settles.
    /// </summary>
    private ActionType actionType;
    private bool isCollect;

    void Update()
    {
        switch (actionType)
        {
            case ActionType.Pay:
                UpdatePay();
                break;
            case ActionType.Fall:
            case ActionType.Jump:
            case ActionType.FallAgain:
                UpdateFall();
                break;
            case ActionType.Collect:
                UpdateCollect();
                break;
        }
    }

    public void InitStar(ActionType type, Vector3 target, int index = 0)
    {
        targetPosition = target;
        float distance = Vector3.Distance(transform.position, targetPosition);
        // Spreads the distance over defaultFps steps. For example, 6 units with defaultFps 60
        // gives 0.1 per frame.
        maxDistanceDelta = distance / Global.defaultFps;
        switch (type)
        {
            case ActionType.Pay:
                // Each star waits 0.05 s times its index, so index 3 starts after 0.15 s and a
                // batch leaves one after another.
                StartCoroutine(Global.DelayToInvoke(() =>
                {
                    actionType = ActionType.Pay;
                }, 0.05f * index));
                break;
            case ActionType.Collect:
                // Collect starts with the Fall bounce; any other type leaves the star idle.
                actionType = ActionType.Fall;
                break;
        }
    }

    private void UpdatePay()
    {
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, maxDistanceDelta);
        transform.localScale = Vector3.MoveTowards(transform.localScale, new Vector3(0.5f, 0.5f, 1f), 0.1f);
        //到达
        if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
        {
            actionType = ActionType.None;
            // Destroy takes effect at the end of the frame, so the controller still receives a
            // live object.
            Destroy(gameObject);
            Global.GetInstance().GetStarController().PayCallBack(this);
        }
    }

    private void UpdateFall()
    {
        Vector3 target = targetPosition;
        float maxDistance = maxDistanceDelta;
        switch (actionType)
        {
            // Jump aims one unit above the landing point, and both later legs move at 30% of the
            // fall speed, giving a small bounce.
            case ActionType.Jump:
                maxDistance = maxDistanceDelta * 0.3f;
                target.y += 1f;
                break;
            case ActionType.FallAgain:
                maxDistance = maxDistanceDelta * 0.3f;
                break;
        }
        transform.position = Vector3.MoveTowards(transform.position, target, maxDistance);
        //到达
        if (Vector3.Distance(transform.position, target) < 0.1f)
        {
            switch (actionType)
            {
                case ActionType.Fall:
                    actionType = ActionType.Jump;
                    break;
                case ActionType.Jump:
                    actionType = ActionType.FallAgain;
                    break;
                case ActionType.FallAgain:
                    actionType = ActionType.None;
                    // The star becomes clickable only after the bounce settles.
                    AddClick();
                    break;
            }
        }
    }

    private void UpdateCollect()
    {
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, maxDistanceDelta);
        //到达
        if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
        {
            actionType = ActionType.None;
            Destroy(gameObject);
            Global.GetInstance().GetStarController().CollectCallBack(this);
            // Only clicked stars play the coin sound; stars sent by OnCollect arrive silently.
            if (!isCollect)
            {
                AudioController.GetAudio().PlaySound(AudioController.SoundType.GlodCoin);
            }
        }
    }

    private void AddClick()
    {
        EventTrigger trigger = null;
        // Reuses an existing EventTrigger instead of adding a second one.
        if (!GetComponent<EventTrigger>())
        {
            trigger = gameObject.AddComponent<EventTrigger>();
        }
        else
        {
            trigger = gameObject.GetComponent<EventTrigger>();
        }
        var mUnityAction = new UnityEngine.Events.UnityAction<BaseEventData>(OnClick);
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener(mUnityAction);
        trigger.triggers.Add(entry);
    }

    private void OnClick(BaseEventData data)
    {
        if (!isCollect)
        {
            AudioController.GetAudio().PlaySound(AudioController.SoundType.Touch);
        }
        // Removing the trigger keeps a second click from restarting the flight.
        Destroy(gameObject.GetComponent<EventTrigger>());
        actionType = ActionType.Collect;
        targetPosition = Global.GetInstance().GetStarController().transform.position;
        float distance = Vector3.Distance(transform.position, targetPosition);
        // Speed is recomputed for the new distance, so this flight also takes about defaultFps
        // frames.
        maxDistanceDelta = distance / Global.defaultFps;
    }

    public void OnCollect()
    {
        // Only stars still waiting with a click trigger are collected, and isCollect mutes their
        // touch and coin sounds.
        if (GetComponent<EventTrigger>())
        {
            isCollect = true;
            OnClick(null);
        }
    }
}
