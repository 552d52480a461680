/*
 * Plays this game's sounds by name through the generic sound manager base. When getHigh() is true,
 * Awake loads the win, fail, menu, match and game music from Resources, and DelayGoto later adds
 * the effects, including ten numbered copies each of fire, water and baozha so that several can
 * sound at once. Begin picks the background track from the scene name, and the public methods map
 * gameplay events to named sources.
 */
using System.Collections;
using UnityEngine;
using Saber.Base;
using Saber.Constant;
using Saber.Util;
using Jalrinor.Cs;
using Jalrinor.Sounds;

public class AudioManager : AbsSoundManager<AudioManager>
{
	 
	/// <summary>
	/// Waits one second after Awake before loading the effect sources, so an effect requested
	/// before then finds no source by name and plays nothing.
	/// </summary>
	private IEnumerator DelayGoto(int a)
	{
		yield return new WaitForSeconds(1);
		if (environment.getHigh()){
			Instance.audioSources.Add(getAudio(button));
			for (int i = 0; i < 10; i++)
			{
				AudioSource tp = getAudio(fire);
				tp.name = fire + i;
				Instance.audioSources.Add(tp);
				tp = getAudio(water);
				tp.name = water + i;
				Instance.audioSources.Add(tp);
				tp = getAudio(baozha);
				tp.name = baozha + i;
				Instance.audioSources.Add(tp);
			}
			Instance.audioSources.Add(getAudio(die));
			Instance.audioSources.Add(getAudio(yulei));
			Instance.audioSources.Add(getAudio(start_0));
			Instance.audioSources.Add(getAudio(start_1));
			Instance.audioSources.Add(getAudio(upgrade));
			Instance.audioSources.Add(getAudio(mission_complete));
        }
	}
	string win = "Music_Win";
	string fail = "Music_Fail";
	string game = "Music_Start";//loop
	string match = "Music_matching";//loop
	string button = "button";
    string upgrade = "upgrade";
    string die = "die";
	string mission_complete = "mission complete";
	
	//background
	string bgm;

    string fire = "fire_";
    string yulei = "launchrocket";

	string start_0= "start_0";
	string start_1 = "start_1";

	string water = "water_";
	string baozha = "baozha_";

	private int w, m;


	Saber.Constant.MyEnvironment environment;

    public void Upgrade()
    {
        PlayEffect(upgrade);
    }

    private int f_n = 0;
    /// <summary>
    /// 开火
    /// </summary>
    public void Fire()
    {
        // The counter increments before it wraps, so the first call plays fire_1, the tenth plays
        // fire_0 and the eleventh plays fire_1 again; since PlayEffect skips a source that is
        // already playing, cycling through the copies lets up to ten shots sound together.
        f_n++;
        f_n %= 10;
        PlayEffect(fire + f_n);
    }

    private int w_n = 0;
    public void Water(float dis)
    {
		if (dis > 30)
		{
			return;
		}
        w_n++;
        w_n %= 10;
        // Volume is 0.3 plus a linear share of 0.6 over 0 to 30, e.g. dis 15 gives 0.3 + 0.3 = 0.6
        // and dis 30 gives 0.9.
        PlayEffect(0.3f + Mathf.Lerp(0, 0.6f, dis / 30f), water + w_n);
    }

	public void Die(float dis)
	{

        if(dis > 60)
            return;

        AudioSource audioSource = getAudio(die);
        audioSource.volume = 0.4f + Mathf.Lerp(0, 0.6f, dis / 60f);
        PlayEffect(die);
    }


	public void MissionComplete()
	{
		PlayEffect(mission_complete);
	}


    private int b_n = 0;
    /// <summary>
    ///爆炸
    /// </summary>
    public void Baozha(float dis)
    {
		if (dis > 30)
		{
			return;
		}
        b_n++;
        b_n %= 10;
        PlayEffect(0.3f + Mathf.Lerp(0, 0.6f, dis / 30f), baozha + b_n);
    }

