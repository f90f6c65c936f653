/*
 * Coordinates a run. The constructor creates the track manager, the player character and the
 * camera link, binds six game states and the swipe handlers, then enters Loading. The owner must
 * call Update each frame; it forwards arrow-key input, advances distance while tracking is on, and
 * updates the player. Distance feeds the celebration limits, the hard-camera switch, the Jungle
 * and Candy segment tags and the score. Snow instead picks tags by how many segments have been
 * entered. Score and ticket totals are computed on request from distance and the collection
 * counters.
 */
using System.Collections.Generic;
using Game.Track;
using Game.Player;
using Game.States;
using Global;
using Metagame;
using Holoville.HOTween;
using UnityEngine;
using System;

namespace Game
{
    public class GameManager : IGameManager
    {
        public delegate void SwipeDelegate();  
    
        public Game.Track.TrackManager trackManager;
        public Game.Player.Character PlayerCharacter;
        public CameraFollow FollowCamera;

        private GameObject container;
        private Game.States.StateMachine stateMachine;
        /// <summary>
        /// Kept as a float so Update can add fractional steps; UpdateDistanceTravelled truncates it
        /// to whole units.
        /// </summary>
        private float distance;
        /// <summary>
        /// Gates the per-frame distance increment in Update.
        /// </summary>
        private bool startTrackingDistance;
        private int pizzaCollected = 0;
        private int goldfishCollected = 0;
        private int bugsCollected = 0;

        #region Touch Events

        /// <summary>
        /// Maps swipe directions to player actions; swipe types without an entry are ignored.
        /// </summary>
        private Dictionary<EasyTouch.SwipeType, SwipeDelegate> swipeDelegates;
        #endregion

        #region Event Handlers
        public event EventHandler OnBigCelebration;
        public event EventHandler OnGameStateEntered;
        public event EventHandler OnGameStateExited;
        public event EventHandler OnGameStateSuspended;
        public event EventHandler OnGameStateResumed;
        #endregion

        private Global.Level activeLevel = Level.Jungle;
        /// <summary>
        /// Counts segments entered since StartTrackingDistance and serves as the key into
        /// SnowLevelTags.
        /// </summary>
        private int currentTrackId = 0;

        /// <summary>
        /// Snow tag schedule keyed by segment count, filled once in the constructor.
        /// </summary>
        private Dictionary<int, TrackSegmentTags.TrackTags> SnowLevelTags = new Dictionary<int, TrackSegmentTags.TrackTags>();

        public GameManager(GameObject playerSpawn, CameraFollow followCam, GameObject player)
        {
            Debug.Log("New game manager!");
            container = new GameObject();
            trackManager = new TrackManager(container);

            FollowCamera = followCam;            

            // The character spawns at the spawn object's position.
            this.PlayerCharacter = new Game.Player.Character(playerSpawn.transform.position, player);

            SetupSnowLevelTags();
            

            // States are bound and Loading is entered before touch input is wired.
            SetupStates();
            SetupTouchInputEvents();
        }

        private void SetupSnowLevelTags()
        {
            // Key 0 is never read: currentTrackId restarts from 0 and is incremented before each
            // lookup, so the first entered segment uses key 1. Counts beyond 23 fall back to
            // SnowLevelHard.
            this.SnowLevelTags[0] = TrackSegmentTags.TrackTags.SnowLevelStart;
            this.SnowLevelTags[1] = TrackSegmentTags.TrackTags.SnowLevelEasy;
            
            this.SnowLevelTags[2] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;
            this.SnowLevelTags[3] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;
            this.SnowLevelTags[4] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;
            
            this.SnowLevelTags[5] = TrackSegmentTags.TrackTags.SnowLevelTowers;
            this.SnowLevelTags[6] = TrackSegmentTags.TrackTags.SnowLevelTowers;

            this.SnowLevelTags[7] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;
            this.SnowLevelTags[8] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;
            this.SnowLevelTags[9] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;

            this.SnowLevelTags[10] = TrackSegmentTags.TrackTags.SnowLevelTowers;
            this.SnowLevelTags[11] = TrackSegmentTags.TrackTags.SnowLevelTowers;
            this.SnowLevelTags[12] = TrackSegmentTags.TrackTags.SnowLevelTowers;
            
            this.SnowLevelTags[13] = TrackSegmentTags.TrackTags.SnowLevelIceLake;
            this.SnowLevelTags[14] = TrackSegmentTags.TrackTags.SnowLevelIceLake;
            
            this.SnowLevelTags[15] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;
            this.SnowLevelTags[16] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;
            this.SnowLevelTags[17] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;
            this.SnowLevelTags[18] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;

            this.SnowLevelTags[19] = TrackSegmentTags.TrackTags.SnowLevelTowers;
            
            this.SnowLevelTags[20] = TrackSegmentTags.TrackTags.SnowLevelIceLake;

            this.SnowLevelTags[21] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;
            this.SnowLevelTags[22] = TrackSegmentTags.TrackTags.SnowLevelBoxcars;

            this.SnowLevelTags[23] = TrackSegmentTags.TrackTags.SnowLevelIceLake;
        }

