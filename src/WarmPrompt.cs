/*
 * Runs the first-launch consent prompt. Awake fills in the welcome text; refusing shows a toast
 * for 2 seconds. Agreeing stores IsFirstRun, hides the prompt, asks the bridge for permissions and
 * destroys the prompt one second later. onPrivate and onAgree open a PrivateLayer panel under the
 * PrePlay object and fill it with a title and the text of a resource text asset.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarmPrompt : MonoBehaviour
{
    public GameObject toastObject;
	public GameObject WarmPObject;
    private string Mytxt;

    void Awake()
    {
        toastObject.SetActive(false);
		 var appName="益智指纹画画板";
		 var appLoc="星辰互娱";
		 var liul="<color=red>《用户协议》</color>"+"及"+"<color=red>《隐私政策》</color>";
		Text warmText;
		warmText=transform.Find("Image/text").GetComponent<Text>();
        warmText.text="欢迎使用"+appLoc+"系列产品《"+appName+"》！"+appLoc+"非常重视您的隐私和个人信息保护。在您使用本产品前，请认真阅读"+liul+"，您同意并接受全部条款后方可开始使用本产品。";
    }


    void Start()
    {

    }

    public void clickNoAgree()
    {
        // Taps are ignored while the toast is showing, so only one HideToast is pending at a time.
        if (toastObject.activeSelf)
        {
            return;
        }
        toastObject.SetActive(true);
        Invoke("HideToast", 2);
    }

    public void HideToast()
    {
        toastObject.SetActive(false);
    }

    public void clickYesAgree()
    {
        PlayerPrefs.SetInt("IsFirstRun", 1);
        gameObject.SetActive(false);
        Debug.Log("step ----- 1");
        UnityBridge.GetBridge().ApplyPermission();

        // The prompt is inactive now, so the delayed destroy runs on the bridge.
        UnityBridge.GetBridge().StartCoroutine(Global.DelayToInvoke(() => {
            Debug.Log("step ----- 2");
            Destroy(gameObject);
        }, 1));
    }
	public void onPrivate(){
        GameObject PrePla=GameObject.Find("PrePlay");
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Android/PrivateLayer"));
        // Needs an object named PrePlay in the scene to hold the panel.
        obj.transform.parent = PrePla.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale=Vector3.one;
        obj.SetActive(true);
        onTextYS(obj);	
	}	
    public void onAgree()
    {
        GameObject PrePla = GameObject.Find("PrePlay");
        GameObject objs = GameObject.Instantiate(Resources.Load<GameObject>("Android/PrivateLayer"));
        objs.transform.parent = PrePla.transform;
        objs.transform.localPosition = Vector3.zero;
        objs.transform.localScale = Vector3.one;
        objs.SetActive(true);

        onTextXY(objs);
    }
    #region 适配Androidֻ
    //隐私政策
    public void onTextYS(GameObject obj)
    {
        var titleObje = obj.transform.Find("Text").GetComponent<Text>();
        titleObje.text = "隐私政策";
        Mytxt = (Resources.Load("yinsi") as TextAsset).text;
        var privTex= obj.transform.Find("Panel/scrollText").GetComponent<Text>();
        // Puts the scroll text at y 395 inside the panel, the same spot onTextXY uses.
        privTex.transform.localPosition = new Vector3(0f,395,0);
        privTex.text = Mytxt;    
    }


    //用户协议
    public void onTextXY(GameObject obj)
    {
        var titleObje = obj.transform.Find("Text").GetComponent<Text>();
        titleObje.text = "用户许可协议";
		Mytxt=(Resources.Load("xieyi") as TextAsset).text;
        var privTex = obj.transform.Find("Panel/scrollText").GetComponent<Text>();
        privTex.transform.localPosition = new Vector3(0f, 395, 0);
        privTex.text = Mytxt;
    }

    #endregion
}
