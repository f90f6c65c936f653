/*
 * Runs the winter pack purchase screen. Update steps a background sprite through four splash
 * images every 201 frames, and OnScreenTapped steps through a separate three-image list on each
 * tap. Outside the macOS editor, pressing buy starts a chain of native Android dialogs driven by
 * _state. OnEnterPrompt handles the typed age and math answers, and OnClickAlert handles button
 * presses. A correct answer leads to a purchase confirmation alert. A failed step or a Cancel
 * button sets _state to None, where further events are ignored until OnBuy restarts the chain. In
 * the macOS editor the buy button unlocks the winter achievement directly and closes the screen.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Global;

namespace Shell
{
    public class WinterParkBuyScreen : MonoBehaviour
    {
        private enum SubmissionState
        {
            EnterAge,
            UnderAge,
            AttemptingPurchase,
            AnswerMathProblem,
            EmailPrompt,
            Thanks,
            None
        }

        private SubmissionState _nextState = SubmissionState.EnterAge;
        private TweenPosition playTweener;

        private string _mathProblem;
        private string _mathAnswer;

        /// <summary>
        /// Current step in the purchase dialogs; None means the chain is stopped, and both event
        /// handlers return at once.
        /// </summary>
        private SubmissionState _state = SubmissionState.EnterAge;

        static bool alreadyStarted = false;

        public UISprite BackgroundImage;

        public GameObject BuyButton;

        List<string> backgroundImageIds;
        int currentBackgroundImageId;
        int backgroundImageCounter;


        int currentBackgroundImage;

        /// <summary>
        /// The state and response left by the last handled prompt, used to drop an identical event
        /// delivered twice.
        /// </summary>
        SubmissionState lastState;
        string lastResponse;

        string inAppMessageApple = "Internet connection not available or In-App Purchases are disabled. Go to Settings>General>Restrictions to enable them, then restart the app.";
        string inAppMessageAndroid = "Internet connection not available or In-App Purchases are disabled. Make sure these are enabled then restart the app.";

        /// <summary>
        /// Cleared for one second after each buy press, so quick repeat taps can't start the
        /// dialogs twice.
        /// </summary>
        bool canClickBuyButton = true;

        public void SendMessage(string message)
        {
        }

        public void Update()
        {
            // Counts frames, not seconds, so the swap interval depends on frame rate. Once the
            // count passes 200, the next of the four splash ids is shown, wrapping from the last
            // back to the first (index 3 goes to 0), and the count restarts.
            backgroundImageCounter ++;
            if(backgroundImageCounter > 200)
            {
                if (currentBackgroundImageId + 1 < backgroundImageIds.Count)
                {
                    currentBackgroundImageId ++;
                }
                else
                {
                    currentBackgroundImageId = 0;
                }
                BackgroundImage.spriteName = backgroundImageIds[currentBackgroundImageId];
                backgroundImageCounter = 0;
            }  

            if (Input.GetMouseButtonDown(0))
            {
                if (UICamera.hoveredObject == BackgroundImage.gameObject)
                {
                    Debug.Log("Is background!");
                }
            }
        }
        // Use this for initialization
        void Start()
        {
            canClickBuyButton = true;
        }

        void Awake()
        {
            Debug.Log("AWAKE : Buy screen.");
            // Awake fills this before any Update runs, and Update indexes it.
            backgroundImageIds = new List<string>()
                                 {
                                     "splashPage_01",
                                     "splashPage_02",
                                     "splashPage_03",
                                     "splashPage_04"
                                 };

            // Removed only in OnExit; the events are static, so they keep reaching this screen's
            // handlers until then.
            EtceteraAndroidManager.alertButtonClickedEvent += OnClickAlert;
            EtceteraAndroidManager.promptFinishedWithTextEvent += OnEnterPrompt;
            
            // The backgroundImages list is created by its field initializer at the end of the
            // class, which runs before Awake, so it can be filled here.
            backgroundImages.Add("splashPage_01");
            backgroundImages.Add("splashPage_02");
            backgroundImages.Add("splashPage_03");
        }

        public void OnScreenTapped()
        {
            // Steps through the three tap images, wrapping from the last to the first. This index
            // is separate from the one Update advances.
            if(currentBackgroundImage +1 == backgroundImages.Count)
            {
                currentBackgroundImage = 0;
            }
            else
            {
                currentBackgroundImage ++;
            }
            
            BackgroundImage.spriteName = backgroundImages[currentBackgroundImage];
        }

        /// <summary>
        /// Restores the purchases.
        /// </summary>
        public void RestorePurchases()
        {
            Debug.Log("Restore purchases");
        }

        /// <summary>
        /// handle needing to restore the purchases.
        /// </summary>
        /// <param name="obj"></param>
        private void HandleonTransactionsRestored(bool obj)
        {
            if (obj)
            {
            }
        }

        /// <summary>
        /// Unhooks the static dialog events; this is the only place this class removes them.
        /// </summary>
        public void OnExit()
        {
                // More global cleanup than anything.
            EtceteraAndroidManager.alertButtonClickedEvent -= OnClickAlert;
            EtceteraAndroidManager.promptFinishedWithTextEvent -= OnEnterPrompt;

            MasterAudio.PlaySound("SFX.CloseButton");
        }

        /// <summary>
        /// Closes the screen when the close button is pressed.
        /// </summary>
        public void CloseButtonPressed()
        {
            ShellManager.Instance.PopScreen();
        }

#region Purchase Code

        public void BuyButtonPressed()
		{
            if (!canClickBuyButton)
                return;

            #region Editor Level Purchases
				// In the macOS editor the purchase dialogs are skipped: the achievement is
				// unlocked and saved, and the screen closes.
				if (Application.platform == RuntimePlatform.OSXEditor)
				{
					Global.AchievementManager.UnlockAchievement(Global.Achievement.PurchasedWinterDLC);
					Global.AchievementManager.SaveAchievements();
					CloseButtonPressed();
				}
				else
				{
                    // The coroutine waits before touching the flag, so the false set below is
                    // cleared again one second later.
                    OnBuy();        // - Start In-App purchase code

                    // Disable buttons for a brief period
                    StartCoroutine(ResetBuyButtonDelay());
                    canClickBuyButton = false;
				}
            #endregion
		}

        IEnumerator ResetBuyButtonDelay()
        {
            yield return new WaitForSeconds(1f);
            canClickBuyButton = true;
        }

        /// <summary>
        /// Occurs on buying.  This is the entry point of this process. After this user wants to by it.
        /// </summary>
        public void OnBuy()
        {
            generateMathProblem();
			// Every buy press gets a new problem and restarts at the age question.
			_state = SubmissionState.EnterAge;
            EtceteraAndroid.showAlertPrompt ("How old are you?", "Please enter your age:", string.Empty, string.Empty, "Ok", "Cancel");
        }

        private void OnEnterPrompt(string response)
        {

            // Once stopped, prompts do nothing until OnBuy resets _state.
            if(_state == SubmissionState.None)
                return;

            // Duplicate event received
            if( _state == lastState && response == lastResponse)
            {
                // A response equal to the last one, arriving while still in the state that
                // response left behind, is treated as a repeated callback and dropped.
                Debug.Log("Duplicate event, ignoring.");
                return;
            }
            
            Debug.Log("OnEnterPrompt :: State[" + _state.ToString() + "] Response[" + response + "]");

            // A typed Cancel restarts at the age question rather than stopping the chain.
            if(response == "Cancel")
            {
                _state = SubmissionState.EnterAge;
                lastState = _state;
                lastResponse = response;
                return;
            }

            // user must contact support if they ended up here
            if( _state == SubmissionState.UnderAge)
            {
                // Records the state but not the response.
                lastState = _state;
                return;
            }


            switch(_state)
            {
                case SubmissionState.UnderAge:
                    {
                        _state = SubmissionState.None;
                        lastState = _state;
                    }
                    break;
                case SubmissionState.EnterAge:
                    {
                        int age;
                        // A failed parse leaves age at 0, so non-numeric text ends the chain the
                        // same way as an age under 13.
                        bool parsedUserAge = Int32.TryParse(response, out age);
                        if(age >= 13)
                        {
                            _state = SubmissionState.AnswerMathProblem;
                            EtceteraAndroid.showAlertPrompt ("Are you an adult?", "Please complete the following math problem to confirm you're an adult:\n" + _mathProblem, string.Empty, string.Empty, "Submit", "Cancel");
                        }
                        else
                        {
                            _state = SubmissionState.None;
                            EtceteraAndroid.showAlert("Sorry", "We are not able to accept your answer at this time.", "Ok");
                        }
                        break;
                    }
                case SubmissionState.AnswerMathProblem:
                    {
                        // Exact string compare against the sum stored by generateMathProblem.
                        if( response == _mathAnswer)
                        {
                            _state = SubmissionState.AttemptingPurchase;

                            // The Ok or Cancel press on this alert arrives in OnClickAlert, where
                            // only Cancel is acted on.
                            EtceteraAndroid.showAlert("Purchase Pack", "Click Ok to purchase Yeti River Run.", "Ok", "Cancel");
                        }
                        else
                        {
                            _state = SubmissionState.None;
                            EtceteraAndroid.showAlert("Sorry", "We are not able to accept your answer at this time.", "Ok");
                            // Only a wrong answer regenerates here; a correct one keeps the old
                            // problem until the next OnBuy.
                            generateMathProblem();
                        }
                        
                    }
                    break;
                default:
                    break;
            }
            // Recorded after the switch, so lastState holds the state this response moved to.
            lastState = _state;
            lastResponse = response;
        }
        
        // Called when user clicks a dialog button
        private void OnClickAlert( string buttonTitle )
        {
            Debug.Log("OnClickAlert :: State[" + _state.ToString() + "] Response[" + buttonTitle + "]");


            // After None or a Cancel, button presses do nothing; any other title leaves _state as
            // it is.
            if(_state == SubmissionState.None)
                return;

            if(buttonTitle == "Cancel") 
            {
                _state = SubmissionState.None;
                return;
            }

        }

        // Generates a random math problem.
        private void generateMathProblem()
        {
            // Same scheme as the tickets screen: x runs from 50 to 98 and y from 10 to x-11. The
            // expected answer is x, and the shown problem is (x-y) + y; for example, x=62 and y=20
            // give '42 + 20 = ' with answer '62'.
            int x = UnityEngine.Random.Range(50, 99);
            int y = UnityEngine.Random.Range(10, x - 10);
            int solution = x - y;
            
            _mathAnswer = x.ToString();
            _mathProblem = solution.ToString() + " + " + y.ToString() + " = ";
        }

        #endregion

        /// <summary>
        /// Initialized at construction, before Awake adds the three tap images.
        /// </summary>
        private List<string> backgroundImages = new List<string>();
    }
}