        public Level GetActiveLevel()
        {
            return activeLevel;
        }

        /// <summary>
        /// Sets the level in three places that must agree: this manager's tag choice, the object
        /// factory and the camera background.
        /// </summary>
        public void ChangeLevel(Level level)
        {
            this.activeLevel = level;
            ObjectFactory.SetActiveLevel(level);
            FollowCamera.SetLevelBackground(level);
        }

        public void ChangeGameTexture(Texture2D texture)
        {
        }

        public void HandleOnGearChanged(object sender, EventArgs e)
        {
            // Expects GearEventArgs; any other type yields null and the next line throws.
            GearEventArgs eventsArgs = e as GearEventArgs;

            if (eventsArgs.Gear.gearType == GearData.GearType.Helmet)
            {
                PlayerCharacter.ExitGearSelect();

                // For a helmet, these two tweens run at once on the same transform, moving and
                // rotating the camera over 0.4 seconds.
                HOTween.To(FollowCamera.transform, 0.4f,
                               new TweenParms()
                .Prop("position", new Vector3(0f, 2.5f, 0.50f))
                .Ease(EaseType.EaseOutQuad));

                HOTween.To(FollowCamera.transform, 0.4f,
                               new TweenParms()
                .Prop("rotation", Quaternion.Euler(6.80f, 180.0f, 0.00f))
                .Ease(EaseType.EaseOutQuad));
            }
            else
            {
                PlayerCharacter.PlayStandingSkateboardFlip();

                // Other gear moves the camera without changing its rotation.
                HOTween.To(FollowCamera.transform, 0.4f,
                               new TweenParms()
                .Prop("position", new Vector3(0.98f, 1.43f, -3.04f))
                .Ease(EaseType.EaseOutQuad));
            }

            Texture2D texture;

            // Only Helmet and Skateboard get a texture; other gear types only trigger the camera
            // move and board flip above.
            if (eventsArgs.Gear.gearType == GearData.GearType.Helmet)
            {
                texture = Singleton<Global.PrefabData>.Instance.GetTexture(eventsArgs.Gear.TextureName);
                PlayerCharacter.ChangeGearTexture(texture, eventsArgs.Gear.SpecialGeometry);
            }
            if (eventsArgs.Gear.gearType == GearData.GearType.Skateboard)
            {
                texture = Singleton<Global.PrefabData>.Instance.GetTexture(eventsArgs.Gear.TextureName);
                PlayerCharacter.ChangeSkateboardTexture(texture, eventsArgs.Gear.SpecialGeometry);
            }
        }

        private void SetupStates()
        {
            this.stateMachine = new StateMachine();
            // Each state is keyed by the integer value of its GameState, so ChangeGameState can
            // cast back.
            this.stateMachine.BindState((int)GameState.Loading, new LoadingState(this));
            this.stateMachine.BindState((int)GameState.Intro, new TitleState(this));
            this.stateMachine.BindState((int)GameState.GearSelect, new Game.States.GearSelectState(this));
            this.stateMachine.BindState((int)GameState.LevelSelect, new Game.States.LevelSelectState(this));
            this.stateMachine.BindState((int)GameState.Game, new PlayingGameState(this));
            this.stateMachine.BindState((int)GameState.PlayerCrashed, new PlayerCrashState(this));

            // Handlers are attached before the first state change, so entering Loading is already
            // forwarded.
            this.stateMachine.OnGameStateEntered += new StateMachine.ChangedEventHandler(this.HandleGameStateEntered);
            this.stateMachine.OnGameStateExited += new StateMachine.ChangedEventHandler(this.HandleGameStateExited);
            this.stateMachine.OnGameStateResumed += new StateMachine.ChangedEventHandler(this.HandleGameStateResumed);
            this.stateMachine.OnGameStateSuspended += new StateMachine.ChangedEventHandler(this.HandleGameStateSuspended);

            this.ChangeGameState(GameState.Loading);
        }
        
