using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ExactTargetStandIn;
using Shell;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SkateUniverse.Host
{
    /// <summary>
    /// Does Unity's part: builds the two scenes, runs the frames in real time and turns typed commands into input.
    /// </summary>
    public partial class GameHost : IDisposable
    {
        public const float FrameTime = 1f / 60f;
        public const string ClientId = "skate-universe-client";
        public const string ClientSecret = "skate-universe-secret";
        public const string EmailKey = "ticket-coupon";

        public readonly EmailServer Email;
        public Game.GameManager GameManager;
        public string State = "Loading";

        private readonly Stopwatch clock = new Stopwatch();
        private double gameTime;

        public GameHost(int? seed = null, string prefsPath = null)
        {
            Engine.Reset();
            UnityEngine.Random.InitState(seed ?? Environment.TickCount);
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Load(prefsPath);
            Email = new EmailServer(ClientId, ClientSecret, EmailKey);
        }

        public IList<GameObject> Screens
        {
            get { return ShellManager.Instance == null ? new List<GameObject>() : ShellManager.Instance.OpenScreens; }
        }

        public void Boot()
        {
            SceneManager.Register("MainGameCleaned", BuildMainScene);
            BuildLoaderScene();
            clock.Restart();
            gameTime = 0;
            Frame();
        }

        public void Frame()
        {
            Engine.Step(FrameTime);
            UICamera.hoveredObject = null;
            gameTime += FrameTime;
            double ahead = gameTime - clock.Elapsed.TotalSeconds;
            if (ahead > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }

        public void Wait(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime)
            {
                Frame();
            }
        }

        public bool Execute(string line)
        {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            string rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0].ToLowerInvariant())
            {
                case "wait":
                    float seconds;
                    if (!float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    {
                        Say("wait takes seconds, e.g. wait 1.5");
                        break;
                    }
                    Wait(seconds);
                    break;
                case "tap":
                    int n = 1;
                    if (words.Length < 2 || (words.Length > 2 && !int.TryParse(words[2], out n)))
                    {
                        Say("tap takes a widget name and an optional number, e.g. tap LockSprite 2");
                        break;
                    }
                    Tap(words[1], n);
                    break;
                case "swipe":
                    Swipe(words.Length > 1 ? words[1] : string.Empty, words.Length > 2 ? words[2] : "top");
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(rest, true, out key))
                    {
                        Say("no key " + rest);
                        break;
                    }
                    Input.PressKey(key);
                    Frame();
                    break;
                case "answer":
                    if (!EtceteraAndroidManager.SubmitPrompt(rest))
                    {
                        Say("no prompt is open");
                    }
                    Frame();
                    break;
                case "button":
                    if (!EtceteraAndroidManager.ClickButton(rest))
                    {
                        Say("no alert with the button " + rest + " is open");
                    }
                    Frame();
                    break;
                case "online":
                    InternetReachabilityVerifier.NetworkAvailable = rest.ToLowerInvariant() != "off";
                    Frame();
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                default:
                    Say("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        /// <summary>The n-th active, visible object of that name (1-based) under the top open screen, or null: that screen covers the others.</summary>
        public GameObject Find(string name, int n = 1)
        {
            IList<GameObject> screens = Screens;
            if (screens.Count == 0)
            {
                return null;
            }
            var found = screens[screens.Count - 1].GetComponentsInChildren<Transform>()
                .Select(t => t.gameObject)
                .Where(go => go.name == name && go.activeInHierarchy)
                .Where(go => go.GetComponent<UIWidget>() == null || go.GetComponent<UIWidget>().enabled)
                .ToList();
            return n >= 1 && n <= found.Count ? found[n - 1] : null;
        }

        public void Tap(string name, int n = 1)
        {
            GameObject target = Find(name, n);
            if (target == null)
            {
                Say("nothing to tap called " + name);
                return;
            }
            UICamera.hoveredObject = target;
            Input.PressMouseButton(0);
            BoxCollider collider = target.GetComponent<BoxCollider>();
            if (collider != null && collider.enabled)
            {
                UIButton button = target.GetComponent<UIButton>();
                if (button != null)
                {
                    EventDelegate.Execute(button.onClick);
                }
                UIToggle toggle = target.GetComponent<UIToggle>();
                if (toggle != null)
                {
                    toggle.value = !toggle.value;
                }
            }
            Frame();
        }

        public void Swipe(string direction, string where = "top")
        {
            EasyTouch.SwipeType swipe;
            if (!Enum.TryParse(direction, true, out swipe))
            {
                Say("no swipe " + direction);
                return;
            }
            var gesture = new Gesture();
            gesture.swipe = swipe;
            gesture.position = new Vector2(Screen.width / 2f, Screen.height * (where == "bottom" ? 0.25f : 0.75f));
            EasyTouch.RaiseSwipeEnd(gesture);
            Frame();
        }

        public void Show()
        {
            IList<GameObject> screens = Screens;
            Say("screens: " + (screens.Count == 0 ? "(none)" : string.Join(" > ", screens.Select(s => s.name))));
            if (GameManager != null)
            {
                Say("state: " + State + "  park: " + GameManager.GetActiveLevel() + "  distance: " + GameManager.GetDistanceTravelled()
                    + "  pizza: " + GameManager.GetPizzaCollected() + "  goldfish: " + GameManager.GetGoldfishCollected());
            }
            if (screens.Count > 0)
            {
                foreach (UILabel label in screens[screens.Count - 1].GetComponentsInChildren<UILabel>())
                {
                    if (label.enabled && label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
                    {
                        Say(label.name + ": " + label.text.Replace("\n", " / "));
                    }
                }
            }
        }

        private static void Say(string text)
        {
            Console.WriteLine("[host] " + text);
        }

        public void Dispose()
        {
            PlayerPrefs.Save();
            Email.Dispose();
        }
    }
}
