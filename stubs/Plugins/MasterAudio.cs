// Stand-in for the Master Audio plugin: remembers which sounds were played and which are playing; nothing plays while muted.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
    }

    public class MasterAudio
    {
        private static readonly List<string> playing = new List<string>();
        private static readonly List<string> played = new List<string>();

        static MasterAudio()
        {
            Engine.Resetting += () =>
            {
                playing.Clear();
                played.Clear();
                MixerMuted = false;
            };
        }

        public static bool MixerMuted { get; set; }

        public static IReadOnlyList<string> PlayedSounds
        {
            get { return played; }
        }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
        {
            if (MixerMuted || string.IsNullOrEmpty(sType))
            {
                return new PlaySoundResult();
            }
            played.Add(sType);
            if (!playing.Contains(sType))
            {
                playing.Add(sType);
            }
            return new PlaySoundResult();
        }

        public static void StopAllOfSound(string sType)
        {
            playing.Remove(sType);
        }

        public static void StopBus(string busName)
        {
            playing.RemoveAll(sound => Bus(sound) == busName);
        }

        private static string Bus(string sound)
        {
            int dot = sound.IndexOf('.');
            return dot < 0 ? sound : sound.Substring(0, dot);
        }
    }
}
