/*
 * Shows three paged catalogues of other games read from JSON files in StreamingAssets, one per
 * GameType, and requests all three at start. GetJsonFiles parses a file into ObjectData, and
 * InitView lays out nine entries per page, with SetGameBar filling each slot from an icon atlas.
 * Names and labels follow the system language. Each download button opens its game's Android link
 * or its other-platform link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.U2D;

/// <summary>
/// One catalogue entry: JsonUtility matches fields to JSON keys by name, id doubles as the icon's
/// sprite name, and url_a is opened on Android, url_i elsewhere.
/// </summary>
[Serializable]
public class ObjectInfo
{
    public int id;
    public string name_en;
    public string name_ch;
    public string url_a;
    public string url_i;
}
[Serializable]
public class ObjectData
{
    /// <summary>
    /// JsonUtility cannot parse a top-level array, so each file wraps its entries in an object
    /// under the games key.
    /// </summary>
    public List<ObjectInfo> games = new List<ObjectInfo>();
}

public class MoreGame : MonoBehaviour
{
    public PageViewMore[] view;
    /// <summary>
    /// Indexed by GameType, with one atlas per catalogue and sprites named after each entry's id.
    /// </summary>
    public SpriteAtlas[] iconAtlas;
    public Sprite[] gameBar;
    public Sprite download_EN;
    public Sprite download_CN;
    public GameObject pagePrefab;
    public GameObject[] viewButton;

    //声音
    public AudioSource audioSource;
    public enum GameType { ChildrenGame, YoungChildrenLearnGame, PuzzleGame }

    string[] files = new string[] { "data_children.json", "data_young.json", "data_puzzle.json" };
    IEnumerator GetJsonFiles(GameType type)
    {
        // The file is read with a web request to a file URL built from the type's entry in files.
        string url = "file://" + Application.streamingAssetsPath + "/MoreGameData/" + files[(int)type];
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                // A failed read is only logged, and that view stays without pages.
                Debug.Log("Read Error :" + uwr.error);
            }
            else
            {
                // Malformed JSON throws here, and then no pages are built.
                ObjectData data = JsonUtility.FromJson<ObjectData>(DownloadHandlerBuffer.GetContent(uwr));
                InitView(type, data);
            }
        }
    }

    void Start()
    {
        for (int t = 0; t < 3; ++t)
        {
            StartCoroutine(GetJsonFiles((GameType)t));
            GameObject chinese = viewButton[t].transform.GetChild(0).gameObject;
            GameObject english = viewButton[t].transform.GetChild(1).gameObject;
            // Any of the three Chinese language values shows the tab's Chinese child; every other
            // language shows the English one.
            if (Application.systemLanguage == SystemLanguage.Chinese
            || Application.systemLanguage == SystemLanguage.ChineseSimplified
            || Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                chinese.SetActive(true);
                english.SetActive(false);
            }
            else
            {
                chinese.SetActive(false);
                english.SetActive(true);
            }

        }
        view[0].gameObject.SetActive(true);
        view[1].gameObject.SetActive(false);
        view[2].gameObject.SetActive(false);
    }

    void InitView(GameType type, ObjectData data)
    {
        // Rounds up by adding 0.99: 10 games give 10/9 + 0.99 = 2.10, so 2 pages; 9 games give
        // 1.99, so 1 page; no games give 0 pages.
        int pageCount = (int)(data.games.Count / 9f + 0.99f);
        int count = 0;
        for (int i = 0; i < pageCount; ++i)
        {
            GameObject page = Instantiate(pagePrefab);
            view[(int)type].AddPage(page);
            for (int j = 0; j < page.transform.childCount; ++j)
            {
                // There is no header row here, so count indexes games directly, and slots past the
                // end are hidden.
                if (count < data.games.Count)
                {
                    SetGameBar(type, page.transform.GetChild(j), data.games[count]);
                }
                else
                {
                    page.transform.GetChild(j).gameObject.SetActive(false);
                }
                count++;
            }
        }
    }
    void SetGameBar(GameType type, Transform trans, ObjectInfo info)
    {
        trans.GetComponent<Image>().sprite = gameBar[(int)type];
        trans.GetChild(0).GetComponent<Image>().sprite = iconAtlas[(int)type].GetSprite(info.id.ToString());
        Text gameName = trans.GetChild(1).GetComponent<Text>();
        Button download = trans.GetChild(2).GetComponent<Button>();
        Image label = download.transform.GetChild(0).GetComponent<Image>();
        if (Application.systemLanguage == SystemLanguage.Chinese
            || Application.systemLanguage == SystemLanguage.ChineseSimplified
            || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            gameName.text = info.name_ch;
            label.sprite = download_CN;
        }
        else
        {
            gameName.text = info.name_en;
            label.sprite = download_EN;
        }
        // The link is chosen once per slot and captured by the listener, so the button keeps
        // opening the same address.
        string url = "";
        if (Application.platform == RuntimePlatform.Android) {
            url = info.url_a;
        }else {
            url = info.url_i;
        }
        download.onClick.AddListener(() =>
        {
            Application.OpenURL(url);
            Debug.Log(url);
        });
    }
    public void OnClick(string name)
    {
        audioSource.Play();
        // Unknown names leave the current view unchanged; nothing loads here because Start already
        // requested all three catalogues.
        switch (name)
        {
            case "children":
                view[0].gameObject.SetActive(true);
                view[1].gameObject.SetActive(false);
                view[2].gameObject.SetActive(false);
                break;
            case "young":
                view[0].gameObject.SetActive(false);
                view[1].gameObject.SetActive(true);
                view[2].gameObject.SetActive(false);
                break;
            case "puzzle":
                view[0].gameObject.SetActive(false);
                view[1].gameObject.SetActive(false);
                view[2].gameObject.SetActive(true);
                break;
        }
    }
    public void OnPage(bool isleft)
    {
        audioSource.Play();
        // Pages only the first active view, which is the one the tabs keep visible.
        for (int i = 0; i < view.Length; ++i)
        {
            if (view[i].gameObject.activeSelf)
            {
                if (isleft)
                {
                    view[i].PagePre();
                }
                else
                {
                    view[i].PageNext();
                }
                return;
            }
        }
    }
    public void OnBack()
    {
        audioSource.Play();
        
        // Frees unused assets and forces a collection before returning to PrePlay at a fixed
        // 1920x1080 full screen.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Screen.SetResolution(1920, 1080, true);
        Screen.fullScreen = true;
        SceneManager.LoadScene("PrePlay");
    }
    
    public static void LoadScene()
    {
        Screen.SetResolution(1920, 1080, true);
        Screen.fullScreen = true;
        SceneManager.LoadScene("MoreGame");
    }
}
