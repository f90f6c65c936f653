using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Global;
using Metagame;
using System;
using Holoville.HOTween;
using DarkTonic.MasterAudio;

namespace Shell
{
    /// <summary>
    /// Drives the helmet and board carousels. Each row has a fixed set of sprites. The middle
    /// sprite shows the chosen gear and the others show its wrapped neighbours, so a gear list of
    /// any length cycles through the same slots.
    /// </summary>
    public class GearSelectScreen : MonoBehaviour
    {
        /// <summary>
        /// Sprite that overlays the screen to say which button to press
        /// </summary>
        public UISprite helperOverlay;
        /// <summary>
        /// Large preview of helmet
        /// </summary>
        public UISprite[] helmetSprites;
        /// <summary>
        /// Large preview of board
        /// </summary>
        public UISprite[] boardSprites;
        /// <summary>
        /// Next button
        /// </summary>
        public UIButton okayButton;
        /// <summary>
        /// The button to back
        /// </summary>
        public UIButton backButton;
        /// <summary>
        /// Popup to tell the player what they have to achieve to unlcok the board
        /// </summary>
        public GameObject boardLockedPopup;
        /// <summary>
        /// Popup to tell the player what they have to achieve to unlcok the helmet
        /// </summary>
        public GameObject helmetLockedPopup;
        /// <summary>
        /// The label in the popup to tell how to unlock the helmet
        /// </summary>
        public UILabel helmetLockedPopupLabel;
        /// <summary>
        /// The label in the popup to tell how to unlock the board
        /// </summary>
        public UILabel boardLockedPopupLabel;
        /// <summary>
        /// List of all the helmets
        /// </summary>
        private List<GearSelectTab> _helmetTabs;
        /// <summary>
        /// List of all the boards
        /// </summary>
        private List<GearSelectTab> _boardTabs;
        /// <summary>
        /// Positions of all the helmets used to animate 
        /// </summary>
        private List<Vector3> _helmetPositions;
        /// <summary>
        /// Scales of all the helmets used to animate
        /// </summary>
        private List<Vector3> _helmetScales;
        /// <summary>
        /// Positions of all the boards used to animate 
        /// </summary>
        private List<Vector3> _boardPositions;
        /// <summary>
        /// Scales of all the boards used to animate
        /// </summary>
        private List<Vector3> _boardScales;
        /// <summary>
        /// The index of the currently selected helmet
        /// </summary>
        private int _helmetIndex;
        /// <summary>
        /// The index of the currently selected board
        /// </summary>
        private int _boardIndex;
        /// <summary>
        /// Whether we should still be showing the helper overlay showing how to use
        /// the board selector
        /// </summary>
        private bool showingBoardHelper = false;
        /// <summary>
        /// Whether we should still be showing the helper overlay showing how to use
        /// the helmet select
        /// </summary>
        private bool showingHelmetHelper = false;
        /// <summary>
        /// The number of times the locked audio has played
        /// </summary>
        private int numberOfTimesLockAudioHasPlayed;
        /// <summary>
        /// Whether or not the helmet selector is being animated and thus in use
        /// </summary>
        private bool helmetSelectorInUse;
        /// <summary>
        /// Whether or not the board selector is being animated and thus in use
        /// </summary>
        private bool boardSelectorInUse;
        /// <summary>
        /// Called when the object is activated
        /// </summary>
        void Awake()
        {
            // The helper overlay stays up until both selectors have been used at least once. Each
            // first use is saved as an achievement, so a returning player skips the helper.
            if (!AchievementManager.IsAchievementUnlocked(Achievement.UsedBoardSelect))
            {
                showingBoardHelper = true;
            }
            if (!AchievementManager.IsAchievementUnlocked(Achievement.UsedGearSelect))
            {
                showingHelmetHelper = true;
            }
            if (showingBoardHelper == true || showingHelmetHelper == true)
            {
                // Okay and back stay hidden while any helper is pending. PlayerUsedGearSelector
                // and PlayerUsedBoardSelector turn them back on once both helpers are dismissed.
                okayButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(false);
                MasterAudio.PlaySound("VO.GearSelect.Prompt");
            }
            else
            {
                helperOverlay.gameObject.SetActive(false);
                MasterAudio.PlaySound("VO.TitleScreen.PlayButton");
            }
            // Both lock popups start hidden. LayoutHelmets and LayoutBoards show them again when
            // the centred item is locked.
            boardLockedPopup.SetActive(false);
            helmetLockedPopup.SetActive(false);

            // Change the game state to be the gear staging area
            ShellManager.Instance.gameManager.ChangeGameState(GameState.GearStagingArea);

            // Listen for gear changes
            ShellManager.Instance.gearManager.OnGearChanged += HandleOnGearChanged;

            // Rest positions and scales are captured from the scene layout here, before any tween
            // moves the sprites. ResetHelmets, ResetBoards and the slide animations all index
            // these lists by sprite slot, so each list must hold one entry per sprite.
            _helmetPositions = new List<Vector3>();
            _helmetScales = new List<Vector3>();
            for (var i = 0; i < helmetSprites.Length; i++)
            {
                _helmetPositions.Add(helmetSprites[i].transform.localPosition);
                _helmetScales.Add(helmetSprites[i].transform.localScale);
            }

            _boardPositions = new List<Vector3>();
            _boardScales = new List<Vector3>();
            for (var i = 0; i < boardSprites.Length; i++)
            {
                _boardPositions.Add(boardSprites[i].transform.localPosition);
                _boardScales.Add(boardSprites[i].transform.localScale);
            }
            // Both indices are still 0 here, and Start lays out again with the indices from the
            // gear manager. forceGearChange is false on both passes, so opening the screen pushes
            // no gear change.
            LayoutTabs();
        }
        /// <summary>
        /// Refreshes the gear tabs
        /// </summary>
        private void RefreshGearTabs()
        {
            // Fresh tab objects are created on every call, so every selected flag starts false.
            // Each tab is given the gear Id, not its list position, and that Id feeds the sprite
            // name.
            _helmetTabs = new List<GearSelectTab>();
            _boardTabs = new List<GearSelectTab>();
            var helmets = ShellManager.Instance.GearManager.GetHelmets();
            var boards = ShellManager.Instance.GearManager.GetSkateboards();
            for (int i = 0; i < helmets.Count; i++)
            {
                var tab = new GearSelectTab(helmets[i], helmets[i].Id);
                _helmetTabs.Add(tab);
            }
            for (int i = 0; i < boards.Count; i++)
            {
                var tab = new GearSelectTab(boards[i], boards[i].Id);
                _boardTabs.Add(tab);
            }
        }
        public void HandleOnGearChanged(object sender, EventArgs e)
        {
        }

