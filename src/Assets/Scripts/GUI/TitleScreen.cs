/*
 * Runs the title screen. Start hides the logos, stops the game-loop music, shows the version from
 * Config and starts PlayIntroSequence, which after a delay turns on the button and logo tweens,
 * the labels and the title music. Play animates the buttons and logos out and switches to the gear
 * select screen when the play button's tween ends. The options, tickets and winter-pack handlers
 * push a screen on top and disable the title button colliders. A toggle checked on each mouse
 * press in Update shows or hides a debug panel.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using Global;
using UnityEngine;

namespace Shell
{
    public class TitleScreen : MonoBehaviour
    {
        public UISprite playButton;
        public UISprite optionsButton;
        public UISprite ticketsButton;
        public UISprite buyWinterPackButton;
        public UISprite gameLogo;
        public UISprite lanmerexLogo;

        public UILabel versionNumber;
        public UILabel copyright;
        
        private TweenPosition playTweener;

        static bool alreadyStarted = false;

        /// <summary>
        /// Static, so the value outlives each title screen instance.
        /// </summary>
        private static float delayToShowButtons = 1.5f;

        //Debug Panel
        bool isDebugMenuVisible = false;
        public GameObject DebugMenu;
        public GameObject DebugToggle;

        public void SendMessage(string message)
        {
            Debug.Log("Title got message : " + message);
        }

        void Start()
        {
            // The logos stay hidden until PlayIntroSequence enables them together with their scale
            // tweens.
            gameLogo.enabled = false;
            lanmerexLogo.enabled = false;
            MasterAudio.StopAllOfSound("Music.GameLoop");

            versionNumber.text = Singleton<Config>.Instance.VersionNumber;
            playTweener = playButton.GetComponent<TweenPosition>();

            StartCoroutine(PlayIntroSequence());

            alreadyStarted = true;

            
            ShellManager.Instance.gameManager.ChangeGameState(GameState.TitleStagingArea);
            // Changed only after StartCoroutine above, which has already run the coroutine to its
            // first yield with the old value. So the first title screen waits 1.5 seconds and
            // later ones wait 0.1.
            delayToShowButtons = .1f;
        }

        public void Update()
        {
            // NGUI's UICamera.hoveredObject is the object under the pointer, so a press on
            // DebugToggle flips the panel.
            if (Input.GetMouseButtonDown(0))
            {
                if (UICamera.hoveredObject == DebugToggle)
                {
                    ToggleDebugMenu();
                }
            }
        }

        public void ToggleDebugMenu()
        {
            isDebugMenuVisible = !isDebugMenuVisible;
            DebugMenu.SetActive(isDebugMenuVisible);

            // Needs a DebugPanel component on DebugMenu; its notification text is refreshed on
            // every toggle, whether hiding or showing.
            DebugMenu.GetComponent<DebugPanel>().UpdateNotificationText();
        }

        IEnumerator PlayIntroSequence()
        {
            yield return new WaitForSeconds(delayToShowButtons);

            // Start intro sound
            MasterAudio.PlaySound("SFX.Title.Bulge", 1f, 1f, 0.1f);
            gameLogo.enabled = true;
            lanmerexLogo.enabled = true;
            // Enabling the tweens here starts the buttons sliding and the logos scaling in.
            playButton.GetComponent<TweenPosition>().enabled = true;
            optionsButton.GetComponent<TweenPosition>().enabled = true;
            ticketsButton.GetComponent<TweenPosition>().enabled = true;

            gameLogo.GetComponent<TweenScale>().enabled = true;
            lanmerexLogo.GetComponent<TweenScale>().enabled = true;

            versionNumber.enabled = true;
            copyright.enabled = true;

            MasterAudio.PlaySound("Music.TitleAndGear", 1f, 1f, 2f);

        } 

        public void OnPlayPressed()
        {
            // Play Sounds
            MasterAudio.PlaySound("SFX.Title.Outro");

            // Only the play button's exit tween triggers OnExit; the other exit animations run
            // alongside it.
            TweenPosition tween = ShellManager.Instance.animationHelper.AnimateModalOutBottom(playButton, 0.1f);
            EventDelegate.Add(tween.onFinished, OnExit);

            ShellManager.Instance.animationHelper.AnimateModalOutLeft(optionsButton);
            ShellManager.Instance.animationHelper.AnimateModalOutRight(ticketsButton);
            ShellManager.Instance.animationHelper.AnimationPopOut(lanmerexLogo, 0.15f);
            ShellManager.Instance.animationHelper.AnimationPopOut(gameLogo, 0.15f);

            MasterAudio.PlaySound("SFX.GeneralButton");
        }

        public void OnExit()
        {
            // Replaces the title screen rather than pushing a screen over it.
            ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.GearSelectScreen);
            MasterAudio.PlaySound("SFX.CloseButton");
        }

        public void OnWinterParkButtonPressed()
        {
            // Colliders are turned off so the title buttons take no clicks while the pushed screen
            // is on top; OptionsMenuClosed turns them back on.
            DisableButtons();
            ShellManager.Instance.PushScreen(ShellPrefabs.ScreenPrefab.WinterParkBuyScreen);
        }

        public void OnOptionsPressed()
        {
            DisableButtons();
            ShellManager.Instance.PushScreen(ShellPrefabs.ScreenPrefab.OptionsScreen);

            MasterAudio.PlaySound("SFX.GeneralButton");
            MasterAudio.PlaySound("VO.OptionsScreen.OptionsModal");
        }

        public void OnTicketsPressed()
        {
            DisableButtons();
            ShellManager.Instance.PushScreen(ShellPrefabs.ScreenPrefab.TicketsScreen);

            MasterAudio.PlaySound("VO.TitleScreen.TicketsButton");
            MasterAudio.PlaySound("SFX.GeneralButton");
        }

        public void OptionsMenuClosed()
        {
            EnableButtons();
        }

        private void EnableButtons()
        {
            // Restores the three colliders turned off by DisableButtons; neither method touches
            // the winter-pack button.
            optionsButton.GetComponent<BoxCollider>().enabled = true;
            playButton.GetComponent<BoxCollider>().enabled = true;
            ticketsButton.GetComponent<BoxCollider>().enabled = true;
        }

        private void DisableButtons()
        {
            optionsButton.GetComponent<BoxCollider>().enabled = false;
            playButton.GetComponent<BoxCollider>().enabled = false;
            ticketsButton.GetComponent<BoxCollider>().enabled = false;
        }
    }
}
