/*
 * Runs a watch-a-video-to-unlock dialog for one print on Android. Start asks the current activity
 * through rewardVideoTip whether a network is available, stores the answer in PlayerPrefs and
 * shows a matching prompt. OnSure then either opens the settings screen or requests a rewarded
 * video. OpenVideo must set the print before OnFinishVideo runs, since the unlock uses that
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LookVideo : MonoBehaviour
{

    [SerializeField] private Text text;
    private GameObject printObject;

    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        int netState = jo.CallStatic<int>("rewardVideoTip");
        PlayerPrefs.SetInt("isLinkedNetWork", netState);
        Debug.Log("is Linked NetWork =" + netState);
        if(netState == 0)
        {
            if (text)
            {
                text.text = "请检查网络";
            }
        }
        else
        {
            if (text)
            {
                text.text = "观看视频解锁指纹画?";
            }
        }
    }

    public void OpenVideo(GameObject obj)
    {
        printObject = obj;
    }

    public void OnFinishVideo()
    {
        AudioController.GetAudio().ResumeAudio();
        // The print is keyed by the current scene and its sibling index, so its position among its
        // siblings decides which entry is unlocked.
        Global.SetPrintUnLock(Global.GetInstance().GetCurrentScene(), printObject.transform.GetSiblingIndex());
        Global.SetPrintNotVideo(Global.GetInstance().GetCurrentScene(), printObject.transform.GetSiblingIndex());
        // Scaling to zero hides the dialog but keeps this component alive for the delayed
        // coroutine, which would stop if the component were destroyed now.
        transform.localScale = Vector3.zero;
        Transform video = printObject.transform.Find("video");
        ParticleSystem particle = video.GetChild(1).GetComponent<ParticleSystem>();
        particle.transform.position = printObject.transform.position;
        particle.Play();
        AudioController.GetAudio().PlaySound(AudioController.SoundType.Star);
        StartCoroutine(Global.DelayToInvoke(() =>
        {
            Destroy(video.gameObject);
            Destroy(gameObject);
        }, 1f));
    }

    public void OnSure()
    {
        AudioController.GetAudio().PauseAudio();
        // Reads the value stored by Start instead of asking the activity again. Audio paused here
        // is resumed only in OnFinishVideo.
        int netState = PlayerPrefs.GetInt("isLinkedNetWork");
        if (netState == 0)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.CallStatic("showSettingUI");
        }
        else
        {
            UnityBridge.GetBridge().Rewarded(OnFinishVideo);
        }
    }

    public void OnClose()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        printObject = null;
    }
}
