/*
 * A plain class, not a component, that fronts the player character. It forwards jump, duck and
 * lane input to Locomotion and reads running speed and position back from it. Its Handle methods
 * take movement and animation events, play MasterAudio sounds, start View animations, count
 * per-session stats and re-raise crash, segment, coin and landing events. An owner must call
 * Update every frame, which feeds locomotion values into animator parameters and counts down the
 * yawn and coin-run timers. Character does not assign Locomotion or View itself; the same
 * CharacterData instance is handed to each state, which is where those fields get filled.
 */
using UnityEngine;
using Global;
using System;
using System.Collections.Generic;
using Game.States;
using Game.Player.States;
using DarkTonic.MasterAudio;

namespace Game.Player
{

    public class Character
    {
        public event EventHandler OnCrash;
        public event EventHandler OnIntroJumpUpComplete;
        public event EventHandler<NewSegmentArgs> OnEnteredNewTrackSegment;

        public event Action<bool> OnCoinCollected;
        public event Action<int> OnBigCelebration;

        public event Action<bool> OnBigLanding;

        private CharacterData parameters;
        private StateMachine stateMachine;

        private Global.CharacterState currentState;

        public GameObject ActualCharacter;

        /// <summary>
        /// Starts empty and gets its keys only in RestartSkateSessionTracker. Until that has run,
        /// GetSessionStat and AddToSessionStat throw KeyNotFoundException.
        /// </summary>
        private Dictionary<PlayerPrefsVariable, int> sessionStats;

        /// <summary>
        /// Each coin adds 1 and each Update takes off 0.05, per call rather than per second.
        /// Reaching 2.75 fires a big celebration and resets it. For example, three coins with two
        /// Updates between each give 1, 0.9, 1.9, 1.8, 2.8, which triggers.
        /// </summary>
        private float clearCoinRunCountdown;

        /// <summary>
        /// Each coin adds 1 and each Update takes off 0.1. Once it is no longer positive, the coin
        /// pitch drops back to 1.
        /// </summary>
        private float coinRunPitchCooldown;

        /// <summary>
        /// Pitch for the next coin sound; it climbs 0.025 per coin (1.0, 1.025, 1.05 and so on)
        /// during a run.
        /// </summary>
        private float lastCoinCollectedPitch = 1f;

        /// <summary>
        /// Counted down once per Update call. The character yawns only when it hits exactly 0, so
        /// the -1 set by StopYawnTimer keeps falling and never yawns.
        /// </summary>
        private float yawnTimer = 300f;

        public Character(Vector3 worldPosition, GameObject character)
        {
            sessionStats = new Dictionary<PlayerPrefsVariable, int>();

            parameters = new CharacterData();
            parameters.DefaultSpawnPosition = worldPosition;

            this.SetupStates();

            ActualCharacter = character;
        }

        /// <summary>
        /// Each state is bound under its CharacterState value cast to int, which is the key
        /// ChangeState uses later.
        /// </summary>
        private void SetupStates()
        {
            this.stateMachine = new StateMachine();

            IState state;

            state = new Standing(this, parameters);
            this.stateMachine.BindState((int)CharacterState.Standing, state);

            state = new Skating(this, parameters);
            this.stateMachine.BindState((int)CharacterState.Skating, state);
        }

        public void SetupLanes()
        {
            this.parameters.Locomotion.SetupLanes();
        }

        public void Celebrate()
        {
            this.parameters.View.PlayCelebration();
        }

        public float GetRunningSpeed()
        {
            return parameters.Locomotion.GetRunningSpeed();
        }

        public int GetSessionStat(PlayerPrefsVariable variable)
        {
            return sessionStats[variable];
        }

        public void StartYawnCountdown()
        {
            yawnTimer = 600f;
        }

        public void StopYawnTimer()
        {
            yawnTimer = -1;
        }

        public void Yawn()
        {
            this.parameters.View.Yawn();
        }

