using UnityEngine;

public class PrivateLayer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    //返回按钮
    public void onReturnBtn(){
        Destroy(gameObject);
    }
}
