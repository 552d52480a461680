/*
 * Collects a player name and a flag index and sends both to the server entity's register call. The
 * arrows cycle the index and swap the shown sprite.
 */
using KBEngine;
using UnityEngine;

/// <summary>
/// The register panel: a name and a flag, sent to the server.
/// </summary>
public class NGUIFlagInfoPanel : MonoBehaviour
{
    public GameObject flag_list;
    public UISprite flag;
    public UILabel input;
    public int flag_count = 8;

    private int chosen;
    private string player_name = "";

    public void showFlag()
    {
        flag_list.SetActiveRecursively(true);
    }

    public void flagLeft()
    {
        // Adding flag_count before subtracting keeps the index non-negative: with 8 flags, 0 steps
        // back to 7.
        chosen = (chosen + flag_count - 1) % flag_count;
        flag.spriteName = "flag_" + chosen;
    }

    public void flagRight()
    {
        chosen = (chosen + 1) % flag_count;
        flag.spriteName = "flag_" + chosen;
    }

    public void InputName()
    {
        player_name = input.text;
    }

    public void register()
    {
        KBEngineApp.app.player().baseCall("register", player_name, chosen);
    }
}
