/*
 * Plays a timed celebration overlay in one of two modes. In the end mode, a logo pops in and then
 * starts a star collection. In the unlock mode, a banner shows a selection image loaded from
 * Resources. InitEnd or InitUnlock picks which image Update grows from zero to its target scale. A
 * timer started in Start calls StopPraise after praiseTime seconds; if stars are still being
 * collected it makes StarController finish them, and the collection callback calls StopPraise
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PraiseController : MonoBehaviour
{
    public Image endLogoImage;
    public Image unlcokLogoImage;
    public Image unlockTitleImage;
    public GameObject caidaiObject;

    public Sprite[] logoSprites;
    public Sprite[] titleSprites;

    public float praiseTime = 5;
    private bool isPraiseTimeEnd = false;
    /// <summary>
    /// Starts true, so a timer expiring in unlock mode, or with no Init call, ends the praise at
    /// once; InitEnd sets it false until the star collection callback runs.
    /// </summary>
    private bool isCollectEnd = true;
    private bool isUnLockPraise = false;

    private Vector3 targetScale = Vector3.one;
    private Transform targetTransform;

    private void Start()
    {
        // Invoke finds the method by its name, so renaming StopPraise silently stops the timer.
        Invoke("StopPraise", praiseTime);
    }

    public void InitEnd()
    {
        if (!Global.IsEnglish())
        {
            endLogoImage.sprite = logoSprites[0];
        }
        else
        {
            endLogoImage.sprite = logoSprites[1];
        }

        unlcokLogoImage.gameObject.SetActive(false);

        isCollectEnd = false;
        targetScale = Vector3.one;
        endLogoImage.transform.localScale = Vector3.zero;
        targetTransform = endLogoImage.transform;

        AudioController.GetAudio().PlaySound(AudioController.SoundType.Cheer);
    }

    void Update()
    {
        if (targetTransform.gameObject.activeSelf)
        {
            if (!targetTransform.localScale.Equals(targetScale))
            {
                targetTransform.localScale = Vector3.MoveTowards(targetTransform.localScale, targetScale, 0.1f);
                // MoveTowards steps 0.1 per frame, and once within 0.1 the scale snaps exactly to
                // the target. From the next frame the Equals check above fails, so ShowCollect is
                // called only once, and only while the end logo is active, which InitUnlock
                // prevents.
                if (Vector3.Distance(targetTransform.localScale, targetScale) <= 0.1f)
                {
                    targetTransform.localScale = targetScale;
                    if (endLogoImage.gameObject.activeSelf)
                    {
                        Global.GetInstance().GetStarController().ShowCollect(() => {
                            isCollectEnd = true;
                            if (isPraiseTimeEnd)
                            {
                                StopPraise();
                            }
                        });
                    }
                }
            }
        }
    }

    public void InitUnlock(int index)
    {
        if (!Global.IsEnglish())
        {
            unlockTitleImage.sprite = titleSprites[0];
        }
        else
        {
            unlockTitleImage.sprite = titleSprites[1];
        }

        unlcokLogoImage.sprite = Resources.Load<Sprite>("Select/" + (index + 1));

        endLogoImage.gameObject.SetActive(false);
        caidaiObject.SetActive(false);
        isUnLockPraise = true;
        targetScale = new Vector3(0.5f, 0.5f, 1f);
        unlcokLogoImage.transform.localScale = Vector3.zero;
        targetTransform = unlcokLogoImage.transform;
    }

    public void StopPraise()
    {
        isPraiseTimeEnd = true;

        if (isCollectEnd)
        {
            unlockTitleImage = null;
            endLogoImage = null;
            titleSprites = null;
            logoSprites = null;
            // Destroy takes effect after the current frame, so the lines below still run and the
            // end mode still loads PrePlay.
            Destroy(gameObject);

            Debug.Log("庆祝结束！");
            if (!isUnLockPraise)
            {
                Global.isIndex = false;
                UnityBridge.GetBridge().Comment(0);
                SceneManager.LoadScene("PrePlay");
            }
        }
        else
        {
            Global.GetInstance().GetStarController().CollectLast();
            Debug.Log("未收集完所有星星，自动收集剩下的");
        }
    }

    private void OnDestroy()
    {
        endLogoImage = null;
        unlcokLogoImage = null;
        unlockTitleImage = null;
        caidaiObject = null;
        logoSprites = null;
        titleSprites = null;
        targetTransform = null;
    }
}