        /// <summary>
        /// Zeroes the coin-run counter and creates every stat key that the handlers increment.
        /// </summary>
        public void RestartSkateSessionTracker()
        {
            clearCoinRunCountdown = 0;

            SetSessionStat(PlayerPrefsVariable.TotalCrashes, 0);
            SetSessionStat(PlayerPrefsVariable.TotalRampsJumped, 0);
            SetSessionStat(PlayerPrefsVariable.TotalObstaclesDuckedUnder, 0);
            SetSessionStat(PlayerPrefsVariable.TotalPointsEarned, 0);
            SetSessionStat(PlayerPrefsVariable.TotalBugsCollected, 0);
            SetSessionStat(PlayerPrefsVariable.TotalPizzaCollected, 0);
            SetSessionStat(PlayerPrefsVariable.TotalGoldfishCollected, 0);
            SetSessionStat(PlayerPrefsVariable.TotalJumps, 0);
            SetSessionStat(PlayerPrefsVariable.TotalSuperJumps, 0);
            SetSessionStat(PlayerPrefsVariable.TotalGoldfishCollected, 0);
        }

        public Vector3 GetPosition()
        {
            return parameters.Locomotion.transform.position;
        }

        private void SetSessionStat(PlayerPrefsVariable variable, int total)
        {
            sessionStats[variable] = total;
        }

        private void AddToSessionStat(PlayerPrefsVariable variable, int amount)
        {
            sessionStats[variable] += amount;
        }

        public Global.CharacterState GetState()
        {
            return currentState;
        }

        public void SetRunningSpeed(float speed)
        {
            if (this.parameters.Locomotion != null)
                this.parameters.Locomotion.SetRunningSpeed(speed);
        }

        public void PlayGearSelectIdle()
        {
            this.parameters.View.PlayGearSelectIdle();
        }

        public void PlayTitleScreenIdle()
        {
            parameters.View.animator.SetBool("ExitGearSelect", true);
        }

        public void PlayLevelSelectIdle()
        {
            this.parameters.View.PlayLevelSelectIdle();
        }

        /// <summary>
        /// Clears the ExitGearSelect flag before the flip so the animator stays in gear select.
        /// </summary>
        public void PlayStandingSkateboardFlip()
        {
            EnterGearSelect();
            parameters.View.PlayStandingSkateboardFlip();
        }

        /// <summary>
        /// Records the state after the machine switches. GetState returns the last value passed
        /// here, or the enum's default before any call.
        /// </summary>
        public void ChangeState(CharacterState state)
        {
            stateMachine.ChangeState((int)state);
            currentState = state;
        }

        public void PlayCheckout()
        {
            this.parameters.View.PlayCheckout();
        }

        public void ExitGearSelect()
        {
            parameters.View.animator.SetBool("ExitGearSelect", true);
        }

        public void EnterGearSelect()
        {
            parameters.View.animator.SetBool("ExitGearSelect", false);
        }

        public void ChangeGearTexture(Texture2D texture, Global.ExtraGeo extraGeo)
        {
            this.parameters.View.ChangeGearTexture(texture, extraGeo);
        }

        public void ChangeSkateboardTexture(Texture2D texture, Global.ExtraGeo extraGeo)
        {
            this.parameters.View.ChangeSkateboardTexture(texture, extraGeo);
        }

        public Locomotion GetCameraTarget()
        {
            return this.parameters.Locomotion;
        }

        /// <summary>
        /// Returns early when View exists but its animator is missing, which also skips the coin
        /// timers below for that frame.
        /// </summary>
        public void Update()
        {
            if (parameters.View != null)
            {
                if (parameters.View.animator == null)
                {
                    return;
                }

                yawnTimer--;
                // After a yawn the timer restarts at 1000 calls.
                if (yawnTimer == 0)
                {

                    Yawn();
                    yawnTimer = 1000;
                }

                parameters.View.animator.SetFloat("Height", parameters.Locomotion.GetDistanceToGround());
                parameters.View.animator.SetFloat("FallDistance", parameters.Locomotion.GetFallDistance());

                parameters.View.animator.SetFloat("FallAccelerationLanding", parameters.Locomotion.GetBestFallAcceleration());
                parameters.View.animator.SetFloat("FallAcceleration", parameters.Locomotion.GetFallAcceleration());

            }

            if (clearCoinRunCountdown > 0)
            {
                clearCoinRunCountdown -= 0.05f;
            }

            if (coinRunPitchCooldown > 0)
            {
                coinRunPitchCooldown -= 0.1f;
            }
            else
            {
                lastCoinCollectedPitch = 1.0f;
            }
        }

