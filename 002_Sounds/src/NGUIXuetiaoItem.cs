using UnityEngine;

/// <summary>
/// A health bar with the ship's name; it follows the ship's hp.
/// </summary>
public class NGUIXuetiaoItem : MonoBehaviour
{
    public UISprite bar;
    public UILabel ship_name;

    private ShipController ship;

    public void setShip(ShipController ship, string name)
    {
        this.ship = ship;
        ship_name.text = name;
    }

    void Update()
    {
        if (ship != null)
        {
            bar.fillAmount = ship.hp / ship.max_hp;
        }
    }
}
