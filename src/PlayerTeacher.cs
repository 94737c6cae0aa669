/*
 * Finger tutorial hint whose progress is a single PlayerPrefs string. If IsTeached already holds
 * "true", it hides itself on start. Otherwise it plays the click animation until SetTeached stores
 * the flag, switches the Animator to its empty state and hides the hint. The select screen reads
 * IsTeached to hold back paging and menu buttons until then.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTeacher : MonoBehaviour
{
    void Start()
    {
        //检测是否已经点击
        if (IsTeached())
        {
            gameObject.SetActive(false);
            return;
        }

        ShowClickAnimation();
    }

    void Update()
    {

    }

    //站位用已经点击
    public bool IsTeached()
    {
        if (PlayerPrefs.GetString("IsTeached").Equals("true"))
        {
            return true;
        }
        return false;
    }

    public void SetTeached()
    {
        PlayerPrefs.SetString("IsTeached", "true");
        StopAnimation();
        HideTeacher();
    }

    //显示点击动画
    public void ShowClickAnimation()
    {
        this.GetComponent<Animator>().Play("finger_click");
    }

    //显示拖动动画
    public void ShowDragAnimation()
    {
        this.GetComponent<Animator>().Play("finger_drag");
    } 

    //停止运行动画
    public void StopAnimation()
    {
        this.GetComponent<Animator>().Play("empty");
    }

    //显示指示器
    public void ShowTeacher()
    {
        this.gameObject.SetActive(true);
    }

    //隐藏指示器
    public void HideTeacher()
    {
        this.gameObject.SetActive(false);
    }
}
