/*
 * Plays named one-shot clips through a fixed pool of AudioSources. Clips are found by name in a
 * dictionary built in Awake, and the controller is reached through the static Instance set there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Sound
{
    public class SoundController : MonoBehaviour
    {
        [SerializeField] private AudioSource[] sources;
        [SerializeField] private AudioClip[] sounds;

        private Dictionary<string, AudioClip> soundDictionary;
        public static SoundController Instance;

        private void Awake()
        {
            // Whichever controller runs Awake last becomes Instance.
            Instance = this;
            soundDictionary = new Dictionary<string, AudioClip>();

            for (int i = 0; i < sounds.Length; i++)
            {
                // Keys are the clip asset names; two clips with the same name make Add throw.
                soundDictionary.Add(sounds[i].name, sounds[i]);
            }
        }

        public void Play(string sound, float volume = 1f, float pitch = 1f)
        {
            // Only the first idle source is tried. When all sources are playing, the request is
            // dropped, and an unknown name plays nothing but still ends the search.
            for (int i = 0; i < sources.Length; i++)
            {
                if (!sources[i].isPlaying)
                {
                    AudioClip clip;
                    soundDictionary.TryGetValue(sound, out clip);
                    if (clip != null)
                    {
                        sources[i].pitch = pitch;
                        sources[i].PlayOneShot(clip, volume);
                    }

                    break;
                }
            }
        }
    }
}
