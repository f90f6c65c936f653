/*
 * Keeps the player's Character subscribed to locomotion and view events only while skating, and
 * starts the run. Entering plays the intro, hooks thirteen Locomotion events and the view's
 * duck-complete event to Character handlers, then sets the starting run speed and lanes. Exiting
 * removes exactly the same fourteen subscriptions, so handlers stop firing after the state ends
 * and are not doubled on re-entry. Suspend and resume do nothing, so subscriptions stay live while
 * the state is suspended.
 */
using Game.States;

namespace Game.Player.States
{
    public class Skating : IState
    {
        /// <summary>
        /// Shared with the Standing state, whose first entry creates the Locomotion and View stored
        /// here, so Standing must have been entered at least once before this state is entered.
        /// </summary>
        private CharacterData playerData;
        private Character player;

        public Skating(Character playerCharacter, CharacterData data)
        {
            this.player = playerCharacter;
            this.playerData = data;
        }

        /// <summary>
        /// Any event added here must also be removed in OnStateExited, or the handler keeps firing
        /// after the state ends and runs twice after the next entry.
        /// </summary>
        public void OnStateEntered(int fromState)
        {
            this.playerData.View.PlayIntro();

            this.playerData.Locomotion.OnJumped += player.HandleOnJumped;
            this.playerData.Locomotion.OnBumpedIntoWallLeft += player.HandleOnBumpedIntoWallLeft;
            this.playerData.Locomotion.OnBumpedIntoWallRight += player.HandleOnBumpedIntoWallRight;
            this.playerData.Locomotion.OnFalling += player.HandleOnFalling;
            this.playerData.Locomotion.OnLanded += player.HandleOnLanded;
            this.playerData.Locomotion.OnCrashed += player.HandleOnCrashed;
            this.playerData.Locomotion.OnDucked += player.HandleOnDucked;
            this.playerData.Locomotion.OnChangedLanesLeft += player.HandleOnChangedLanesLeft;
            this.playerData.Locomotion.OnChangedLanesRight += player.HandleOnChangedLanesRight;
            this.playerData.Locomotion.OnEnteredNewTrackSegment += player.OnNewTrackSegmentEntered;
            this.playerData.Locomotion.OnCollectedCoin += player.HandleOnCollectedCoin;
            this.playerData.Locomotion.OnRampStarted += player.HandleOnRampStarted;
            this.playerData.Locomotion.OnSuperJump += player.HandleOnSuperJump;

            this.playerData.View.OnDuckComplete += player.HandleOnDuckAnimationComplete;

            // Speed and lane setup come after the subscriptions, so events raised while lanes are
            // set up already reach the Character handlers.
            this.playerData.Locomotion.SetRunningSpeed(Config.PlayerStartingRunSpeed);
            this.playerData.Locomotion.SetupLanes();
        }

        /// <summary>
        /// Mirrors the subscriptions in OnStateEntered one for one; removing a handler that was
        /// never added is harmless for C# events.
        /// </summary>
        public void OnStateExited(int toState)
        {
            this.playerData.Locomotion.OnJumped -= player.HandleOnJumped;
            this.playerData.Locomotion.OnBumpedIntoWallLeft -= player.HandleOnBumpedIntoWallLeft;
            this.playerData.Locomotion.OnBumpedIntoWallRight -= player.HandleOnBumpedIntoWallRight;
            this.playerData.Locomotion.OnFalling -= player.HandleOnFalling;
            this.playerData.Locomotion.OnLanded -= player.HandleOnLanded;
            this.playerData.Locomotion.OnCrashed -= player.HandleOnCrashed;
            this.playerData.Locomotion.OnDucked -= player.HandleOnDucked;
            this.playerData.Locomotion.OnChangedLanesLeft -= player.HandleOnChangedLanesLeft;
            this.playerData.Locomotion.OnChangedLanesRight -= player.HandleOnChangedLanesRight;
            this.playerData.Locomotion.OnEnteredNewTrackSegment -= player.OnNewTrackSegmentEntered;
            this.playerData.Locomotion.OnCollectedCoin -= player.HandleOnCollectedCoin;
            this.playerData.Locomotion.OnRampStarted -= player.HandleOnRampStarted;
            this.playerData.Locomotion.OnSuperJump -= player.HandleOnSuperJump;

            this.playerData.View.OnDuckComplete -= player.HandleOnDuckAnimationComplete;
        }

        /// <summary>
        /// Subscriptions are left in place here, so the Character still receives locomotion events
        /// while this state is suspended.
        /// </summary>
        public void OnStateSuspended(int toState)
        {
        }

        public void OnStateResumed(int toState)
        {
        }
    }
}
