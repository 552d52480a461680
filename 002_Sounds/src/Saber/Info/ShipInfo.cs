/*
 * Builds a ship from a table row, then overlays the saved state from the PlayerPrefs key "ship_"
 * plus its name. That state is have, level and four system levels, comma separated. save writes
 * the same format back, so both sides must keep this order.
 */
using UnityEngine;

namespace Saber.Info
{
    /// <summary>
    /// One ship of the ship table, with the player's saved state of it.
    /// </summary>
    public class ShipInfo
    {
        public string key;
        public int cost_cash;
        public int cost_diamond;
        public int[] up_price_list = new int[4];
        public int have;
        public int level = 1;
        public int[] ship_level = new int[4];

        /// <summary>
        /// row: name, cost_cash, cost_diamond and the four upgrade prices.
        /// </summary>
        public ShipInfo(string[] row)
        {
            key = row[0];
            cost_cash = int.Parse(row[1]);
            cost_diamond = int.Parse(row[2]);
            for (int i = 0; i < up_price_list.Length; i++)
            {
                up_price_list[i] = int.Parse(row[3 + i]);
            }
            // With no saved string, have stays 0, level stays 1 and every system level stays 0.
            string saved = PlayerPrefs.GetString("ship_" + key, null);
            if (saved != null)
            {
                string[] values = saved.Split(',');
                have = int.Parse(values[0]);
                level = int.Parse(values[1]);
                for (int i = 0; i < ship_level.Length; i++)
                {
                    // For example, "1,2,0,1,0,3" gives have 1, level 2 and system levels 0, 1, 0
                    // and 3.
                    ship_level[i] = int.Parse(values[2 + i]);
                }
            }
        }

        public void save()
        {
            PlayerPrefs.SetString("ship_" + key, have + "," + level + "," + string.Join(",", ship_level));
        }
    }
}
