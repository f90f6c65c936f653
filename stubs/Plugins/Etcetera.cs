// Stand-in for prime31's Etcetera Android plugin: alert and prompt dialogs, printed and answered by the host.
using System;
using UnityEngine;

public class EtceteraAndroid
{
    public class Dialog
    {
        public string Title { get; }
        public string Message { get; }
        public string[] Buttons { get; }
        public bool IsPrompt { get; }

        internal Dialog(string title, string message, string[] buttons, bool isPrompt)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
            IsPrompt = isPrompt;
        }
    }

    public static Dialog OpenDialog { get; internal set; }

    static EtceteraAndroid()
    {
        Engine.Resetting += () => OpenDialog = null;
    }

    public static void showAlert(string title, string message, string positiveButton)
    {
        Open(new Dialog(title, message, new[] { positiveButton }, false));
    }

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        Open(new Dialog(title, message, new[] { positiveButton, negativeButton }, false));
    }

    public static void showAlertPrompt(string title, string message, string placeholder, string text, string positiveButton, string negativeButton)
    {
        Open(new Dialog(title, message, new[] { positiveButton, negativeButton }, true));
    }

    private static void Open(Dialog dialog)
    {
        OpenDialog = dialog;
        string line = "[dialog] " + dialog.Title + ": " + (dialog.Message ?? "").Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
        if (dialog.IsPrompt)
        {
            line += " (prompt)";
        }
        foreach (string button in dialog.Buttons)
        {
            line += " [" + button + "]";
        }
        Console.WriteLine(line);
    }
}

public class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;
    public static event Action<string> promptFinishedWithTextEvent;

    static EtceteraAndroidManager()
    {
        Engine.Resetting += () =>
        {
            alertButtonClickedEvent = null;
            promptFinishedWithTextEvent = null;
        };
    }

    public static bool ClickButton(string title)
    {
        EtceteraAndroid.Dialog dialog = EtceteraAndroid.OpenDialog;
        if (dialog == null || dialog.IsPrompt || Array.IndexOf(dialog.Buttons, title) < 0)
        {
            return false;
        }
        EtceteraAndroid.OpenDialog = null;
        Action<string> handler = alertButtonClickedEvent;
        if (handler != null)
        {
            handler(title);
        }
        return true;
    }

    public static bool SubmitPrompt(string text)
    {
        EtceteraAndroid.Dialog dialog = EtceteraAndroid.OpenDialog;
        if (dialog == null || !dialog.IsPrompt)
        {
            return false;
        }
        EtceteraAndroid.OpenDialog = null;
        Action<string> handler = promptFinishedWithTextEvent;
        if (handler != null)
        {
            handler(text);
        }
        return true;
    }
}
