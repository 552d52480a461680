using Saber.Constant;
using UnityEngine;

/// <summary>
/// One of the four levels of the scene shown on the level screen; num is 1 to 4.
/// </summary>
public class NGUILevelItem : MonoBehaviour
{
    public int num;

    public void click()
    {
        MyEnvironment environment = MyEnvironment.GetInstance();
        environment.Level = environment.scene * 4 + num;
    }
}
