/*
 * Shows a multiplication check before a payment choice. Start places the first panel and fills in
 * two random factors. Each digit button appends its name to the answer, and a correct product
 * swaps to the second panel. That panel's buttons destroy this object and call a payment method on
 * the native bridge.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoveAds : MonoBehaviour
{
    public GameObject paymentObject_1;
    public GameObject paymentObject_2;
    public Text num1;
    public Text num2;
    public Text jieGuoNum;

    Vector3 boxPosition = new Vector3(0,  -80,  0);
    
    // Start is called before the first frame update
    void Start()
    {
        paymentObject_1.SetActive(true);
        paymentObject_2.SetActive(false);
        paymentObject_1.transform.position = transform.TransformPoint(boxPosition);
        
        //计算结果
        num1 = transform.Find("payment_1/Image/num1").GetComponent<Text>();
        // The upper bound is exclusive for integers, so each factor is 1 to 8.
        int ran1 =  Random.Range(1, 9);
        string s1 = ran1.ToString();
        num1.text = s1;

        num2 = transform.Find("payment_1/Image/num2").GetComponent<Text>();
        
        int ran2 =  Random.Range(1, 9);
        string s2 = ran2.ToString();
        num2.text = s2;

        jieGuoNum = transform.Find("payment_1/Image/jieguo").GetComponent<Text>();
        jieGuoNum.text = "";
    }

    //点击了数字按钮
    public void ComputingResult(GameObject button){
        // The pressed button's GameObject name is its digit.
        string tem = jieGuoNum.text + button.name;
        jieGuoNum.text = jieGuoNum.text + button.name;
    
        int jieguo = int.Parse(num1.text) * int.Parse(num2.text);

        int a = 1;
        if (int.TryParse(jieGuoNum.text,out a))
        {
           // A wrong answer is cleared after 0.5 s only once it has two or more characters: for 2
           // × 3, typing 7 stays on screen until a second digit makes 76.
           if(tem.Length >= 2 && int.Parse(jieGuoNum.text) != jieguo){
                Invoke("delayHide", 0.5f);
           }

           //计算正确，弹出付费窗口
           if(int.Parse(jieGuoNum.text)== jieguo){
               jieGuoNum.text = "";
               paymentObject_1.SetActive(false);
               paymentObject_2.SetActive(true);
               paymentObject_2.transform.position = transform.TransformPoint(boxPosition);
           }
        }
    }

    void delayHide(){
        jieGuoNum.text = "";
    }

    //删除按钮
    public void deleteNumBtn(){
        string tem = jieGuoNum.text;
        if(tem.Length > 0){
            char[] charArray = tem.ToCharArray();
            // Drops the last character; an empty answer is left as it is.
            string s = new string(charArray, 0, charArray.Length - 1);
            jieGuoNum.text = s;
            Debug.Log("string ==== s1:" + s);
        }
    } 

    //点击了支付
    public void GoPay_z(){
        Destroy(gameObject);
        UnityBridge.GetBridge().Pay_Z();
    }

    //点击了微信支付
    public void GoPay_w(){
        Destroy(gameObject);
        UnityBridge.GetBridge().Pay_W();
    }

    //点击了取消
    public void OnCloseBtn(){
        Destroy(gameObject);
    }
}