        public void HandleGameStateEntered(object sender, EventArgs eventArgs)
        {
            StateEventArgs eventsArgs = eventArgs as StateEventArgs;

            if (OnGameStateEntered != null)
            {
                GameEventArgs args = new GameEventArgs();
                // Forwards the machine's PreviousState value as GameEventArgs.State.
                args.State = eventsArgs.PreviousState;
                OnGameStateEntered(this, args);
            }
        }

        private void HandleGameStateExited(object sender, EventArgs eventArgs)
        {
            StateEventArgs eventsArgs = eventArgs as StateEventArgs;

            if (OnGameStateExited != null)
            {
                GameEventArgs args = new GameEventArgs();
                args.State = eventsArgs.PreviousState;

                OnGameStateExited(this, args);
            }
        }

        private void HandleGameStateSuspended(object sender, EventArgs eventArgs)
        {
        }

        private void HandleGameStateResumed(object sender, EventArgs eventArgs)
        {
            StateEventArgs eventsArgs = eventArgs as StateEventArgs;
            Debug.Log("Game state resumed :" + eventsArgs.PreviousState);
        }


        public void SetupTouchInputEvents()
        {
            // The constructor calls this once. The subscription below is to a static event and
            // adds another handler on every call.
            swipeDelegates = new Dictionary<EasyTouch.SwipeType, SwipeDelegate>();
            swipeDelegates[EasyTouch.SwipeType.Down] = Duck;
            swipeDelegates[EasyTouch.SwipeType.Up] = Jump;
            swipeDelegates[EasyTouch.SwipeType.Left] = ChangeLanesLeft;
            swipeDelegates[EasyTouch.SwipeType.Right] = ChangeLanesRight;

            EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
        }

        private void HandleOn_SwipeEnd(Gesture gesture)
        {
            EasyTouch.SwipeType swipe = gesture.swipe;
            // Swipes act only while the character is Skating; the arrow keys in Update skip this
            // check.
            if (this.PlayerCharacter.GetState() == CharacterState.Skating && swipeDelegates.ContainsKey(swipe))
            {
                swipeDelegates[swipe]();
            }
        }

        private void Duck()
        {
            PlayerCharacter.Duck();
        }

        private void Jump()
        {
            PlayerCharacter.Jump();
        }

        private void ChangeLanesLeft()
        {
            // Lane direction: -1 moves left, +1 moves right.
            PlayerCharacter.ChangeLanes(-1);
        }

        private void ChangeLanesRight()
        {
            PlayerCharacter.ChangeLanes(1);
        }

        public void UpdateDistanceTravelled(float dist)
        {
            // Truncates toward zero, so 12.9 becomes 12.
            this.distance = (int)dist;
        }

        public void StartTrackingDistance()
        {
            startTrackingDistance = true;
            // Restarting the count also restarts the Snow tag schedule.
            currentTrackId = 0;
        }

        public void StopTrackingDistance()
        {
            startTrackingDistance = false;
        }

        public void HandleOnCoinCollected(bool canCelebrate)
        {
            // Celebrates only early in a run, below 150 distance.
            if (canCelebrate && this.distance < 150f)
            {
                PlayerCharacter.Celebrate();
            }

            // Snow coins count as goldfish; Jungle and Candy coins count as pizza.
            if (activeLevel == Level.Snow)
            {
                goldfishCollected++;
            }
            else
            {
                pizzaCollected++;
            }
        }

        public void UpdatePizzaCollected(int value)
        {
            // Zeroes both the pizza and goldfish counters.
            this.pizzaCollected = 0;
            this.goldfishCollected = 0;
        }

