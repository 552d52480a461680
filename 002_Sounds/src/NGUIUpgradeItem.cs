using Saber.Constant;
using UnityEngine;

/// <summary>
/// A ship system on the upgrade screen.
/// </summary>
public class NGUIUpgradeItem : MonoBehaviour
{
    public int system;

    public void OnClick()
    {
        MyEnvironment.GetInstance().ChosedSystem = system;
    }
}
