/*
 * Handles the buttons of a dialog: closing it, or opening a text layer from the
 * Android/PrivateLayer prefab for the privacy policy or for the user licence agreement. Both
 * handlers parent the new layer to the object named PrePlay, set its title and scroll text from a
 * Resources text asset, and then destroy this dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivateBox : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    string Mytxt;
    public void onCloseBtn(){
        Destroy(gameObject);
    }

    //点击了隐私政策
    public void onPrivate(){

        // An object named PrePlay must exist, or the parenting below fails with a null reference.
        GameObject gob = GameObject.Find("PrePlay");
        //生产输入框,给到画布界面CanvasParent
       GameObject obj = GameObject.Instantiate( Resources.Load<GameObject>("Android/PrivateLayer"));
       // Setting parent keeps the world placement, so local position and scale are reset right
       // after.
       obj.transform.parent = gob.transform;
       obj.transform.localPosition=Vector3.zero;
       obj.transform.localScale = Vector3.one ;
       obj.SetActive(true);
       Transform goTxt = obj.transform.Find("Text");
       goTxt.GetComponent<Text>().text = "隐私政策";
       //滚动面板文字替换
       Mytxt =  ((TextAsset)Resources.Load("yinsi")).text;
       Transform nameInput = obj.transform.Find("Panel/scrollText");
       Text newTxt =  nameInput.GetComponent<Text>();
       newTxt.transform.localPosition = new Vector3(0,395.0f,0);
       newTxt.text = Mytxt;



      //删除当前界面
      Destroy(gameObject);

    }

    //点击了用户许可协议
    public void onAgree(){

        GameObject gob = GameObject.Find("PrePlay");
        //生产输入框,给到画布界面CanvasParent
       GameObject obj = GameObject.Instantiate( Resources.Load<GameObject>("Android/PrivateLayer"));
       obj.transform.parent = gob.transform;
       obj.transform.localPosition=Vector3.zero;
       obj.transform.localScale = Vector3.one ;
       obj.SetActive(true);
       Transform goTxt = obj.transform.Find("Text");
       goTxt.GetComponent<Text>().text = "用户许可协议";
       //滚动面板文字替换
       Mytxt =  ((TextAsset)Resources.Load("xieyi")).text;
       Transform nameInput = obj.transform.Find("Panel/scrollText");
       Text newTxt =  nameInput.GetComponent<Text>();
       newTxt.transform.localPosition = new Vector3(0,395.0f,0);
       newTxt.text = Mytxt;



      //删除当前界面
      Destroy(gameObject);
        
    }
}