        private void LayoutTracks()
        {
        }

        public void HandleOnEnteredNewTrackSegment(object sender, Game.Player.NewSegmentArgs e)
        {
            // Incremented before the tag is chosen, so the first segment after
            // StartTrackingDistance is number 1.
            currentTrackId++;

            TrackSegmentTags.TrackTags tag = TrackSegmentTags.TrackTags.Easy;
            // Thresholds are checked in rising order, and each later match overwrites the tag: up
            // to 40 Easy, over 40 Boxcars, over 150 Pillars, over 350 Hard. For example, distance
            // 200 passes the first two checks and ends on Pillars.
            if (this.activeLevel == Level.Jungle)
            {                
                if (this.distance > 40)
                {
                    tag = TrackSegmentTags.TrackTags.Boxcars;
                }

                if (this.distance > 150)
                {
                    tag = TrackSegmentTags.TrackTags.Pillars;
                }

                if (this.distance > 350)
                {
                    tag = TrackSegmentTags.TrackTags.Hard;
                }
            }

            else if (this.activeLevel == Level.Candy)
            {
                // Same overwrite pattern, alternating: up to 5 Boxcars, then Pillars past 5,
                // Boxcars past 50, Pillars past 150, Boxcars past 250, Hard past 400, Easy past
                // 500 and Hard past 600.
                tag = TrackSegmentTags.TrackTags.Boxcars;
                if (this.distance > 5)
                {
                    tag = TrackSegmentTags.TrackTags.Pillars;
                }

                if (this.distance > 50)
                {
                    tag = TrackSegmentTags.TrackTags.Boxcars;
                }

                if (this.distance > 150)
                {
                    tag = TrackSegmentTags.TrackTags.Pillars;
                }

                if (this.distance > 250)
                {
                    tag = TrackSegmentTags.TrackTags.Boxcars;
                }

                if (this.distance > 400)
                {
                    tag = TrackSegmentTags.TrackTags.Hard;
                }

                if (this.distance > 500)
                {
                    tag = TrackSegmentTags.TrackTags.Easy;
                }

                if (this.distance > 600)
                {
                    tag = TrackSegmentTags.TrackTags.Hard;
                }
            }

            else if (this.activeLevel == Level.Snow)
            {
                // Uses the schedule while it has an entry for this count, otherwise SnowLevelHard.
                if (this.SnowLevelTags.ContainsKey(currentTrackId))
                {
                    tag = this.SnowLevelTags[currentTrackId];
                }
                else
                {
                    tag = TrackSegmentTags.TrackTags.SnowLevelHard;
                }
            }

            // A new segment is appended before the entered one becomes active, so the track grows
            // by one for each segment entered.
            trackManager.AppendNewTrackSegments(1, tag, 2);
            trackManager.SetActiveTrack(e.Segment);
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.P))
            {
                // Debug key: sets the global _SinFrequency to a random value from 0.01 to 0.1.
                float value = UnityEngine.Random.Range(0.01f, 0.1f);
                UnityEngine.Shader.SetGlobalFloat("_SinFrequency", value);
            }
            
