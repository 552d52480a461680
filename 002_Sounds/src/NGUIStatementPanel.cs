using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The result of a PvP battle, as the server gave it.
/// </summary>
public class NGUIStatementPanel : MonoBehaviour
{
    public UILabel title;
    public UILabel info;

    public void Show(Dictionary<string, object> result)
    {
        title.text = (int)result["win"] > 0 ? "VICTORY" : "DEFEAT";
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, object> pair in result)
        {
            lines.Add(pair.Key + ": " + pair.Value);
        }
        info.text = string.Join("\n", lines);
    }
}
