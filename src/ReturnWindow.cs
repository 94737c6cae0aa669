using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exit confirmation: confirm quits through the bridge, cancel just closes the window.
/// </summary>
public class ReturnWindow : MonoBehaviour
{
    public Button confirmBtn;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    //退出游戏
    public void OnExistGame()
    {
        UnityBridge.GetBridge().ExitGame();
    }

    //点击了取消
    public void OnCancelBtn(){
        Destroy(gameObject);
    }
}
