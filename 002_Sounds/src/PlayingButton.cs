/*
 * Runs the in-battle HUD and turns touch and button input into commands on the player's
 * ShipController. Awake wires pressable and draggable children to onPress and onDrag, registers
 * KBEngine event handlers by name and builds the pooled minimap icons. Start picks the
 * GameController and builds the health-bar pool. GameStart then resets the panels and sets start,
 * which gates LateUpdate and ButtonClick. Each frame LateUpdate refreshes the reticle, gear,
 * health, speed, score, timer and minimap. Game over, quitting and back navigation all lead to the
 * Loading scene through sceneManager scene parameters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using yX.UI;
using Jalrinor.Cs;
using KBEngine;
using System;

public partial class PlayingButton : UIButtonListenner
{

    /// <summary>
    /// Resolved in Start from GameController.instance, so input handlers that read it assume Start
    /// has run.
    /// </summary>
    private GameController game;

    public DestroyIcon destroy_icon;

    public UILabel hp;
    public UILabel speed;
    public UILabel time;
    public UILabel tem1;
    public UILabel tem2;

    public UILabel alone_title;
    public UILabel alone_txt;

    public NumScroll kills_txt;
    public NumScroll damage_txt;

    public TweenAlpha been_attacked;

    public UISprite zhunxing;
    public UISprite dian;

    public UISprite xuetiao;
    public UISprite ditu;
    /// <summary>
    /// SpriteScroll on the health bar sprite, fetched in Awake; it animates the fill toward the
    /// current HP ratio.
    /// </summary>
    private SpriteScroll xuetiao_scroll;

    public CameraController ca;
    public GameObject aim_panel;

    public GameObject shoot_panel;

    public GameObject playerInfo;
    public GameObject alone_target;

    public GameObject matching;

    public GameObject info_button;

    public GameObject setting_panel;

    public GameObject quit_panel;

    public GameObject rate_panel;

    public GameObject help_panel;
    public GameObject info_help;
    public GameObject yulei_help;

    public GameObject top;
    public GameObject die;
    public UIAnchor gear;

    public UIAnchor cam;

    /// <summary>
    /// Vertical anchor offsets for the gear marker, indexed by the ship's integer gear (ship.dang).
    /// </summary>
    public float[] gears;

    public ShipController ship;

    public Condition[] conditions;

    public Condition yulei;

    public GameObject yulei_button;
    public GameObject shoot_ship;
    public GameObject box_icon;

    public GameObject hp_text;

    public GameObject xuetiao_item;
    public GameObject danji_xuetiao;

    /// <summary>
    /// Pool of health-bar items built in Start and handed out in order by addXuetiao.
    /// </summary>
    private GameObject[] xuetiaos;

    /// <summary>
    /// Pooled minimap ship icons: new_icon takes from the front, ShipDestory returns to the back.
    /// </summary>
    private List<GameObject> shoot_ships;
    private List<GameObject> box_icons;

    /// <summary>
    /// Damage accumulated per entity or ship id while its floating number waits to appear; an entry
    /// exists only between the first hit and the popup 0.25 s later.
    /// </summary>
    public Dictionary<int, int> sh_text = new Dictionary<int, int>();

    /// <summary>
    /// Waits 0.25 s so hits arriving in that window are summed, then clones hp_text beside the
    /// template, shows the total over the entity's render object and removes the entry so the next
    /// hit starts a new popup.
    /// </summary>
    System.Collections.IEnumerator WaitandDo(KBEngine.Entity entity)
    {
        yield return new WaitForSeconds(0.25f);
        var t = (entity.renderObj as GameObject).transform;
		
        GameObject g = Instantiate(hp_text) as GameObject;
        g.transform.parent = hp_text.transform.parent;

        // Reads the summed value; hits added by addHP during the wait are included here.
        g.GetComponent<UILabel>().text = "" + sh_text[entity.id];

        g.GetComponent<hp>().go(t);

        sh_text.Remove(entity.id);
    }

    /// <summary>
    /// Same as WaitandDo, but for a ShipController that has no KBEngine entity.
    /// </summary>
    System.Collections.IEnumerator WaitandDo2(ShipController ship)
    {
        yield return new WaitForSeconds(0.25f);
        var t = ship.transform;

        GameObject g = Instantiate(hp_text) as GameObject;
        g.transform.parent = hp_text.transform.parent;

        g.GetComponent<UILabel>().text = "" + sh_text[ship.id];

        g.GetComponent<hp>().go(t);

        sh_text.Remove(ship.id);
    }

    /// <summary>
    /// Next free slot in each team's half of players; neither counter is ever reset.
    /// </summary>
    private int t1;
    private int t2;
    /// <summary>
    /// The team side fills players from index 0 upward and the other side from index 3 upward, one
    /// slot per call.
    /// </summary>
    public void addPlayer(Entity en, bool team)
    {
		if (team)
        {
            players[t1++].setEntity(en);
        }
        else
        {
			players[3+t2++].setEntity(en);
        }
    }

    /// <summary>
    /// Sums damage against one ship within a 0.25 s window: hits of 10 and 15 arriving together
    /// show one number, 25. Only the first hit starts the coroutine; later ones just replace the
    /// stored total.
    /// </summary>
    public void addHPAI(ShipController ship, int hp)
    {
        if (sh_text.ContainsKey(ship.id))
        {
            hp += sh_text[ship.id];
            sh_text.Remove(ship.id);
            sh_text.Add(ship.id, hp);
        }
        else
        {
            StartCoroutine(WaitandDo2(ship));
            sh_text.Add(ship.id, hp);
        }
    }

    /// <summary>
    /// Entity version of addHPAI, reached through the "addHP" KBEngine event registered in Awake.
    /// </summary>
    public void addHP(Entity entity, int hp)
    {
        if(sh_text.ContainsKey(entity.id))
        {
            hp += sh_text[entity.id];
            sh_text.Remove(entity.id);
            sh_text.Add(entity.id, hp);
        }
        else
        {
           StartCoroutine(WaitandDo(entity));
            sh_text.Add(entity.id, hp);
        }
    }

    /// <summary>
    /// Handles press and release of every control marked press in Awake, with the control chosen by
    /// substring of the GameObject name. A name can match more than one check, and every check that
    /// matches is applied.
    /// </summary>
    private void onPress(GameObject t, bool isPressed)
    {
        // A missing or dead ship ignores all pressed controls.
        if (ship == null || ship.hp <= 0)
        {
            return;
        }

        if (game.freshman)
        {
            // During tutorial steps 5 and 8, any press only advances the tutorial and controls
            // nothing.
            if (game.fresh_step == 5
                || game.fresh_step == 8)
            {
                if (isPressed)
                {
                    game.Next();
                }
                return;
            }
        }

        if (t.name.Contains("fire"))
        {
            // Firing changes only on a real transition. fire_down is set just on the press edge,
            // so a held button does not raise it again.
            if (ship.paokong.fire != isPressed)
            {
                ship.paokong.fire = isPressed;
                if (isPressed)
                {
                    ship.paokong.fire_down = isPressed;
                }
            }
        }

        if (t.name.Contains("yulei"))
        {
            ship.paokong.yulei = isPressed;
            
        }

        // Left and right hold a steering value only while pressed. Up and down here only reset the
        // gear-change delay and the drag accumulator, and the gear step itself comes from onDrag
        // or ButtonClick.
        if (isPressed)
        {
            if (t.name.Contains("left"))
            {
                ship.move.x = -1;
            }

            if (t.name.Contains("right"))
            {
                ship.move.x = 1;
            }
            if (t.name.Contains("down"))
            {
                ship.huandang_time = 0;
                tp = 0;
            }

            if (t.name.Contains("up"))
            {
                ship.huandang_time = 0;
                tp = 0;
            }
        }
        else
        {
            // Releasing the camera scroll area restores the damped first-drag behaviour in onDrag.
            if (t.name.Contains("scroll"))
            {
                last_scroll_time = 0;
                scroll = false;
            }

            if (t.name.Contains("down"))
            {
                tp = 0;
            }

            if (t.name.Contains("up"))
            {
                tp = 0;
            }
            if (t.name.Contains("left"))
            {
                ship.move.x = 0;
            }
            if (t.name.Contains("right"))
            {
                ship.move.x = 0;
            }
        }


    }

    /// <summary>
    /// Time of the first drag event on the scroll area; 0 means no drag has started.
    /// </summary>
    private float last_scroll_time = 0;
    /// <summary>
    /// True once a drag has carried past its first frame, so camera movement is no longer divided
    /// by 3.
    /// </summary>
    private bool scroll = false;

    /// <summary>
    /// Vertical drag distance accumulated on the up/down control since the last gear step or press.
    /// </summary>
    private float tp;

    /// <summary>
    /// Scroll drags move the camera. Vertical drags on the up/down control step the gear once they
    /// cover more than the control's collider height.
    /// </summary>
    private void onDrag(GameObject t, Vector2 p)
    {
        if (ship == null)
        {
            return;
        }
        if (t.name.Contains("scroll"))
        {
            // In the tutorial, camera scrolling is locked before step 4 and during steps 5, 7 and
            // 8.
            if (game.freshman)
            {
                if (game.fresh_step < 4)
                {
                    return;
                }
                else
                {
                    if (game.fresh_step == 7
                        || game.fresh_step == 8
                        || game.fresh_step == 5)
                    {
                        return;
                    }
                }
            }

            // At step 9 scrolling stays locked while tutorial image 4 is showing.
            if (game.fresh_step == 9)
            {
                if (game.tu[4].active)
                {
                    return;
                }
            }

            if (scroll)
            {
                ca.move = p;
            }
            else
            {
                // The first drag frame moves the camera at a third of the finger delta. Any drag
                // in a later frame sees Time.time past the stored start and switches to full
                // speed.
                ca.move = p/3;
                if (last_scroll_time == 0)
                {
                    last_scroll_time = Time.time;
                }
                if (Time.time - last_scroll_time > 0)
                {
                    scroll = true;
                }
            }
            return;
        }

        if (t.name.Contains("up") || t.name.Contains("down"))
        {
            if (ship == null || ship.hp <= 0)
            {
                return;
            }
            // Example: with a collider height of 100, drags of 40, 40 and 30 reach tp = 110. The
            // ship then steps one gear up and tp returns to 0, so a long swipe can step several
            // gears.
            tp += p.y;
            if (Mathf.Abs(tp) > t.GetComponent<BoxCollider>().size.y)
            {
                ship.move.y = tp > 0 ? 1 : -1;
                tp = 0;
                ship.huandang_time = 0;
            }
        }
    }

    public GameObject info_panel;
    public GameObject mission_info;

    private float up_time;

    public Color a;
    public Color b;
    public Color c;
    public Color d;
    public Color e;

    /// <summary>
    /// Activates t, then recurses into its children unless t carries NotShow. Such a node is shown
    /// itself, but its subtree keeps whatever state it had.
    /// </summary>
    void show(Transform t)
    {
        t.gameObject.active = true;

        if(t.GetComponent<NotShow>() != null)
        {
            return;
        }

        for(int i = 0;i < t.GetChildCount();i++)
        {
            show(t.GetChild(i));
        }
    }

    void on(GameObject g)
    {
        if (g != null)
        {
            show(g.transform);
        }
    }

    /// <summary>
    /// Plays the destroy icon only when the first id is the local player's entity id.
    /// </summary>
    public void onKilled(int id, int tar_id)
    {
        if (id == KBEngineApp.app.entity_id)
        {
            destroy_icon.go();
        }
    }

    /// <summary>
    /// Deactivates the whole hierarchy, including branches that show skipped for NotShow.
    /// </summary>
    private void off(GameObject g)
    {
        if (g != null)
        {
            g.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Count of health bars handed out; never decremented. It must stay below the pool size set in
    /// Start (game.sum - 1 in AI mode, otherwise 5).
    /// </summary>
    private int xuetiao_sum = 0;

    public void addXuetiao(ShipController ship, string name)
    {
        GameObject g = xuetiaos[xuetiao_sum++];
        g.transform.parent = xuetiao_item.transform.parent;
        g.transform.localScale = Vector3.one;
        g.GetComponent<NGUIXuetiaoItem>().setShip(ship, name);
    }

    public UILabel killed_by_txt;

    public void KilledBy(string name)
    {
        // The name is wrapped in NGUI colour markup, so it shows in red and the text after [-]
        // returns to the default colour.
        killed_by_txt.text = "killed by [ff0000]" + name+ "[-]";
    }

    /// <summary>
    /// Runs before Start, so game is still unset here; nothing in this method reads it.
    /// </summary>
    public override void Awake()
    {
        base.Awake();


        // Each DragAndPress child opts into press and drag handling separately.
        foreach(var p in GetComponentsInChildren<DragAndPress>())
        {
            if (p.press)
            {
                UIEventListener.Get(p.gameObject).onPress += onPress;
            }
            if (p.drag)
            {
                UIEventListener.Get(p.gameObject).onDrag += onDrag;
            }
        }

        // Each string names both the event and the method on this object that handles it, so
        // renaming a handler breaks its event. OnDestroy removes all of them.
        KBEngine.Event.registerOut("addHP", this, "addHP");

        KBEngine.Event.registerOut("onKilled", this, "onKilled");
        KBEngine.Event.registerOut("onBackToAccount", this, "onBackToAccount");
        KBEngine.Event.registerOut("onGameOver", this, "onGameOver");
        KBEngine.Event.registerOut("KilledBy", this, "KilledBy");


        yulei.d = d;
        yulei.e = e;
        // Sprite on the gear anchor, whose name LateUpdate changes to show the current gear.
        dang_icon = gear.GetComponent<UISprite>();

        xuetiao_scroll = xuetiao.GetComponent<SpriteScroll>();


        kills_txt.setNum((int)0);
        damage_txt.setNum((int)0);

        shoot_ships = new List<GameObject>();

        // 15 minimap ship icons and, below, 10 box icons are created up front. new_icon and
        // new_Box take from these pools and never create more.
        for (int i = 0; i < 15; i++)
        {
            GameObject g = (GameObject)Instantiate(shoot_ship);
            shoot_ships.Add(g);
            g.transform.parent = shoot_ship.transform.parent;
            g.transform.localScale = Vector3.one;
        }

        box_icons = new List<GameObject>();

        for (int i = 0; i < 10; i++)
        {
            GameObject g = (GameObject)Instantiate(box_icon);
            box_icons.Add(g);
            // Box icons share the ship icons' parent so both sit on the same minimap.
            g.transform.parent = shoot_ship.transform.parent;
            g.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Shows or hides the death overlay, except in AI mode, where the call does nothing.
    /// </summary>
    public void Die(bool t)
    {
        if (game.ai)
        {
            return;
        }

        if (t)
        {
            on(die);
        }
        else
        {
            off(die);
        }
    }

    [HideInInspector]
    public bool start = false;

    /// <summary>
    /// Resets the HUD for a new round and sets start, which lets LateUpdate and ButtonClick run.
    /// </summary>
    public void GameStart()
    {
        start = true;

        off(Mission_complete);
        off(Mission_failed);
        off(setting_panel);
        off(quit_panel);
        off(info_panel);
        off(rate_panel);
        off(help_panel);
        off(top);
        off(die);

        // Outside the tutorial, AI mode keeps mission_info visible, disables the listed panels and
        // freezes time. back() undoes this when mission_info is dismissed.
        if (game.ai && !game.freshman)
        {
            foreach (UIPanel p in panel)
            {
                p.enabled = false;
            }
            Time.timeScale = 0;
        }
        else
        {
            off(mission_info);
        }

        // The templates are hidden so only the pooled clones ever show on the map.
        shoot_ship.active = false;
        box_icon.active = false;

        foreach (GameObject sh in shoot_ships)
        {
            sh.SetActiveRecursively(false);
        }

        foreach (GameObject box in box_icons)
        {
            box.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Restores the time scale because GameStart, ChangeSetting and the help panel can leave it at
    /// 0.
    /// </summary>
    public void OnDestroy()
    {
        KBEngine.Event.deregisterOut(this);
        Time.timeScale = 1.0f;
        ClientApp.instance.game = false;
    }

    /// <summary>
    /// Binds one Condition display to each turret in order. conditions must have at least as many
    /// entries as the ship has turrets.
    /// </summary>
    public void setShip(ShipController ship)
    {
        this.ship = ship;
        int i = 0;
        foreach (paota pao in ship.paokong.paotas)
        {
            conditions[i].p = pao;
            on(conditions[i].gameObject);
            conditions[i].d = d;
            conditions[i].e = e;
            i++;
        }
    }


    /// <summary>
    /// Places one ship's minimap icon. Enemies show only while detected and alive, while allies
    /// keep their current visibility.
    /// </summary>
    private void xiaoditu(ShipItem s, bool duiyou)
    {
        ShipController ship = s.ship;
        UIAnchor icon = s.icon;
        if (!duiyou)
        {
            icon.gameObject.active = ship.detected && ship.hp > 0;
        }

        // Shifts world x and z from [-map_size, map_size] to [0, 2*map_size], then scales them to
        // 0..1.
        float x = ship.transform.position.x + game.changjing.map_size;
        float y = ship.transform.position.z + game.changjing.map_size;

        x = x / game.changjing.map_size/ 2.0f;
        y = y / game.changjing.map_size/ 2.0f;

        // Example: with map_size 500, x = 0 gives 0.5, which maps to 0.525. z = 500 gives 1, which
        // maps to -0.05 at the top. Mathf.Lerp clamps, so ships outside the map stick to the edge.
        x = Mathf.Lerp(0.05f,1.0f,x);
        y = Mathf.Lerp(-1,-0.05f,y);

        icon.relativeOffset = new Vector2(x,y);

        // Turns the icon by the ship's heading, with a 90 degree offset between world yaw and
        // screen rotation.
        icon.transform.localEulerAngles = new Vector3(0,0,-ship.transform.localEulerAngles.y + 90);
    }

    /// <summary>
    /// Hides the icon and returns it to the pool for reuse by new_icon.
    /// </summary>
    public void ShipDestory(GameObject g)
    {
        g.SetActiveRecursively(false);
        shoot_ships.Add(g);
    }

    public void BoxDestory(GameObject g)
    {
        g.SetActiveRecursively(false);
        box_icons.Add(g);
    }

    /// <summary>
    /// Takes the front icon from the pool, so at least one must be free. type selects the class
    /// sprite, and "turrets" shrinks the icon. Team 0 becomes the camera marker's container, team 1
    /// is tinted green and team 2 red.
    /// </summary>
    public UIAnchor new_icon(int team, string type)
    {
        GameObject q = shoot_ships[0];
        shoot_ships.RemoveAt(0);

        q.SetActiveRecursively(true);

        if (type.Equals("dd"))
        {
            q.GetComponent<UISprite>().spriteName = "tubiao_quzhu";
        }
        if (type.Equals("bb"))
        {
            q.GetComponent<UISprite>().spriteName = "tubiao_zhanlie";
        }

        if (type.Equals("ca"))
        {
            q.GetComponent<UISprite>().spriteName = "tubiao_xunyang";
        }

        if (type.Equals("turrets"))
        {
            q.GetComponent<UIStretch>().relativeSize = new Vector2(0.04f, 0.04f);
        }

        if (team == 0)
        {
            cam.container = q;
        }

        if (team == 1)
        {
            q.GetComponent<UISprite>().color = Color.green;
        }

        if (team == 2)
        {
            q.GetComponent<UISprite>().color = Color.red;
        }

        return q.GetComponent<UIAnchor>();
    }

    /// <summary>
    /// Takes a pooled box icon and places it on the minimap at the given object's position, using
    /// the same mapping as xiaoditu. type 1 to 4 picks the sprite.
    /// </summary>
    public GameObject new_Box(int type, GameObject ship)
    {
        GameObject q = box_icons[0];
        box_icons.RemoveAt(0);

        q.SetActiveRecursively(true);

        UIAnchor icon = q.GetComponent<UIAnchor>();
        icon.enabled = true;

        float x = ship.transform.position.x + game.changjing.map_size;
        float y = ship.transform.position.z + game.changjing.map_size;

        x = x / game.changjing.map_size / 2.0f;
        y = y / game.changjing.map_size / 2.0f;

        x = Mathf.Lerp(0.05f, 1.0f, x);
        y = Mathf.Lerp(-1, -0.05f, y);

        icon.relativeOffset = new Vector2(x, y);
        if (type == 1)
        {
            q.GetComponent<UISprite>().spriteName = "xiaotu_yinbi";
        }
        if (type == 2)
        {
            q.GetComponent<UISprite>().spriteName = "xiaotu_gongji";
        }
        if (type == 3)
        {
            q.GetComponent<UISprite>().spriteName = "xiaotu_sudu";
        }
        if (type == 4)
        {
            q.GetComponent<UISprite>().spriteName = "xiaotu_jiaxue";
        }

        return q;
    }

    void Start()
    {
        if (game == null)
        {
            game = GameController.instance;
        }

        // In AI mode the player list and info button are hidden, and the solo target shows only
        // outside the tutorial.
        playerInfo.SetActiveRecursively(!game.ai);
        alone_target.SetActiveRecursively(game.ai & !game.freshman);
        info_button.active = !game.ai;

        hp_text.active = false;

        if (game.ai)
        {
            // AI mode needs one health bar per opponent (game.sum - 1), while networked play
            // always builds 5.
            xuetiaos = new GameObject[game.sum - 1];
            for (int i = 0; i < game.sum - 1; i++)
            {
                GameObject g = (GameObject)Instantiate(danji_xuetiao);
                xuetiaos[i] = g;
            }
        }
        else
        {
            xuetiaos = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                GameObject g = (GameObject)Instantiate(xuetiao_item);
                xuetiaos[i] = g;
            }
        }
    }


    /// <summary>
    /// Handles the server's game-over event. It stores the result data for the Loading scene but
    /// does not load it; back() loads it once over is set.
    /// </summary>
    public void onGameOver(Dictionary<string,object> info)
    {
        sceneManager.SetSceneParams("Loading", new Hashtable { 
                { "Scene", "test" },
                { "Data",info}
        });
        // over stops LateUpdate's HUD refresh and makes back() go straight to Loading.
        over = true;
        game.ca.enabled = false;

        on(info_panel);

        off(die);

        game.quit = true;

        game.time = 0;
    }

    private bool over = false;

    /// <summary>
    /// Returns to the Loading scene with only the scene name, without result data.
    /// </summary>
    public void onBackToAccount(Entity en)
    {
        sceneManager.SetSceneParams("Loading", new Hashtable { { "Scene", "test" } });
        Application.LoadLevel("Loading");
    }

    public void rate()
    {
        on(rate_panel);
    }

    public void aimShow(bool show)
    {
        aim_panel.SetActiveRecursively(show);
    }


    /// <summary>
    /// Toggles the settings panel. In AI mode it also pauses while the panel is open and resumes
    /// when it closes.
    /// </summary>
    public void ChangeSetting()
    {
        setting_panel.SetActiveRecursively(!setting_panel.active);
        if (game.ai)
        {
            if (setting_panel.active)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    public NGUIPlayerItem[] players;

    public Buff gongji;
    public Buff sudu;

    /// <summary>
    /// Escape key and back button handler. In the tutorial it only quits at the final step 11.
    /// Otherwise it closes the first open overlay in priority order and opens the settings toggle
    /// when none is open.
    /// </summary>
    public void back()
    {
        if (game.freshman)
        {
            if (game.fresh_step == 11)
            {
                quit();
            }
        }
        else
        {
            if (matching.active)
            {
                quit();
            }
            else if (over)
            {
                Application.LoadLevel("Loading");
            }
            else if (help_panel.active)
            {
                off(help_panel);
                Time.timeScale = 1;
            }
            else if (info_panel.active)
            {
                off(info_panel);
            }
            else if (quit_panel.active)
            {
                off(quit_panel);
            }
            else if (mission_info.active)
            {
                off(mission_info);
                Time.timeScale = 1;
                foreach (UIPanel p in panel)
                {
                    p.enabled = true;
                }
            }
            else
            {
                ChangeSetting();
            }
        }
    }

    public GameObject Mission_complete;
    public GameObject Mission_failed;
    public GameObject all;

    public TimeToClose border_alarm;
    public Color tiandan;

    /// <summary>
    /// Runs after other updates so the HUD reflects this frame's ship state, and stays idle until
    /// GameStart.
    /// </summary>
    void LateUpdate()
    {
        if (!start)
        {
            return;
        }
        
        // Escape still works after game over, so the player can leave the result screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            back();
        }

        if (over)
        {
            return;
        }

        #region 设置飞机信息

        if (ship != null)
        {
            // Reticle fill follows the reload fraction. It turns green when fully loaded while
            // ca.p is above 0, and dark grey when ca.p is not positive.
            zhunxing.fillAmount = ship.paokong.reload;
            if (ca.p > 0)
            {
                if (zhunxing.fillAmount == 1)
                {
                    zhunxing.color = Color.green;
                }
                else
                {
                    zhunxing.color = tiandan;
                }
            }
            else
            {
                zhunxing.color = new Color(0.2f, 0.2f, 0.2f, 1);
            }

            // Example: gear 3 shows "speed_button", while gear 1 shows "dangwei03" because the
            // suffix is 4 minus the gear.
            gear.relativeOffset = new Vector2(gear.relativeOffset.x, gears[(int)ship.dang]);
            if (ship.dang == 3)
            {
                dang_icon.spriteName = "speed_button";
            }
            else
            {
                dang_icon.spriteName = "dangwei0" + (4 - (int)ship.dang);
            }

            this.hp.text = "HP:" + Mathf.Floor(ship.hp) + "/" + Mathf.Floor(ship.max_hp);

            // xue holds last frame's HP, so any drop replays the been-attacked tween from the
            // start.
            if (xue > ship.hp)
            {
                been_attacked.ResetToBeginning();
                been_attacked.enabled = true;
            }

            xue = ship.hp;

            xuetiao_scroll.changeNum(ship.hp / ship.max_hp);

            float p = ship.hp / ship.max_hp;
            // Health colour bands: a above 66%, b above 33%, c otherwise.
            if (p > 0.66)
            {
                xuetiao.color = a;
            }
            else if (p > 0.33)
            {
                xuetiao.color = b;
            }
            else
            {
                xuetiao.color = c;
            }

            // Clears the drag delta set by onDrag, so a stale delta does not carry into the next
            // frame.
            ca.move = Vector2.zero;

            speed.text = (ship.speed * 15.0f).ToString("F1") + "ft";
            kills_txt.changeNum(ship.kills);
            damage_txt.changeNum(ship.damage);
        }

        #endregion



        // Minimap icons are not updated during the tutorial.
        if (!game.freshman)
        {
            foreach (ShipItem t in game.ally_ships)
            {
                xiaoditu(t, true);
            }

            foreach (ShipItem t in game.enemy_ships)
            {
                xiaoditu(t, false);
            }
        }

        // Rotates the camera marker with the camera's yaw, using the same offset as the ship
        // icons.
        cam.transform.localEulerAngles = new Vector3(0, 0, -ca.transform.eulerAngles.y + 90);

        // The clock shows the absolute value, so a negative game.time also counts up on screen.
        int time = Mathf.FloorToInt(game.time);
        if (time < 0)
        {
            time = -time;
        }

        // In the last 30 seconds the timer blinks: tx flips every 0.5 s and the alpha fades in or
        // out over that half second.
        if (time < 30 && game.time > 0)
        {
            float new_shan = Time.time;
            if (new_shan - shan > 0.5)
            {
                tx *= -1;
                shan = new_shan;
            }

            float ss = Time.time - shan;

            if (tx == 1)
            {
                this.time.alpha = Mathf.Lerp(0, 1, ss/0.5f);
            }
            else
            {
                this.time.alpha = Mathf.Lerp(1, 0, ss/0.5f);
            }

        }

        // Example: game.time 125.7 floors to 125 and shows "02:05".
        this.time.text = (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
        tem1.text = "" + game.s1;
        tem2.text = "" + game.s2;


    }

    /// <summary>
    /// Networked play loads Loading with only the scene name. AI mode also adds the result of
    /// game.over() as Data outside the tutorial.
    /// </summary>
    public void quit()
    {
        if (!game.ai)
        {
            off(quit_panel);
            game.quit = true;
            sceneManager.SetSceneParams("Loading", new Hashtable { { "Scene", "test" } });
            Application.LoadLevel("Loading");
        }
        else
        {
            Hashtable pars = new Hashtable { { "Scene", "test" } };
            sceneManager.SetSceneParams("Loading", pars);

            if (game.ai && !game.freshman)
            {
                pars.Add("Data", game.over());
            }

            Application.LoadLevel("Loading");
        }
    }

    private float last_click_time = 0;
    /// <summary>
    /// Returns true when the click is handled and false for names this panel does not know. Before
    /// GameStart every click is swallowed.
    /// </summary>
    public override bool ButtonClick(UIEvent button)
    {
        if (!start)
        {
            return true;
        }

        // Fire and torpedo buttons skip the click sound, since they are pressed repeatedly.
        if (!button.name.Equals("shoot_fire_button")
            && !button.name.Equals("shoot_yulei_button"))
        {
            AudioManager.Instance.click();
        }

        if (game.freshman)
        {
            // Skipping the tutorial jumps to the final step 11 and opens the rate panel.
            if (button.name.Contains("skip"))
            {
                FlurryLogger.Instance.Tutorial("Skip");
                game.Skip();
                game.fresh_step = 11;

                rate();

                Saber.Constant.MyEnvironment.GetInstance().NoviceguidanceFinish();

            }
            else
            {
                if (button.name.Equals("shoot_aim_button"))
                {
                    ca.Change();
                    if (game.fresh_step == 9)
                    {
                        game.Next();
                    }
                }
                else
                {
                    // At step 11 only back and rate are accepted, and both leave the scene.
                    if (game.fresh_step == 11)
                    {
                        if (button.name.Equals("back"))
                        {
                            quit();
                        }
                        else if (button.name.Equals("rate_button"))
                        {
                            quit();
                            testAndroid.Rate();
                            FlurryLogger.Instance.Rate_Click ();
                        }
                    }
                }
            }
        }
        else
        {
            if (button.name.Equals("quit"))
            {
                // In AI mode quit leaves at once, while networked play first asks for
                // confirmation.
                if (game.ai)
                {
                    quit();
                }
                else {
					on(quit_panel);
					off(setting_panel);
				}

            }
            else if (button.name.Equals("help"))
            {
                // Help shows the info and torpedo sections only when their buttons are visible.
                on(help_panel);
                if (info_button.active)
                {
                    on(info_help);
                }

                if (yulei_button.active)
                {
                    on(yulei_help);
                }
                off(setting_panel);
            }
            else if (button.name.Equals("quit_yes"))
            {
                quit();
            }
            else if (button.name.Equals("shoot_setting_icon"))
            {
                ChangeSetting();
            }
            else if (button.name.Contains("back"))
            {
                back();
            }
            else if (button.name.Equals("shoot_info_button"))
            {
                if (!game.ai)
                {
                    on(info_panel);
                }
            }
            else if (button.name.Equals("shoot_fire_button"))
            {
            }
            else if (button.name.Equals("shoot_left_button"))
            {
            }
            else if (button.name.Equals("shoot_right_button"))
            {
            }
            else if (button.name.Equals("shoot_aim_button"))
            {
                ca.Change();
            }
            else if (button.name.Equals("shoot_up_button"))
            {
                // Tapping up or down steps one gear at a time and restarts the gear-change delay,
                // like a long enough drag in onDrag.
                ship.move.y = 1;
                ship.huandang_time = 0;
            }
            else if (button.name.Equals("shoot_down_button"))
            {
                ship.move.y = -1;
                ship.huandang_time = 0;
            }
            else
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// HP seen last frame, used to detect damage.
    /// </summary>
    private float xue;
    /// <summary>
    /// Time of the last blink flip, and below it the blink direction (1 fades in, -1 fades out).
    /// </summary>
    private float shan;
    private int tx = 1;

    private UISprite dang_icon;

    /// <summary>
    /// Panels disabled while the AI-mode mission briefing is shown.
    /// </summary>
    public UIPanel[] panel;
}
