/*
 * Animates this object with one chosen motion at a time: a float, a double jump, a small shake, a
 * scale pulse, a walk out and back, or a looping animation on a random child. SetAction picks the
 * motion and records the resting position. RunAction, or Start when isPlayOnAweak is set, raises
 * isAction, and Update then moves the object a fixed step each frame toward a target position or
 * scale. Jump, Shake, Scale and Walk each end a cycle by clearing isAction and scheduling OnAction
 * through Invoke, so the motion repeats after a pause. StopAction cancels the pending call and
 * returns the object to rest.
 */
using UnityEngine;
using System;

public class ActionComponent : MonoBehaviour
{
    /// <summary>
    /// Jump phases, advanced in the order Wait, Jump, Fall, TwiceJump, TwiceFall each time the
    /// object reaches its current target.
    /// </summary>
    private enum JumpState
    {
        Wait,
        Jump,
        Fall,
        TwiceJump,
        TwiceFall,
    }

    /// <summary>
    /// When true, Start records the current position and starts the motion set in the inspector.
    /// </summary>
    public bool isPlayOnAweak = false;

    [SerializeField]
    private PrintActionType actionType = PrintActionType.None;

    /// <summary>
    /// Resting position that every motion offsets from and that StopAction returns to;
    /// UpdateDefaultPosition refreshes it and resets targetPosition to it.
    /// </summary>
    private Vector3 defaultPosition = Vector3.zero;
    private Vector3 targetPosition = Vector3.zero;
    /// <summary>
    /// Starts at the pulse peak, so the first Scale leg grows the object.
    /// </summary>
    private Vector3 targetScale = new Vector3(1.1f, 1.1f, 1);

    private bool isAction;
    private JumpState jumpState = JumpState.Wait;
    /// <summary>
    /// Counts the legs completed within one Shake, Scale or Walk cycle; it is reset to 0 when a
    /// cycle ends.
    /// </summary>
    private int actionTimes = 0;
    /// <summary>
    /// Per-frame jump step, kept between 0.05 and 0.1 so the rise slows down and the fall speeds
    /// up.
    /// </summary>
    private float jumpDelta = 0.1f;
    /// <summary>
    /// Copied from FingerPrint in SetAction; it picks which way Walk goes first.
    /// </summary>
    private bool isHeadLeft = false;