        void Start()
        {
            // Reset on each visit so the locked voice line can play again.
            numberOfTimesLockAudioHasPlayed = 0;
            // The gear manager's current indices are used directly as list positions, so they must
            // fall within the tab lists built in Awake.
            _helmetIndex = ShellManager.Instance.GearManager.GetCurrentHelmetIndex();
            _helmetTabs[_helmetIndex].selected = true;
            _boardIndex = ShellManager.Instance.GearManager.GetCurrentSkateboardIndex();
            _boardTabs[_boardIndex].selected = true;
            LayoutTabs();
        }
        /// <summary>
        /// Lays out the tabs
        /// </summary>
        private void LayoutTabs()
        {
            RefreshGearTabs();
            LayoutHelmets(false);
            LayoutBoards(false);
        }
        /// <summary>
        /// Animates the helmets in the given direction
        /// </summary>
        /// <param name="direction">Direction.</param>
        private IEnumerator AnimateHelmets(int direction)
        {
            // Slides every sprite by one slot: the sprite in slot counter+direction tweens to the
            // rest position of slot counter. With 5 sprites and direction 1, sprite 1 moves to
            // slot 0 and sprite 0 wraps to slot 4. With direction -1, sprite 4 wraps to slot 0.
            var counter = 0;
            while (counter < helmetSprites.Length)
            {
                int index = AdjustedIndexFromLength(counter + direction, helmetSprites.Length);
                UISprite sprite = helmetSprites[index];
                HOTween.To(sprite.gameObject.transform, 0.2f, new TweenParms().Prop("localPosition", _helmetPositions[counter]).Ease(EaseType.EaseOutBack));
                HOTween.To(sprite.gameObject.transform, .1f, new TweenParms().Prop("localScale", _helmetScales[counter]).Ease(EaseType.Linear));
                counter++;
            }
            // Waits just past the 0.2 s position tween, then snaps the sprites back to rest and
            // renames them, so the new middle sprite ends up where the old one started.
            // LayoutHelmets runs with forceGearChange true here, which pushes the newly centred
            // helmet to the gear manager. The in-use flag is cleared last, so input stays blocked
            // for the whole slide.
            yield return new WaitForSeconds(0.21f);
            LayoutHelmets();
            helmetSelectorInUse = false;
        }
        /// <summary>
        /// Animates the board in the given direction
        /// </summary>
        /// <param name="direction">Direction.</param>
        private IEnumerator AnimateBoards(int direction)
        {
            var counter = 0;
            while (counter < boardSprites.Length)
            {
                UISprite sprite = boardSprites[AdjustedIndexFromLength(counter + direction, boardSprites.Length)];
                HOTween.To(sprite.gameObject.transform, .2f, new TweenParms().Prop("localPosition", _boardPositions[counter]).Ease(EaseType.EaseOutBack));
                HOTween.To(sprite.gameObject.transform, .1f, new TweenParms().Prop("localScale", _boardScales[counter]).Ease(EaseType.Linear));
                counter++;
            }
            // Same timing as AnimateHelmets: wait past the 0.2 s tween, lay out again and push the
            // centred board, then accept input.
            yield return new WaitForSeconds(0.21f);
            LayoutBoards();
            boardSelectorInUse = false;
        }
        /// <summary>
        /// Resets the helmets to be in default positions
        /// </summary>
		private void ResetHelmets ()
		{
            // Relies on _helmetPositions and _helmetScales holding one entry per sprite, as filled
            // in Awake.
            for (var i = 0; i < helmetSprites.Length; i++)
			{
				helmetSprites[i].transform.localPosition = _helmetPositions[i];
				helmetSprites[i].transform.localScale = _helmetScales[i];
			}
		}
        /// <summary>
        /// Resets the boards to be in default positions
        /// </summary>
		private void ResetBoards ()
		{
            for (var i = 0; i < boardSprites.Length; i++)
			{
				boardSprites[i].transform.localPosition = _boardPositions[i];
				boardSprites[i].transform.localScale = _boardScales[i];
			}
		}



