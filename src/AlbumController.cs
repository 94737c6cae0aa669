/*
 * Shows the .png screenshots saved in the ScreenShot folder under persistentDataPath, one at a
 * time, with paging, sharing and deletion. Start hides the album, lists the files into fileArray
 * and sets which buttons are shown; InsertFile adds a new shot at the front. SetImage loads the
 * file at currentCount into one reused texture and wraps the index at both ends. OnDelete removes
 * the current file from disk and from the list. It leaves a copy of the photo that Update slides
 * and shrinks toward the delete button before destroying it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;

public class AlbumController : MonoBehaviour
{
    public Image photoImage;
    public Image downloadCodeImage;
    public GameObject deleteButton;
    public GameObject leftButton;
    public GameObject rightButton;

    public Sprite downloadCodeSprite_IOS;
    public Sprite downloadCodeSprite_Android;

	/// <summary>
	/// Full paths of the album images, shown from index 0. maxCount mirrors its Count and must be
	/// refreshed after every change.
	/// </summary>
	private List<string> fileArray = new List<string>();
    private int currentCount;
    private int maxCount;
    /// <summary>
    /// The copy being animated toward the delete button; while it exists, OnDelete does nothing.
    /// </summary>
    private GameObject deleteObject;

    void Awake()
    {
        Global.GetInstance().SetAlbumController(this);
    }

    void Start()
    {
        HideAlbum();
        ReadAlbumFileNames();
        SetAboutButtons();

        downloadCodeImage?.transform.parent.gameObject.SetActive(false);
        downloadCodeImage.sprite = downloadCodeSprite_Android;
    }
    
    /// <summary>
    /// Per-frame steps set in OnDelete, so the copy reaches the button in about Global.defaultFps
    /// frames.
    /// </summary>
    private float maxDistanceDeltaPosiiton = 0;
    private float maxDistanceDeltaScale = 0;
    void Update()
    {
        if (deleteObject)
        {
            deleteObject.transform.position = Vector3.MoveTowards(deleteObject.transform.position, deleteButton.transform.position, maxDistanceDeltaPosiiton);
            deleteObject.transform.localScale = Vector3.MoveTowards(deleteObject.transform.localScale, new Vector3(0.1f,0.1f,1f), maxDistanceDeltaScale);

            // The copy is destroyed once it is within 0.1 of the button, whether or not its
            // shrinking has finished.
            if (Vector3.Distance(deleteObject.transform.position, deleteButton.transform.position) < 0.1f)
            {
                Destroy(deleteObject);
                deleteObject = null;
            }
        }
    }

    public void ShowAlbum()
    {
        gameObject.SetActive(true);
        // The album always opens on the first entry.
        currentCount = 0;
        SetImage();
    }
    public void HideAlbum()
    {
        gameObject.SetActive(false);
    }

    private void SetAboutButtons()
    {
        UIController ui = Global.GetInstance().GetUIController();
        // With no images, paging, delete and the album button are all off. One image shows only
        // delete, and two or more show every button.
        if (maxCount <= 1)
        {
            leftButton.SetActive(false);
            rightButton.SetActive(false);

            if (maxCount == 0)
            {
                ui?.SetAlbumButton(false);
                deleteButton.SetActive(false);
            }
            else
            {
                ui?.SetAlbumButton(true);
                deleteButton.SetActive(true);
            }
        }
        else
        {
            leftButton.SetActive(true);
            rightButton.SetActive(true);
            deleteButton.SetActive(true);
            ui?.SetAlbumButton(true);
        }
    }

    private void ReadAlbumFileNames()
    {
        fileArray.Clear();


        string FilePath = Application.persistentDataPath + "/ScreenShot/";
        Debug.Log(FilePath);
        if (Directory.Exists(FilePath))
        {
            string[] picturesFiles = Directory.GetFiles(FilePath);
            for (int i = 0; i < picturesFiles.Length; i++)
            {
                if (picturesFiles[i].EndsWith(".png"))
                {
                    // Inserting at 0 reverses the listing order. EndsWith is case-sensitive, so a
                    // name ending in ".PNG" is skipped.
                    fileArray.Insert(0, picturesFiles[i]);
                }
            }
        }

        maxCount = fileArray.Count;

        Debug.Log("ScreenShot have " + maxCount + "page Images");
    }

    //添加文件进去
    public void InsertFile(string filePath)
    {
        // A new file goes to the front, the same order ReadAlbumFileNames builds; the image on
        // screen is not reloaded.
        fileArray.Insert(0,filePath);
        maxCount = fileArray.Count;
        Debug.Log("ScreenShot have " + maxCount + "page Images");

        SetAboutButtons();
    }

    private void SetImage()
    {
        if (maxCount == 0)
        {
            photoImage.transform.parent.gameObject.SetActive(false);
            Global.ClearMemory();
            return;
        }
        else
        {
            if (!photoImage.transform.parent.gameObject.activeSelf)
            {
                photoImage.transform.parent.gameObject.SetActive(true);
            }
        }

        // Wraps in both directions. With 3 images, paging left from 0 gives -1 and shows 2, and
        // paging right from 2 gives 3 and shows 0.
        if (currentCount < 0)
        {
            currentCount = maxCount - 1;
        }
        if (currentCount >= maxCount)
        {
            currentCount = 0;
        }

        FileStream fs = File.OpenRead(fileArray[currentCount]);
        Byte[] data = new Byte[fs.Length];
        fs.Read(data, 0, (int)fs.Length);
        fs.Close();
        fs = null;


        // The first load creates a screen-sized texture and sprite. Later loads reuse them, and
        // LoadImage replaces the texture's pixels and size with the PNG's.
        if (photoImage.sprite == null)
        {
            Texture2D t = new Texture2D(Screen.width, Screen.height);
            photoImage.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            t = null;
        }
        photoImage.sprite.texture.LoadImage(data);

        data = null;

        Global.ClearMemory();
    }

    public void OnBack()
    {
        HideAlbum();
        Global.ClearMemory();
    }
    public void OnPage(bool isLeft)
    {
        if (isLeft){
            currentCount--;
		}else{
            currentCount++;
		}
        SetImage();
    }

    /// <summary>
    /// Waits for the end of the frame so ReadPixels captures the fully rendered screen. It then
    /// writes share.png into the Share folder, replacing any earlier one, and passes the path to
    /// UnityBridge. The download-code panel is hidden only after the capture, so if it is showing
    /// it appears in the image.
    /// </summary>
    IEnumerator Share()
    {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        Texture2D shareTex = new Texture2D(width, height, TextureFormat.RGB24, false);
        shareTex.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        var bytes = shareTex.EncodeToPNG();
        shareTex.Compress(false);

        string FilePath = Application.persistentDataPath + "/Share/";

        if (!new DirectoryInfo(FilePath).Exists)
        {
            Directory.CreateDirectory(FilePath);
        }

        string sharePath = FilePath + "share.png";

        File.WriteAllBytes(sharePath, bytes);
        bytes = null;

        downloadCodeImage?.transform.parent.gameObject.SetActive(false);
        UnityBridge.GetBridge().Shares("", sharePath);
    }

    public void OnShare()
    {
        StartCoroutine(Share());
    }


    /// <summary>
    /// Ignored while an earlier delete animation is still running, or when the album is empty.
    /// </summary>
    public void OnDelete()
    {
        if(deleteObject != null || maxCount == 0)
        {
            return;
        }

        deleteObject = GameObject.Instantiate(photoImage.transform.parent.gameObject);
        deleteObject.transform.SetParent(photoImage.transform.parent.parent);
        deleteObject.transform.position = photoImage.transform.parent.position;
        deleteObject.transform.localScale = photoImage.transform.parent.localScale;
        Image image = deleteObject.transform.GetChild(0).GetComponent<Image>();
        // The clone shares the photo's texture, which SetImage will overwrite with the next
        // picture, so its pixels are copied into a texture of its own first.
        Texture2D texture = new Texture2D(image.sprite.texture.width, image.sprite.texture.height);
        texture.SetPixels(image.sprite.texture.GetPixels());
        texture.Apply();
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        texture = null;
        image = null;


        float distanceToPosition = Vector3.Distance(deleteObject.transform.position, deleteButton.transform.position);
        float distanceToScale = Vector3.Distance(deleteObject.transform.localScale, new Vector3(0.1f, 0.1f, 0.1f));
        maxDistanceDeltaPosiiton = distanceToPosition / Global.defaultFps;
        maxDistanceDeltaScale = distanceToScale / Global.defaultFps;

        // After removal, SetImage wraps the index. Deleting the last of 3 images at index 2 leaves
        // 2 entries and shows index 0.
        DeleteFile(fileArray[currentCount]);
        //delete file
        fileArray.RemoveAt(currentCount);
        maxCount = fileArray.Count;

        SetAboutButtons();
        SetImage();
    }

    private void DeleteFile(string filePath)
    {
       
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
            Debug.Log("delete file at path ----" + filePath);
        }
        else
        {
            Debug.Log("file is not exit ,can not delete file at path ----" + filePath);
        }
    }

    void OnDestroy()
    {
        photoImage = null;

        deleteButton = null;
        leftButton = null;
        rightButton = null;

        deleteObject = null;

        fileArray.Clear();
        // Unregisters from Global so it no longer hands out a destroyed controller.
        Global.GetInstance().SetAlbumController(null);
    }
}
