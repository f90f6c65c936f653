/*
 * Runs the end-of-run results screen. On Start it reads the run's score, distance, pickups, bugs
 * and tickets from the game manager and stores new bests in PlayerPrefs. It then either opens the
 * new-gear popup or starts the staggered intro tweens. IntroAnimations gives each label a
 * TweenScale and the ticket dummy a TweenPosition, then sets AllowUpdate, after which Update turns
 * each tween's progress into counting-up numbers, ticker sounds and ticket bar movement. If the
 * popup opened, OnClosePopup starts the intros instead, and the button handlers save scores again
 * before switching screens through ShellManager.
 */
using Shell;
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using Holoville.HOTween;

namespace Shell
{
    public class GameOverScreen : MonoBehaviour
    {
        /// <summary>
        /// Activated only when SetupNewGearUnlockIcons finds a newly unlocked helmet or board;
        /// closing it goes through OnClosePopup.
        /// </summary>
        public GameObject NewGearUnlockedPopup;

        public UISprite				skateboardContainer;
        public UILabel 				distanceLabel;
        public UILabel 				pizzaLabel;
        public UILabel 				bugLabel;
        public UILabel 				scoreLabel;

        /// <summary>
        /// Filled in Update as the tickets counted so far divided by MAX_TICKETS.
        /// </summary>
        public UIProgressBar 		ticketProgressBar;
        /// <summary>
        /// Marks the ticket total on the bar; it starts at the stored best and afterwards only
        /// moves by following dummyTag to the right.
        /// </summary>
        public UISprite 			ticketCountTag;
        /// <summary>
        /// Tweened by IntroAnimations to this run's ticket position; Update drags ticketCountTag
        /// along once the dummy passes it.
        /// </summary>
        public UISprite 			dummyTag;
        public UILabel 				ticketCountLabel;
        /// <summary>
        /// Ticket count that corresponds to a full bar and to the tag sitting at the bar's right
        /// edge.
        /// </summary>
        public const int			MAX_TICKETS = 500;
        public UISprite 			praiseMessage;
        public UISprite 			background;
        /// <summary>
        /// Used for the skateboard drop-in; pulseCurve drives the scale pulse on every counter
        /// label and the ticket tag.
        /// </summary>
        public AnimationCurve 		bounceCurve;
        public AnimationCurve 		pulseCurve;

        public UISprite pizzaIcon;
        public UISprite goldfishIcon;
        
        /// <summary>
        /// Three fixed slots per kind, so at most three helmet and three board unlocks are shown.
        /// </summary>
        public UISprite boardUnlock01, boardUnlock02, boardUnlock03;
        public UISprite gearUnlock01, gearUnlock02, gearUnlock03;
        public UILabel 	boardUnlockLabel01, boardUnlockLabel02, boardUnlockLabel03;
        public UILabel 	gearUnlockLabel01, gearUnlockLabel02, gearUnlockLabel03;
        /// <summary>
        /// Built in Start from the three label fields of each kind so slots can be indexed by
        /// position; must exist before HideNewGearUnlocks runs.
        /// </summary>
        private List<UILabel> allBoardUnlockLabels, allGearUnlockLabels;

        public GameObject 	progressBarAndTicketCounter;

        private int 	_score;
        private int 	_bugs;
        private int 	_pizza;
        private int 	_distance;
        private int 	_ticketCount;
        /// <summary>
        /// Stored best for the current level, read before SavePlayerScore can overwrite it, so it
        /// holds the best from earlier runs; stays 0 in Snow.
        /// </summary>
        private int		bestTotalTickets;
        /// <summary>
        /// False until IntroAnimations has added the tweeners that Update reads; Update returns
        /// early while it is false.
        /// </summary>
        private bool 	AllowUpdate;
        private int 	ticketsEarnedThisLevel;

        /// <summary>
        /// Thresholds for the ticker sounds in Update; each pitch value rises by 0.05 every time
        /// its sound plays.
        /// </summary>
        private int 	lastPizzaPoints;
        private int 	lastDistancePoints;
        private int 	lastTicketPoints;
        private float 	lastDistancePointPitch = 1;
        private float 	lastTicketPointPitch = 1;
        
