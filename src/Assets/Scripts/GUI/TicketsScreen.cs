/*
 * Runs the redeem-tickets screen. On Awake it totals the candy and jungle tickets saved in
 * PlayerPrefs, rounds the total down to whole 20-ticket coupons and shows that count. Pressing
 * redeem first needs a verified internet connection (VerifyUserWouldLikeToRedeemTickets).
 * OnGetTickets then checks the daily limit and starts a chain of native Android dialogs driven by
 * the private _state field: OnEnterPrompt handles typed answers (age, a math problem, an email and
 * its confirmation) and OnClickAlert handles button presses, each moving _state on and opening the
 * next dialog. A Yes on the final confirmation hands off to EndlessRunner, and OnClose unhooks the
 * dialog events and pops the screen once its closing tween ends.
 */
using System;
using System.Runtime.InteropServices;
using Global;
using UnityEngine;
using UnityEngine.UI;

namespace Shell
{
    /// <summary>
    /// Class is used to handle the players ability to redeem tickets or to send themselves a coupon code.
    /// </summary>
    public class TicketsScreen : MonoBehaviour
    {
        /// <summary>
        /// Url used to point the players to the defined privacy policy.
        /// </summary>
        public const string PRIVACY_POLICY_URL = "http://www.family-venue.example/terms-and-privacy";

        // In-line dialogue.
        public UILabel ticketLabel = null;
        public UISprite ticketHeadline = null;
        public UISprite ticketPanel = null;
        public UISprite ticketInnerPanel = null;
        public UISprite background = null;
        public GameObject basicTicketsUI = null;
        public GameObject areYouSureUI = null;
        static bool _alreadyAddedEvents = false;
        
        /// <summary>
        /// The problem text shown in the math prompt and the expected answer string, both set
        /// together by generateMathProblem.
        /// </summary>
        private string _mathProblem;
        private string _mathAnswer;

        /// <summary>
        /// Current step of the dialog chain. OnEnterPrompt and OnClickAlert read it to decide what
        /// an incoming answer means, and set it before opening each next dialog.
        /// </summary>
        private SubmissionState _state = SubmissionState.EnterAge;

        /// <summary>
        /// Whole-coupon ticket count computed in Awake and quoted in the final send confirmation
        /// message.
        /// </summary>
        private int _tickets;

        private enum SubmissionState
        {
            EnterAge,
            UnderAge,
            AnswerMathProblem,
            EmailPrompt,
            ConfirmEmail,
            ConfirmedEmail,
            ConfirmEmailFailed,
            Thanks
        }

        private SubmissionState _nextState = SubmissionState.EnterAge;


        InternetReachabilityVerifier internetReachabilityVerifier;

        void Awake()
        {
            // Clears the pending reminder to look at tickets, since this screen is now open.
            LocalNotifications.ResetNotification(EndlessRunner.LookAtTicketsNotificationKey);

            if (internetReachabilityVerifier == null)
            {
                internetReachabilityVerifier = FindObjectOfType(typeof(InternetReachabilityVerifier)) as InternetReachabilityVerifier;
                // Without a verifier the method stops here, so the redeem handler, the dialog
                // events and the ticket label below are never set up.
                if (internetReachabilityVerifier == null)
                {
                    Debug.LogError("No Internet Reachability Verifier set up for the IRVExample and none can be found in the scene!", this);
                    return;
                }
            }
            
            // Removed again in OnClose but not in OnDestroy.
            Singleton<EndlessRunner>.Instance.OnTicketsRedeemed += HandleOnTicketsRedeemed;

            // Sets how the verifier tests for a captive portal before it reports a verified
            // connection.
            internetReachabilityVerifier.captivePortalDetectionMethod = InternetReachabilityVerifier.CaptivePortalDetectionMethod.Google204;



            // Starts on the basic panel; only VerifyUserWouldLikeToRedeemTickets switches to the
            // are-you-sure panel.
            basicTicketsUI.SetActive(true);
            areYouSureUI.SetActive(false);

            int coupon = 20;
            int tickets = PlayerPrefs.GetInt(PlayerPrefsVariable.CandyTicketsEarned.ToString(), 0) + PlayerPrefs.GetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString(), 0);
            // Rounds down to a whole number of 20-ticket coupons and caps the result at
            // GameOverScreen.MAX_TICKETS. For example, 57 earned gives floor(2.85) = 2, so 40, and
            // 19 earned gives 0. The float cast keeps the division from truncating before
            // FloorToInt.
            int ticketsToShow = Mathf.Clamp(Mathf.FloorToInt((float) tickets/ coupon)*coupon, 0, GameOverScreen.MAX_TICKETS);
            // Any result below one coupon, including a cap set under 20, becomes zero.
            if(ticketsToShow < coupon)
                ticketsToShow = 0;

