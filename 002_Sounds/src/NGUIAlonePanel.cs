using System.Collections.Generic;
using Saber.Constant;
using UnityEngine;

/// <summary>
/// The result of a solo level: {"alone": level, "1": won}.
/// </summary>
public class NGUIAlonePanel : MonoBehaviour
{
    public UILabel title;
    public UILabel result;

    public void setInfo(Dictionary<string, object> info)
    {
        title.text = "LEVEL " + info["alone"];
        result.text = (bool)info["1"] ? "MISSION COMPLETE" : "MISSION FAILED";
    }

    public void nextBattle()
    {
        MyEnvironment.GetInstance().Level++;
        MainButton.instance.Change(MainUIStatus.Playing);
    }
}
