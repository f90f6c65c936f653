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
            if (CommandEvent != null)
            {
                lock (CommandEvent)
                {
                    this.CommandEvent += value;
                }
            }
            else this.CommandEvent = value.Invoke;
        }
        remove
        {
            if (CommandEvent != null)
            {
                lock (CommandEvent)
                {
                    this.CommandEvent -= value;
                }
            }
        }
    }

    private event EventHandler CommandEvent;
}
