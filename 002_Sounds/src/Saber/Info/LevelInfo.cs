using UnityEngine;

namespace Saber.Info
{
    /// <summary>
    /// One solo level: the ship it is played with (a solo ship id, or empty for the player's choice)
    /// and whether the player has completed it.
    /// </summary>
    public class LevelInfo
    {
        public int num;
        public string ship;
        public int complete;

        public LevelInfo(int num, string ship)
        {
            this.num = num;
            this.ship = ship;
            complete = PlayerPrefs.GetInt("level_" + num, 0);
        }

        public void save()
        {
            PlayerPrefs.SetInt("level_" + num, complete);
        }
    }
}
