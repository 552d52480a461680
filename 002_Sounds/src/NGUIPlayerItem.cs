using UnityEngine;

/// <summary>
/// A player of a PvP game, by name.
/// </summary>
public class NGUIPlayerItem : MonoBehaviour
{
    public UILabel player_name;

    public void setEntity(KBEngine.Entity entity)
    {
        player_name.text = "" + entity.getDefinedProperty("name");
    }
}
