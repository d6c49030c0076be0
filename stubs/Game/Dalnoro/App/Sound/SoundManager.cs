// Stand-in for the client's SoundManager: keeps the volumes and what is playing; no sound is made.
// Left empty: ClearSkillSound (sound).
using UnityEngine;

namespace Dalnoro.App.Sound
{
    public static class SoundManager
    {
        public static float effectVolume = 1f;
        public static float musicVolume = 1f;
        public static float soundDialogVolume = 1f;
        public static uint currentMusicResId { get; private set; }
        public static AudioClip currentMusic { get; private set; }
        public static AudioClip currentPanelAudio { get; private set; }
        public static AudioClip currentIntroduceAudio { get; private set; }

        public static void MusicPlay(uint resId, bool loop = true)
        {
            currentMusicResId = resId;
            currentMusic = null;
        }

        public static void MusicPlay(AudioClip clip, bool loop = true)
        {
            currentMusicResId = 0;
            currentMusic = clip;
        }

        public static void MusicClear()
        {
            currentMusicResId = 0;
            currentMusic = null;
        }

        public static void PlayPanelAudio(AudioClip clip, bool loop = false, float delay = 0f)
        {
            currentPanelAudio = clip;
        }

        public static void StopPanelAudio()
        {
            currentPanelAudio = null;
        }

        public static void PlayIntroduceAudio(AudioClip clip, bool loop = false, float delay = 0f)
        {
            currentIntroduceAudio = clip;
        }

        public static void StopIntroduceAudio()
        {
            currentIntroduceAudio = null;
        }

        public static void ClearSkillSound()
        {
        }

        public static AudioEvent AddUIAudioEvent(GameObject go)
        {
            AudioEvent audioEvent = go.GetComponent<AudioEvent>();
            return audioEvent != null ? audioEvent : go.AddComponent<AudioEvent>();
        }

        public static AudioEvent AddIntroduceAudioEvent(GameObject go)
        {
            return AddUIAudioEvent(go);
        }
    }
}
