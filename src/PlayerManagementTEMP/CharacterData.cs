/*
 * Shared holder for the character's locomotion, view, spawn flag and spawn point, plus event args
 * carrying a track segment index.
 */
using UnityEngine;
using System;
using Global;

namespace Game.Player
{
    public class CharacterData
    {
        public Locomotion Locomotion;
        public CharacterView View;
        public bool HasSpawned;

        public Vector3 DefaultSpawnPosition;

    }

    public class NewSegmentArgs : System.EventArgs
    {
        public int Segment { get; set; }
    }
}
