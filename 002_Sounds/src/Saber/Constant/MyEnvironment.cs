/*
 * A lazily built singleton. The constructor parses three config tables into dictionaries keyed by
 * their first column, and lookups throw on unknown keys. The onboarding flags are read from
 * PlayerPrefs once, while Voice, Ship, Cash_1 and Cash_2 go to PlayerPrefs on every get and set.
 * Setting Voice or Ship saves first, then raises its event with the new value.
 */
using System;
using System.Collections.Generic;
using Saber.Info;
using UnityEngine;

namespace Saber.Constant
{
    /// <summary>
    /// The player's data and the device's settings. What a player keeps between runs is saved in
    /// PlayerPrefs; the ship, level and solo ship tables come from Resources/Config.
    /// </summary>
    public class MyEnvironment
    {
        private static MyEnvironment instance;

        /// <summary>
        /// The first call runs the constructor, so this is where a missing or malformed config
        /// table surfaces as an exception.
        /// </summary>
        public static MyEnvironment GetInstance()
        {
            if (instance == null)
            {
                instance = new MyEnvironment();
            }
            return instance;
        }

        /// <summary>
        /// The device's quality mode; false on a low-end device.
        /// </summary>
        public bool high = true;

        public event Action<bool> onVoiceChange;
        public event Action<int> onshipchange;

        public int network_delay;
        public bool DisableConnect;
        public int shop_ship = 1;
        public List<string> chongzhi_list = new List<string>();
        public LinkedList<string> wait_list = new LinkedList<string>();
        public bool Limited_show;
        public int daily_day;
        public int hour_left;
        public int Energy = 10;
        public int VideoType;
        public int scene;
        public int Level = 1;
        public bool daily_show;
        /// <summary>
        /// These flags default to true when nothing is saved, and RankBonus defaults to false. Each
        /// clearing method below sets the field and its key together, so the two agree within a
        /// run.
        /// </summary>
        public bool upgrade = PlayerPrefs.GetInt("upgrade", 1) == 1;
        public bool pvp_yindao = PlayerPrefs.GetInt("pvp_yindao", 1) == 1;
        public bool Freshman = PlayerPrefs.GetInt("Freshman", 1) == 1;
        public bool RankBonus = PlayerPrefs.GetInt("RankBonus", 0) == 1;

        private Dictionary<string, ShipInfo> ships = new Dictionary<string, ShipInfo>();
        private Dictionary<int, LevelInfo> levels = new Dictionary<int, LevelInfo>();
        private Dictionary<string, AloneShipInfo> alone_ships = new Dictionary<string, AloneShipInfo>();

        private MyEnvironment()
        {
            // Dictionary.Add throws on a repeated first column, so a duplicate ship, level or solo
            // ship id stops construction.
            foreach (string[] row in Table("ships"))
            {
                ships.Add(row[0], new ShipInfo(row));
            }
            foreach (string[] row in Table("levels"))
            {
                // A level row is its number, then its ship. The number must parse as an integer.
                levels.Add(int.Parse(row[0]), new LevelInfo(int.Parse(row[0]), row[1]));
            }
            foreach (string[] row in Table("alone_ships"))
            {
                alone_ships.Add(row[0], new AloneShipInfo { modelID = row[1] });
            }
        }

        /// <summary>
        /// The rows of Resources/Config/name, comma separated; lines starting with # are comments.
        /// </summary>
        private static List<string[]> Table(string name)
        {
            List<string[]> rows = new List<string[]>();
            TextAsset text = (TextAsset)Resources.Load("Config/" + name);
            // Trim strips the '\r' left by CRLF line ends, and blank lines are dropped. The cells
            // are not trimmed, so a space after a comma stays part of a key.
            foreach (string line in text.text.Split('\n'))
            {
                string row = line.Trim();
                if (row.Length > 0 && !row.StartsWith("#"))
                {
                    rows.Add(row.Split(','));
                }
            }
            return rows;
        }

        public bool getHigh()
        {
            return high;
        }

        public bool Voice
        {
            // Unset reads as on. The event fires on every set, even when the value is unchanged.
            get { return PlayerPrefs.GetInt("Voice", 1) == 1; }
            set
            {
                PlayerPrefs.SetInt("Voice", value ? 1 : 0);
                if (onVoiceChange != null)
                {
                    onVoiceChange(value);
                }
            }
        }

        /// <summary>
        /// The selected ship's number, 1 based in MainButton.ship_names.
        /// </summary>
        public int Ship
        {
            // The setter does not check the range. A value of 1 maps to ship_names[0], and 0 or a
            // number past the list makes getShip() throw.
            get { return PlayerPrefs.GetInt("Ship", 1); }
            set
            {
                PlayerPrefs.SetInt("Ship", value);
                if (onshipchange != null)
                {
                    onshipchange(value);
                }
            }
        }

        /// <summary>
        /// Silver, under the PlayerPrefs key the ad part reads.
        /// </summary>
        public int Cash_1
        {
            // Stored as text, so 1200 is saved as "1200". int.Parse throws if the saved text is
            // not an integer.
            get { return int.Parse(PlayerPrefs.GetString("cash_1", "0")); }
            set { PlayerPrefs.SetString("cash_1", "" + value); }
        }

        /// <summary>
        /// Gold.
        /// </summary>
        public int Cash_2
        {
            get { return int.Parse(PlayerPrefs.GetString("cash_2", "0")); }
            set { PlayerPrefs.SetString("cash_2", "" + value); }
        }

        /// <summary>
        /// The ship system chosen on the upgrade screen.
        /// </summary>
        public int ChosedSystem { get; set; }

        public ShipInfo getShip(string name)
        {
            return ships[name];
        }

        public ShipInfo getShip()
        {
            return getShip(MainButton.ship_names[Ship - 1]);
        }

        public ShipInfo getShopShip()
        {
            // Uses the same 1-based mapping as getShip(), but with the shop's selection instead of
            // the owned ship.
            return getShip(MainButton.ship_names[shop_ship - 1]);
        }

        public LevelInfo getLevel(int level)
        {
            return levels[level];
        }

        public LevelInfo getLevel()
        {
            // Throws KeyNotFoundException when the levels table has no row for the current Level.
            return getLevel(Level);
        }

        public AloneShipInfo getAloneShip(string id)
        {
            return alone_ships[id];
        }

        public void UpgradeFirst()
        {
            upgrade = false;
            PlayerPrefs.SetInt("upgrade", 0);
        }

        public void PvpYindao()
        {
            pvp_yindao = false;
            PlayerPrefs.SetInt("pvp_yindao", 0);
        }

        public void NoviceguidanceFinish()
        {
            Freshman = false;
            PlayerPrefs.SetInt("Freshman", 0);
        }

        /// <summary>
        /// The rank bonus to show, {bonus, rank}; it is shown once.
        /// </summary>
        public int[] xianshiRankBonus()
        {
            // Only the flag is cleared. rank_bonus and rank stay saved, so a later call returns
            // the same pair.
            RankBonus = false;
            PlayerPrefs.SetInt("RankBonus", 0);
            return new int[] { PlayerPrefs.GetInt("rank_bonus", 0), PlayerPrefs.GetInt("rank", 0) };
        }
    }
}