        void Start()
        {
            // The label lists are filled first because HideNewGearUnlocks and
            // SetupNewGearUnlockIcons index into them later in Start.
            allBoardUnlockLabels = new List<UILabel>();
            allGearUnlockLabels = new List<UILabel>();
            allBoardUnlockLabels.Add(boardUnlockLabel01);
            allBoardUnlockLabels.Add(boardUnlockLabel02);
            allBoardUnlockLabels.Add(boardUnlockLabel03);
            allGearUnlockLabels.Add(gearUnlockLabel01);
            allGearUnlockLabels.Add(gearUnlockLabel02);
            allGearUnlockLabels.Add(gearUnlockLabel03);

			ShowRatingsModal();

            // Snow swaps the pizza icon for the goldfish icon and hides the ticket bar; the other
            // two levels load their own stored best ticket count.
            Global.Level activeLevel = ShellManager.Instance.gameManager.GetActiveLevel();
            switch (activeLevel)
            {
                case Global.Level.Candy:
                    pizzaIcon.gameObject.SetActive(true);
                    goldfishIcon.gameObject.SetActive(false);
                    progressBarAndTicketCounter.SetActive(true);
                    bestTotalTickets = PlayerPrefs.GetInt(Global.PlayerPrefsVariable.CandyTicketsEarned.ToString(), 0);
                    break;
                case Global.Level.Jungle:
                    pizzaIcon.gameObject.SetActive(true);
                    goldfishIcon.gameObject.SetActive(false);
                    progressBarAndTicketCounter.SetActive(true);
                    bestTotalTickets = PlayerPrefs.GetInt(Global.PlayerPrefsVariable.JungleTicketsEarned.ToString(), 0);
                    break;
                case Global.Level.Snow:
                    pizzaIcon.gameObject.SetActive(false);
                    goldfishIcon.gameObject.SetActive(true);
                    progressBarAndTicketCounter.SetActive(false);
                    break;
            }
            
            // Runs after bestTotalTickets was read, so a new record written here doesn't change
            // the tag's starting position.
            SavePlayerScore();
            
            ticketCountLabel.text = bestTotalTickets.ToString();

            // Places the tag at the stored best along the bar: with the bar at x = 0, 400 wide and
            // a best of 250, pct is 0.5, ticketLabelPos is 200 and x = 0 - 200 + 200 = 0, the
            // bar's centre.
            float pct = bestTotalTickets / (float)MAX_TICKETS;
            float ticketLabelPos = pct * ticketProgressBar.backgroundWidget.width;
            Vector3 countTagPos = ticketCountTag.transform.localPosition;
            countTagPos.x = ticketProgressBar.transform.localPosition.x - ticketProgressBar.backgroundWidget.width / 2 + ticketLabelPos;
            ticketCountTag.gameObject.transform.localPosition = countTagPos;
            
            ShellManager.Instance.animationHelper.AnimateFadeIn(background);

            NewGearUnlockedPopup.SetActive(false);
            
            _score = ShellManager.Instance.gameManager.GetCalculatedPointsTotal();
            _bugs  = ShellManager.Instance.gameManager.GetBugsCollected();
            // Snow's pickup count is goldfish, kept in _pizza and shown through pizzaLabel.
            if (activeLevel == Global.Level.Snow)
            {
                _pizza = ShellManager.Instance.gameManager.GetGoldfishCollected();
            }
            else
            {
                _pizza = ShellManager.Instance.gameManager.GetPizzaCollected();
            }
            _distance = ShellManager.Instance.gameManager.GetDistanceTravelled();
            _ticketCount = ShellManager.Instance.gameManager.GetCalculatedTicketTotal();

            AllowUpdate = false;

            // Every slot is hidden first; SetupNewGearUnlockIcons then re-enables only the sprites
            // for actual unlocks.
            HideNewGearUnlocks();
            bool newGearUnlocked = SetupNewGearUnlockIcons();
            // While the popup is open, the intro tweens wait for OnClosePopup.
            if (!newGearUnlocked)
            {
                IntroAnimations();
            }
        }

		/// <summary>
		/// Once more than four crashes are stored and UsedRatingsModal is still locked, it unlocks
		/// and saves that achievement, so the inner branch runs at most once.
		/// </summary>
		void ShowRatingsModal()
		{
			if (!Global.AchievementManager.IsAchievementUnlocked(Global.Achievement.UsedRatingsModal))
			{
				int crashes = PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalCrashes.ToString(), 0);
				if (crashes > 4)
				{
					string title = "SPREAD THE JOY!";
			        string message = "If you are enjoying this game, please take a second to give us a great rating.";
			        
			        Global.AchievementManager.UnlockAchievement(Global.Achievement.UsedRatingsModal);
			        Global.AchievementManager.SaveAchievements();
				}
			}
		}
        
