/*
 * Runs an intro scene: Awake forces 1920x1080 full screen and Start connects the native bridge.
 * Once BoxAnimationEnd is called, the mask, emitter and title appear, the title grows from zero
 * scale and the English clip plays. The Chinese clip follows at 1.2 s, the mask sort order rises
 * at 1.5 s, and the scene switches to PrePlay at 4 s.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HappyBox : MonoBehaviour
{
    public Animator titleAnimator;
    public GameObject boxMask;
    public GameObject bulletEmit;

    //声音
    public AudioSource audioSource;
    public AudioClip happyBoxClip_EN;
    public AudioClip happyBoxClip_CN;
    private void Awake()
    {
        Screen.SetResolution(1920, 1080, true);
        Screen.fullScreen = true;
    }
    // Start is called before the first frame update
    void Start()
    {
        UnityBridge.GetBridge().Connect();
    }
    void BoxAnimationEnd()
    {
        boxMask.SetActive(true);
        bulletEmit.SetActive(true);
        titleAnimator.gameObject.SetActive(true);
        titleAnimator.transform.localScale = Vector3.zero;
        titleAnimator.Play("TitleScaleAnimation");
        audioSource.PlayOneShot(happyBoxClip_EN);
        // Invoke finds these methods by name, so renaming one silently drops its step.
        Invoke("PlayHappyBoxCN", 1.2f);
        Invoke("SetBoxMaskSort", 1.5f);
        Invoke("OnChangeScene", 4f);
    }
    void PlayHappyBoxCN()
    {
        audioSource.PlayOneShot(happyBoxClip_CN);
    }
    void SetBoxMaskSort()
    {
        boxMask.GetComponent<SpriteRenderer>().sortingOrder = 3;
    }
    void OnChangeScene()
    {
        UnityBridge.GetBridge().PushGame();
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Screen.SetResolution(1920, 1080, true);
        Screen.fullScreen = true;
        SceneManager.LoadScene("PrePlay");
    }
}
