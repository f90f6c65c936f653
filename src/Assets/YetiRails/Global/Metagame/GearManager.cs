/*
 * Keeps two lists of gear, helmets and skateboards, and an active index into each. The indexes are
 * loaded from PlayerPrefs when the manager is built and saved again on every next or previous
 * step. Gear counts as unlocked only when every achievement in its UnlockAchievements is unlocked
 * in AchievementManager. Each change of selection raises the private gear-changed event with a
 * GearEventArgs that carries the newly selected item. Gear must be registered through AddGear
 * before any getter that indexes a list is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Metagame;
using Global;

public class GearManager : IGearManager
{
    /// <summary>
    /// Index into skateboards, or into helmets for the field below; either can point past the end
    /// until enough gear has been added.
    /// </summary>
    private int activeSkateboard = 0;
    private int activeHelmet = 0;
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so a first run starts on the first entry of
	/// each list.
	/// </summary>
	public GearManager ()
	{
        activeHelmet = PlayerPrefs.GetInt(PlayerPrefsVariable.ActiveHelmet.ToString());
        activeSkateboard = PlayerPrefs.GetInt(PlayerPrefsVariable.ActiveSkateboard.ToString());
	}

    private List<GearData> skateboards = new List<GearData>();
    private List<GearData> helmets =new List<GearData>();

    /// <summary>
    /// The first subscriber is stored through its Invoke method. Later ones are combined, or
    /// removed, under a lock on the current delegate.
    /// </summary>
    event EventHandler IGearManager.OnGearChanged
    {
        add
        {
            if (GearChangedEvent != null)
            {
                lock (GearChangedEvent)
                {
                    this.GearChangedEvent += value;
                }
            }
            else this.GearChangedEvent = value.Invoke;
        }
        remove
        {
            if (GearChangedEvent != null)
            {
                lock (GearChangedEvent)
                {
                    this.GearChangedEvent -= value;
                }
            }
        }
    }

    private event EventHandler GearChangedEvent;

    /// <summary>
    /// Gear with no unlock achievements is unlocked, because the flag starts true and only a locked
    /// achievement clears it. Gear whose type is neither Helmet nor Skateboard is marked but stored
    /// in neither list.
    /// </summary>
    public void AddGear(Metagame.GearData data)
    {
        bool unlocked = true;
        foreach (Global.Achievement achiev in data.UnlockAchievements)
        {
            if (!AchievementManager.IsAchievementUnlocked(achiev))
            {
                unlocked = false;
            }
        }

        data.Unlocked = unlocked;

        if (data.gearType == GearData.GearType.Helmet)
            helmets.Add(data);
        else if (data.gearType == GearData.GearType.Skateboard)
            skateboards.Add(data);
    }

    /// <summary>
    /// Raises the change event for any gear item without touching the active indexes or
    /// PlayerPrefs.
    /// </summary>
    public void ForceGearChange(GearData data)
    {
        // Copying the delegate first means the null check and the call see the same subscriber
        // list.
        EventHandler tmp = GearChangedEvent;
        if (tmp != null)
        {
            GearEventArgs args = new GearEventArgs();
            args.Gear = data;
            tmp(this, args);
        }
    }

    /// <summary>
    /// Throws if no helmets have been added or the saved index is beyond the list.
    /// </summary>
    public GearData GetCurrentHelmet()
    {
        return helmets[activeHelmet];
    }
    /// <summary>
    /// Wraps around: with 3 helmets, index 2 goes to 0; otherwise it adds one. The new index is
    /// saved before subscribers are told.
    /// </summary>
    public void GoToNextHelmet()
    {
        if ((activeHelmet + 1) >= helmets.Count)
        {
            activeHelmet = 0;
        }
        else
        {
            activeHelmet++;
        }

        PlayerPrefs.SetInt(PlayerPrefsVariable.ActiveHelmet.ToString(), activeHelmet);

        EventHandler tmp = GearChangedEvent;
        if (tmp != null)
        {
            GearEventArgs args = new GearEventArgs();
            args.Gear = helmets[activeHelmet];
            tmp(this, args);
        }
    }

    /// <summary>
    /// Wraps the other way: with 3 helmets, index 0 goes to 2.
    /// </summary>
    public void GoToPreviousHelmet()
    {
        if ((activeHelmet - 1) < 0)
        {
            activeHelmet = helmets.Count - 1;
        }
        else
        {
            activeHelmet--;
        }

        PlayerPrefs.SetInt(PlayerPrefsVariable.ActiveHelmet.ToString(), activeHelmet);

        EventHandler tmp = GearChangedEvent;
        if (tmp != null)
        {
            GearEventArgs args = new GearEventArgs();
            args.Gear = helmets[activeHelmet];
            tmp(this, args);
        }
    }

    public GearData GetCurrentSkateboard()
    {
        return skateboards[activeSkateboard];
    }

    public void GoToNextSkateboard()
    {
        if ((activeSkateboard + 1) >= skateboards.Count)
        {
            activeSkateboard = 0;
        }
        else
        {
            activeSkateboard++;
        }

        PlayerPrefs.SetInt(PlayerPrefsVariable.ActiveSkateboard.ToString(), activeSkateboard);

        EventHandler tmp = GearChangedEvent;
        if (tmp != null)
        {
            GearEventArgs args = new GearEventArgs();
            args.Gear = skateboards[activeSkateboard];
            tmp(this, args);
        }
    }

    public void GoToPreviousSkateboard()
    {
        if ((activeSkateboard -1) < 0)
        {
            activeSkateboard = skateboards.Count - 1;
        }
        else
        {
            activeSkateboard--;
        }

        PlayerPrefs.SetInt(PlayerPrefsVariable.ActiveSkateboard.ToString(), activeSkateboard);

        EventHandler tmp = GearChangedEvent;
        if (tmp != null)
        {
            GearEventArgs args = new GearEventArgs();
            args.Gear = skateboards[activeSkateboard];
            tmp(this, args);
        }
    }

    public int GetCurrentHelmetIndex()
    {
        return activeHelmet;
    }

    public int GetCurrentSkateboardIndex()
    {
        return activeSkateboard;
    }
    /// <summary>
    /// Refreshes unlock flags, then rebuilds the list as the unlocked helmets, sorted by GearData's
    /// default ordering, followed by the locked ones in their previous order. The rebuilt list
    /// replaces the stored one, so activeHelmet afterwards reads whatever item sits at that
    /// position in the new order.
    /// </summary>
    public List<GearData> GetHelmets()
    {
        CheckForGearUnlocks();

        List<GearData> newlist = new List<GearData>();

        foreach (GearData tmp in helmets)
        {
            if (tmp.Unlocked)
                newlist.Add(tmp);
        }

        newlist.Sort();

        // Locked items are appended after the sort, so they always follow every unlocked item.
        foreach (GearData tmp in helmets)
        {
            if (!tmp.Unlocked)
                newlist.Add(tmp);
        }

        helmets = newlist;
        return helmets;
    }

    /// <summary>
    /// Same reordering as GetHelmets, applied to skateboards and activeSkateboard.
    /// </summary>
    public List<GearData> GetSkateboards()
    {
        CheckForGearUnlocks();

        List<GearData> newlist = new List<GearData>();

        foreach (GearData tmp in skateboards)
        {
            if (tmp.Unlocked)
                newlist.Add(tmp);
        }

        newlist.Sort();

        foreach (GearData tmp in skateboards)
        {
            if (!tmp.Unlocked)
                newlist.Add(tmp);
        }

        skateboards = newlist;
        return skateboards;
    }

    /// <summary>
    /// Recomputes Unlocked for every item in both lists from the current achievement state.
    /// </summary>
    public void CheckForGearUnlocks()
    {
        bool unlocked = true;
        foreach (GearData data in helmets)
        {
            unlocked = true;
            foreach (Global.Achievement achiev in data.UnlockAchievements)
            {
                if (!AchievementManager.IsAchievementUnlocked(achiev))
                {
                    unlocked = false;
                }
            }
            // NewUnlock is set only on a change from locked to unlocked, and nothing here clears
            // it again.
            if (!data.Unlocked && unlocked)
                data.NewUnlock = true;
            data.Unlocked = unlocked;
        }

        foreach (GearData data in skateboards)
        {
            unlocked = true;
            foreach (Global.Achievement achiev in data.UnlockAchievements)
            {
                if (!AchievementManager.IsAchievementUnlocked(achiev))
                {
                    unlocked = false;
                }
            }
            if (!data.Unlocked && unlocked)
                data.NewUnlock = true;
            data.Unlocked = unlocked;
        }
    }
}
