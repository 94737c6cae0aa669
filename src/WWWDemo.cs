/*
 * Splits CSV text into lines and keeps them in lines for the caller to read.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class WWWDemo : MonoBehaviour
{
    /// <summary>
    /// 储存数据内容
    /// </summary>
    public string[] lines;

    void Awake()
    {
     
    }
    void Start()
    {
        
    }
    /// <summary>
    /// 输入数据
    /// </summary>
    /// <param name="downLoadHandlerText"></param>
    public void SetCSVData(string downLoadHandlerText,int _type)
    {
        //字符串按行拆分（末尾的空行不算一行）
        lines = downLoadHandlerText.TrimEnd('\r', '\n').Split('\n');
        
        // Starts at 1, so only data rows lose their carriage returns; InitView skips the header
        // row.
        for (int i = 1; i < lines.Length; i++)
        {
            //去除换行空格，只是错行Debug观察
            if (!string.IsNullOrEmpty(lines[i]))
            {
                lines[i] = lines[i].Replace("\r", "");
            }
        }
    }
}