        /// <summary>
        /// Lays out the helmets
        /// </summary>
        /// <param name="forceGearChange">If set to <c>true</c> force gear change.</param>
        private void LayoutHelmets (bool forceGearChange = true) 
		{
			ResetHelmets();
            // Five slots are filled around the middle, so helmetSprites needs at least 5 entries.
            // With 5 sprites middleIndex is 2 and slots 0 to 4 are used. With 6, slots 1 to 5 are
            // used and slot 0 is not assigned.
            int middleIndex = helmetSprites.Length / 2;
			if (forceGearChange) 
			{
				ShellManager.Instance.gearManager.ForceGearChange(_helmetTabs[_helmetIndex].GetData());
			}
			// Turn off the helmet popup
			helmetLockedPopup.SetActive(false);

            GearSelectTab tab = _helmetTabs[_helmetIndex];
            helmetSprites[middleIndex].spriteName = tab.name;
            helmetSprites[middleIndex].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            // The centred item's new flag is cleared before its NewIcon is set, so the centred
            // item never shows the icon and stays cleared afterwards. Neighbours keep their icon
            // until they are centred.
            if (tab.GetData().NewUnlock)
            {
                tab.GetData().NewUnlock = false;
            }
            helmetSprites[middleIndex].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);
			if (!tab.GetData().Unlocked)
            {
				helmetLockedPopup.SetActive(true);
				// One line per unlock achievement, each ending in a newline.
				string text = string.Empty;
				foreach (var unlockAchievement in tab.GetData().UnlockAchievements)
                {
					text += AchievementManager.GetAchievementDescription(unlockAchievement) + "\n";
				}
				helmetLockedPopupLabel.text = text;
			}
			
            // Neighbours wrap around the tab list, so with fewer than 5 helmets the same gear
            // fills several slots. With 3 tabs and index 0, the slots from left index to right
            // show tabs 1, 2, 0, 1, 2.
            tab = _helmetTabs[AdjustedIndexFromLength(_helmetIndex - 1, _helmetTabs.Count)];
            helmetSprites[middleIndex - 1].spriteName = tab.name;
            helmetSprites[middleIndex - 1].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            helmetSprites[middleIndex - 1].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);

