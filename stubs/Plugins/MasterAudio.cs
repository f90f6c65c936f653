// Stand-in for the Master Audio plugin: remembers which sounds were played; nothing plays while muted.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
    }

    public class MasterAudio
    {
        private static readonly List<string> played = new List<string>();

        static MasterAudio()
        {
            Engine.Resetting += () =>
            {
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
            return new PlaySoundResult();
        }

        public static void StopAllOfSound(string sType)
        {
        }

        public static void StopBus(string busName)
        {
        }
    }
}
