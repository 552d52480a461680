using Saber.Constant;
using UnityEngine;

/// <summary>
/// The title bar: silver, gold and fuel.
/// </summary>
public class NGUIResourcesTitle : MonoBehaviour
{
    public UILabel cash_1;
    public UILabel cash_2;
    public UILabel energy;

    public void Change()
    {
        MyEnvironment environment = MyEnvironment.GetInstance();
        cash_1.text = "" + environment.Cash_1;
        cash_2.text = "" + environment.Cash_2;
        energy.text = environment.Energy + "/10";
    }
}