            tab = _helmetTabs[AdjustedIndexFromLength(_helmetIndex - 2, _helmetTabs.Count)];
            helmetSprites[middleIndex - 2].spriteName = tab.name;
            helmetSprites[middleIndex - 2].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            helmetSprites[middleIndex - 2].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);

            tab = _helmetTabs[AdjustedIndexFromLength(_helmetIndex + 1, _helmetTabs.Count)];
            helmetSprites[middleIndex + 1].spriteName = tab.name;
            helmetSprites[middleIndex + 1].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            helmetSprites[middleIndex + 1].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);

            tab = _helmetTabs[AdjustedIndexFromLength(_helmetIndex + 2, _helmetTabs.Count)];
            helmetSprites[middleIndex + 2].spriteName = tab.name;
            helmetSprites[middleIndex + 2].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            helmetSprites[middleIndex + 2].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);

            // Re-evaluated on every helmet layout because a locked item in either row disables the
            // okay button.
            CheckIfOkayButtonShouldBeLocked();
			// Pop up the currently selected helmet
			helmetSprites[middleIndex].gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			// The pop always settles the middle sprite at scale 1, whatever scale was captured for
			// that slot in Awake.
			HOTween.To(helmetSprites[middleIndex].gameObject.transform, .2f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseInOutElastic));
        }
        /// <summary>
        /// Pulses the icons.
        /// </summary>
        /// <returns>The icons.</returns>
        private IEnumerator PulseIcons()
        {
            // Each pulse lasts 0.2 s longer than the one before it, in array order: 0.2, 0.4, 0.6
            // s and so on. The board row restarts at 0.2 s, so both rows stagger together.
            yield return new WaitForSeconds(0.3f);
            var pulseTimer = 0.2f;
            foreach (var helmetSprite in helmetSprites)
            {
                PulseIcon(helmetSprite, pulseTimer);
                pulseTimer += 0.2f;
            }
            pulseTimer = 0.2f;
            foreach (var boardSprite in boardSprites)
            {
                PulseIcon(boardSprite, pulseTimer);
                pulseTimer += 0.2f;
            }
        }
        /// <summary>
        /// Pulses the icon.
        /// </summary>
        /// <param name="sprite">Sprite.</param>
        /// <param name="time">Time.</param>
        private void PulseIcon(UISprite sprite, float time)
        {
            sprite.gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            HOTween.To(sprite.gameObject.transform, time, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseInOutElastic));
        }
        /// <summary>
        /// Plays the audio that says gear is locked
        /// </summary>
        private void PlayLockedAudio()
        {
            // The counter starts at 0 and the check is greater than 3, so the line plays at most
            // four times per visit. Start resets the counter.
            if (numberOfTimesLockAudioHasPlayed > 3)
            {
                return;
            }
            MasterAudio.PlaySound("VO.GearSelect.GearIsLocked");
            numberOfTimesLockAudioHasPlayed++;
        }
        /// <summary>
        /// Lays out the baords
        /// </summary>
        /// <param name="forceGearChange">If set to <c>true</c> force gear change.</param>
        private void LayoutBoards(bool forceGearChange = true)
        {
            ResetBoards();
            // Same five-slot layout as LayoutHelmets, so boardSprites needs at least 5 entries.
            int middleIndex = boardSprites.Length / 2;
            // Change the currently selected board in the gear manager
            if (forceGearChange)
            {
                ShellManager.Instance.gearManager.ForceGearChange(_boardTabs[_boardIndex].GetData());
            }
            boardLockedPopup.SetActive(false);

            // For each sprite, grab the associated board given the offset from the middle index
            // Check if the gear data for the tab is locked, if so we need to show the lock icon
            GearSelectTab tab = _boardTabs[_boardIndex];
            boardSprites[middleIndex].spriteName = tab.name;
            boardSprites[middleIndex].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            // As with helmets, the flag is cleared before NewIcon is set, so the centred board
            // never shows it.
            if (tab.GetData().NewUnlock)
            {
                tab.GetData().NewUnlock = false;
            }
            boardSprites[middleIndex].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);
            if (!tab.GetData().Unlocked)
            {
                boardLockedPopup.SetActive(true);
                string text = string.Empty;
                foreach (var unlockAchievement in tab.GetData().UnlockAchievements)
                {
                    text += AchievementManager.GetAchievementDescription(unlockAchievement) + "\n";
                }
                boardLockedPopupLabel.text = text;
            }
            // Neighbour boards wrap around the tab list the same way the helmets do.
            tab = _boardTabs[AdjustedIndexFromLength(_boardIndex - 1, _boardTabs.Count)];
            boardSprites[middleIndex - 1].spriteName = tab.name;
            boardSprites[middleIndex - 1].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            boardSprites[middleIndex - 1].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);

            tab = _boardTabs[AdjustedIndexFromLength(_boardIndex - 2, _boardTabs.Count)];
            boardSprites[middleIndex - 2].spriteName = tab.name;
            boardSprites[middleIndex - 2].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            boardSprites[middleIndex - 2].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);

            tab = _boardTabs[AdjustedIndexFromLength(_boardIndex + 1, _boardTabs.Count)];
            boardSprites[middleIndex + 1].spriteName = tab.name;
            boardSprites[middleIndex + 1].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            boardSprites[middleIndex + 1].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);

            tab = _boardTabs[AdjustedIndexFromLength(_boardIndex + 2, _boardTabs.Count)];
            boardSprites[middleIndex + 2].spriteName = tab.name;
            boardSprites[middleIndex + 2].gameObject.transform.Find("LockIcon").gameObject.SetActive(!tab.GetData().Unlocked);
            boardSprites[middleIndex + 2].gameObject.transform.Find("NewIcon").gameObject.SetActive(tab.GetData().NewUnlock);

            CheckIfOkayButtonShouldBeLocked();
            // Pop up the currently selected board
            boardSprites[middleIndex].gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            HOTween.To(boardSprites[middleIndex].gameObject.transform, .2f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseInOutElastic));
        }
        /// <summary>
        /// Checks if the okay button should enabled/disabled
        /// </summary>
        private void CheckIfOkayButtonShouldBeLocked ()
		{
			// The button is re-enabled first and disabled afterwards only if needed, so the result
			// depends only on the current pair. Disabling the BoxCollider as well as the visual
			// state stops clicks, so continuing needs both the centred helmet and the centred
			// board unlocked.
			okayButton.SetState(UIButtonColor.State.Normal, true);
			okayButton.GetComponent<BoxCollider>().enabled = true;

			bool boardUnlocked = true;
			bool helmetUnlocked = true;

			GearSelectTab tab = _boardTabs[_boardIndex];
			if (!tab.GetData().Unlocked)
            {
                boardUnlocked = false;
			}

			tab = _helmetTabs[_helmetIndex];
			if (!tab.GetData().Unlocked)
            {
                helmetUnlocked = false;
			}

			if (!boardUnlocked || !helmetUnlocked)
			{
				okayButton.SetState(UIButtonColor.State.Disabled, true);
				okayButton.GetComponent<BoxCollider>().enabled = false;
			}
		}



        /// <summary>
        /// Sets the current helmet to the next available helmet
        /// </summary>
        public void NextHelmet()
        {
            // Input is dropped until AnimateHelmets clears this flag, so a second swipe cannot
            // start a slide while the first is still tweening.
            if (helmetSelectorInUse == true)
            {
                return;
            }
            helmetSelectorInUse = true;
            // Called before the selected flags change because it may rebuild the tab list. Flags
            // set after it land on the new tabs.
            PlayerUsedGearSelector();

            _helmetTabs[_helmetIndex].selected = false;
            _helmetIndex++;
            if (_helmetIndex >= _helmetTabs.Count)
            {
                // Stepping past the last helmet wraps to the first.
                _helmetIndex = 0;
            }
            _helmetTabs[_helmetIndex].selected = true;
            // The gear manager keeps its own current helmet. It is stepped in the same direction
            // here to stay in step with _helmetIndex.
            ShellManager.Instance.GearManager.GoToNextHelmet();
            StartCoroutine(AnimateHelmets(1));
            MasterAudio.PlaySound("SFX.GearSelect.BoardSlidesOut");

        }
        /// <summary>
        /// Sets the current helmet to the previous available helmet
        /// </summary>
        public void PrevHelmet()
        {
            if (helmetSelectorInUse == true)
            {
                return;
            }
            helmetSelectorInUse = true;
            PlayerUsedGearSelector();
            _helmetTabs[_helmetIndex].selected = false;
            _helmetIndex--;
            if (_helmetIndex < 0)
            {
                // Stepping before the first helmet wraps to the last.
                _helmetIndex = _helmetTabs.Count - 1;
            }
            _helmetTabs[_helmetIndex].selected = true;
            ShellManager.Instance.GearManager.GoToPreviousHelmet();
            StartCoroutine(AnimateHelmets(-1));
            MasterAudio.PlaySound("SFX.GearSelect.BoardSlidePrevious");

        }
        /// <summary>
        /// Sets the currentboard to the next available board
        /// </summary>
        public void NextBoard()
        {
            if (boardSelectorInUse == true)
            {
                return;
            }
            // Board input has its own flag, so the helmet and board rows can slide at the same
            // time.
            boardSelectorInUse = true;
            PlayerUsedBoardSelector();
            _boardTabs[_boardIndex].selected = false;
            _boardIndex++;
            if (_boardIndex >= _boardTabs.Count)
            {
                _boardIndex = 0;
            }
            _boardTabs[_boardIndex].selected = true;
            // Keeps the gear manager's current board in step with _boardIndex.
            ShellManager.Instance.GearManager.GoToNextSkateboard();
            StartCoroutine(AnimateBoards(1));
            MasterAudio.PlaySound("SFX.GearSelect.BoardSlidesOut");

        }
        /// <summary>
        /// Sets the current board to the previous avialable board
        /// </summary>
        public void PrevBoard()
        {
            if (boardSelectorInUse == true)
            {
                return;
            }
            boardSelectorInUse = true;
            PlayerUsedBoardSelector();
            _boardTabs[_boardIndex].selected = false;
            _boardIndex--;
            if (_boardIndex < 0)
            {
                _boardIndex = _boardTabs.Count - 1;
            }
            _boardTabs[_boardIndex].selected = true;
            ShellManager.Instance.GearManager.GoToPreviousSkateboard();
            StartCoroutine(AnimateBoards(-1));
            MasterAudio.PlaySound("SFX.GearSelect.BoardSlidePrevious");

        }
        /// <summary>
        /// Goes back to the title screen
        /// </summary>
        public void OnBack()
        {
			ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.TitleScreen);
            MasterAudio.PlaySound("SFX.CloseButton");
        }
        /// <summary>
        /// Changes the screen to select a character
        /// </summary>
        public void OnSelectGear()
        {
            ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.LevelSelectOverlayScreen);
            MasterAudio.PlaySound("SFX.GeneralButton");
        }

        /// <summary>
        /// Dismisses the player being told how to use the gear selector
        /// </summary>
        private void PlayerUsedGearSelector()
        {
            // The first helmet use records and saves the achievement, so the helper does not show
            // on later visits. The overlay and buttons return only once neither helper is pending.
            if (showingHelmetHelper)
            {
                showingHelmetHelper = false;
                MasterAudio.PlaySound("VO.GearSelect.Happy");
                AchievementManager.UnlockAchievement(Achievement.UsedGearSelect);
                AchievementManager.SaveAchievements();
                RefreshGearTabs();
            }
            if (!showingBoardHelper && !showingHelmetHelper)
            {
                helperOverlay.gameObject.SetActive(false);
                okayButton.gameObject.SetActive(true);
                backButton.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Dismisses the player being told how to use the board selector
        /// </summary>
        private void PlayerUsedBoardSelector()
        {
            // The first board use records and saves its achievement. The overlay and buttons
            // return only once the helmet helper is also done.
            if (showingBoardHelper)
            {
                MasterAudio.PlaySound("VO.GearSelect.Happy");
                showingBoardHelper = false;
                AchievementManager.UnlockAchievement(Achievement.UsedBoardSelect);
                AchievementManager.SaveAchievements();
                RefreshGearTabs();
            }
            if (!showingBoardHelper && !showingHelmetHelper)
            {
                helperOverlay.gameObject.SetActive(false);
                okayButton.gameObject.SetActive(true);
                backButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Wraps an index so it's always within a given array
        /// </summary>
        /// <returns>The from length.</returns>
        /// <param name="index">Index.</param>
        /// <param name="length">Length.</param>
        private int AdjustedIndexFromLength(int index, int length)
        {
            // Wraps index into 0 to length-1 by repeated addition or subtraction, for example (-2,
            // 5) gives 3 and (7, 5) gives 2. length must be positive, otherwise the loops never
            // end.
            var positiveIndex = index;
            if (positiveIndex < 0)
            {
                for (; positiveIndex < 0; positiveIndex += length)
                {
                }
            }
            if (positiveIndex >= length)
            {
                for (; positiveIndex >= length; positiveIndex -= length)
                {
                }
            }
            return positiveIndex;
        }
    }
}
