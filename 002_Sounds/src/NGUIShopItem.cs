using Saber.Constant;
using UnityEngine;

/// <summary>
/// A ship in the shop list; num is its number, 1 based in MainButton.ship_names.
/// </summary>
public class NGUIShopItem : MonoBehaviour
{
    public int num;

    public void click()
    {
        MyEnvironment.GetInstance().shop_ship = num;
    }
}