    // Start is called before the first frame update
    void Start()
    {
        if (isPlayOnAweak)
        {
            UpdateDefaultPosition();
            RunAction();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing moves until OnAction sets isAction.
        if (!isAction)
        {
            return;
        }
        switch (actionType)
        {
            case PrintActionType.Float:
                {
                    Float();
                    break;
                }
            case PrintActionType.Jump:
                {
                    Jump();
                    break;
                }
            case PrintActionType.Shake:
                {
                    Shake();
                    break;
                }
            case PrintActionType.Scale:
                {
                    Scale();
                    break;
                }
            case PrintActionType.Walk:
                {
                    Walk();
                    break;
                }
            case PrintActionType.Other:
                {
                    OffAction();
                    break;
                }
            case PrintActionType.None:
                {
                    break;
                }
            // RandApple is not a case here, so it ends up in this branch and only clears isAction;
            // it runs on its own Invoke loop instead.
            default:
                {
                    isAction = false;
                    break;
                }
        }
    }

    public void SetAction(PrintActionType action)
    {
        actionType = action;
        // Needs a FingerPrint component on the same object.
        isHeadLeft = GetComponent<FingerPrint>().isHeadLeft;
        UpdateDefaultPosition();
        // RandApple starts at once here, without waiting for RunAction.
        if (actionType == PrintActionType.RandApple)
        {
            RandApple();
        }
    }
    public void UpdateDefaultPosition()
    {
        defaultPosition = transform.position;
        targetPosition = defaultPosition;
    }
    /// <summary>
    /// All three branches call OnAction, so every type starts the same way.
    /// </summary>
    public void RunAction()
    {
        if (actionType == PrintActionType.Float)
        {
            OnAction();
        }
        else if (actionType == PrintActionType.Walk)
        {
            OnAction();
        }
        else
        {
            OnAction();
        }
    }
    /// <summary>
    /// Walk drops the mirror flip and the leg count and takes the current spot as its new rest.
    /// Every other type snaps back to the recorded rest position.
    /// </summary>
    public void StopAction()
    {
        OffAction();

        if (actionType == PrintActionType.Walk)
        {
            transform.localScale = Vector3.one;
            actionTimes = 0;
            UpdateDefaultPosition();
        }
        else
        {
            transform.position = defaultPosition;
        }
    }

    /// <summary>
    /// With no argument, it reseeds from the clock and waits a random 2 to 10 seconds before
    /// calling OnAction again. Any time of 0 or more is used as given, for example 5 seconds for
    /// Scale and Walk.
    /// </summary>
    private void OnRandActionTime(float time = -1)
    {
        if (time < 0)
        {
            // The (int) cast keeps only the low 32 bits of the tick count as the seed.
            UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
            time = UnityEngine.Random.Range(2f, 10f);
        }
        Invoke("OnAction", time);
    }
    /// <summary>
    /// Sets isAction and does the start-up work for each type: Jump restarts from Wait, Walk plays
    /// the child animator's "animation" state, and RandApple starts its loop.
    /// </summary>
    private void OnAction()
    {
        isAction = true;
        switch (actionType)
        {
            case PrintActionType.Jump:
                {
                    jumpState = JumpState.Wait;
                    break;
                }
            case PrintActionType.Walk:
                {
                    transform.GetChild(1)?.GetChild(0)?.GetComponent<Animator>()?.Play("animation");
                    break;
                }
            case PrintActionType.RandApple:
                {
                    RandApple();
                    break;
                }
        }
    }
    /// <summary>
    /// Clears isAction and cancels the pending restart for the current type, so a stopped motion
    /// does not come back on its own.
    /// </summary>
    private void OffAction()
    {
        isAction = false;
        switch (actionType)
        {
            case PrintActionType.Float:
            case PrintActionType.Jump:
            case PrintActionType.Shake:
            case PrintActionType.Scale:
                {
                    CancelInvoke("OnAction");
                    break;
                }
            case PrintActionType.RandApple:
                {
                    CancelInvoke("RandApple");
                    break;
                }
            case PrintActionType.Walk:
                {
                    transform.GetChild(1)?.GetChild(0)?.GetComponent<Animator>()?.Play("empty");
                    CancelInvoke("OnAction");
                    break;
                }
        }
    }

    //浮动
    private void Float()
    {
        // Bobs between 0.25 above rest and 0.1 below it. Once within 0.01 of the target, a target
        // at or below rest flips to the upper point, and any other target flips to the lower one.
        // It never ends a cycle by itself.
        if (Vector3.Distance(targetPosition, transform.position) < 0.01f)
        {
            if (targetPosition.y <= defaultPosition.y)
            {
                targetPosition.y = defaultPosition.y + 0.25f;
            }
            else if (targetPosition.y > defaultPosition.y)
            {
                targetPosition.y = defaultPosition.y - 0.1f;
            }
        }
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, 0.015f);
    }
    //跳跃
    private void Jump()
    {
        // Each time a target is reached the phase advances: up 1 unit, back to rest, up 0.8, back
        // to rest, then it stops and schedules another jump in 2 to 10 seconds.
        if (Vector3.Distance(targetPosition, transform.position) < 0.01f)
        {
            switch (jumpState)
            {
                case JumpState.Wait:
                    {
                        jumpState = JumpState.Jump;
                        targetPosition.y = defaultPosition.y + 1f;
                        break;
                    }
                case JumpState.Jump:
                    {
                        jumpState = JumpState.Fall;
                        targetPosition.y = defaultPosition.y;
                        break;
                    }
                case JumpState.Fall:
                    {
                        jumpState = JumpState.TwiceJump;
                        targetPosition.y = defaultPosition.y + 0.8f;
                        break;
                    }
                case JumpState.TwiceJump:
                    {
                        jumpState = JumpState.TwiceFall;
                        targetPosition.y = defaultPosition.y;
                        break;
                    }
                case JumpState.TwiceFall:
                    {
                        jumpState = JumpState.Wait;
                        OffAction();
                        OnRandActionTime();
                        return;
                    }
            }
        }
        // Rising phases shrink the step by 0.005 per frame and falling phases grow it. For
        // example, a rise starting at 0.1 reaches the 0.05 floor after 10 frames.
        switch (jumpState)
        {
            case JumpState.Jump:
            case JumpState.TwiceJump:
                {
                    jumpDelta -= 0.005f;
                    break;
                }
            case JumpState.Fall:
            case JumpState.TwiceFall:
                {
                    jumpDelta += 0.005f;
                    break;
                }
            default:
                {
                    break;
                }
        }
        if (jumpDelta > 0.1f)
        {
            jumpDelta = 0.1f;
        }
        else if (jumpDelta < 0.05f)
        {
            jumpDelta = 0.05f;
        }
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, jumpDelta);
    }
    //抖动
    private void Shake()
    {
        // Alternates between rest and a point 0.03 to the right and 0.01 up. Every arrival at that
        // point past the first moves the count up. The fourth one snaps to rest, ends the cycle
        // and schedules a restart in 2 to 10 seconds.
        if (Vector3.Distance(targetPosition, transform.position) < 0.01f)
        {
            if (transform.position.x <= defaultPosition.x)
            {
                targetPosition = defaultPosition + new Vector3(0.03f, 0.01f, 0);
            }
            else
            {
                targetPosition = defaultPosition;
                if (++actionTimes > 3)
                {
                    actionTimes = 0;
                    transform.position = targetPosition;

                    OffAction();
                    OnRandActionTime();
                    return;
                }
            }
        }
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, 0.01f);
    }
    //缩放
    private void Scale()
    {
        // Grows to 1.1 and shrinks back to 1, counting each return to 1. The second return ends
        // the cycle and restarts it after 5 seconds.
        if (Vector3.Distance(targetScale, transform.localScale) < 0.01f)
        {
            if (transform.localScale.x > 1)
            {
                targetScale = Vector3.one;
            }
            else
            {
                targetScale = new Vector3(1.1f, 1.1f, 1);
                if (++actionTimes > 1)
                {
                    actionTimes = 0;
                    transform.localScale = Vector3.one;

                    OffAction();
                    OnRandActionTime(5f);
                    return;
                }
            }
        }
        transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, 0.01f);
    }
    //走路
    private void Walk()
    {
        // The first arrival, at rest, sets a target 3 units left or right depending on isHeadLeft.
        // The next arrival, at the far point, turns it back. The arrival at rest after that (count
        // 3 > 2) stops the walk and schedules a restart in 5 seconds.
        if (Vector3.Distance(targetPosition, transform.position) < 0.01f)
        {
            if (actionTimes++ == 0)
            {
                if (isHeadLeft)
                {
                    targetPosition = defaultPosition + new Vector3(-3f, 0f, 0);
                }
                else
                {
                    targetPosition = defaultPosition + new Vector3(3f, 0f, 0);
                }
                transform.localScale = Vector3.one;
            }
            else
            {
                targetPosition = defaultPosition;
                // Mirrors the x axis so the object faces back toward rest.
                transform.localScale = new Vector3(-1, 1, 1);
                if (actionTimes > 2)
                {
                    actionTimes = 0;
                    transform.position = targetPosition;
                    transform.localScale = Vector3.one;

                    OffAction();
                    OnRandActionTime(5f);
                }
                // Skips the move on the frame the object turns around.
                return;
            }
        }
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, 0.01f);
    }
    //随机飞苹果
    private void RandApple()
    {
        // Every 5 seconds one of four children is picked at random, so at least four are needed. A
        // missing path stops the loop; a loop already pending is replaced, not doubled.
        CancelInvoke("RandApple");
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
        int index = UnityEngine.Random.Range(0, 4);

        Transform tran = transform.GetChild(1)?.GetChild(0)?.GetChild(2)?.GetChild(index);
        // Puts the chosen child into its "empty" state before playing "animation".
        tran?.GetComponent<Animator>()?.Play("empty");

        if (tran == null)
        {
            return;
        }

        tran.GetComponent<Animator>()?.Play("animation");

        Invoke("RandApple", 5);
    }
}
