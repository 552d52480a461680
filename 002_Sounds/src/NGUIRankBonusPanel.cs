/*
 * Shows the rank bonus amount and rank passed to On as text.
 */
using UnityEngine;

public class NGUIRankBonusPanel : MonoBehaviour
{
    public UILabel bonus;
    public UILabel rank;

    public void On(int num, int rank)
    {
        bonus.text = "" + num;
        this.rank.text = "" + rank;
    }
}
