using UnityEngine;

/// <summary>
/// The reward of a watched video: type 1 refuels, 0 is the general reward.
/// </summary>
public class NGUIVideoReward : MonoBehaviour
{
    public UILabel reward;

    public void On(int type)
    {
        reward.text = type == 1 ? "Fuel reward" : "Silver reward";
    }
}
