using UnityEngine;

/// <summary>
/// States of a buildable item in the scene, from waiting through building to the purchase, collect
/// and screenshot screens.
/// </summary>
public enum GameState
{
    Waiting,        //场景中等待
    Building,       //正在建造
    BuildFinish,    //完成建造
    RemoveFromGame, //从游戏中移除，等待建造
    ShowBuy,        //显示购买界面
    ShowCollect,    //显示领取界面
    ShowScreenShot, //显示截图界面
    Others          //未定义
}

public enum PrintActionType
{
    /// <summary>
    /// The trailing numbers give each member's implicit integer value; inserting a member shifts
    /// all that follow.
    /// </summary>
    None,       //0
    Float,      //1
    Jump,       //2
    Shake,      //3
    Scale,      //4
    Walk,       //5
    RandApple,  //6 乱入游戏的苹果
    Other       //7
}

//点赞/好评
public enum PraiseType
{
    UnlockPraise,   //解锁好评
    EndPraise       //结束好评
}
