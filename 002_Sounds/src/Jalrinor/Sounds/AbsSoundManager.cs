/*
 * Plays AudioSources registered in audioSources, found by object name, as music or effects. Each
 * start goes through Enqueue, which keeps at most ten sources in currentMusics or currentEffects
 * and stops the oldest to make room. A source that does not loop gets a coroutine that stops and
 * dequeues it after one clip length, and the plays counter lets a later play or pause cancel that
 * pending stop. When toggle is false every start is blocked, while stop and pause calls still run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.Sounds
{
    public class AbsSoundManager<TInstance> : Jalrinor.Cs.SingletonScript<TInstance> where TInstance : AbsSoundManager<TInstance>
    {
        /// <summary>
        /// Holds every source the string overloads can reach; for a name not in this list those
        /// calls do nothing or report false, as GetAudioSource returns null.
        /// </summary>
        public List<AudioSource> audioSources = new List<AudioSource>();
        public List<AudioSource> currentMusics = new List<AudioSource>();
        public List<AudioSource> currentEffects = new List<AudioSource>();

        public bool toggle = true;
        
        int musicCount = 10;//默认背景音乐最大同时同效果数目
        int effectCount = 10;//默认音效最大同时同效果数目

        /// <summary>
        /// Counts each source's plays and pauses, so a stop timer ends only the play that set it.
        /// </summary>
        Dictionary<AudioSource, int> plays = new Dictionary<AudioSource, int>();

        #region Utility
        
        public virtual bool IsPlaying(string name)
        {
            return IsPlaying(GetAudioSource(name));
        }
        #endregion
        #region 播放背景音乐
        public virtual void PlayMusic(string name)
        {
            if( toggle )
            {
                PlayMusic(GetAudioSource(name));
            }
        }
        public virtual void StopMusic(string name)
        {
            StopMusic(GetAudioSource(name));
        }
        public virtual void PauseMusic(string name)
        {
            PauseMusic(GetAudioSource(name));
        }
        /// <summary>
        /// Stops each tracked source but leaves it in the list; entries leave only through
        /// StopMusic, StopEffect or eviction in Enqueue.
        /// </summary>
        public virtual void StopAllMusic()
        {
            for (int i = 0; i < currentMusics.Count; i++)
            {
                currentMusics[i].Stop();
            }
        }
        #endregion
        #region 播放音效
        public virtual void PlayEffect(string name)
        {
            if( toggle )
            {
                PlayEffect(GetAudioSource(name));
            }
        }
        //delay 单位秒
        public virtual void PlayEffect(string name, float delay)
        {
            // The toggle check happens when the delay ends, inside PlayEffect(AudioSource).
            PlayEffectDelay(GetAudioSource(name), delay);
        }       
        //volume 取值 0~1
        public virtual void PlayEffect(float volume, string name)
        {
            AudioSource audioSource = GetAudioSource(name);
            if( audioSource == null )
            {
                return;
            }
            // The volume is set even when toggle is false and stays on the source for later plays.
            audioSource.volume = volume;
            PlayEffect(audioSource);
        }
        public virtual void PlayEffectQueue(params string[] names)
        {
            AudioSource[] audioSources = new AudioSource[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                audioSources[i] = GetAudioSource(names[i]);
            }
            PlayEffectQueue(audioSources);
        }
        public virtual void StopEffect(string name)
        {
            StopEffect(GetAudioSource(name));
        }
        public virtual void PauseEffect(string name)
        {
            PauseEffect(GetAudioSource(name));
        }
        public virtual void StopAllEffect()
        {
            for (int i = 0; i < currentEffects.Count; i++)
            {
                currentEffects[i].Stop();
            }
        }
        public virtual void PlayEffect(string name, Vector3 position)
        {
            PlayEffect(GetAudioSource(name), position);
        }
        public virtual void PlayEffect(string name, Vector3 position, float delay)
        {
            PlayEffect(GetAudioSource(name), position, delay);
        }
        #endregion
        #region 播放背景音乐
        void PlayMusic(AudioSource audioSource)
        {
            if( !toggle )
            {
                return;
            }
            if( audioSource == null )
            {
                return;
            }
            Enqueue(audioSource, currentMusics, musicCount);
            	
            audioSource.Play();
            if( !audioSource.loop )
            {
                // A looping source stays in currentMusics until it is stopped by name or evicted.
                StopMusicDelay(audioSource, audioSource.clip.length);
            }
        }
        void PlayMusicDelay(AudioSource audioSource, float delay)
        {
            StartCoroutine(PlayMusicDelayC(audioSource, delay));
        }
        IEnumerator PlayMusicDelayC(AudioSource audioSource, float delay)
        {
            yield return new WaitForSeconds(delay);
            PlayMusic(audioSource);
        }
        void StopMusic(AudioSource audioSource)
        {
            if( audioSource == null )
            {
                return;
            }
            audioSource.Stop();
            Dequeue(audioSource, currentMusics);
        }
        void StopMusicDelay(AudioSource audioSource, float delay)
        {
            StartCoroutine(StopMusicDelayC(audioSource, delay));
        }
        IEnumerator StopMusicDelayC(AudioSource audioSource, float delay)
        {
            // Records the play count this timer belongs to; if another play or a pause bumps the
            // count during the wait, the stop is skipped. E.g. a 3 s clip played at 0 s gets count
            // 1, stopped and replayed at 2 s gets count 2, so the first timer at 3 s does nothing
            // and the second stops it at 5 s.
            int play = Count(audioSource);
            yield return new WaitForSeconds(delay);
            if( plays[audioSource] == play )
            {
                StopMusic(audioSource);
            }
        }
        void PauseMusic(AudioSource audioSource)
        {
            if( audioSource == null )
            {
                return;
            }
            audioSource.Pause();
            // Bumping the count cancels any pending stop timer, so a paused source stays in
            // currentMusics.
            Count(audioSource);
        }
        #endregion
        #region 播放音效
        void PlayEffectQueue(params AudioSource[] audioSources)
        {
            float delay = 0;
            for (int i = 0; i < audioSources.Length; i++)
            {
                AudioSource audioSource = audioSources[i];
                if( audioSource == null )
                {
                    continue;
                }
                // Start times accumulate clip lengths plus a fixed 0.2 s: with clips of 1 s, 2.5 s
                // and any third, they start at 0.2, 1.2 and 3.7 s; a null entry adds no time.
                PlayEffectDelay(audioSource, delay + 0.2f);
                delay += audioSource.clip.length;
            }
        }
        #region 暂停继续,可重叠播放
        void PlayEffectDelay(AudioSource audioSource, float delay)
        {
            StartCoroutine(PlayEffectDelayC(audioSource, delay));
        }
        IEnumerator PlayEffectDelayC(AudioSource audioSource, float delay)
        {
            yield return new WaitForSeconds(delay);
            PlayEffect(audioSource);
        }
        void PlayEffect(AudioSource audioSource)
        {
            if( !toggle )
            {
                return;
            }
            // An effect already playing is neither restarted nor overlapped; overlap needs several
            // sources or PlayEffectC's copies.
            if( audioSource == null || audioSource.isPlaying)
            {
                return;
            }
                Enqueue(audioSource, currentEffects, effectCount);
                audioSource.Play();
            if( !audioSource.loop )
            {
                StopEffectDelay(audioSource, audioSource.clip.length);
            }

        }
        void StopEffect(AudioSource audioSource)
        {
            if( audioSource == null )
            {
                return;
            }
            audioSource.Stop();
            Dequeue(audioSource, currentEffects);

        }
        void StopEffectDelay(AudioSource audioSource, float delay)
        {
            StartCoroutine(StopEffectDelayC(audioSource, delay));
        }
        IEnumerator StopEffectDelayC(AudioSource audioSource, float delay)
        {
            int play = Count(audioSource);
            yield return new WaitForSeconds(delay);
            if( plays[audioSource] == play )
            {
                StopEffect(audioSource);
            }
        }
        void PauseEffect(AudioSource audioSource)
        {
            if( audioSource == null )
            {
                return;
            }
            audioSource.Pause();
            Count(audioSource);
        }
        #endregion
        public virtual void PlayEffect(AudioSource audioSource, Vector3 position)
        {
            StartCoroutine(PlayEffectC(audioSource, position));
        }

        /// <summary>
        /// Plays a temporary copy at position, so the same source can sound in several places at
        /// once; the copy is destroyed after one clip length.
        /// </summary>
        public virtual IEnumerator PlayEffectC(AudioSource audioSource, Vector3 position)
        {
            if( toggle && audioSource != null )
            {
                // The copy carries Unity's (Clone) suffix and is not added to audioSources, so
                // name lookups never find it, though eviction from currentEffects can still stop
                // it.
                GameObject a = Instantiate(audioSource.gameObject) as GameObject;
                a.transform.parent = transform;
                a.transform.position = position;
                AudioSource newAudioSource = a.GetComponent<AudioSource>();
                newAudioSource.Play();
                Enqueue(newAudioSource, currentEffects, effectCount);
                // Waits for the original's clip length even if the copy was stopped early by
                // eviction.
                yield return new WaitForSeconds(audioSource.clip.length);
                Dequeue(newAudioSource, currentEffects);
                Destroy(a);
            }
        }
        public virtual void PlayEffect(AudioSource audioSource, Vector3 position, float delay)
        {
            StartCoroutine(PlayEffectC(audioSource, position, delay));
        }
        public virtual IEnumerator PlayEffectC(AudioSource audioSource, Vector3 position, float delay)
        {
            yield return new WaitForSeconds(delay);
            PlayEffect(audioSource, position);
        }
        #endregion
        #region Extention
        AudioSource GetAudioSource(string name)
        {
            // Linear scan by object name; when names repeat, the first registered source wins.
            for (int i = 0; i < audioSources.Count; i++)
            {
                AudioSource item = audioSources[i];
                if( item.name.Equals(name) )
                {
                    return item;
                }
            }
            return null;
        }
        int Count(AudioSource audioSource)
        {
            int n;
            // TryGetValue leaves n at 0 for a new source, so its first count is 1.
            plays.TryGetValue(audioSource, out n);
            plays[audioSource] = n + 1;
            return n + 1;
        }
        bool IsPlaying(AudioSource audioSource)
        {
            if( audioSource == null )
            {
                return false;
            }
            return audioSource.isPlaying;
        }
        void Enqueue(AudioSource audioSource, List<AudioSource> list, int maxCount)
        {
            if( audioSource != null && list != null && !list.Contains(audioSource) )
            {
                // When the list is full, the oldest entry at index 0 is stopped and dropped, so an
                // eleventh effect stops the first one still tracked; a source already in the list
                // is neither added again nor moved.
                if( list.Count >= maxCount )
                {
                    AudioSource item = list[0];
                    item.Stop();
                    list.Remove(item);
                }
                list.Add(audioSource);
            }
        }
        void Dequeue(AudioSource audioSource, List<AudioSource> list)
        {
            if( audioSource != null && list != null && list.Contains(audioSource) )
            {
                list.Remove(audioSource);
            }
        }
        #endregion
    }
}
