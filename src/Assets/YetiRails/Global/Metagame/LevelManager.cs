/*
 * Implements ILevelManager's level-changed event using the same subscription pattern as the gear
 * manager. The first handler is stored through its Invoke method, and later ones are combined
 * under a lock on the current delegate. Nothing in this class raises the event.
 */
using System;
using UnityEngine;
using Metagame;

public class LevelManager : ILevelManager
{
    public LevelManager()
    {
    }

    event EventHandler ILevelManager.OnLevelChanged
    {
        add
        {
            if (LevelChangedEvent != null)
            {
                lock (LevelChangedEvent)
                {
                    this.LevelChangedEvent += value;
                }
            }
            else this.LevelChangedEvent = value.Invoke;
        }
        remove
        {
            if (LevelChangedEvent != null)
            {
                lock (LevelChangedEvent)
                {
                    this.LevelChangedEvent -= value;
                }
            }
        }
    }

    private event EventHandler LevelChangedEvent;
}
