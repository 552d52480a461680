using UnityEngine;

/// <summary>
/// A weapon's state on the HUD, in its sprite's colour: d when loaded, e while reloading.
/// </summary>
public class Condition : MonoBehaviour
{
    public paota p;
    public Color d;
    public Color e;

    void Update()
    {
        ShipController ship = GameController.instance.player;
        GetComponent<UISprite>().color = ship.paokong.reload >= 1 ? d : e;
    }
}
