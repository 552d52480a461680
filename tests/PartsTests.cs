/*
 * Exercises single scene components: timed effects, the tutorial camera flight, harbour crane
 * motion, the pop text, the sprite fill animation and the tap marker. Each test either starts a
 * level or builds its own objects. It then steps time with Host waits and checks positions,
 * angles, alpha and visibility.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
    [Fact]
    public void AnExplosionAndASplashGoBackToTheGameWhenTheirTimeRunsOut()
    {
        StartGame();
        StartLevel();
        // At 0.7 s after the level starts, both effects are shown; by 1.1 s, both are gone.
        Host.Wait(0.7f);
        Assert.True(Shown("baozha_effect") && Shown("shuihua_effect"));
        Host.Wait(0.4f);
        Assert.False(Shown("baozha_effect") || Shown("shuihua_effect"));
    }

    [Fact]
    public void TheTutorialCameraFliesTheShortWayRoundAndHandsOn()
    {
        // An inactive GameController with an empty tu array is installed as
        // GameController.instance, and the end of the flight is read from its fresh_step.
        GameController game = new GameObject("game") { active = false }.AddComponent<GameController>();
        game.tu = new GameObject[0];
        GameController.instance = game;
        var target = new GameObject("target");
        target.transform.position = new Vector3(30, 0, 0);
        target.transform.eulerAngles = new Vector3(0, 10, 0);
        CamFreshman flight = new GameObject("flight").AddComponent<CamFreshman>();
        // The flight starts at yaw 350 and the target faces 10. At 1.5 s, x is 15, halfway to 30,
        // and the yaw is within 2 degrees of 0, so the turn passes through 0 rather than 180.
        flight.transform.eulerAngles = new Vector3(0, 350, 0);
        flight.t = target.transform;
        flight.go();
        Host.Wait(1.5f);
        Assert.Equal(15, flight.transform.position.x, 0);
        Assert.True(flight.transform.eulerAngles.y < 2 || flight.transform.eulerAngles.y > 358);
        Assert.Equal(0, game.fresh_step);
        // By 3.1 s, fresh_step is 1, the flight object is hidden and it sits exactly at the
        // target's position and angles.
        Host.Wait(1.6f);
        Assert.Equal(1, game.fresh_step);
        Assert.False(Shown("flight"));
        Assert.Equal(new Vector3(30, 0, 0), flight.transform.position);
        Assert.Equal(new Vector3(0, 10, 0), flight.transform.eulerAngles);
    }

    [Fact]
    public void TheHarbourCranesPauseMoveAndTurnWithinTheirBounds()
    {
        StartGame();
        Transform crane = Find("crane").GetComponent<CamerSimulate>().target;
        Transform arm = Find("crane").GetComponent<CamerSimulate>().jixieshou;
        Transform turner = Find("crane_arm").GetComponent<CamerSimulate>().jixieshou;
        bool moved = false, turned = false, turnerStill = false, turnerTurned = false;
        // 900 steps of 0.0333 s cover about 30 s. The move per step times 30 gives units per
        // second; for example, a step of 0.04 is 1.2 per second.
        for (int i = 0; i < 900; i++)
        {
            float z = crane.position.z, yaw = arm.eulerAngles.y, turn = turner.eulerAngles.y;
            Host.Run("wait 0.0333");
            float speed = System.Math.Abs(crane.position.z - z) * 30;
            Assert.InRange(crane.position.z, -8.001f, 8.001f);
            // The speed must be zero, between 0.7 and 1.5, or the crane must sit at a bound of ±8.
            Assert.True(speed < 0.001f || (speed > 0.69f && speed < 1.51f) || System.Math.Abs(System.Math.Abs(crane.position.z) - 8) < 0.001f);
            moved |= speed > 0.5f;
            turned |= yaw != arm.eulerAngles.y;
            // The arm turns only while the crane is still. The crane_arm object's turner must both
            // rest and turn at some point in the run.
            Assert.True(speed < 0.001f || yaw == arm.eulerAngles.y);
            turnerStill |= turn == turner.eulerAngles.y;
            turnerTurned |= turn != turner.eulerAngles.y;
        }
        Assert.True(moved && turned && turnerStill && turnerTurned);
    }

    [Fact]
    public void APopTextPopsAndFadesAfterItsTime()
    {
        StartGame();
        PopText pop = MainButton.instance.pop_text;
        UILabel label = pop.GetComponent<UILabel>();
        // After a one-second wait the event fires. The label grows from scale zero to full within
        // 0.6 s, is still opaque at 1.0 s and has faded by 1.7 s. With Env.DisableConnect set, the
        // network message appears by 4.9 s and fades the same way.
        Host.Wait(1);
        KBEngine.Event.fireOut("PopText", "hi");
        Assert.Equal(Vector3.zero, pop.transform.localScale);
        Host.Wait(0.6f);
        Assert.Equal(Vector3.one, pop.transform.localScale);
        Assert.Equal("hi", label.text);
        Host.Wait(0.4f);
        Assert.Equal(1, label.alpha);
        Host.Wait(0.7f);
        Assert.Equal(0, label.alpha);
        Env.DisableConnect = true;
        Host.Wait(4.9f);
        Assert.Equal("Network connection failed!", label.text);
        Assert.Equal(1, label.alpha);
        Host.Wait(0.7f);
        Assert.Equal(0, label.alpha);
    }

    [Fact]
    public void ASpriteScrollAnimatesFromTheShownValue()
    {
        var bar = new GameObject("bar");
        UISprite sprite = bar.AddComponent<UISprite>();
        SpriteScroll scroll = bar.AddComponent<SpriteScroll>();
        scroll.setNum(1);
        Assert.Equal(1, sprite.fillAmount);
        // A change animates from the value on display. After 0.5 s, 0.75 is halfway from 1 to 0.5.
        // The next change starts from 0.75, so 0.375 is halfway to 0, and 0 is reached 0.6 s
        // later.
        scroll.changeNum(0.5f);
        Host.Wait(0.5f);
        Assert.Equal(0.75f, sprite.fillAmount, 2);
        scroll.changeNum(0);
        Host.Wait(0.5f);
        Assert.Equal(0.375f, sprite.fillAmount, 3);
        Host.Wait(0.6f);
        Assert.Equal(0, sprite.fillAmount);

        // A SpriteScroll on an object without a UISprite is destroyed within one frame.
        SpriteScroll alone = new GameObject("alone").AddComponent<SpriteScroll>();
        Engine.Frame(Host.FrameTime);
        Assert.True(alone == null);
    }

    [Fact]
    public void ATapShowsItsViewsInTurnThenHides()
    {
        StartGame();
        StartLevel();
        TapView tap = Find("tap_view").GetComponent<TapView>();
        // move places the marker at (10, 20, 0). Each view is then active for two frames of 0.0333
        // s in turn, none is active after the sixth frame, and the component disables itself.
        tap.move(new Vector2(10, 20));
        Assert.Equal(new Vector3(10, 20, 0), tap.transform.position);
        var shown = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 8; i++)
        {
            shown.Add(string.Join(",", tap.views.Where(v => v.active).Select(v => v.name)));
            Host.Run("wait 0.0333");
        }
        Assert.Equal(new[] { "tap_0", "tap_0", "tap_1", "tap_1", "tap_2", "tap_2", "", "" }, shown);
        Assert.False(tap.enabled);
    }
}
