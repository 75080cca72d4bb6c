using UnityEngine;

/// <summary>
/// Non is the first member, so it is the value 0 held by an unset MODE.
/// </summary>
public enum MODE
{
    Non,
    Start,    //スタート
    Normal,   //通常攻撃
    Boss,     //ボス攻撃
    EndGame   //ゲームオーバー
}

/// <summary>
/// Members are implicitly numbered, so Level_Final is 4.
/// </summary>
public enum Level
{
    Level_1,    //ステージ1
    Level_2,    //ステージ2
    Level_3,    //ステージ3
    Level_4,    //ステージ4
    Level_Final,//ステージFinal
}