        public void Duck()
        {
            if (this.parameters.Locomotion != null)
                this.parameters.Locomotion.Duck();
        }

        public void Jump()
        {
            if (this.parameters.Locomotion != null)
                this.parameters.Locomotion.Jump();
        }

        public void ChangeLanes(int direction)
        {
            if (this.parameters.Locomotion != null)
                this.parameters.Locomotion.ChangeLanes(direction);
        }

        /// <summary>
        /// Locomotion updates are re-enabled only when something listens to OnIntroJumpUpComplete.
        /// The view is then turned 180 degrees around Y.
        /// </summary>
        public void HandleOnIntroJumpUpComplete(object sender, System.EventArgs e)
        {
            if (OnIntroJumpUpComplete != null)
            {
                OnIntroJumpUpComplete(this, EventArgs.Empty);
                parameters.Locomotion.AllowUpdate = true;
            }

            MasterAudio.PlaySound("SFX.Game.SkateboardLoop");
            parameters.View.transform.rotation = Quaternion.Euler(0, 180f, 0);
        }

        public void OnNewTrackSegmentEntered(object sender, System.EventArgs e)
        {
            if (OnEnteredNewTrackSegment != null)
            {
                NewSegmentArgs args = new NewSegmentArgs();

                args.Segment = parameters.Locomotion.CurrentTrackSegment;

                // A segment of -1 is not forwarded to listeners.
                if (args.Segment != -1)
                    OnEnteredNewTrackSegment(this, args);
            }
        }

        public void HandleOnFalling(System.Object sender, System.EventArgs e)
        {
            parameters.View.PlayFalling();
        }

        public void HandleOnLanded(System.Object sender, System.EventArgs e)
        {
            MasterAudio.PlaySound("SFX.Game.SkateboardLoop");
            MasterAudio.PlaySound("SFX.Game.Land");
            parameters.View.PlayLanding();

            //handling big landing stuff
            if (parameters.Locomotion.GetBestFallAcceleration() > 1.6f)
            {
                parameters.View.PlaySparks();

                if (OnBigLanding != null)
                    OnBigLanding(true);
            }
        }

        public void HandleOnJumped(System.Object sender, System.EventArgs e)
        {
            AddToSessionStat(PlayerPrefsVariable.TotalJumps, 1);

            MasterAudio.StopAllOfSound("SFX.Game.SkateboardLoop");

            // Random.Range with ints excludes the upper bound, giving 0, 1 or 2, so the celebrate
            // sound plays one jump in three.
            int playCelebrate = UnityEngine.Random.Range(0, 3);
            if (playCelebrate == 2)
                MasterAudio.PlaySound("SFX.Game.JumpCelebrate");

            MasterAudio.PlaySound("SFX.Game.Jump");
            this.parameters.View.PlayJump();
        }

        public void HandleOnBumpedIntoWallLeft(System.Object sender, System.EventArgs e)
        {
            MasterAudio.PlaySound("VO.Game.BumpWall");
        }

        public void HandleOnBumpedIntoWallRight(System.Object sender, System.EventArgs e)
        {
            MasterAudio.PlaySound("VO.Game.BumpWall");
        }

