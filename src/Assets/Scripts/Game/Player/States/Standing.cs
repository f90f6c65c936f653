/*
 * Places the player at the start of a run. On first entry it builds the player's runtime pieces: a
 * new GameObject carrying a Locomotion component, and a CharacterView added to the character model
 * that follows that object. Both are stored in the shared CharacterData, which later states such
 * as Skating read. Every entry then resets the view rotation, moves the locomotion object to the
 * default spawn point, forces lane 1 and plays the level-select idle animation.
 */
using Game.States;
using UnityEngine;

namespace Game.Player.States
{
    public class Standing : IState
    {
        private CharacterData playerData;
        private Character player;

        public Standing(Character playerCharacter, CharacterData data)
        {
            this.player = playerCharacter;
            this.playerData = data;
        }
        public void OnStateEntered(int fromState)
        {
            //spawn first time
            if (!playerData.HasSpawned)
            {
                //Instantiate locomotion player object
                GameObject locomotionObject = new GameObject();
                locomotionObject.name = "PlayerLocomotion";
                Locomotion locomotionScript = locomotionObject.AddComponent<Locomotion>();
                // Locomotion is created with updates switched off, and this state does not switch
                // them on.
                locomotionScript.AllowUpdate = false;

                GameObject view = player.ActualCharacter;
                CharacterView viewScript = view.AddComponent<CharacterView>();

                // The view follows the locomotion object, so moving the locomotion transform below
                // also moves what is drawn.
                viewScript.SetTarget(locomotionScript.gameObject);

                playerData.Locomotion = locomotionScript;
                playerData.View = viewScript;

                // Setting the flag here makes the creation block run once per CharacterData;
                // without it each entry would add another Locomotion object and another
                // CharacterView component.
                playerData.HasSpawned = true;

                // Subscribed inside the first-spawn block, so the handler is added once and never
                // removed by this state.
                playerData.View.OnIntroJumpUpComplete += player.HandleOnIntroJumpUpComplete;
            }

            playerData.View.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

            // Runs on every entry, so returning to Standing after a crash puts the player back at
            // the spawn point.
            playerData.Locomotion.transform.position = playerData.DefaultSpawnPosition;
            playerData.Locomotion.ForceChangeLane(1);

            playerData.View.PlayLevelSelectIdle();
        }

        public void OnStateExited(int toState)
        {
        }

        public void OnStateSuspended(int toState)
        {
        }

        public void OnStateResumed(int toState)
        {
        }
    }
}