            // Published through a static field, 30 units behind the player, so every segment reads
            // the same value.
            TrackSegment.PlayerWorldPositionZ = PlayerCharacter.GetPosition().z - 30;

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                PlayerCharacter.ChangeLanes(1);
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                PlayerCharacter.ChangeLanes(-1);
            }

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                PlayerCharacter.Jump();
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                PlayerCharacter.Duck();
            }

            if (startTrackingDistance)
            {
                //Gameplay determined by distance traveled
                this.distance += .05f;                
            }

            // Past 200 distance, asks the camera to switch while it reports that it has not yet
            // moved to hard.
            if (!FollowCamera.CameraMovedToHard && this.distance > 200f)
            {
                this.FollowCamera.ChangeSettingsToGameHard();
            }
            
            if (PlayerCharacter != null)
            {
                PlayerCharacter.Update();
            }
        }

        public void HandleOnBigCelebration(int id)
        {
            // Big celebrations are raised only up to distance 120.
            if (this.distance > 120)
            {
                return;
            }

            if (OnBigCelebration != null)
            {
                OnBigCelebration(this, EventArgs.Empty);
            }
        }

        public void BuildStartingTracks()
        {
            // Ten starter segments, then three easy ones. Every level other than Jungle and Candy
            // uses the snow tags.
            if (this.activeLevel == Level.Jungle || this.activeLevel == Level.Candy)
            {
                trackManager.AppendNewTrackSegments(1, TrackSegmentTags.TrackTags.Starter, 10);
                trackManager.AppendNewTrackSegments(1, TrackSegmentTags.TrackTags.Easy, 3);
            }
            else
            {
                trackManager.AppendNewTrackSegments(1, TrackSegmentTags.TrackTags.SnowLevelStart, 10);
                trackManager.AppendNewTrackSegments(1, TrackSegmentTags.TrackTags.SnowLevelEasy, 3);
            }
        }

        public void ChangeGameState(GameState state)
        {
            this.stateMachine.ChangeState((int)state);
        }

        /// <summary>
        /// A timeScale of 0 also freezes deltaTime-based motion and WaitForSeconds coroutines.
        /// </summary>
        public void PauseGame()
        {
            this.startTrackingDistance = false;
            Time.timeScale = 0.0f;
        }

        public void UnpauseGame()
        {
            // Turns tracking on whether or not it was on before pausing.
            this.startTrackingDistance = true;
            Time.timeScale = 1f;
        }

        public int GetDistanceTravelled()
        {
            return (int)this.distance;
        }

        public int GetPizzaCollected()
        {
            return this.pizzaCollected;
        }

        public int GetGoldfishCollected()
        {
            return this.goldfishCollected;
        }

        public int GetBugsCollected()
        {
            return this.bugsCollected;
        }

        public int GetCalculatedPointsTotal()
        {
            // Distance rounds up and scores 10 per unit, each pizza or goldfish adds 15, and the
            // sum is multiplied by bugs plus one. Example: distance 123.4, 6 items and 0 bugs give
            // (1240 + 90) × 1 = 1330. The local distance shadows the field.
            int fullDistance = (int)Mathf.Ceil(this.distance);
            int distance = fullDistance * 10;
            int bugs = (this.bugsCollected + 1);
            int pizza = ((this.pizzaCollected + this.goldfishCollected) * 15);
            return (distance + pizza) * (bugs);
        }

        public int GetCalculatedTicketTotal()
        {
            int currentTickets = this.CalculateTickets();

            // Rounds up to the next multiple of 20 in at most 19 steps, so 61 becomes 80 and 0
            // stays 0. The 500 cap applies after rounding.
            while ((currentTickets % 20) != 0)
            {
                currentTickets++;
            }
            return Math.Min(currentTickets, 500);//Return max of 500
        }

        private int CalculateTickets()
        {
            // Points are consumed tier by tier with integer division: the first 1000 at 20 each
            // (max 50), the next 4000 at 30 (max 133), the next 5000 at 50 (max 100), and anything
            // above 10000 at 75. Example: 1330 points gives 50, then 330/30 = 11, for a total of
            // 61. 730 points gives 36 and returns at the first check.
            int result = this.GetCalculatedPointsTotal();
            int tickets = 0;

            //1 ticket for every 20 points up until 1000 = 50 tickets
            if (result < 1000)
            {
                tickets += (result / 20);
            }
            else
            {
                tickets += (50);
            }

            //1 ticket for every 30 points from 1000 - 5000 = 133
            result -= 1000;

            // Exactly 1000 points leaves 0 here and returns 50.
            if (result <= 0)
            {
                return tickets;
            }
            if (result < 4000)
            {
                tickets += (result / 30);
            }
            else
            {
                tickets += 133;
            }

            //1 ticket for every 50 points from 5000 - 10000 = 100
            result -= 4000;
            if (result <= 0)
            {
                return tickets;
            }
            if (result < 5000)
            {
                tickets += (result / 50);
            }
            else
            {
                tickets += 100;
            }

            //1 ticket for every 75 points beyond 10000
            result -= 5000;
            if (result <= 0)
            {
                return tickets;
            }
            // Above 10000 no tier cap applies; the only limit is the 500 cap in
            // GetCalculatedTicketTotal.
            tickets += (result / 75);

            return tickets;
        }
    }
}
