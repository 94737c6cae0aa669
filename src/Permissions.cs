using UnityEngine;
public class Permissions : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    //删除权限面板
    public void GoSetUpPermissions(){
        Destroy(gameObject);
        UnityBridge.GetBridge().ShowPermission();
    }
    

}
