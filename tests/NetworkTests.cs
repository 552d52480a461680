/*
 * Checks the client's connection handling: login credentials, generated or taken from the save,
 * login retries, reports sent after login, avatar and account requests, the download port and the
 * single ClientApp instance. Tests read printed server traffic or Server.calls. Failures are
 * driven through Server.online, Server.Drop and fired events.
 */
using Object = UnityEngine.Object;
using System.IO;
using System.Linq;
using KBEngine;
using Saber.Web;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTest
{
    /// <summary>
    /// Number of times an exact call string appears in Server.calls.
    /// </summary>
    static int Count(string call)
    {
        return Server.calls.Count(c => c == call);
    }

    [Fact]
    public void FirstRunCredentialsAreSavedAndSavedOnesAreReused()
    {
        // The first start generates a twelve-character name and password of lowercase letters and
        // digits, saves them under persistentDataPath and logs in with that name. After ClientApp
        // is destroyed, a name written to the save is used on the next load.
        string first = Output(() => StartGame());
        string name = FileUtils.getInstance().ReadFile("user_name");
        Assert.Matches("^[a-z0-9]{12}$", name);
        Assert.Matches("^[a-z0-9]{12}$", FileUtils.getInstance().ReadFile("password"));
        Assert.Contains("server <- login(" + name + ")", first);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "user_name")));

        Object.Destroy(ClientApp.instance.gameObject);
        Host.Wait(0.1f);
        FileUtils.getInstance().WriteFile("user_name", "alice");
        Assert.Contains("server <- login(alice)", Output(() => { Application.LoadLevel("test"); Host.Wait(0.2f); }));
    }

    [Fact]
    public void LoginIsRetriedEveryFifteenSecondsAndFailureSixMakesNewCredentials()
    {
        Server.online = false;
        // With the server offline for 30 s, three logins appear at a spacing of 15 s. Fifteen
        // seconds after it comes back, the client is connected.
        Assert.Equal(3, Output(() => { StartGame(); Host.Wait(30); }).Split("server <- login(").Length - 1);
        Server.online = true;
        Host.Wait(15);
        Assert.True(KBEngineApp.app.isConnect());
        Assert.Equal(2, ClientApp.instance.time);

        string name = FileUtils.getInstance().ReadFile("user_name");
        // Failure code 5 keeps the saved name; failure code 6 replaces it.
        KBEngine.Event.fireOut("onLoginFailed", 5);
        Assert.Equal(name, FileUtils.getInstance().ReadFile("user_name"));
        KBEngine.Event.fireOut("onLoginFailed", 6);
        Assert.NotEqual(name, FileUtils.getInstance().ReadFile("user_name"));
    }

    [Fact]
    public void AnAccountResendsPurchasesReportsALevelAndSwitchesTheOfferOn()
    {
        StartGame();
        // Two queued purchases and two waiting levels, with only level 3 complete, give four calls
        // within 5 s in the asserted order. The recharge is sent again within the next 5 s, and
        // level 4 is never reported.
        Env.chongzhi_list.AddRange(new[] { "LimitedOfferBuy", "6" });
        Env.wait_list.AddLast("3");
        Env.wait_list.AddLast("4");
        Env.getLevel(3).complete = 1;
        Host.Wait(5);
        Assert.Equal(new[] { "LimitedOfferBuy()", "Recharge(6)", "LevelComplete(3)", "LimitedOfferOn()" }, Server.calls);
        Assert.True(Env.Limited_show);
        Host.Wait(5);
        Assert.Equal(2, Count("Recharge(6)"));
        Assert.Equal(0, Count("LevelComplete(4)"));
    }

    [Fact]
    public void AnAvatarQuitsItsShipOutsideAGameAndAnAccountAsksForOne()
    {
        StartGame();
        // As an avatar outside a game, the client sends QuitShip three times in 6.5 s. After a
        // drop it becomes an Account, which requests a game for Env.Ship on entering ri and asks
        // again 3 s later.
        Server.MakeAvatar();
        Host.Wait(6.5f);
        Assert.Equal(3, Count("QuitShip()"));

        Server.Drop();
        Host.Wait(3);
        Assert.IsType<Account>(KBEngineApp.app.player());
        Env.Ship = 7;
        Application.LoadLevel("Loading");
        SceneLoad("ri");
        Assert.True(ClientApp.instance.game);
        Assert.Equal(1, Count("selectAvatarGame(7)"));
        Host.Wait(3);
        Assert.Equal(2, Count("selectAvatarGame(7)"));
    }

    /// <summary>
    /// Sets the scene the Loading scene moves on to, then waits 0.2 s.
    /// </summary>
    static void SceneLoad(string scene)
    {
        Saber.Scenes.SceneManager.GetInstance().SetSceneParams("Loading", new System.Collections.Hashtable { { "Scene", scene } });
        Host.Wait(0.2f);
    }

    [Fact]
    public void ADropDuringAMatchReturnsToTheMenuWithTheNetworkMessage()
    {
        StartGame();
        Application.LoadLevel("Loading");
        SceneLoad("ri");
        // A drop during ri returns to the test scene within 2.2 s, and the message shows after
        // another 1.1 s.
        Server.Drop();
        Host.Wait(2.2f);
        Assert.Equal("test", Application.loadedLevelName);
        Host.Wait(1.1f);
        Assert.Equal("Network connection failed!", Get<UILabel>("pop_text").text);
    }

    [Fact]
    public void TheDownloadPortIsSetUnlessItIsEighty()
    {
        // Port 80 leaves Common.urlPort empty; port 8080 becomes ":8080".
        foreach (string port in new[] { "80", "8080" })
        {
            Common.urlPort = "";
            ClientApp app = new GameObject("ClientApp").AddComponent<ClientApp>();
            app.download_res_url_port = port;
            Host.Wait(0.1f);
            Assert.Equal(port == "80" ? "" : ":8080", Common.urlPort);
            Object.Destroy(app.gameObject);
            Host.Wait(0.1f);
        }
    }

    [Fact]
    public void ASecondClientDestroysItselfAndTheFirstEndsThePlugin()
    {
        StartGame();
        ClientApp first = ClientApp.instance;
        Application.LoadLevel("test");
        Host.Wait(0.2f);
        // The reload keeps the first ClientApp, with exactly one root carrying the component.
        Assert.Same(first, ClientApp.instance);
        Assert.Single(Engine.Roots(), g => g.GetComponent<ClientApp>() != null);

        string name = FileUtils.getInstance().ReadFile("user_name");
        Object.Destroy(first.gameObject);
        // One frame after the first client is destroyed, KBEngineApp.app is null, and failure code
        // 6 no longer replaces the saved name.
        Engine.Frame(Host.FrameTime);
        Assert.Null(KBEngineApp.app);
        KBEngine.Event.fireOut("onLoginFailed", 6);
        Assert.Equal(name, FileUtils.getInstance().ReadFile("user_name"));
    }
}
