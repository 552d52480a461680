using KBEngine;
using UnityEngine;

/// <summary>
/// A player in the rank list; the server answers with the event "OthersInfo".
/// </summary>
public class NGUIRankItem : MonoBehaviour
{
    public int id;

    public void click()
    {
        KBEngineApp.app.player().baseCall("getOthersInfo", id);
    }
}