    // Use this for initialization
    public override void Awake()
    {
		Adunion4Unity.Instance.CloseBanner();

		Debug.Log("+++ Awake()");

		base.Awake();
		if (Instance.audioSources.Count == 0)
		{
			 
			environment = MyEnvironment.GetInstance();
			// When getHigh() is false, Awake returns here, so no source is registered and Begin is
			// not called.
			if (!environment.getHigh())
			{
				return;
			}
			if (!environment.Voice)
			{
				Toggle();
			}
			Instance.audioSources.Add(getAudio(win));
			Instance.audioSources.Add(getAudio(fail));
			Instance.audioSources.Add(getAudio("Music_Menu"));//菜单背景音乐
            Instance.audioSources.Add(getAudio(match));
			Instance.audioSources.Add(getAudio(game));
			environment.onVoiceChange += voice;
			StartCoroutine(DelayGoto(1));
		}
		//根据场景初始化
		Instance.Begin();
	}
	void voice(bool voice)
	{
		Toggle();
	}
	public void Yulei()
	{
		PlayEffect(yulei);
	}
	public void Toggle()
	{
        toggle = environment.Voice;

		AudioListener.pause = !toggle;
		StopAllMusic();
		StopAllEffect();
		if (toggle&&!IsPlaying(bgm))
		{
			BGM();
		}
    }
    public void click()
	{
		// Stopping first lets a repeat click restart the clip, since PlayEffect ignores a source
		// that is still playing.
		StopEffect(button);
		PlayEffect(button);
	}

	public void MathingOver()
	{
		bgm = game;
		if (!IsPlaying(bgm))
		{
			StopAllMusic();
			BGM();
		}
	}

	public void GameStart()
	{
		if (UnityEngine.Random.value < 0.5)
		{
			PlayEffect(start_0);
		}
		else
		{
			PlayEffect(start_1);
		}
	}

	public void Begin()
	{
		m = 0;
		w = 0;
		// Scene names are matched by substring in this order, so a name containing both "cao" and
		// "ri" gets the game track.
		if (Application.loadedLevelName.Contains("Loading"))
		{
			return;
		}
		if (Application.loadedLevelName.Contains("cao")||Application.loadedLevelName.Contains("freshman"))
		{
			bgm = game;
			if (!IsPlaying(bgm))
			{
				StopAllMusic();
				BGM();
			}
		}
		else if (Application.loadedLevelName.Contains("ri"))
		{
            bgm = match;
			if (!IsPlaying(bgm))
			{
                StopAllMusic();
                BGM();
			}
		}
        else
		{
            bgm = "Music_Menu";
            if (!IsPlaying(bgm))
			{
				StopAllMusic();
				BGM();
			}
		}
	}
	public void BGM()
	{
        PlayMusic(bgm);
	}
	public void Win()
	{
		StopAllEffect();
		// Ducks the current background track to 0.3 while the result music plays; GameOver raises
		// it to 0.5 after five seconds, not back to its earlier level.
		AudioSource src = getAudio(bgm);
		src.volume = 0.3f;
		PlayMusic(win);
		StartCoroutine(GameOver(src));
    }
    IEnumerator GameOver(AudioSource ass)
    {
        yield return new WaitForSeconds(5);
        ass.volume = 0.5f;
    }
    public void Fail()
	{
		StopAllEffect();
		AudioSource src = getAudio(bgm);
		src.volume = 0.3f;
		PlayMusic(fail);
		StartCoroutine(GameOver(src));
	}
	public AudioSource getAudio(string fileName)
	{
		// Reuses a scene object with this name, otherwise instantiates the prefab at Audio/ plus
		// fileName; the rename drops Unity's (Clone) suffix so later Find calls and the base
		// class's name lookup match it.
		GameObject atime = GameObject.Find(fileName);
		if (atime == null)
		{
            atime = Instantiate(Resources.Load("Audio/" + fileName)) as GameObject;
			atime.name = fileName;
			DontDestroyOnLoad(atime);
			atime.transform.parent = transform;
		}
		return atime.GetComponent<AudioSource>();
	}
}
