/*
 * Drives the in-run HUD. Every frame Update copies the distance, pizza and goldfish counts from
 * the game manager into properties whose setters update the labels and pulse icons only when a
 * value changes. Start picks the pizza or fish icon by level, switches the game into PlayingGame
 * and subscribes to the celebration and state-exit events, which OnDestroy unsubscribes. A big
 * celebration pops in a random praise sprite that then shrinks away, and leaving the GameLost
 * state destroys this screen.
 */
using System;
using System.Collections;
using Shell;
using UnityEngine;
using Holoville.HOTween;


namespace Shell
{
    public class GameplayScreen : MonoBehaviour
    {
        public UILabel distanceLabel;
        public UILabel bugLabel;
        public UILabel pizzaLabel;
        
        public UISprite bugIcon;
        public UISprite pizzaIcon;
        public UISprite fishIcon;
        public UISprite praiseSprite;
        private int _distance;
        private int _pizzas;
        private int _bugs;
        private int _goldfish;
        
        public int distance
        {
            set
            {
                // Because of the change check, the per-frame assignments from Update rewrite the
                // text only when the distance actually moves.
                if (_distance != value)
                {
                    _distance = value;
                    distanceLabel.text = string.Format("{0:n0}", _distance) + "in.";
                }
            }
            get
            {
                return _distance;
            }
        }
        
        public int pizzas
        {
            set
            {
                if (_pizzas != value)
                {
                    _pizzas = value;
                    pizzaLabel.text = _pizzas.ToString();
                    ShellManager.Instance.animationHelper.AnimatePulse(pizzaIcon);
                }
            }
            get
            {
                return _pizzas;
            }
        }

        public int goldfish
        {
            set
            {
                if (_goldfish != value)
                {
                    _goldfish = value;
                    // Goldfish share pizzaLabel with pizzas; whichever setter last saw a change
                    // decides what the label shows.
                    pizzaLabel.text = _goldfish.ToString();
                    ShellManager.Instance.animationHelper.AnimatePulse(fishIcon);
                }
            }
            get
            {
                return _goldfish;
            }
        }
        
        public int bugs
        {
            // Unlike the other setters, this one has no change check, so every assignment rewrites
            // the label and pulses the icon.
            set
            {
                _bugs = value;
                bugLabel.text = "x" + _bugs.ToString();
                ShellManager.Instance.animationHelper.AnimatePulse(bugIcon);
            }
            get
            {
                return _bugs;
            }
        }
        
        public void Start()
        {
            // The backing fields start at 0, so these assignments fail the change check and leave
            // the labels' existing text.
            goldfish = 0;
            pizzas = 0;
            distance = 0;

            Global.Level activeLevel = ShellManager.Instance.gameManager.GetActiveLevel();
            switch (activeLevel)
            {
                case Global.Level.Snow:
                    fishIcon.enabled = true;
                    pizzaIcon.enabled = false;
                    break;
                case Global.Level.Jungle:
                case Global.Level.Candy:
                    fishIcon.enabled = false;
                    pizzaIcon.enabled = true;
                    break;
            }

            ShellManager.Instance.gameManager.OnBigCelebration += HandleOnBigCelebration;
			DarkTonic.MasterAudio.MasterAudio.StopAllOfSound("Music.TitleAndGear");

        	distance = 0;
        	ShellManager.Instance.gameManager.ChangeGameState(Global.GameState.PlayingGame);
            ShellManager.Instance.gameManager.OnGameStateExited += HandleOnGameStateExited;
        }
        
        void HandleOnBigCelebration (object sender, EventArgs e)
        {
            string spriteName = "nice";
            // Range(0, 3) returns 0, 1 or 2: 0 picks "yes", 1 picks "great", and 2 keeps "nice".
            int ranOption = UnityEngine.Random.Range(0, 3);
            if (ranOption == 0)
            {
                spriteName = "yes";
            }
            if (ranOption == 1)
            {
                spriteName = "great";
            }
            praiseSprite.spriteName = spriteName;

            ShowPraiseBlurb();
        }
        
        /// <summary>
        /// Exiting GameLost destroys this screen, which triggers the unsubscribes in OnDestroy;
        /// other states are ignored.
        /// </summary>
        public void HandleOnGameStateExited(object target, EventArgs eventArgs)
        {
            Metagame.GameEventArgs gameEventArgs = eventArgs as Metagame.GameEventArgs;
            switch (gameEventArgs.State)
            {
                case (int)Global.GameState.GameLost:
                    NGUITools.Destroy(gameObject);
                    break;
            }
        }
        
        public void ShowPraiseBlurb()
        {
            praiseSprite.gameObject.SetActive(true);
            praiseSprite.transform.localScale = new Vector3(0, 0, 0);
            // Scales from 0 to 1 in 0.2 s; on completion HidePraiseBlurb waits 0.2 s, then shrinks
            // the sprite to 0 over 0.3 s, leaving it active at zero scale.
            HOTween.To(praiseSprite.transform, 0.2f, 
                       new TweenParms().Prop("localScale", 
                                             new Vector3(1, 1, 1)).
                       Ease(EaseType.EaseInOutElastic).
                       OnComplete(HidePraiseBlurb)
                       );
        }

        public void HidePraiseBlurb()
        {
        	StartCoroutine(HidePraiseBlurbDelayed(0.2f));
        }
        
        IEnumerator HidePraiseBlurbDelayed(float time)
        {
        	yield return new WaitForSeconds(time);
            HOTween.To(praiseSprite.transform, 0.3f, 
                       new TweenParms().
                       Prop("localScale", new Vector3(0, 0, 0)).
                       Ease(EaseType.EaseOutExpo)
                       );
        }
        
        public void OnPause()
        {
            // inGame is set on the pushed options screen before the game is paused.
            GameObject optionsScreen = ShellManager.Instance.PushScreen(ShellPrefabs.ScreenPrefab.OptionsScreen);
            OptionsScreen optionsScreenComp = optionsScreen.gameObject.GetComponent<OptionsScreen>();
            optionsScreenComp.inGame = true;
            
            ShellManager.Instance.gameManager.PauseGame();
        }
        
        public void Update()
        {
            distance  = ShellManager.Instance.gameManager.GetDistanceTravelled();
            pizzas    = ShellManager.Instance.gameManager.GetPizzaCollected();
            goldfish  = ShellManager.Instance.gameManager.GetGoldfishCollected();
        }
        
        public void OnDestroy()
        {
            ShellManager.Instance.gameManager.OnBigCelebration -= HandleOnBigCelebration;
            ShellManager.Instance.gameManager.OnGameStateExited -= HandleOnGameStateExited;
        }
    }
}
