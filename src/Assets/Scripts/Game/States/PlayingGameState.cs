/*
 * Drives one skating run. Entering sets the lane count for the active level, starts the run music,
 * zeroes the HUD counters and hooks the player's intro-jump, crash, landing and celebration
 * events. The intro-jump handler turns the camera into its chase setup and starts distance
 * tracking. A crash asks the game manager for the crashed state. Exiting unhooks those events,
 * stops distance tracking and, after a half-second tween, adds the run's session stats to the
 * stored PlayerPrefs totals and unlocks any achievements they reach.
 */
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.States
{
    public class PlayingGameState : IState
    {
        private GameManager gameManager;
        List<CameraFollow.ShaderWarpStyle> warpStyles = new List<CameraFollow.ShaderWarpStyle>();

        /// <summary>
        /// OnStateExited tweens this by name to time the stats save, and its value serves only as
        /// the tween's target, so renaming the field breaks the string passed to Prop. After the
        /// first exit it already holds 2, so later tweens run from 2 to 2 but still last half a
        /// second and still fire OnComplete.
        /// </summary>
        public float delayToUpdateSessionStats = 1;
        

        public PlayingGameState(GameManager manager)
        {
            this.gameManager = manager;
            this.warpStyles.Add(CameraFollow.ShaderWarpStyle.DefaultRight);
            this.warpStyles.Add(CameraFollow.ShaderWarpStyle.ExtremeDown);
            this.warpStyles.Add(CameraFollow.ShaderWarpStyle.HamsterWheel);
            this.warpStyles.Add(CameraFollow.ShaderWarpStyle.HardLeft);
        }

        /// <summary>
        /// fromState is not read here; when the state is entered through StateMachine.ChangeState
        /// it is -1, because the stack is emptied before the push.
        /// </summary>
        public void OnStateEntered(int fromState)
        {
            this.gameManager.FollowCamera.distance = 1;


            this.gameManager.FollowCamera.SnowParticles.gameObject.SetActive(false);

            // Jungle and Candy get three lanes and Snow five; any other level leaves
            // Config.TotalLanes at its last value. The count is set before SetupLanes is called
            // below.
            switch(this.gameManager.GetActiveLevel())
            {
                case Global.Level.Jungle:
                case Global.Level.Candy:
                    Config.TotalLanes = 3;
                    break;
                case Global.Level.Snow:
                    Config.TotalLanes = 5;
                    break;

            }

            this.gameManager.PlayerCharacter.SetupLanes();
            DarkTonic.MasterAudio.MasterAudio.StopBus("Music");
            DarkTonic.MasterAudio.MasterAudio.PlaySound("Stinger.DropIn");
            // The arguments after the name are volume 1, no pitch override and 2.5 as the delay,
            // so the loop starts 2.5 seconds after the stinger rather than with it.
            DarkTonic.MasterAudio.MasterAudio.PlaySound("Music.GameLoop", 1, null, 2.5f);
            // Clears the per-run counters that UpdatePlayerPrefsStatTracking later adds to the
            // stored totals. The previous run's stats stay readable until this runs again.
            this.gameManager.PlayerCharacter.RestartSkateSessionTracker();
            this.gameManager.UpdatePizzaCollected(0);
            this.gameManager.UpdateDistanceTravelled(0);

            // Each handler added here is removed in OnStateExited. An addition without its
            // matching removal would fire one extra time for every run the state has been entered.
            this.gameManager.PlayerCharacter.OnIntroJumpUpComplete += Handle_OnIntroJumpUpComplete;
            this.gameManager.PlayerCharacter.OnCrash += Handle_OnCrash;
            this.gameManager.PlayerCharacter.OnBigLanding += HandleOnBigLanding;

            this.gameManager.PlayerCharacter.ChangeState(Global.CharacterState.Skating);
            // The celebration handler belongs to the game manager, but its subscription still
            // starts and ends with this state.
            this.gameManager.PlayerCharacter.OnBigCelebration += this.gameManager.HandleOnBigCelebration;

            // FollowSpeedZ starts at 1 and is tweened to 4 once the intro jump completes.
            this.gameManager.FollowCamera.height = 9;
            this.gameManager.FollowCamera.FollowSpeedZ = 1;

            // Stops the idle yawn that TitleState starts with StartYawnCountdown.
            this.gameManager.PlayerCharacter.StopYawnTimer();
        }

        /// <summary>
        /// isSuperJump is ignored, so every big landing gets the same camera shake.
        /// </summary>
        void HandleOnBigLanding(bool isSuperJump)
        {
            this.gameManager.FollowCamera.ShakeForLanding();
        }

        public void OnStateExited(int toState)
        {
            // Clears the 1-degree roll applied in Handle_OnIntroJumpUpComplete and keeps the other
            // two angles.
            Vector3 rot = this.gameManager.FollowCamera.transform.eulerAngles;
            rot.z = 0;
            this.gameManager.FollowCamera.transform.eulerAngles = rot;

            this.gameManager.PlayerCharacter.OnCrash -= Handle_OnCrash;
            this.gameManager.PlayerCharacter.OnIntroJumpUpComplete -= Handle_OnIntroJumpUpComplete;
            this.gameManager.PlayerCharacter.OnBigCelebration -= this.gameManager.HandleOnBigCelebration;
            this.gameManager.PlayerCharacter.OnBigLanding -= HandleOnBigLanding;
            // Distance stops growing here, half a second before UpdatePlayerPrefsStatTracking
            // reads it for achievements and analytics.
            this.gameManager.StopTrackingDistance();

            // The completion callback runs the stats save after the transition out has finished,
            // not during it.
            HOTween.To(this,
                .5f,
                new TweenParms()
                .Prop("delayToUpdateSessionStats", 2f)                
                .Ease(EaseType.Linear)
                .OnComplete(UpdatePlayerPrefsStatTracking)
            );

        }

        public void OnStateSuspended(int toState)
        {
        }

        public void OnStateResumed(int toState)
        {
        }

        /// <summary>
        /// Reads the session stats and distance still held from the finished run. For each stat,
        /// the stored total is capped at 99999 before the session count is added, so the cap limits
        /// only the old total: a stored 100000 plus a session count of 5 saves 100004. A missing
        /// key reads as 0, so a first run saves just the session counts. The checks after the sums
        /// read the totals that were just written.
        /// </summary>
        private void UpdatePlayerPrefsStatTracking()
        {
            UnityEngine.Debug.Log("UpdatePlayerPrefsStatTracking!");
            // The same read, cap, add and write steps repeat for each stat below.
            int valToSave = System.Math.Min(99999, PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalRampsJumped.ToString()));
            valToSave += this.gameManager.PlayerCharacter.GetSessionStat(Global.PlayerPrefsVariable.TotalRampsJumped);
            PlayerPrefs.SetInt(Global.PlayerPrefsVariable.TotalRampsJumped.ToString(), valToSave);
            valToSave = System.Math.Min(99999, PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalObstaclesDuckedUnder.ToString()));
            valToSave += this.gameManager.PlayerCharacter.GetSessionStat(Global.PlayerPrefsVariable.TotalObstaclesDuckedUnder);
            PlayerPrefs.SetInt(Global.PlayerPrefsVariable.TotalObstaclesDuckedUnder.ToString(), valToSave);
            valToSave = System.Math.Min(99999, PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalPointsEarned.ToString()));
            valToSave += this.gameManager.PlayerCharacter.GetSessionStat(Global.PlayerPrefsVariable.TotalPointsEarned);
            PlayerPrefs.SetInt(Global.PlayerPrefsVariable.TotalPointsEarned.ToString(), valToSave);
            valToSave = System.Math.Min(99999, PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalPizzaCollected.ToString()));
            valToSave += this.gameManager.PlayerCharacter.GetSessionStat(Global.PlayerPrefsVariable.TotalPizzaCollected);
            PlayerPrefs.SetInt(Global.PlayerPrefsVariable.TotalPizzaCollected.ToString(), valToSave);
            valToSave = System.Math.Min(99999, PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()));
            valToSave += this.gameManager.PlayerCharacter.GetSessionStat(Global.PlayerPrefsVariable.TotalGoldfishCollected);
            PlayerPrefs.SetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString(), valToSave);
            valToSave = System.Math.Min(99999, PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalJumps.ToString()));
            valToSave += this.gameManager.PlayerCharacter.GetSessionStat(Global.PlayerPrefsVariable.TotalJumps);
            PlayerPrefs.SetInt(Global.PlayerPrefsVariable.TotalJumps.ToString(), valToSave);
            valToSave = System.Math.Min(99999, PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalCrashes.ToString()));
            valToSave += this.gameManager.PlayerCharacter.GetSessionStat(Global.PlayerPrefsVariable.TotalCrashes);
            PlayerPrefs.SetInt(Global.PlayerPrefsVariable.TotalCrashes.ToString(), valToSave);
            valToSave = System.Math.Min(99999, PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalSuperJumps.ToString()));
            valToSave += this.gameManager.PlayerCharacter.GetSessionStat(Global.PlayerPrefsVariable.TotalSuperJumps);
            PlayerPrefs.SetInt(Global.PlayerPrefsVariable.TotalSuperJumps.ToString(), valToSave);


            // Pizza tiers are checked independently, so a total of 600 unlocks both the 50 and 500
            // tiers in one pass.
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalPizzaCollected.ToString()) >= 50)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalPizza50);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalPizzaCollected.ToString()) >= 500)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalPizza500);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalPizzaCollected.ToString()) >= 1000)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalPizza1000);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalPizzaCollected.ToString()) >= 1500)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalPizza1500);

            VerifyGoldfishAchievements();

            // The invariant culture makes the ddd pattern give English abbreviations such as Sun
            // and Mon whatever the device locale is. The date is taken from local time.
            DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            string dayOfTheWeek = today.ToString("ddd", System.Globalization.CultureInfo.InvariantCulture);

            if (dayOfTheWeek == "Sun")
                Global.AchievementManager.UnlockAchievement(Global.Achievement.PlayOnSunday);
            if (dayOfTheWeek == "Mon")
                Global.AchievementManager.UnlockAchievement(Global.Achievement.PlayOnMonday);

            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalJumps.ToString()) >= 100)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.Jump100);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalObstaclesDuckedUnder.ToString()) >= 30)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.Duck30);
            // Unlike the checks around it, this reads the session count, so the 100 pizza must all
            // come from one run.
            if (this.gameManager.PlayerCharacter.GetSessionStat(Global.PlayerPrefsVariable.TotalPizzaCollected) >= 100)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.Pizza100);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalCrashes.ToString()) >= 5)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.Crash5);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalCrashes.ToString()) >= 50)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.Crash50);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalSuperJumps.ToString()) >= 5)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.PerformSuperJump5);
            // The distance tiers use strictly greater than, so a run of exactly 500 unlocks none
            // of them.
            if (this.gameManager.GetDistanceTravelled() > 500)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.Skate500);
            if (this.gameManager.GetDistanceTravelled() > 1000)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.Skate1000);
            if (this.gameManager.GetDistanceTravelled() > 1500)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.Skate1500);
            // The totals are written to disk before the analytics call and the achievement save.
            PlayerPrefs.Save();
            SkateUniverseAnalytics.Instance.CrashDistance(this.gameManager.GetDistanceTravelled());

            Global.AchievementManager.SaveAchievements();
        }

        /// <summary>
        /// Unlocks every goldfish tier at or below the stored total on each call; a total of 120
        /// reaches the 10, 25, 50, 75 and 100 tiers. It reads the total written just before it is
        /// called, so it must run after the stat sums.
        /// </summary>
        private void VerifyGoldfishAchievements()
        {
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 10)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish10);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 25)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish25);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 50)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish50);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 75)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish75);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 100)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish100);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 200)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish200);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 300)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish300);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 400)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish400);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 500)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish500);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 600)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish600);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 700)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish700);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 800)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish800);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 900)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish900);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 1000)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish1000);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 1500)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish1500);
            if (PlayerPrefs.GetInt(Global.PlayerPrefsVariable.TotalGoldfishCollected.ToString()) >= 2000)
                Global.AchievementManager.UnlockAchievement(Global.Achievement.TotalGoldfish2000);
        }

        /// <summary>
        /// Runs when the player's intro jump completes and switches the camera from its title pose
        /// to following the run.
        /// </summary>
        private void Handle_OnIntroJumpUpComplete(object sender, System.EventArgs e)
        {
            gameManager.FollowCamera.GetComponent<Camera>().fieldOfView = 105;
            // Raises the camera's forward follow speed from the 1 set on entry to 4 over two
            // seconds.
            HOTween.To(gameManager.FollowCamera, 2f, new TweenParms().Prop("FollowSpeedZ", 4).Ease(EaseType.Linear));
            Vector3 rot = this.gameManager.FollowCamera.transform.eulerAngles;
            // Sets a 1-degree roll that OnStateExited resets to 0.
            rot.z = 1;
            this.gameManager.FollowCamera.transform.eulerAngles = rot;

            gameManager.FollowCamera.StartFollowingPlayer();

            // Moves the camera 10 units ahead along z and down to y 0. The settings change and a
            // 180-degree turn about y follow.
            Vector3 updatedPosition = gameManager.FollowCamera.transform.position;
            updatedPosition.z += 10;
            updatedPosition.y = 0;
            gameManager.FollowCamera.transform.position = updatedPosition;
            gameManager.FollowCamera.ChangeSettingsToGameStart();
            gameManager.FollowCamera.transform.Rotate(new Vector3(0, 180, 0));
            gameManager.FollowCamera.target = gameManager.PlayerCharacter.ActualCharacter.transform;
            gameManager.FollowCamera.locomotionTarget = this.gameManager.PlayerCharacter.GetCameraTarget();

            // Distance starts counting only now, so the intro jump adds nothing to it.
            gameManager.StartTrackingDistance();
        }

        private void Handle_OnCrash(object sender, System.EventArgs e)
        {
            // The crash handler does no cleanup itself; unhooking and the stats save happen in
            // OnStateExited.
            gameManager.ChangeGameState(Global.GameState.PlayerCrashed);
        }
    }
}
