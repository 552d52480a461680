using System.Collections.Generic;
using Saber.Constant;
using Saber.Info;
using UnityEngine;

/// <summary>
/// The battle: its ships, the HUD, the tutorial steps, the match time and the solo result. The
/// scene wires the HUD, the player's ship and the other ships.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController instance;

    public PlayingButton ui;
    public ShipController player;
    public ShipController[] allies;
    public ShipController[] enemies;
    public CamFreshman cam_freshman;
    public CameraController ca;
    public Changjing changjing = new Changjing();

    /// <summary>
    /// The tutorial's steps, one shown at a time.
    /// </summary>
    public GameObject[] tu;

    public bool ai;
    public bool freshman;
    public int fresh_step;
    public int sum;
    public float time = 300;
    public bool quit;
    public int s1;
    public int s2;
    public List<ShipItem> ally_ships = new List<ShipItem>();
    public List<ShipItem> enemy_ships = new List<ShipItem>();

    private List<GameObject> baozhas = new List<GameObject>();
    private List<GameObject> shuihuas = new List<GameObject>();
    private bool begun;
    private bool skipped;

    void Awake()
    {
        instance = this;
        sum = 1 + allies.Length + enemies.Length;
    }

    /// <summary>
    /// Runs on the first frame, once every Start has run: the HUD makes the health bars in its Start.
    /// </summary>
    private void Begin()
    {
        ui.setShip(player);
        ally_ships.Add(Item(player, 1));
        foreach (ShipController ship in allies)
        {
            ally_ships.Add(Item(ship, 1));
            ui.addXuetiao(ship, ship.name);
        }
        foreach (ShipController ship in enemies)
        {
            enemy_ships.Add(Item(ship, 2));
            ui.addXuetiao(ship, ship.name);
        }
        if (freshman)
        {
            cam_freshman.go();
        }
        ui.GameStart();
        AudioManager.Instance.GameStart();
    }

    /// <summary>
    /// Ship names are ship_type_NN; the type picks the icon's sprite.
    /// </summary>
    private ShipItem Item(ShipController ship, int team)
    {
        return new ShipItem { ship = ship, icon = ui.new_icon(team, ship.name.Split('_')[1]) };
    }

    void Update()
    {
        if (!begun)
        {
            begun = true;
            Begin();
        }
        if (ui.start && !quit)
        {
            time -= Time.deltaTime;
        }
    }

    /// <summary>
    /// The next tutorial step; a skipped tutorial stays at its last step, 11, when the camera
    /// flight ends after the skip.
    /// </summary>
    public void Next()
    {
        if (skipped)
        {
            return;
        }
        Show(fresh_step, false);
        fresh_step++;
        Show(fresh_step, true);
    }

    public void Skip()
    {
        skipped = true;
        foreach (GameObject step in tu)
        {
            step.SetActiveRecursively(false);
        }
    }

    private void Show(int step, bool show)
    {
        if (step < tu.Length)
        {
            tu[step].SetActiveRecursively(show);
        }
    }

    /// <summary>
    /// The solo result, {"alone": level, "1": won}: won when every enemy is sunk and the player is
    /// not. A won level is marked complete and queued for the server.
    /// </summary>
    public object over()
    {
        MyEnvironment environment = MyEnvironment.GetInstance();
        bool won = player.hp > 0;
        foreach (ShipItem enemy in enemy_ships)
        {
            won &= enemy.ship.hp <= 0;
        }
        if (won)
        {
            LevelInfo level = environment.getLevel();
            level.complete = 1;
            level.save();
            environment.wait_list.AddLast("" + environment.Level);
        }
        return new Dictionary<string, object> { { "alone", environment.Level }, { "1", won } };
    }

    /// <summary>
    /// A spent explosion is hidden and kept for the next one.
    /// </summary>
    public void addBaozha(GameObject g)
    {
        g.SetActiveRecursively(false);
        baozhas.Add(g);
    }

    public void addShuihua(GameObject g)
    {
        g.SetActiveRecursively(false);
        shuihuas.Add(g);
    }
}
