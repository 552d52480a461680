/*
 * Tests the AudioManager: scene music, effect registration and rotation, distance rules, music
 * ducked under jingles, voice toggling, low mode, and the generic play, stop, pause, delay and
 * queue calls. Sources are found by name in audioSources, and currentMusics and currentEffects are
 * checked for what the manager tracks as playing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    static AudioManager Sound { get { return AudioManager.Instance; } }

    /// <summary>
    /// First registered source with this name, or null when none matches.
    /// </summary>
    static AudioSource Source(string name)
    {
        return Sound.audioSources.Find(s => s.name == name);
    }

    /// <summary>
    /// Loads a scene and waits 0.1 s before its music is checked.
    /// </summary>
    static void Load(string scene)
    {
        Application.LoadLevel(scene);
        Host.Wait(0.1f);
    }

    [Fact]
    public void EachSceneKeepsTheFirstManagerAndPicksItsMusic()
    {
        StartGame();
        AudioManager first = Sound;
        Assert.True(Source("Music_Menu").isPlaying);
        // Each load keeps the first manager as the only root carrying one, and exactly one tracked
        // music plays. That is Music_Start in cao and freshman, Music_Menu in test, and
        // Music_matching in ri and Loading.
        foreach (var pair in new[] { ("cao", "Music_Start"), ("test", "Music_Menu"), ("freshman", "Music_Start"), ("ri", "Music_matching"), ("Loading", "Music_matching") })
        {
            Load(pair.Item1);
            Assert.Same(first, Sound);
            Assert.Single(Engine.Roots(), g => g.GetComponent<AudioManager>() != null);
            Assert.Equal(new[] { pair.Item2 }, Sound.currentMusics.Where(s => s.isPlaying).Select(s => s.name));
        }
    }

    [Fact]
    public void EffectsPlayOnceRegisteredWithTheirDistanceRules()
    {
        Host.Start(System.IO.Path.Combine(System.AppContext.BaseDirectory, "save"), false);
        // No fire sources exist right after Host.Start; they are registered by 1.1 s.
        Assert.DoesNotContain(Sound.audioSources, s => s.name.StartsWith("fire_"));
        Host.Wait(1.1f);
        // Ten shots rotate through ten sources: fire_1 to fire_9, then fire_0.
        for (int i = 0; i < 10; i++)
        {
            Sound.Fire();
        }
        Assert.Equal(new[] { "fire_1", "fire_2", "fire_3", "fire_4", "fire_5", "fire_6", "fire_7", "fire_8", "fire_9", "fire_0" },
            Sound.currentEffects.Select(s => s.name));

        // At these distances nothing plays. At 15, water_1 plays at volume 0.6; at 30, baozha_1
        // plays at 0.9 and die at 0.7.
        Sound.Water(31);
        Sound.Baozha(31);
        Sound.Die(61);
        Assert.DoesNotContain(Sound.audioSources, s => s.isPlaying && (s.name.StartsWith("water_") || s.name.StartsWith("baozha_") || s.name == "die"));
        Sound.Water(15);
        Sound.Baozha(30);
        Sound.Die(30);
        Assert.Equal(0.6f, Source("water_1").volume, 4);
        Assert.Equal(0.9f, Source("baozha_1").volume, 4);
        Assert.Equal(0.7f, Source("die").volume, 4);
        Assert.True(Source("water_1").isPlaying && Source("baozha_1").isPlaying && Source("die").isPlaying);

        Sound.Upgrade();
        Sound.MissionComplete();
        Sound.Yulei();
        Sound.GameStart();
        Assert.True(Source("upgrade").isPlaying && Source("mission complete").isPlaying && Source("launchrocket").isPlaying);
        // Exactly one of the two start sources plays.
        Assert.True(Source("start_0").isPlaying ^ Source("start_1").isPlaying);

        // Each click prints its own line.
        Assert.Equal("play button\nplay button\n", Output(() => { Sound.click(); Sound.click(); }));
    }

    [Fact]
    public void AJingleDucksTheMusicAndRaisesItAfterFiveSeconds()
    {
        StartGame();
        // A win jingle stops the playing effects and drops the menu music to 0.3. The music
        // returns to 0.5 between 4.9 s and 5.1 s.
        Sound.Fire();
        Sound.Win();
        Assert.DoesNotContain(Sound.currentEffects, s => s.isPlaying);
        Assert.Equal(0.3f, Source("Music_Menu").volume);
        Assert.True(Source("Music_Win").isPlaying);
        Host.Wait(4.9f);
        Assert.Equal(0.3f, Source("Music_Menu").volume);
        Host.Wait(0.2f);
        Assert.Equal(0.5f, Source("Music_Menu").volume);
        Sound.Fail();
        Assert.True(Source("Music_Fail").isPlaying);
    }

    [Fact]
    public void VoiceOffPausesAndStopsAllAndVoiceOnPlaysTheSceneMusicAgain()
    {
        StartGame();
        Sound.Fire();
        // Voice off pauses the listener, stops every source and keeps later effects silent. Voice
        // on unpauses and resumes the menu music.
        Env.Voice = false;
        Assert.True(AudioListener.pause);
        Assert.DoesNotContain(Sound.audioSources, s => s.isPlaying);
        Sound.Fire();
        Assert.DoesNotContain(Sound.audioSources, s => s.isPlaying);
        Env.Voice = true;
        Assert.False(AudioListener.pause);
        Assert.True(Source("Music_Menu").isPlaying);
    }

    [Fact]
    public void LowModeRegistersNothing()
    {
        StartGame(low: true);
        Host.Wait(1);
        // Low mode registers no sources, and the calls below must still run without throwing.
        Assert.Empty(Sound.audioSources);
        Sound.Fire();
        Sound.Water(15);
        Sound.Baozha(15);
    }

    [Fact]
    public void TheGenericManagerPlaysStopsQueuesAndCapsItsLists()
    {
        StartGame();
        Sound.StopMusic("Music_Menu");
        Assert.False(Sound.IsPlaying("Music_Menu"));
        Assert.DoesNotContain(Sound.currentMusics, s => s.name == "Music_Menu");
        Sound.PlayMusic("Music_Win");
        Host.Wait(0.6f);
        // Music_Win is still playing 1.2 s after the first call and has left currentMusics by 1.7
        // s.
        Sound.PlayMusic("Music_Win");
        Host.Wait(0.6f);
        Assert.True(Sound.IsPlaying("Music_Win"));
        Host.Wait(0.5f);
        Assert.DoesNotContain(Sound.currentMusics, s => s.name == "Music_Win");
        Sound.PlayMusic("Music_Menu");
        Sound.PauseMusic("Music_Menu");
        Assert.False(Sound.IsPlaying("Music_Menu"));

        // A delay of 0.5 s means the effect is silent at 0.4 s and playing at 0.6 s. With the
        // float first, the call sets the volume to 0.25 instead.
        Sound.PlayEffect("upgrade", 0.5f);
        Host.Wait(0.4f);
        Assert.False(Sound.IsPlaying("upgrade"));
        Host.Wait(0.2f);
        Assert.True(Sound.IsPlaying("upgrade"));
        Sound.PlayEffect(0.25f, "die");
        Assert.Equal(0.25f, Source("die").volume);
        Sound.StopAllEffect();

        // Each clip is one second: starts at 0.2 and 1.2; the unknown name is skipped.
        Sound.PlayEffectQueue("upgrade", "nothing", "die");
        Host.Wait(0.25f);
        Assert.True(Sound.IsPlaying("upgrade") && !Sound.IsPlaying("die"));
        Host.Wait(1);
        Assert.True(Sound.IsPlaying("die"));

        // Counts every AudioSource under the roots. A positional effect adds one temporary source,
        // which is gone after 1.1 s.
        int copies = Engine.Roots().Sum(g => g.GetComponentsInChildren<AudioSource>().Length);
        Sound.PlayEffect("button", new Vector3(1, 2, 3));
        Assert.Equal(copies + 1, Engine.Roots().Sum(g => g.GetComponentsInChildren<AudioSource>().Length));
        Host.Wait(1.1f);
        Assert.Equal(copies, Engine.Roots().Sum(g => g.GetComponentsInChildren<AudioSource>().Length));

        Sound.PlayEffect("launchrocket");
        Sound.StopEffect("launchrocket");
        Assert.False(Sound.IsPlaying("launchrocket"));
        Sound.PlayEffect("launchrocket");
        Sound.PauseEffect("launchrocket");
        Assert.False(Sound.IsPlaying("launchrocket"));

        // An effect already playing is not restarted; each list holds ten, the oldest dropped.
        Sound.StopAllEffect();
        Sound.currentEffects.Clear();
        for (int i = 0; i < 10; i++)
        {
            Sound.PlayEffect("water_" + i);
        }
        Sound.PlayEffect("water_3");
        Assert.Equal(10, Sound.currentEffects.Count);
        Sound.PlayEffect("baozha_0");
        Assert.Equal(10, Sound.currentEffects.Count);
        // The dropped water_0 is also stopped.
        Assert.False(Source("water_0").isPlaying);
        Assert.Equal("baozha_0", Sound.currentEffects.Last().name);

        // With toggle false, nothing plays, positional effects included, so the source count is
        // unchanged.
        Sound.toggle = false;
        Sound.PlayEffect("fire_0");
        Sound.PlayMusic("Music_Fail");
        Sound.PlayEffect("button", Vector3.one);
        Assert.False(Sound.IsPlaying("fire_0") || Sound.IsPlaying("Music_Fail"));
        Assert.Equal(copies, Engine.Roots().Sum(g => g.GetComponentsInChildren<AudioSource>().Length));
    }
}
