// Stand-in for the Google Analytics (v3) plugin: keeps the screens it was sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    public readonly List<string> Screens = new List<string>();

    static GoogleAnalytics()
    {
        Engine.Resetting += () => instance = null;
    }

    private void Awake()
    {
        instance = this;
    }

    public void LogScreen(string title)
    {
        Screens.Add(title);
    }
}
