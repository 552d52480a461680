using UnityEngine;

/// <summary>
/// An item of a recharge screen; id is its pay id.
/// </summary>
public class NGUIPurchaseItem : MonoBehaviour
{
    public int id;

    public void purchase()
    {
        testAndroid.purchase(id);
    }
}
