// Stand-in for the Google Universal Analytics plugin (Analytics.gua, Analytics.guaSecondary): keeps the hits it was sent.
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS8981 // the plugin's own lower-case class names

namespace Analytics
{
    public static class gua
    {
        public static readonly List<string> Hits = new List<string>();

        static gua()
        {
            Engine.Resetting += () => Hits.Clear();
        }

        public static void addEventCategory(string category)
        {
        }

        public static void addEventAction(string action)
        {
        }

        public static void sendAppScreenHit(string screen)
        {
            Hits.Add("screen:" + screen);
        }

        public static void sendEventHit(string category, string action, string label)
        {
            Hits.Add("event:" + category + "/" + action + "/" + label);
        }
    }

    public static class guaSecondary
    {
        public static readonly List<string> Hits = new List<string>();

        static guaSecondary()
        {
            Engine.Resetting += () => Hits.Clear();
        }

        public static void sendAppScreenHit(string screen)
        {
            Hits.Add("screen:" + screen);
        }

        public static void sendEventHit(string category, string action, string label)
        {
            Hits.Add("event:" + category + "/" + action + "/" + label);
        }
    }
}