        public void HandleOnCrashed(System.Object sender, System.EventArgs e)
        {
            AddToSessionStat(PlayerPrefsVariable.TotalCrashes, 1);
            MasterAudio.StopAllOfSound("SFX.Game.SkateboardLoop");
            MasterAudio.PlaySound("SFX.Game.Crash");
            MasterAudio.PlaySound("SFX.Game.CrashAmbiance");
            MasterAudio.PlaySound("VO.Game.Ouch");

            Vector3 lerpto = parameters.Locomotion.transform.position;
            // Slides the character 3 units back along z over half a second. Locomotion updates are
            // then turned off and stay off until the intro-complete handler turns them on again.
            Holoville.HOTween.HOTween.To(parameters.Locomotion.transform, 0.5f, "position", new Vector3(lerpto.x, lerpto.y, lerpto.z - 3f));

            parameters.Locomotion.AllowUpdate = false;
            parameters.View.PlayCrashedAnim();

            if (OnCrash != null)
            {
                OnCrash(this, EventArgs.Empty);
            }
        }

        public void HandleOnSuperJump(System.Object sender, System.EventArgs e)
        {
            AddToSessionStat(PlayerPrefsVariable.TotalSuperJumps, 1);
        }

        public void HandleOnRampStarted(System.Object sender, System.EventArgs e)
        {
            AddToSessionStat(PlayerPrefsVariable.TotalRampsJumped, 1);
            MasterAudio.PlaySound("SFX.Game.CrashAmbiance");
            this.parameters.View.UpRamp();

        }

        public void HandleOnDucked(System.Object sender, System.EventArgs e)
        {
            this.parameters.View.Duck();
        }

        public void HandleOnCollectedCoin(System.Object sender, CoinCollectedEventArgs e)
        {
            this.parameters.View.OnCoinCollected();

            // Any coin type other than Pizza is counted as goldfish.
            if (e.coinType == CoinType.Pizza)
            {
                AddToSessionStat(PlayerPrefsVariable.TotalPizzaCollected, 1);
            }
            else
            {
                AddToSessionStat(PlayerPrefsVariable.TotalGoldfishCollected, 1);
            }

            MasterAudio.PlaySound("SFX.Game.CollectCoin", 1, lastCoinCollectedPitch);
            lastCoinCollectedPitch = lastCoinCollectedPitch + 0.025f;
            bool makeBigCelebration = false;

            coinRunPitchCooldown++;

            clearCoinRunCountdown++;

            if (clearCoinRunCountdown >= 2.75f)
            {
                MasterAudio.PlaySound("SFX.Game.JumpCelebrate");
                // OnBigCelebration and OnCoinCollected are invoked without a null check, so both
                // need a subscriber before any coin is collected.
                OnBigCelebration(0);
                makeBigCelebration = true;
                clearCoinRunCountdown = 0;
            }

            OnCoinCollected(makeBigCelebration);
        }

        public void HandleOnChangedLanesLeft(System.Object sender, System.EventArgs e)
        {
            MasterAudio.StopAllOfSound("SFX.Game.SkateboardLoop");
            // Restarts the board loop at pitch 1.1 for a left move; a right move uses 0.9.
            MasterAudio.PlaySound("SFX.Game.SkateboardLoop", 1, 1.1f);
            MasterAudio.PlaySound("SFX.Game.ChangeLane");
            this.parameters.View.ChangeLanesLeft();
        }

        public void HandleOnChangedLanesRight(System.Object sender, System.EventArgs e)
        {
            MasterAudio.StopAllOfSound("SFX.Game.SkateboardLoop");
            MasterAudio.PlaySound("SFX.Game.SkateboardLoop", 1, 0.9f);

            MasterAudio.PlaySound("SFX.Game.ChangeLane");
            this.parameters.View.ChangeLanesRight();
        }

        /// <summary>
        /// Counts the duck as an obstacle ducked under and ends ducking in Locomotion.
        /// </summary>
        public void HandleOnDuckAnimationComplete(object sender, System.EventArgs e)
        {
            AddToSessionStat(PlayerPrefsVariable.TotalObstaclesDuckedUnder, 1);
            this.parameters.Locomotion.StopDucking();
        }
    }
}
