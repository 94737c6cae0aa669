/*
 * Builds three paged catalogues of other games from CSV files fetched over HTTP, one per GameType.
 * The first catalogue loads at start and the others load only when their tab is first opened.
 * DownCSVWithData fetches a file and hands its text to InitView, which parses it through the
 * shared WWWDemo component and creates pages of nine slots. SetGameBar fills each slot with an
 * icon from Resources, or with one that DownImage downloads when the local icon is missing. The
 * loading flags and the view's page count decide whether OnClick starts a fetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AndroidMoreGame : MonoBehaviour
{
    /// <summary>
    /// Found on the Canvas object in Start; InitView parses every catalogue through its shared
    /// lines array, so each parse replaces the previous result.
    /// </summary>
    WWWDemo wwwDemo;

    /// <summary>
    /// Indexed by GameType cast to int, like gameBar, files and loading; Start and OnClick keep
    /// exactly one view active at a time.
    /// </summary>
    [SerializeField] public PageViewMore[] view;
    public Sprite[] gameBar;
    public Sprite download_EN;
    public Sprite download_CN;
    public GameObject pagePrefab;
    public GameObject[] viewButton;

    /// <summary>
    /// Prefix for both the CSV files and the fallback icon downloads; names are appended with no
    /// separator, so it must end with a slash.
    /// </summary>
    [Header("URL")]
    public string url = "http://203.0.113.10:8818/MoreGames/";

    //声音
    public AudioSource audioSource;
    public enum GameType { ChildrenGame, YoungChildrenLearn, PuzzleGames }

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
        public List<ObjectInfo> games = new List<ObjectInfo>();
    }

    //csv文件名
    string[] files = new string[] { "ChildrenGame.csv", "YoungChildrenLearn.csv", "PuzzleGames.csv" };
    //正在加载的csv文件
    bool[] loading = new bool[3];
    void Start()
    {
        wwwDemo = GameObject.Find("Canvas").GetComponent<WWWDemo>();

        //获取游戏列表csv文件
        string csvPath = url + files[0];

        // Only the first catalogue is fetched here; the other two wait until OnClick opens their
        // tab.
        StartCoroutine(DownCSVWithData(csvPath, GameType.ChildrenGame));

        // Every tab button starts with its Chinese child (child 0) shown and its English child
        // (child 1) hidden, whatever the system language.
        for (int t = 0; t < 3; ++t)
        {
            GameObject chinese = viewButton[t].transform.GetChild(0).gameObject;
            GameObject english = viewButton[t].transform.GetChild(1).gameObject;
            chinese.SetActive(true);
            english.SetActive(false);
        }
        view[0].gameObject.SetActive(true);
        view[1].gameObject.SetActive(false);
        view[2].gameObject.SetActive(false);
    }

    //下载csv文件
    public IEnumerator DownCSVWithData(string csvPath, GameType type)
    {
        // Set before the request so a second OnClick during the download does not start a
        // duplicate; it is reset only on failure, so OnClick can refetch a catalogue only after
        // its download failed.
        loading[(int)type] = true;
        using UnityWebRequest wr = UnityWebRequest.Get(csvPath);
        yield return wr.SendWebRequest();
        if (wr.isNetworkError || wr.isHttpError)
        {
            loading[(int)type] = false;
            yield break;
        }
        else
        {
            // InitView runs as a separate coroutine, so this one ends while page building
            // continues and may still be waiting on icon loads.
            StartCoroutine(InitView(type, wr.downloadHandler.text));
        }
    }

    /// <summary>
    /// Fallback for icons missing from Resources; on success the slot is filled as if the icon were
    /// local, and on failure only the error is printed and the slot keeps its prefab look.
    /// </summary>
    public IEnumerator DownImage(string pngPath, GameType type, Transform trans, string _name, string packageName)
    {
        using (UnityWebRequest wr = UnityWebRequestTexture.GetTexture(pngPath))
        {
            yield return wr.SendWebRequest();
            if (!(wr.isNetworkError || wr.isHttpError))
            {
                Texture2D texture = DownloadHandlerTexture.GetContent(wr);
                SetGameBar(type, trans, texture, _name, packageName);
            }
            else
            {
                print(wr.error);
            }
        }
    }
    IEnumerator InitView(GameType type, string data)
    {
        yield return new WaitForEndOfFrame();

        wwwDemo.SetCSVData(data, (int)type);
        // Keeping this reference preserves this catalogue's rows even if another download replaces
        // wwwDemo.lines while this coroutine waits on icons.
        string[] lines = wwwDemo.lines;
        // Line 0 is the header and is never shown, so it is left out of the page math: 9 games with
        // a header give 10 lines and 1 page.
        int itemCount = wwwDemo.lines.Length;

        // Rounds up by adding 0.99 before truncating: 11 lines give 10 games, and 10/9 + 0.99 =
        // 2.10, so there are 2 pages; a header-only or empty file gives 0 pages.
        int pageCount = (int)((itemCount - 1) / 9f + 0.99f);
        int count = 0;
        for (int i = 0; i < pageCount; ++i)
        {
            GameObject page = Instantiate(pagePrefab);
            view[(int)type].AddPage(page);
            // count runs across all pages, so slot j of page i shows data row i * slots + j + 1,
            // which skips the header; the nine-per-page math assumes the prefab has nine slots.
            for (int j = 0; j < page.transform.childCount; ++j)
            {
                int nameNumber = count + 1;
                if (nameNumber < itemCount)
                {
                    // Rows are split on plain commas and stripped of quotes: field 1 is the
                    // package name, field 2 the icon name and field 10 the text shown as the name,
                    // so each row needs at least 11 fields.
                    string pngName = lines[nameNumber].Split(',')[2].Trim('\"');
                    string introduction = lines[nameNumber].Split(',')[10].Trim('\"');
                    string packageName = lines[nameNumber].Split(',')[1].Trim('\"');
                    ResourceRequest request = Resources.LoadAsync<Texture2D>("AndroidMoreGamesImg/" + pngName);
                    // Icons load one slot at a time, so the bars fill in order as each load
                    // completes.
                    yield return request;
                    if (request.isDone)
                    {
                        Texture2D texture = request.asset as Texture2D;
                        if (texture == null)
                        {
                            Debug.Log("图片加载失败");
                            string pngPath = url + pngName + ".png";
                            StartCoroutine(DownImage(pngPath, type, page.transform.GetChild(j), introduction, packageName));
                        }
                        else
                        {
                            SetGameBar(type, page.transform.GetChild(j), texture, introduction, packageName);
                        }
                    }
                }
                else
                {
                    page.transform.GetChild(j).gameObject.SetActive(false);
                }
                count++;
            }
        }
    }
    void SetGameBar(GameType type, Transform trans, Texture2D texture, string _name, string packageName)
    {
        // The slot needs an Image for its background and, as children 0, 1 and 2, an icon Image, a
        // Text and a Button whose child 0 is a label Image.
        trans.GetComponent<Image>().sprite = gameBar[(int)type];
        Image icon = trans.GetChild(0).GetComponent<Image>();
        // The sprite uses the whole texture, and a zero pivot puts its origin at the bottom-left
        // corner.
        icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        Text gameName = trans.GetChild(1).GetComponent<Text>();
        Button download = trans.GetChild(2).GetComponent<Button>();
        Image label = download.transform.GetChild(0).GetComponent<Image>();
        gameName.text = _name;
        // The Chinese download label is set for every slot.
        label.sprite = download_CN;
       
        // Each call adds a listener, and InitView fills each slot once; a click passes that row's
        // package name and the device model to the bridge.
        download.onClick.AddListener(() =>
        {
            UnityBridge.GetBridge().openGamesUrl(packageName, SystemInfo.deviceModel);
        });
    }
    public void OnClick(string name)
    {
        audioSource.Play();
        // An unrecognised name leaves the views as they are but still checks catalogue 0.
        int viewIndex = 0;
        switch (name)
        {
            case "children":
                view[0].gameObject.SetActive(true);
                view[1].gameObject.SetActive(false);
                view[2].gameObject.SetActive(false);
                viewIndex = 0;
                break;
            case "young":
                view[0].gameObject.SetActive(false);
                view[1].gameObject.SetActive(true);
                view[2].gameObject.SetActive(false);
                viewIndex = 1;
                break;
            case "puzzle":
                view[0].gameObject.SetActive(false);
                view[1].gameObject.SetActive(false);
                view[2].gameObject.SetActive(true);
                viewIndex = 2;
                break;
        }
        //加载对应的csv文件
        string csvPath = url + files[viewIndex];

        // Child 1 of the view is taken as its viewport and its first child as the content; no
        // pages there, and no load under way, means this catalogue has not loaded yet.
        int gameOrderNum = view[viewIndex].transform.GetChild(1).GetChild(0).childCount;
        Debug.Log("game order num " + gameOrderNum);
        if (gameOrderNum <= 0 && !loading[viewIndex])
        {
            StartCoroutine(DownCSVWithData(csvPath, (GameType)viewIndex));
        }

    }
    public void OnPage(bool isleft)
    {
        audioSource.Play();
        // Only the first active view is paged; Start and OnClick keep just one view active.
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

        // Unused assets are released and a collection is forced before switching to PrePlay at a
        // fixed 1920x1080 full screen.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Screen.SetResolution(1920, 1080, true);
        Screen.fullScreen = true;
        SceneManager.LoadScene("PrePlay");
    }

    /// <summary>
    /// Static entry that opens the MoreGame scene with the same fixed resolution.
    /// </summary>
    public static void LoadScene()
    {
        Screen.SetResolution(1920, 1080, true);
        Screen.fullScreen = true;
        SceneManager.LoadScene("MoreGame");
    }
}