            // The rounded count is also written to the shared static EndlessRunner.ticketsEarned,
            // so both hold the same coupon total.
            this._tickets                     = EndlessRunner.ticketsEarned = ticketsToShow;
            this.ticketLabel.text             = (this._tickets ).ToString();


            // Add events. Alert button clicks and entered prompt values.
            EtceteraAndroidManager.alertButtonClickedEvent += OnClickAlert;
            // These handlers stay attached until OnClose or OnDestroy removes them; the native
            // dialogs report answers back through these two events.
            EtceteraAndroidManager.promptFinishedWithTextEvent += OnEnterPrompt;

            _alreadyAddedEvents = true;
        }

        /// <summary>
        /// Runs when EndlessRunner raises OnTicketsRedeemed. It ignores the success flag and shows
        /// the raw saved total with digit grouping (N0), not rounded to coupons as in Awake.
        /// </summary>
        void HandleOnTicketsRedeemed(bool success)
        {
            int earned = PlayerPrefs.GetInt(PlayerPrefsVariable.CandyTicketsEarned.ToString(), 0) + PlayerPrefs.GetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString(), 0);
            ticketLabel.text = earned.ToString("N0");
        }

        // Initialize the screen with the animation and generate a math problem.
        void Start()
        {
            // Generated before any prompt can open, so _mathProblem is already set when the age
            // step shows it.
            generateMathProblem();

            // Staggered delays of 0, 0.15, 0.35, 0.65 and 0.95 seconds fade in the backdrop, drop
            // the panel in, then pulse the headline, inner panel and count in turn.
            ShellManager.Instance.animationHelper.AnimateFadeIn(background, 0);
            ShellManager.Instance.animationHelper.AnimateModalInTop(ticketPanel, 0.15f);

            ShellManager.Instance.animationHelper.AnimatePulse(ticketHeadline, 0.35f);
            ShellManager.Instance.animationHelper.AnimatePulse(ticketInnerPanel, 0.65f);
            ShellManager.Instance.animationHelper.AnimatePulse(ticketLabel, 0.95f);

            if (GoogleAnalytics.instance)
            {
                GoogleAnalytics.instance.LogScreen("SU :: Tickets");
            }
        }

        /// <summary>
        /// Close button handler. It unhooks the dialog events first, so no late native callback
        /// drives the state machine while the screen animates out.
        /// </summary>
        public void OnClose()
        {
            // Unsubscribe to the user prompt events.

            EtceteraAndroidManager.alertButtonClickedEvent -= OnClickAlert;
            EtceteraAndroidManager.promptFinishedWithTextEvent -= OnEnterPrompt;

            _alreadyAddedEvents = true;
            // Close the Tickets screen.
            ShellManager.Instance.animationHelper.AnimateFadeOut(background, 0.1f);
            TweenPosition tween = ShellManager.Instance.animationHelper.AnimateModalOutTop(ticketPanel);
            // The screen is popped only when the panel's exit tween finishes, through
            // OnCloseComplete.
            EventDelegate.Add(tween.onFinished, OnCloseComplete);

            // Play the sfx.
            DarkTonic.MasterAudio.MasterAudio.PlaySound("SFX.CloseButton");

            // This is the only place the OnTicketsRedeemed handler added in Awake is removed.
            Singleton<EndlessRunner>.Instance.OnTicketsRedeemed -= HandleOnTicketsRedeemed;
        }

        void OnDestroy()
        {
            // Unhooks the static Android events again in case the object is destroyed without
            // OnClose. In C#, removing a handler that is not attached has no effect.
            EtceteraAndroidManager.alertButtonClickedEvent -= OnClickAlert;
            EtceteraAndroidManager.promptFinishedWithTextEvent -= OnEnterPrompt;
        }

        // Callback when closing animation completes.
        void OnCloseComplete()
        {
            ShellManager.Instance.PopScreen();
        }
        
        // Opens up the web browser and goes to the Privacy Policy.
        public void OnShowPrivacyPolicy()
        {
            Application.OpenURL(PRIVACY_POLICY_URL);
        }
        
        // Called when user clicks a dialog button
        private void OnClickAlert( string buttonTitle )
        {
            // Only two steps react to button presses. After a mismatched email, any button reopens
            // the email prompt. After the send confirmation, Yes submits and any other button
            // returns to the email prompt. Presses in other states are ignored.
            switch(this._state)
            {
                case SubmissionState.ConfirmEmailFailed:
                    {
                        _state = SubmissionState.EmailPrompt;
                        EtceteraAndroid.showAlertPrompt ("Email Me Tickets", "Enter your email and we will send you a coupon for tickets.", "Email", string.Empty, "Submit", "Cancel");
                    }
                    break;
                case SubmissionState.ConfirmedEmail:
                    {
                        if(buttonTitle == "Yes")
                        {
                            _state = SubmissionState.Thanks;
                            // Thanks marks the chain as finished; the rest is handed to
                            // EndlessRunner.VerifyConnectionToSubmitTickets.
                            EndlessRunner.VerifyConnectionToSubmitTickets();
                        }
                        else
                        {
                            _state = SubmissionState.EmailPrompt;
                            EtceteraAndroid.showAlertPrompt ("Email Me Tickets", "Enter your email and we will send you a coupon for tickets.", "Email", string.Empty, "Submit", "Cancel");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// This method checks to see if a player can redeem their tickets.  If they can, it shows the confirmation UI.
        /// </summary>
        public void VerifyUserWouldLikeToRedeemTickets()
        {
            string[] options = { "Ok", };
            bool canRedeem = false;

            // Only a NetVerified status counts as online. Any other verifier status, including one
            // still checking, gets the offline alert.
            if (internetReachabilityVerifier.status == InternetReachabilityVerifier.Status.NetVerified)
                canRedeem = true;

            if (!canRedeem)
            {
                Debug.Log("Not connected to internet");
                EtceteraAndroid.showAlert("Sorry",
                    "You must be online to redeem your tickets. Please connect to a wi-fi or cellular network to continue.",
                    "Ok");
            }
            
            if (canRedeem)
            {
                // Swaps the basic panel for the confirmation panel.
                basicTicketsUI.SetActive(false);
                areYouSureUI.SetActive(true);
            }

            return;
        }

        /// <summary>
        /// Entry point for the dialog chain. It sets EndlessRunner.alreadyClaimedToday and refuses
        /// when there are fewer than 20 tickets or a redemption already happened today. Otherwise
        /// it resets _state to EnterAge and opens the age prompt.
        /// </summary>
        public void OnGetTickets()
        {
            #region Check to see if the user has already redeemed the tickets for the day.
            // Any exception here, such as an unparsable stored date, is caught and leaves
            // alreadyClaimedToday false, so the player is not blocked.
            try
            {
                   // Check to see if player has already redeemed their tickets at all today
                    EndlessRunner.alreadyClaimedToday = false;
                    // When no LastRedeemed value is saved, a time seven days back is used instead,
                    // which never counts as today.
                    string check = System.DateTime.Now.AddDays(-7).ToString("u");
                    string lastRedeemed = PlayerPrefs.GetString("LastRedeemed", check);
                    DateTime lastRedeemedDate = DateTime.Parse(lastRedeemed);
                    // True only when the saved redemption falls on today's date or later. A
                    // redemption earlier today puts tomorrow's date on the right, so it is
                    // blocked; one yesterday puts today's date there, so it is allowed.
                    if(System.DateTime.Now.Date < lastRedeemedDate.AddDays(1).Date)
                    {
                        EndlessRunner.alreadyClaimedToday = true;
                    }
            }
            catch (Exception e )
            {
                // may have been a bad file
            }
            #endregion  

            // Uses the raw saved total, not the rounded _tickets; the 20 threshold below matches
            // the one-coupon minimum in Awake.
            int tickets = (PlayerPrefs.GetInt(PlayerPrefsVariable.CandyTicketsEarned.ToString()) + PlayerPrefs.GetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString()));

            Singleton<SkateUniverseAnalytics>.Instance.PressedGetTicketsButton(tickets);

            if (tickets < 20)
            {
                EtceteraAndroid.showAlert("Sorry!", "You don't have any tickets to redeem at this time!", "Ok");
                return;
            }

            if (EndlessRunner.alreadyClaimedToday)
            {
                EtceteraAndroid.showAlert("Sorry!", "You've already redeemed your tickets for today. Please try again tomorrow.", "Ok");
                return;
            }

            // Returns to the basic panel before the native dialogs take over.
            basicTicketsUI.SetActive(true);
            areYouSureUI.SetActive(false);

            // Resetting here also clears an UnderAge or finished state left by an earlier attempt,
            // so every press starts the questions over.
            _state = SubmissionState.EnterAge;

            EtceteraAndroid.showAlertPrompt ("How old are you?", "Please enter your age:", string.Empty, string.Empty, "Ok", "Cancel");

        }

        /// <summary>
        /// Handles the text from each native prompt, using _state to tell which question was
        /// answered. A Cancel response leaves _state unchanged. Responses that arrive in UnderAge
        /// are dropped, and only OnGetTickets clears that state.
        /// </summary>
        private void OnEnterPrompt(string response)
        {
            Debug.Log("State[" + _state.ToString() + "] Response[" + response + "]");

            if(response == "Cancel")
                return;

            // user must contact support if they ended up here in order to redeem tickets
            if( _state == SubmissionState.UnderAge)
                return;

            Debug.Log("Submission State : " + _state.ToString());

            switch(_state)
            {
                case SubmissionState.EnterAge:
                    {
                        int age;
                        // A failed parse leaves age at 0, so non-numeric input takes the under-age
                        // branch; 13 or more moves on to the math check.
                        bool parsedUserAge = Int32.TryParse(response, out age);
                        if(age >= 13)
                        {
                            _state = SubmissionState.AnswerMathProblem;
                            EtceteraAndroid.showAlertPrompt ("Are you an adult?", "Please complete the following math problem to confirm you're an adult:\n" + _mathProblem, string.Empty, string.Empty, "Submit", "Cancel");
                        }
                        else
                        {
                            _state = SubmissionState.UnderAge;
                            EtceteraAndroid.showAlert("Sorry", "We are not able to accept your answer at this time.", "Ok");
                        }
                    }
        		    break;
                case SubmissionState.UnderAge:
                    {
                        _state = SubmissionState.EnterAge;
                    }
                    break;
                case SubmissionState.AnswerMathProblem:
                    {
                        // Exact string match with the answer from generateMathProblem, so spaces
                        // or extra characters count as wrong.
                        if( response == _mathAnswer)
                        {
                            _state = SubmissionState.EmailPrompt;
                            EtceteraAndroid.showAlertPrompt ("Email Me Tickets", "Enter your email and we will send you a coupon for tickets.", "Email", string.Empty, "Submit", "Cancel");
                        }
                        else
                        {
                            // A wrong answer is treated like under age and locks the chain until
                            // OnGetTickets runs again.
                            _state = SubmissionState.UnderAge;
                            EtceteraAndroid.showAlert("Sorry", "We are not able to accept your answer at this time.", "Ok");    
                        }
                        // A fresh problem is made after every attempt, right or wrong, so the next
                        // run shows a new sum.
                        generateMathProblem();
                    }
                    break;
                case SubmissionState.ConfirmEmailFailed:
                    {
                        _state = SubmissionState.EmailPrompt;
                        EtceteraAndroid.showAlertPrompt ("Email Me Tickets", "Enter your email and we will send you a coupon for tickets.", "Email", string.Empty, "Submit", "Cancel");
                    }
                    break;
                case SubmissionState.EmailPrompt:
                    {
                        // The first entry is kept in the shared EndlessRunner.userEmail and quoted
                        // back in the later confirmation message.
                        EndlessRunner.userEmail = response;
                        _state = SubmissionState.ConfirmEmail;
                        EtceteraAndroid.showAlertPrompt ("Confirm Email", "Please confirm your email address.", "Email", string.Empty, "Submit", "Cancel");
                    }
                    break;
                case SubmissionState.ConfirmEmail:
                    {
                        // Letter case and leading or trailing spaces are ignored, so two entries
                        // that differ only in these match.
                        if(EndlessRunner.userEmail.Trim().ToLower() == response.Trim().ToLower())
                        {
                            _state = SubmissionState.ConfirmedEmail;
                            string message = "Sending " + this._tickets.ToString() + " to \n " + EndlessRunner.userEmail + " \n Is this correct?";
                            EtceteraAndroid.showAlert ("Confirm Email", message, "Yes", "No");
                        }
                        else
                        {
                            // The button press on the mismatch alert is handled in OnClickAlert,
                            // which reopens the email prompt.
                            _state = SubmissionState.ConfirmEmailFailed;
                            EtceteraAndroid.showAlert("Sorry", "Those email addresses don't match.", "Ok");
                        }
                    }
                    break;
            }
        }

        // Generates a random math problem.
        private void generateMathProblem()
        {
            // Integer Random.Range excludes its top value, so x runs from 50 to 98 and y from 10
            // to x-11, which makes the first addend at least 11. The stored answer is x, the sum.
            // For example, x=70 and y=25 give the problem '45 + 25 = ' with answer '70'.
            int x = UnityEngine.Random.Range(50, 99);
            int y = UnityEngine.Random.Range(10, x - 10);
            int addend = x - y;

            _mathAnswer = x.ToString();
            _mathProblem = addend.ToString() + " + " + y.ToString() + " = ";
        }

        public void YesRedeemTickets()
        {
            return;
        }

        public void CancelTicketRedemption()
        {
            return;
        }
    }
}
