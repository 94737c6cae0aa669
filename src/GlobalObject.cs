/*
 * Keeps one persistent object across scene loads. The first instance to wake is stored in instance
 * and survives later scenes, and any copy that wakes afterwards destroys itself. Every Awake,
 * duplicates included, caps the frame rate at 60. The private helpers forward to native calls
 * through UnityBridge or store 1 or 0 under the ShowRVideo key in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//---------------------------设置全局变量---------------------
public class GlobalObject : MonoBehaviour
{
    public static GlobalObject instance;

    void Awake()
    {
        //限制FPS最大为60
        Application.targetFrameRate = 60;

        if (instance == null)
        {
            instance = this;
            //游戏场景中的脚本在实例化时不会被销毁
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            //如果已经有实例化脚本，将多余的GlobalObject销毁
            Destroy(gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
    }
  
    //----------谷歌应用要求的地方---------------
    //去掉Erase按钮
    private void DeleteEraseAdBtn()
    {
        UnityBridge.GetBridge().DeleteEraseAdBtn();
    }
    //显示权限层
    private void ShowPermissionLayer()
    {
        UnityBridge.GetBridge().ShowPermissionLayer();
    }
    //删除Permission
    private void DeletePermission()
    {
        UnityBridge.GetBridge().DeletePermission();
    }
    //显示探屏（电池）
    private void ShowEraseAdBtn()
    {
        UnityBridge.GetBridge().ShowEraseAdBtn();
    }
    //隐藏探屏（电池）
    private void HideEraseAdBtn()
    {
        UnityBridge.GetBridge().HideEraseAdBtn();
    }
    /// <summary>
    /// 显示激励视频
    /// </summary>
    private void ShowRVideoBtn()
    {
        //PlayerPrefs设置存储本地的方式，功能类似于地址选择存储；
        PlayerPrefs.SetInt("ShowRVideo", 1);
    }

    //隐藏激励视频
    private void HideRVideoBtn()
    {
        PlayerPrefs.SetInt("ShowRVideo", 0);
    }
}
