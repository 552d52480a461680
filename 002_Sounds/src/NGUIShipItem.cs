using Saber.Constant;
using UnityEngine;

/// <summary>
/// An owned ship in a ship list; num is its number, 1 based in MainButton.ship_names.
/// </summary>
public class NGUIShipItem : MonoBehaviour
{
    public int num;

    public void OnEnable()
    {
        if (num > 0)
        {
            GetComponent<UISprite>().spriteName = MainButton.ship_names[num - 1];
        }
    }

    public void Click()
    {
        MyEnvironment.GetInstance().Ship = num;
    }
}