        /// <summary>
        /// SavePlayerScore already ran in Start; this repeat writes nothing new unless the totals
        /// rose since, because each write needs a strict improvement.
        /// </summary>
        public void OnExit()
        {
			ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.TitleScreen);
			MasterAudio.PlaySound("SFX.CloseButton");
			SavePlayerScore();
        }
        
        public void OnPlayAgain()
        {
            ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.GameplayScreen);
            MasterAudio.PlaySound("SFX.GeneralButton");
			SavePlayerScore();
        }
        
        /// <summary>
        /// Keeps per-level best ticket totals for Jungle and Candy and one high score across
        /// levels, writing each only when the run is strictly higher. Example: a stored Candy best
        /// of 120 and a run total of 150 reports the analytics best and stores 150; a second call
        /// compares 150 with 150 and writes nothing.
        /// </summary>
        private void SavePlayerScore()
        {
            Global.Level activeLevel = ShellManager.Instance.gameManager.GetActiveLevel();

            if (activeLevel == Global.Level.Jungle)
            {
                int currentTicketEarned = PlayerPrefs.GetInt(Global.PlayerPrefsVariable.JungleTicketsEarned.ToString(), 0);
                if (ShellManager.Instance.gameManager.GetCalculatedTicketTotal() > currentTicketEarned)
                {
                    Singleton<SkateUniverseAnalytics>.Instance.BestTicketsEarned(ShellManager.Instance.gameManager.GetCalculatedTicketTotal());
                    PlayerPrefs.SetInt(Global.PlayerPrefsVariable.JungleTicketsEarned.ToString(), 
                                       ShellManager.Instance.gameManager.GetCalculatedTicketTotal());
                }
            }
            else if (activeLevel == Global.Level.Candy)
            {
                int currentTicketEarned = PlayerPrefs.GetInt(Global.PlayerPrefsVariable.CandyTicketsEarned.ToString(), 0);
                if (ShellManager.Instance.gameManager.GetCalculatedTicketTotal() > currentTicketEarned)
                {
                    Singleton<SkateUniverseAnalytics>.Instance.BestTicketsEarned(ShellManager.Instance.gameManager.GetCalculatedTicketTotal());
                    PlayerPrefs.SetInt(Global.PlayerPrefsVariable.CandyTicketsEarned.ToString(), 
                                       ShellManager.Instance.gameManager.GetCalculatedTicketTotal());
                }
            }

            int currentHighScore = PlayerPrefs.GetInt(Global.PlayerPrefsVariable.HighScore.ToString(), 0);
            int newScore = ShellManager.Instance.gameManager.GetCalculatedPointsTotal();
            if (newScore > currentHighScore)
            {
                PlayerPrefs.SetInt(Global.PlayerPrefsVariable.HighScore.ToString(), newScore);
            }

            // Any score above 18170 unlocks and saves this achievement on every call, regardless
            // of the stored high score.
            if (newScore > 18170)
            {
                Global.AchievementManager.UnlockAchievement(Global.Achievement.FirstPlaceOnLeaderboard);
                Global.AchievementManager.SaveAchievements();
            }

            Config.CheckTicketCounts();
        }
        
        /// <summary>
        /// Collects gear flagged NewUnlock, plays the voice line and opens the popup if there is
        /// any, and fills up to three helmet and three board slots; returns whether the popup was
        /// opened.
        /// </summary>
        private bool SetupNewGearUnlockIcons()
        {
            bool newGearUnlocked = false;
            
            string helmetSpriteConstant = "_helmetSwatch_Unselected_Unlocked";
            string boardSpriteConstant  = "_boardSwatch_Unselected_Unlocked";
            
            bool hasUnlock = false;
            
            List<Metagame.GearData> allHelmets 		= ShellManager.Instance.GearManager.GetHelmets();
            List<Metagame.GearData> allSkateboards 	= ShellManager.Instance.GearManager.GetSkateboards();
            List<Metagame.GearData> helmetUnlocks   = new List<Metagame.GearData>();
            List<Metagame.GearData> boardUnlocks    = new List<Metagame.GearData>();
            
            foreach (Metagame.GearData hg in allHelmets)
            {
                if (hg.NewUnlock)
                {
                    Debug.Log("Unlocked : " + hg.DisplayName);
                    helmetUnlocks.Add(hg);
                    hasUnlock = true;
                }
            }
            
            foreach (Metagame.GearData sb in allSkateboards)
            {
                if (sb.NewUnlock)
                {
                    Debug.Log("Unlocked : " + sb.DisplayName);
                    boardUnlocks.Add(sb);
                    hasUnlock = true;
                }
            }
            
            if (hasUnlock)
            {
                MasterAudio.PlaySound("VO.GameOver.NewGearUnlocked");
                
                NewGearUnlockedPopup.SetActive(true);
                newGearUnlocked = true;
                
                Debug.Log("New helmet: " + helmetUnlocks.Count + " New boards : " + boardUnlocks.Count);
                
                List<UISprite> allGearSprites 		= new List<UISprite>();
                allGearSprites.Add(gearUnlock01);
                allGearSprites.Add(gearUnlock02);
                allGearSprites.Add(gearUnlock03);
                List<UISprite> allBoardSprites 		= new List<UISprite>();
                allBoardSprites.Add(boardUnlock01);
                allBoardSprites.Add(boardUnlock02);
                allBoardSprites.Add(boardUnlock03);
                
                string spriteName = string.Empty;
                
                for (int i = 0; i < helmetUnlocks.Count; i++)
                {
                    // Entries past the third are skipped because only three sprite slots exist.
                    if (i >= 3)
                    {
                        continue;
                    }
                    
                    // Ids below 10 get a leading zero: Id 7 gives
                    // "07_helmetSwatch_Unselected_Unlocked" and Id 12 gives
                    // "12_helmetSwatch_Unselected_Unlocked".
                    if (helmetUnlocks[i].Id < 10)
                    {
                        spriteName = "0" + helmetUnlocks[i].Id + helmetSpriteConstant;
                    }
                    else
                    {
                        spriteName = helmetUnlocks[i].Id + helmetSpriteConstant;
                    }
                    
                    Debug.Log("UnlockedGear: " + spriteName + " = " + helmetUnlocks[i].DisplayName);
                    allGearSprites[i].enabled = true;
                    allGearSprites[i].spriteName = spriteName;
                    // The name is written but the label stays disabled, so only the icon shows.
                    allGearUnlockLabels[i].enabled = false;
                    allGearUnlockLabels[i].text = helmetUnlocks[i].DisplayName;
                }
                
                for (int i = 0; i < boardUnlocks.Count; i++)
                {
                    if (i >= 3)
                    {
                        continue;
                    }
                    
                    if (boardUnlocks[i].Id < 10)
                    {
                        spriteName = "0" + boardUnlocks[i].Id + boardSpriteConstant;
                    }
                    else
                    {
                        spriteName = boardUnlocks[i].Id + boardSpriteConstant;
                    }
                    
                    Debug.Log("UnlockedBoard: " + spriteName + " = " + boardUnlocks[i].DisplayName);
                    
                    allBoardSprites[i].enabled = true;
                    allBoardSprites[i].spriteName = spriteName;
                    allBoardUnlockLabels[i].enabled = false;
                    allBoardUnlockLabels[i].text = boardUnlocks[i].DisplayName;
                }
            }
            
            return newGearUnlocked;
        }
        
        /// <summary>
        /// Each counter is its target times its label tween's tweenFactor, so the numbers climb
        /// along with that label's pulse and start counting at the label's staggered delay.
        /// </summary>
        void Update()
        {
            if (!AllowUpdate)
            {
                return;
            }

            // Re-read every frame, replacing the value captured in Start.
            _score = ShellManager.Instance.gameManager.GetCalculatedPointsTotal();

            UITweener distanceTween = distanceLabel.gameObject.GetComponent<UITweener>();
            int distancePoints = (int)(_distance * distanceTween.tweenFactor);
            distanceLabel.text = string.Format("{0:n0}", distancePoints) + " in";

            UITweener pizzaTween = pizzaLabel.gameObject.GetComponent<UITweener>();
            int iconPoints = (int)(_pizza * pizzaTween.tweenFactor);
            pizzaLabel.text = iconPoints.ToString();
            if (iconPoints != lastPizzaPoints)
            {
                MasterAudio.PlaySound("SFX.GameOver.PointsTicker");
                lastPizzaPoints = iconPoints;
            }

            UITweener bugTween = bugLabel.gameObject.GetComponent<UITweener>();
            int bugPoints = (int)(_bugs * bugTween.tweenFactor);
            bugLabel.text = "x" + bugPoints.ToString();

            UITweener scoreTween = scoreLabel.gameObject.GetComponent<UITweener>();
            int scorePoints = (int)(_score * scoreTween.tweenFactor);
            scoreLabel.text = string.Format("{0:n0}", scorePoints);
            // The score ticker plays once per 50-point step with rising pitch: at scorePoints 300
            // and threshold 0 it plays at pitch 1.05 and sets the threshold to 350, and it stays
            // silent until the count passes 350.
            if (scorePoints > lastDistancePoints)
            {
                lastDistancePointPitch += 0.05f;
                MasterAudio.PlaySound("SFX.GameOver.PointsTicker", 1f, lastDistancePointPitch);
                lastDistancePoints = scorePoints + 50;
            }

            UITweener ticketTween = ticketCountTag.gameObject.GetComponent<UITweener>();
            int ticketPoints = (int)(_ticketCount * ticketTween.tweenFactor);
            // Same stepping for tickets, with a 20-ticket gap between hit sounds.
            if (ticketPoints > lastTicketPoints)
            {
                lastTicketPointPitch += 0.05f;
                MasterAudio.PlaySound("SFX.GameOver.TicketHit", 1f, lastTicketPointPitch);
                lastTicketPoints = ticketPoints + 20;
            }

            // The counter label never shows less than the stored best; it switches to the live
            // count only once that count exceeds it.
            if (ticketPoints > bestTotalTickets)
            {
                ticketCountLabel.text = ticketPoints.ToString();
            }
            else
            {
                ticketCountLabel.text = bestTotalTickets.ToString();
            }
            ticketProgressBar.value = ticketPoints / (float)MAX_TICKETS;
            
            // ticketCountTag only ever moves right, following dummyTag once the dummy passes the
            // tag's x, so the tag holds at the old best until this run overtakes it.
            if (dummyTag.transform.localPosition.x > ticketCountTag.transform.localPosition.x)
            {
                ticketCountTag.transform.localPosition = dummyTag.transform.localPosition;
            }
        }
        
        /// <summary>
        /// Starts the intro sequence that Start held back while the popup was open.
        /// </summary>
        public void OnClosePopup()
        {
            MasterAudio.PlaySound("SFX.CloseButton");
            NewGearUnlockedPopup.SetActive(false);
            IntroAnimations();
        }
        
        private void HideNewGearUnlocks()
        {
            foreach (UILabel unlockLabel in allGearUnlockLabels)
            {
                unlockLabel.enabled = false;
            }
            
            foreach (UILabel unlockLabel in allBoardUnlockLabels)
            {
                unlockLabel.enabled = false;
            }
            
            boardUnlock01.enabled = false;
            boardUnlock02.enabled = false;
            boardUnlock03.enabled = false;
            
            gearUnlock01.enabled = false;
            gearUnlock02.enabled = false;
            gearUnlock03.enabled = false;
        }
        
        /// <summary>
        /// Saves first, then resets to the title screen and pushes the tickets screen on top of it.
        /// </summary>
        public void OnGoToTickets()
        {
            SavePlayerScore();
            
            ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.TitleScreen);
            ShellManager.Instance.PushScreen(ShellPrefabs.ScreenPrefab.TicketsScreen);
        }
        
        public void OnGoToGearSelect()
        {
            SavePlayerScore();
            
            MasterAudio.PlaySound("SFX.CloseButton");
            ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.GearSelectScreen);
        }
        
        private void OnIntroBlurbFinished()
        {
            MasterAudio.PlaySound("SFX.GameOver.PointsTicker");
        }
        
        /// <summary>
        /// The tally callbacks hand the sound from stage to stage: each stops the previous loop and
        /// starts the next, going PointsTicker, PizzaPoints, TotalPoints, which
        /// OnDistancePointsFinished finally stops.
        /// </summary>
        private void OnPointTallyFinished()
        {
            Debug.Log("OnPointTallyFinished");
            MasterAudio.StopAllOfSound("SFX.GameOver.PointsTicker");
            MasterAudio.PlaySound("SFX.GameOver.PizzaPoints");
        }
        
        private void OnPizzaPointsFinished()
        {
            Debug.Log("OnPointTallyFinished");
            MasterAudio.StopAllOfSound("SFX.GameOver.PizzaPoints");
            MasterAudio.PlaySound("SFX.GameOver.TotalPoints");
        }
        
        private void OnDistancePointsFinished()
        {
            Debug.Log("OnPointTallyFinished");
            MasterAudio.StopAllOfSound("SFX.GameOver.TotalPoints");
        }
        
        /// <summary>
        /// Schedules the intro with cumulative delays: skateboard 0.1 s, praise 0.35, distance 0.6,
        /// pizza 1.35, bug 2.1, score 2.85, and both ticket tags 3.6.
        /// </summary>
        private void IntroAnimations()
        {
            float delay = 0.1f;
            
            // Tweens toward the current position, then moves the container up by its height and
            // sets that as from, so it drops back into place along bounceCurve.
            TweenPosition.Begin(skateboardContainer.gameObject, 0.25f, skateboardContainer.transform.localPosition);
            Vector3 from = skateboardContainer.transform.localPosition;
            from.y += skateboardContainer.height;
            skateboardContainer.gameObject.GetComponent<TweenPosition>().from = from;
            skateboardContainer.gameObject.GetComponent<TweenPosition>().delay = delay;
            skateboardContainer.gameObject.GetComponent<TweenPosition>().animationCurve = bounceCurve;
            skateboardContainer.transform.localPosition = from;
            delay += 0.25f;
            
            // TweenScale.Begin adds the UITweener that Update reads from each label, which is why
            // AllowUpdate is set only at the end.
            TweenScale.Begin(praiseMessage.gameObject, 0.75f, new Vector3(1.2f, 1.2f));
            praiseMessage.gameObject.GetComponent<TweenScale>().delay = delay;
            praiseMessage.gameObject.GetComponent<TweenScale>().animationCurve = pulseCurve;
            delay += 0.25f;
            
            TweenScale.Begin(distanceLabel.gameObject, 0.75f, new Vector3(1.2f, 1.2f));
            distanceLabel.gameObject.GetComponent<TweenScale>().delay = delay;
            distanceLabel.gameObject.GetComponent<TweenScale>().animationCurve = pulseCurve;
            delay += 0.75f;
            
            TweenScale.Begin(pizzaLabel.gameObject, 0.75f, new Vector3(1.2f, 1.2f));
            pizzaLabel.gameObject.GetComponent<TweenScale>().delay = delay;
            pizzaLabel.gameObject.GetComponent<TweenScale>().animationCurve = pulseCurve;
            delay += 0.75f;
            
            TweenScale.Begin(bugLabel.gameObject, 0.75f, new Vector3(1.2f, 1.2f));
            bugLabel.gameObject.GetComponent<TweenScale>().delay = delay;
            bugLabel.gameObject.GetComponent<TweenScale>().animationCurve = pulseCurve;
            delay += 0.75f;
            
            TweenScale.Begin(scoreLabel.gameObject, 0.75f, new Vector3(1.2f, 1.2f));
            scoreLabel.gameObject.GetComponent<TweenScale>().delay = delay;
            scoreLabel.gameObject.GetComponent<TweenScale>().animationCurve = pulseCurve;
            delay += 0.75f;
            
            TweenScale.Begin(ticketCountTag.gameObject, 0.75f, new Vector3(1.1f, 1.1f));
            ticketCountTag.gameObject.GetComponent<TweenScale>().delay = delay;
            ticketCountTag.gameObject.GetComponent<TweenScale>().animationCurve = pulseCurve;
            
            // Same mapping as in Start, now for this run's total, aimed at dummyTag rather than at
            // the visible tag.
            float pct = _ticketCount / (float)MAX_TICKETS;
            float ticketLabelPos = pct * ticketProgressBar.backgroundWidget.width;
            Vector3 countTagPos = dummyTag.transform.localPosition;
            countTagPos.x = ticketProgressBar.transform.localPosition.x - ticketProgressBar.backgroundWidget.width / 2 + ticketLabelPos;
            
            TweenPosition tp = TweenPosition.Begin(dummyTag.gameObject, 0.75f, countTagPos);
            tp.delay = delay;
            tp.method = UITweener.Method.EaseOut;
            
            AllowUpdate = true;
        }
    }
}
