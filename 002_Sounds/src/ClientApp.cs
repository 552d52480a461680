/*
 * Keeps one client object that logs in to the KBEngine server with a name and password stored
 * through FileUtils, making a random pair on first run and again when login fails with code 6.
 * While there is no player entity or no connection, Update fires a login every 15 seconds. Once
 * connected, it calls QuitShip on an Avatar player or selectAvatarGame on an Account player, at
 * most once per 3 seconds. While the player is an Account, it also sends queued chongzhi_list and
 * wait_list entries and may switch the limited offer on, each throttled to 5 seconds, using state
 * shared in the MyEnvironment singleton.
 */
using UnityEngine;
using KBEngine;
using System.Collections;
using Saber.Constant;
using Saber.Scenes;
using System;
using Saber.Controller;
using Saber.Web;
using Saber.Network;
using AdUnion;
using Saber.Config;

public partial class ClientApp : KBEMain
{
    /// <summary>
    /// Set by the first initKBEngine call; any later copy destroys its own game object, and
    /// OnDestroy only shuts the engine down for this instance.
    /// </summary>
    public static ClientApp instance = null;
    public string download_res_url_port = "80";
    private FileUtils file = FileUtils.getInstance();
    private string user_name;
    private string password;
    /// <summary>
    /// Seconds until the next login attempt. It starts at 0, so the first disconnected frame logs
    /// in at once, and it is held at 2 while connected, so a dropped connection retries within 2
    /// seconds.
    /// </summary>
    public float time = 0.0f;
    private MyEnvironment en;

    float last_time = 0.0f;

    /// <summary>
    /// Holds the Time.time of the last pass over chongzhi_list; no code here removes entries, so
    /// they are sent again every 5 seconds.
    /// </summary>
    public float chongzhi_time = 0.0f ;

    /// <summary>
    /// Copies en.wait_list.Count, but only on frames that get past the disconnected branch, which
    /// returns early.
    /// </summary>
    public int wait_list = 0;
    /// <summary>
    /// Once true, it stays true here, so a connected Account is sent to selectAvatarGame on every
    /// 3-second check.
    /// </summary>
    public bool game = false;
    public float check_time = 0.0f;

    public override void initKBEngine()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        en = MyEnvironment.GetInstance();
        instance = this;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Example: a port of "8080" gives Common.urlPort ":8080", and "80" leaves it unchanged.
        if (download_res_url_port != "80")
        {
            Common.urlPort = ":" + download_res_url_port;
        }

        base.initKBEngine();
        
        user_name = file.ReadFile("user_name");
        password = file.ReadFile("password");

        // A null name means nothing was stored; the new pair is saved so later launches reuse it.
        if (user_name == null)
        {
            user_name = randString();
            password = randString();
            file.WriteFile("user_name", user_name);
            file.WriteFile("password", password);
        }

        KBEngine.Event.registerOut("onLoginFailed", this, "onLoginFailed");
    }

    void OnDestroy()
    {
        // 如果这是本身发生了销毁行为
        if (this != instance)
            return;

        // 如果已经开始情况KBEngine插件， 那么我们需要终止它
        if (KBEngine.KBEngineApp.app != null)
        {
            KBEngine.KBEngineApp.app.destroy();
            KBEngine.KBEngineApp.app = null;
        }

        // 注销所有事件
        KBEngine.Event.deregisterOut(this);
    }

    void Update()
    {
        
        check_time -= Time.deltaTime;

        if (KBEngine.KBEngineApp.app.player() == null || !KBEngine.KBEngineApp.app.isConnect())
        {
            en.network_delay = -1000;
            time -= Time.deltaTime;

            if (time <= 0.0f)
            {
                // The current time text goes along as UTF-8 bytes in the extra data slot.
                KBEngine.Event.fireIn("login",
                                      user_name,
                                      password,
                                      System.Text.Encoding.UTF8.GetBytes(DateTime.Now.ToString()));
                time = 15.0f;

                KBEngine.Event.fireOut("onLogin");

                // In scene "ri", a lost connection also loads "Loading" with "test" as the target
                // scene and sets DisableConnect.
                if (Application.loadedLevelName.Equals("ri"))
                {
                    Hashtable table = new Hashtable();
                    table.Add("Scene", "test");
                    SceneManager.GetInstance().SetSceneParams("Loading", table);
                    Application.LoadLevel("Loading");

                    MyEnvironment.GetInstance().DisableConnect = true;
                }
            }
            return;
        }
        else
        {
            time = 2.0f;
            if (KBEngine.KBEngineApp.app.isConnect() && check_time<0)
            {

                Entity entity = KBEngine.KBEngineApp.app.player();
                
                if (entity!=null && entity is KBEngine.Avatar && !game)
                {
                    entity.baseCall("QuitShip");
                    check_time = 3f;
                }


                if (entity != null && entity is Account && Application.loadedLevelName.Equals("ri") && !GameController.instance.quit)
                {
                    game = true;
                }

                if (entity != null && entity is Account && game)
                {
                    (entity as Account).selectAvatarGame(en.Ship);
                    check_time = 3f;
                }
                
            }
            if (gameapp.player() != null && gameapp.player() is Account)
            {
                // Keys containing LimitedOfferBuy are called as base method names, and the others
                // are passed to Recharge.
                if ((Time.time - chongzhi_time) > 5.0f && en.chongzhi_list.Count > 0)
                {
                    chongzhi_time = Time.time;
                    foreach (string key in en.chongzhi_list)
                    {
                        if (key.Contains("LimitedOfferBuy")) {
                            gameapp.player().baseCall(key);
                        }
                        else
                        {
                            gameapp.player().baseCall("Recharge", key);
                        }
                    }
                }

                if ((Time.time - last_time) > 5.0f)
                {
                    if (en.wait_list.Count > 0)
                    {
                        last_time = Time.time;
                        // Only the first queued level is sent, and int.Parse throws on text that
                        // is not a number.
                        int level = int.Parse(en.wait_list.First.Value);
                        gameapp.player().baseCall("LevelComplete", level);
                    }

                    // An offer time of 0 with level 3 complete turns the offer on, and resetting
                    // last_time delays the next check by 5 seconds.
                    double t = (double)KBEngine.KBEngineApp.app.player().getDefinedProperty("limited_offer_time");
                    if (t == 0.0f && en.getLevel(3).complete == 1)
                    {
                        last_time = Time.time;
                        KBEngine.KBEngineApp.app.player().baseCall("LimitedOfferOn");
                        en.Limited_show = true;
                    }

                }

            }

        }

        wait_list = en.wait_list.Count;

    }

    /// <summary>
    /// Twelve random letters and digits, for a new account's name or password.
    /// </summary>
    private string randString()
    {
        const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
        char[] s = new char[12];
        for (int i = 0; i < s.Length; i++)
        {
            // Range with int bounds excludes the maximum, so indexes stay within 0 to 35.
            s[i] = chars[UnityEngine.Random.Range(0, chars.Length)];
        }
        return new string(s);
    }

    public void onLoginFailed(UInt16 code)
    {
        // 账号早已存在，那么我们随机用户名和密码，帮助用户生成一个
        if (code == 6)
        {
            user_name = randString();
            password = randString();
            file.WriteFile("user_name", user_name);
            file.WriteFile("password", password);
        }
    }
}
