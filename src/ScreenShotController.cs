/*
 * Takes a full-screen screenshot and saves it as a PNG under persistentDataPath/ScreenShot. It
 * then scales the photo to showScale over a dark mask, holds it for two seconds, and flies and
 * shrinks it onto the album button. OnScreenShot activates the object and starts the capture
 * coroutine; Update then runs the Show and Save states, with Wait between them while the Invoke
 * timer runs. The object stays active for the whole sequence, which is what CanShot checks, and
 * the last Save step deactivates it and hands control back to the game or custom controller.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 截屏控制脚本，进行截屏后展示照片，然后缩小到目标
/// </summary>
public class ScreenShotController : MonoBehaviour
{
    public GameObject balckMask;
    public GameObject imageMask;
    public Image shotImage;

    private enum PhotoActionType
    {
        None,
        Wait,
        Show,
        Save
    }

    /// <summary>
    /// Drives Update: Show and Save animate, while None and Wait do nothing.
    /// </summary>
    private PhotoActionType actionType = PhotoActionType.None;
    private Vector3 showScale = new Vector3(0.7f, 0.7f, 1);
    private Vector3 targetPosition;
    private float maxDistanceDeltaPosition;
    private float maxDistanceDeltaScale;
    private string dirPath;

    private void Awake()
    {
        Global.GetInstance().SetScreenShotController(this);
    }

    void Start()
    {
        // Hidden until OnScreenShot; Start runs only once, so the target position and steps below
        // come from the layout at scene start.
        gameObject.SetActive(false);
        balckMask.SetActive(false);
        imageMask.SetActive(false);
        imageMask.transform.position = Vector3.zero;
        Transform target = Global.GetInstance().GetUIController().albumButton.transform;
        targetPosition = target.position;

        float distanceToPosition = Vector3.Distance(shotImage.transform.position, targetPosition);
        float distanceToScale = Vector3.Distance(showScale, new Vector3(0.05f, 0.05f, 1));

        // Dividing by Global.defaultFps spreads the flight to the album button over that many
        // frames, with position and scale arriving together.
        maxDistanceDeltaPosition = distanceToPosition / Global.defaultFps;
        maxDistanceDeltaScale = distanceToScale / Global.defaultFps;

        dirPath = Application.persistentDataPath + "/ScreenShot/";
        if (!(new DirectoryInfo(dirPath)).Exists)
        {
            Directory.CreateDirectory(dirPath);
        }
    }

    void Update()
    {
        switch (actionType)
        {
            case PhotoActionType.Show:
                imageMask.transform.localScale = Vector3.MoveTowards(imageMask.transform.localScale, showScale, 0.05f);
                // From scale 1, the distance to 0.7,0.7,1 is about 0.42, so at 0.05 per frame this
                // holds after seven frames, without snapping exactly to showScale.
                if (Vector3.Distance(imageMask.transform.localScale, showScale) < 0.1f)
                {
                    actionType = PhotoActionType.Wait;
                    // Switching to Wait first keeps this branch from scheduling StartSavePhoto
                    // again on later frames.
                    Invoke("StartSavePhoto", 2);
                }
                break;
            case PhotoActionType.Save:
                imageMask.transform.position = Vector3.MoveTowards(imageMask.transform.position, targetPosition, maxDistanceDeltaPosition);
                imageMask.transform.localScale = Vector3.MoveTowards(imageMask.transform.localScale, new Vector3(0.05f, 0.05f, 1), maxDistanceDeltaScale);
                if (Vector3.Distance(shotImage.transform.position, targetPosition) < 0.1f)
                {
                    actionType = PhotoActionType.None;
                    imageMask.transform.position = Vector3.zero;
                    imageMask.SetActive(false);
                    // In game mode the handoff is delayed through Global.DelayToInvoke and then
                    // adds praise; otherwise only the custom controller returns to waiting.
                    // Deactivating the object last makes CanShot true again.
                    if (Global.GetInstance().GetGameController())
                    {
                        StartCoroutine(Global.DelayToInvoke(() => {
                            Global.GetInstance().GetGameController()?.SetWaiting();
                            Global.GetInstance().GetGameController()?.AddPraise();
                            gameObject.SetActive(false);
                        }, 1));                        
                    }
                    else
                    {
                        Global.GetInstance().GetCustomController()?.SetWaiting();
                        gameObject.SetActive(false);
                    }
                }
                break;
            default:
                break;
        }
    }

    public bool CanShot()
    {
        // An active object means a shot is in progress, so only one runs at a time.
        return !gameObject.activeSelf;
    }

    /// <summary>
    /// 截屏
    /// </summary>
    public void OnScreenShot()
    {
        gameObject.SetActive(true);
        AudioController.GetAudio().PlaySound(AudioController.SoundType.Camera);
        Global.GetInstance().GetGameController()?.SetShowScreenShot();
        Global.GetInstance().GetCustomController()?.SetShowScreenShot();

        //本地图片名称
        string fileName = "/Screenshot_" + GetCurrentTime() + ".png";
        StartCoroutine(ScreenShot(fileName));
    }

    /// <summary>
    /// 本地截图保存
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private IEnumerator ScreenShot(string name)
    {
        //等待渲染线程结束
        yield return new WaitForEndOfFrame();
        //初始化Texture2D，大小为全屏
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        //读取屏幕像素
        tex.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, true);
        //将图片信息编码为字节信息
        byte[] bytes = tex.EncodeToPNG();
        // Compressing after EncodeToPNG means the saved file holds the uncompressed pixels.
        tex.Compress(false);
        //图片写入本地 
        string filePath = dirPath + name;
        File.WriteAllBytes(filePath, bytes);
        // Only the first shot creates the sprite around tex. Later shots reuse that sprite's
        // texture, and LoadImage below replaces its pixels and size with the new PNG.
        if(shotImage.sprite == null)
        {
            shotImage.sprite = Sprite.Create(tex, new Rect(0f, 0f, Screen.width, Screen.height), new Vector2(0.5f, 0.5f));
        }
        ImageConversion.LoadImage(shotImage.sprite.texture, bytes);
        tex = null;
        bytes = null;
        StartShowPhoto();

        // The album is told about the file only after it has been written.
        Global.GetInstance().GetAlbumController().InsertFile(filePath);

        Global.ClearMemory();
    }

    private void StartShowPhoto()
    {
        actionType = PhotoActionType.Show;
        imageMask.transform.localScale = Vector3.one;
        imageMask.SetActive(true);
        balckMask.SetActive(true);
    }

    private void StartSavePhoto()
    {
        // Runs from the Invoke in the Show branch; showing the UI again restores what
        // UIController.OnCamera hid before the shot.
        actionType = PhotoActionType.Save;
        balckMask.SetActive(false);
        Global.GetInstance().GetUIController().ShowUI();
    }

    private string GetCurrentTime()
    {
        // Parts are zero-padded, so different times never give the same name, and names sort in
        // time order.
        return DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("D2") + DateTime.Now.Day.ToString("D2") + DateTime.Now.Hour.ToString("D2") + DateTime.Now.Minute.ToString("D2") + DateTime.Now.Second.ToString("D2");
    }

    private void OnDestroy()
    {
        balckMask = null;
        imageMask = null;
        shotImage = null;
        Global.GetInstance().SetScreenShotController(null);
    }
}
