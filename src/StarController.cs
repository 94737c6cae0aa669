/*
 * Shows the player's star count and animates star sprites for spending and earning. ShowPay and
 * ShowCollect spawn StarComponent objects, track them in a shared list and store one callback.
 * Each star reports back through PayCallBack or CollectCallBack, and the stored callback runs when
 * the list becomes empty. CollectCallBack also adds one star to Global per star and returns the
 * game controller to waiting, and CollectLast calls OnCollect on the pending stars to finish
 * early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class StarController : MonoBehaviour
{
    public Text text;
    public GameObject starPrefab;

    /// <summary>
    /// Shared by both animations: a later ShowPay or ShowCollect replaces the callback of one still
    /// running.
    /// </summary>
    private Action callback;
    private List<StarComponent> list = new List<StarComponent>();
    private bool isCollectLast;

    void Awake()
    {
        Global.GetInstance().SetStarController(this);
    }

    void Start()
    {
        UpdateText();
    }

    public void UpdateText()
    {
        text.text = Global.GetStars().ToString();
    }

    public void ShowPay(int count, Vector3 target, Action call)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = GameObject.Instantiate(starPrefab);
            go.transform.SetParent(transform.parent);
            // Stars start at this object's position but are parented to its parent, so they are
            // siblings of the counter.
            go.transform.position = transform.position;
            go.transform.localScale = Vector3.one;

            StarComponent component = go.AddComponent<StarComponent>();
            component.InitStar(StarComponent.ActionType.Pay, target, i);
            list.Add(component);
        }

        callback = call;
    }

    public void PayCallBack(StarComponent component)
    {
        list.Remove(component);

        if (list.Count == 0)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    public void ShowCollect(Action call)
    {
        // Seeding from the clock ticks, truncated to int, gives different jitter on each call.
        Random.InitState((int)(DateTime.Now.Ticks));

        int count = 5;
        float[] pointXs = new float[] { 0, 1.5f, -1.5f, 3, -3, 4.5f, -4.5f, 6, -6 };
        float[] pointYs = new float[] { -4.5f, -4.5f, -4.25f, -4.25f, -4, -4, -3.6f, -3.6f, -3.2f, -3.2f };
        for (int i = 0; i < count; i++)
        {

            GameObject go = GameObject.Instantiate(starPrefab);
            float pointY = 5.5f;
            float pointX = pointXs[i];
            // Worked example: for i = 2 the star starts at x -1.5, y 5.5 and lands at y -4.25 plus
            // up to 0.5.
            float targetPointY = pointYs[i + 1] + Random.Range(0f, 0.5f);
            if (count % 2 == 0)
            {
                pointX -= 0.75f;
                targetPointY = pointYs[i] + Random.Range(0f, 0.3f);
            }
            go.transform.SetParent(transform.parent);
            go.transform.position = new Vector3(pointX, pointY, 0);
            go.transform.localScale = new Vector3(0.8f, 0.8f, 0);

            StarComponent component = go.AddComponent<StarComponent>();
            component.InitStar(StarComponent.ActionType.Collect, new Vector3(pointX, targetPointY, 0), 0);
            list.Add(component);
        }

        callback = call;

        Global.GetInstance().GetGameController().SetShowCollect();
    }

    public void CollectLast()
    {
        isCollectLast = true;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].OnCollect();
        }
    }

    public void CollectCallBack(StarComponent component)
    {
        Global.AddStars(1);
        list.Remove(component);
        if (list.Count == 0)
        {
            if (callback != null)
            {
                callback();
            }

            Global.GetInstance().GetGameController().SetWaiting();

            // Set only by CollectLast, so the coin sound plays only when collection was forced;
            // the flag is cleared for the next round.
            if (isCollectLast)
            {
                isCollectLast = false;
                AudioController.GetAudio().PlaySound(AudioController.SoundType.GlodCoin);
            }
        }
    }

    private void OnDestroy()
    {
        text = null;
        starPrefab = null;
        callback = null;
        list.Clear();

        Global.GetInstance().SetStarController(null);
    }
}
