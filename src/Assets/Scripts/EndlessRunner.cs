/*
 * Sets up and runs the game scene as a singleton. On Awake it finds the scene's internet
 * reachability verifier and builds the gear, game and shell managers, then wires them together. It
 * also registers the achievement and gear catalogues, schedules local notifications and picks a
 * random level, which it hands to both the camera backdrop and the object factory. After that,
 * Update forwards each frame tick to the game manager. Ticket redemption runs in steps: a caller
 * fills the static email and ticket fields and calls VerifyConnectionToSubmitTickets, then the
 * verifier's status callback either sends the email request or shows an offline alert. A queued
 * email deducts the tickets from the stored per-level pools and raises OnTicketsRedeemed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

/// <summary>
/// Ticket and connection state is held in static fields, so it is shared rather than per instance
/// and lasts for the life of the process across scene loads.
/// </summary>
public class EndlessRunner : Singleton<EndlessRunner>
{
	/// <summary>
	/// Total tickets to redeem; submitTickets sends this count and OnEmailQueued deducts it from
	/// the pools and quotes it to the player, so it must be set before
	/// VerifyConnectionToSubmitTickets is called.
	/// </summary>
	public static int ticketsEarned = 0;
	public static bool alreadyClaimedToday = false;
	/// <summary>
	/// Raised with true after the email is queued; OnEmailQueued skips the raise when nothing is
	/// subscribed.
	/// </summary>
	public event Action<bool> OnTicketsRedeemed;

	/// <summary>
	/// PlayerStartPosition, ActualPlayer and FollowCamera are passed to the GameManager constructor
	/// in HookupManagers, so they must be assigned before Awake runs; FollowCamera also receives
	/// the random level background.
	/// </summary>
	public GameObject PlayerStartPosition = null;
	public GameObject ActualPlayer = null;
	public CameraFollow FollowCamera = null;
	public GameObject AuroraBackground = null;

	private Global.AchievementManager achievementManager = null;
	private Metagame.IGearManager gearManager = null;
	private GameManager gameManager = null;
	/// <summary>
	/// Replaced by a new ShellManager in HookupManagers, so any value assigned earlier is
	/// discarded.
	/// </summary>
	public Shell.ShellManager Shell = null;

	/// <summary>
	/// Set when a redemption is requested and cleared once netStatusChanged acts on a verified or
	/// failed status; while it is false, status changes trigger nothing.
	/// </summary>
	private static bool submittedTicketRequest = false;
	/// <summary>
	/// Static, so the verifier is looked up once and then reused by later Awake calls and by the
	/// static VerifyConnectionToSubmitTickets.
	/// </summary>
	private static InternetReachabilityVerifier internetReachabilityVerifier;
	private Game.States.StateMachine stateMachine;

	public static string game = "SkateUniverse";
	/// <summary>
	/// Address the ticket email is sent to; it must be filled in before a redemption is submitted.
	/// </summary>
	public static string userEmail = string.Empty;
	/// <summary>
	/// Keeps its default value until Awake overwrites it with the Android value.
	/// </summary>
	public static string platform = "Unknown";

	public static string BuyDlcNotificationKey = "BuyDlcNotificationKey";
	public static string BuyDlcNotificationKey02 = "BuyDlcNotificationKey02";
	/// <summary>
	/// These two keys are the ones SetupLocalNotifications registers; the other two keys are not
	/// used in this class.
	/// </summary>
	public static string LookAtTicketsNotificationKey = "LookAtTicketsNotificationKey";
	public static string ComeBackNotificationKey = "ComeBackNotificationKey";

	/// <summary>
	/// The order of steps matters: the gear manager must exist before SetupGearData adds gear, and
	/// achievements must be registered before the unlocked check and the unlock calls below.
	/// </summary>
	public void Awake()
	{
		platform = "Android";
		// Subscribes netStatusChanged and starts a first verification; if no verifier is found in
		// the scene, it logs an error and returns without subscribing.
		VerifyInternetConnection();
		Config.CheckIfInLowPerformanceMode();
		HookupManagers();
		SetupAchievements();

		// Runs only while FirstLaunchedApp is still locked; unlocking it right after the new-user
		// report stops the report from repeating for as long as the unlock is persisted.
		if(!Global.AchievementManager.IsAchievementUnlocked(Global.Achievement.FirstLaunchedApp)){
			Singleton<SkateUniverseAnalytics>.Instance.NewMobileUser();
			Global.AchievementManager.UnlockAchievement(Global.Achievement.FirstLaunchedApp);
		}

		// These four are unlocked on every launch, so gear gated by one of them alone (the Beard
		// board by FirstPlaceOnLeaderboard, the Sled board by PurchasedWinterDLC) has that
		// condition met from the start.
		Global.AchievementManager.UnlockAchievement(Global.Achievement.UnlockedJungleLevel);
		Global.AchievementManager.UnlockAchievement(Global.Achievement.UnlockedCandyLevel);
		Global.AchievementManager.UnlockAchievement(Global.Achievement.FirstPlaceOnLeaderboard);
		Global.AchievementManager.UnlockAchievement(Global.Achievement.PurchasedWinterDLC);

		Leaderboard.RefreshLeaderboard();
		
		SetupGearData();

		// With vertical sync off, the 60 target frame rate sets the frame pacing instead of the
		// display refresh.
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;

		// Preferences are flushed both before and after the notification rebuild, so whatever
		// either stage wrote reaches disk even if the app is killed later.
		PlayerPrefs.Save();

		SetupLocalNotifications();

		PlayerPrefs.Save();

		// Random.Range with int bounds excludes the maximum, so the index is 0, 1 or 2. The same
		// index feeds both calls below, so the backdrop and the spawned objects always belong to
		// the same level.
		List<Global.Level> theLevels = new List<Global.Level>();
        theLevels.Add(Global.Level.Candy);
        theLevels.Add(Global.Level.Snow);
        theLevels.Add(Global.Level.Jungle);
        int randomIndex = UnityEngine.Random.Range (0, theLevels.Count); 
        FollowCamera.SetLevelBackground(theLevels[randomIndex]);
        ObjectFactory.SetActiveLevel(theLevels[randomIndex]);
	}

	/// <summary>
	/// On resume (pause false), the notifications are cleared and scheduled again from scratch.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (pause) {
		}
		else
		{
			SetupLocalNotifications();
		}
	}

	/// <summary>
	/// Marks a redemption as pending and forces a fresh check by setting the verifier back to
	/// PendingVerification. The result arrives later through netStatusChanged, not as a return
	/// value. ticketsEarned and userEmail must already be set.
	/// </summary>
	public static void VerifyConnectionToSubmitTickets()
	{
		submittedTicketRequest = true;
		internetReachabilityVerifier.status = InternetReachabilityVerifier.Status.PendingVerification;
	}

	/// <summary>
	/// Status callback registered in VerifyInternetConnection. For NetVerified it clears the flag
	/// and sends; for Error, Offline or Mismatch it shows an alert and clears the flag. Any other
	/// status leaves the request pending, so a later callback can still finish it.
	/// </summary>
	void netStatusChanged(InternetReachabilityVerifier.Status newStatus)
	{
		if (submittedTicketRequest){
			if (newStatus == InternetReachabilityVerifier.Status.NetVerified){
				submittedTicketRequest = false;
				submitTickets();
			}else if (newStatus == InternetReachabilityVerifier.Status.Error || newStatus == InternetReachabilityVerifier.Status.Offline || newStatus == InternetReachabilityVerifier.Status.Mismatch){
				// The request is dropped rather than retried; the player has to ask again once
				// online.
				EtceteraAndroid.showAlert("Sorry", "You must be online to redeem your tickets. Please connect to a wi-fi or cellular network to continue.", "Ok");
				submittedTicketRequest = false;
			}
		}
	}

	/// <summary>
	/// Queues the work on the dispatcher. Removing each handler before adding it keeps exactly one
	/// subscription per event, even when redemption is requested several times. Both authentication
	/// failures and send failures route to OnEmailFailed.
	/// </summary>
	void submitTickets()
	{
		UnityThreadHelper.Dispatcher.Dispatch(() => {
			submittedTicketRequest = false;

			SalesforceEmail.Instance.OnAuthenticationFailed -= OnEmailFailed;
			SalesforceEmail.Instance.OnAuthenticationFailed += OnEmailFailed;
			SalesforceEmail.Instance.OnEmailFailed -= OnEmailFailed;
			SalesforceEmail.Instance.OnEmailFailed += OnEmailFailed;
			SalesforceEmail.Instance.OnEmailQueued -= OnEmailQueued;
			SalesforceEmail.Instance.OnEmailQueued += OnEmailQueued;
			// Sends the static address and count; the outcome comes back through OnEmailQueued or
			// OnEmailFailed.
			SalesforceEmail.Instance.SendEmail(userEmail, ticketsEarned);
		});
	}

	/// <summary>
	/// Handles both failure events and only shows a retry alert; the ticket pools stay unchanged,
	/// so the same tickets can be submitted again.
	/// </summary>
	public void OnEmailFailed()
	{
		UnityThreadHelper.Dispatcher.Dispatch(() => {
			EtceteraAndroid.showAlert("Error", "There was a problem processing your ticket request. Please try again later.", "Ok");
		});
	}

	/// <summary>
	/// Deducts a redeemed amount from the stored pools, jungle first and then candy, and records
	/// when it happened. Example: with jungle 30, candy 20 and tickets 40, jungle drops to 0
	/// leaving 10 to take, then candy drops to 10. If the request exceeds both pools, both end at
	/// zero and the remainder is not stored. A zero or negative request changes neither pool but
	/// still writes the timestamp.
	/// </summary>
	public void UpdateRedeemedTickets(int tickets)
	{
		UnityThreadHelper.Dispatcher.Dispatch(() => {
			//determine which ticket pool it came from
			int jungleTickets = PlayerPrefs.GetInt(Global.PlayerPrefsVariable.JungleTicketsEarned.ToString(), 0);
			int candyTickets = PlayerPrefs.GetInt(Global.PlayerPrefsVariable.CandyTicketsEarned.ToString(), 0);

			if (tickets > 0) {
				// The test is strictly greater: when the pool equals the request, the else branch
				// runs and leaves both the pool and the request at zero.
				if (jungleTickets > tickets) {
					jungleTickets -= tickets;
					tickets = 0;
				}
				else{
					tickets -= jungleTickets;
					jungleTickets = 0;
				}
			}
			
			// Candy is only drawn on when the jungle pool could not cover the whole request.
			if (tickets > 0) {
				if (candyTickets > tickets) {
					candyTickets -= tickets;
					tickets = 0;
				}
				else{
					tickets -= candyTickets;
					candyTickets = 0;
				}
			}

			// Stored as text in the sortable "u" pattern under the LastRedeemed key.
			PlayerPrefs.SetString("LastRedeemed", DateTime.Now.ToString("u"));
			PlayerPrefs.SetInt(Global.PlayerPrefsVariable.JungleTicketsEarned.ToString(), jungleTickets);
			PlayerPrefs.SetInt(Global.PlayerPrefsVariable.CandyTicketsEarned.ToString(), candyTickets);
			// Saved immediately, so the deduction survives the app being closed right after a
			// redemption.
			PlayerPrefs.Save();
		});
	}

	/// <summary>
	/// Success path: deducts ticketsEarned from the pools, notifies subscribers with true, then
	/// shows a confirmation quoting the count and the address. UpdateRedeemedTickets queues its own
	/// dispatch, so its preference writes do not happen inline in this block.
	/// </summary>
	public void OnEmailQueued()
	{
		UnityThreadHelper.Dispatcher.Dispatch(() => {
			UpdateRedeemedTickets(ticketsEarned);	

			if (OnTicketsRedeemed != null) {
				OnTicketsRedeemed(true);
			}

			string message = "A ticket coupon for " + ticketsEarned + " tickets was queued for the email address \n" + userEmail + " \nPlease take a screen shot for your records. See you soon!";
			EtceteraAndroid.showAlert("Thanks!", message, "Ok");
		});
	}

	/// <summary>
	/// Searches the scene only while the static field is still null, then subscribes the callback
	/// and sets the status to PendingVerification to start a check.
	/// </summary>
	private void VerifyInternetConnection()
	{
		if (internetReachabilityVerifier == null)
		{
			// FindObjectOfType returns an active verifier from the loaded scenes, or null if there
			// is none.
			internetReachabilityVerifier = (InternetReachabilityVerifier)FindObjectOfType(typeof(InternetReachabilityVerifier));
			if (internetReachabilityVerifier == null)
			{
				Debug.LogError("No Internet Reachability Verifier set up for the IRVExample and none can be found in the scene!", this);
				return;
			}
		}

		internetReachabilityVerifier.statusChangedDelegate += netStatusChanged;
		internetReachabilityVerifier.status = InternetReachabilityVerifier.Status.PendingVerification;

	}

	/// <summary>
	/// Returns whole seconds since the Unix epoch in UTC; the int cast truncates, so 90.7 elapsed
	/// seconds gives 90.
	/// </summary>
	public static int EpochTime()
	{
		DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return (int)(DateTime.UtcNow - epoch).TotalSeconds;
	}

	/// <summary>
	/// GameManager is created with new rather than added as a component, so it only advances when
	/// this Update forwards the tick.
	/// </summary>
	private void Update()
	{
		if (gameManager != null){
			gameManager.Update();
		}
	}

	/// <summary>
	/// Creates the gear manager, game manager and shell, hands the first two to the shell, starts
	/// the shell with helper components from this GameObject, then routes gear changes into the
	/// game manager.
	/// </summary>
	private void HookupManagers()
	{
		gearManager = new GearManager();		
		gameManager = new GameManager(PlayerStartPosition, FollowCamera, ActualPlayer);		            
		Shell = new Shell.ShellManager();
		Shell.HookupManagers(gameManager, gearManager);
		// GetComponent returns null when a component is missing, so the prefab and animation
		// helper components have to be on this GameObject.
		Shell.Start(GetComponent<Shell.ShellPrefabs>(), GetComponent<Shell.ShellAnimationHelper>());       
		gearManager.OnGearChanged += gameManager.HandleOnGearChanged;
	}

	/// <summary>
	/// Rebuilds the schedule from scratch: clearing first stops the repeated calls from Awake and
	/// from resume from stacking duplicates. Each message is passed as both title and body, with
	/// schedule values 3 and 7 for the two keys.
	/// </summary>
	public static void SetupLocalNotifications(bool setupWinterPark = true)
	{
		LocalNotifications.ClearNotifications();
		string message = "Don’t forget to redeem your tickets and get cool stuff at Funzone Pizza Arcade on your next visit!";
		LocalNotifications.SetupNotification(LookAtTicketsNotificationKey, 3, message, message);

		message = "It’s been a while since you’ve played Skate Universe. Come re-join the fun!";
		LocalNotifications.SetupNotification(ComeBackNotificationKey, 7, message, message);
		LocalNotifications.ResetNotification(ComeBackNotificationKey);
		
		LocalNotifications.UpdateNotifications();
	}

	/// <summary>
	/// Builds the fixed gear catalogue: 22 skateboards and then 20 helmets. Each entry gets a
	/// display name, Id, type, texture asset name, optional SpecialGeometry and the achievements
	/// listed in UnlockAchievements. A new GearData is created for every entry, so no two AddGear
	/// calls share an object.
	/// </summary>
	private void SetupGearData()
	{
		Metagame.GearData theGearData = new Metagame.GearData();

		theGearData.DisplayName = "Default";
        theGearData.Id = 1;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardGeneric_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedBoardSelect);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Plank";
        theGearData.Id = 2;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardPlank_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.Crash5);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Cheese";
        theGearData.Id = 3;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardCheese_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedBoardSelect);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Yummy";
        theGearData.Id = 4;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardYUMMY_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.Skate500);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Cat";
        theGearData.Id = 5;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardCat_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.Jump100);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Candy";
        theGearData.Id = 6;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardCANDY_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalPizza500);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Beard";
        theGearData.Id = 7;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardBeard_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.FirstPlaceOnLeaderboard);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Pickle";
        theGearData.Id = 8;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardPickle_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalPizza1000);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "IceCreamSandwich";
        theGearData.Id = 9;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardICS_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.PlayOnSunday);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Bandaid";
        theGearData.Id = 10;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboardBANDAID_DIFF";
        theGearData.UnlockAchievements.Add(Global.Achievement.Skate1500);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Sandwich";
        theGearData.Id = 11;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard11";
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedBoardSelect);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Remote";
        theGearData.Id = 12;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard12";
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedBoardSelect);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "BoomBox";
        theGearData.Id = 13;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard13";
        // From here on, several boards list two achievements, pairing PurchasedWinterDLC with a
        // goldfish total; Awake unlocks PurchasedWinterDLC on every launch.
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish10);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Fuzzy";
        theGearData.Id = 14;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard14";
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish50);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Penguin";
        theGearData.Id = 15;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard15";
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalPizza50);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Neon";
        theGearData.Id = 16;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard16";
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalPizza50);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Gingerbread";
        theGearData.Id = 17;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard17";
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish300);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Nutcracker";
        theGearData.Id = 18;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard18";
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish500);
        gearManager.AddGear(theGearData);
        
        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "FrozenFish";
        theGearData.Id = 19;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard19";
        // Boards 19 to 22 and helmets 4, 9 and 15 to 20 set SpecialGeometry; the other entries
        // leave it at its default.
        theGearData.SpecialGeometry = Global.ExtraGeo.FishBoard;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish1500);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Sled";
        theGearData.Id = 20;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard20";
        theGearData.SpecialGeometry = Global.ExtraGeo.SledBoard;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        // Gated only by PurchasedWinterDLC, as are the PinkFish board and the Moose helmet.
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "BlueSled";
        theGearData.Id = 21;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard21";
        theGearData.SpecialGeometry = Global.ExtraGeo.SledBoard;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish2000);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "PinkFish";
        theGearData.Id = 22;
        theGearData.gearType = Metagame.GearData.GearType.Skateboard;
        theGearData.TextureName = "skateboard22";
        theGearData.SpecialGeometry = Global.ExtraGeo.FishBoard;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        gearManager.AddGear(theGearData);

        // Helmet Ids restart at 1, so an Id alone does not identify an entry in this list; the
        // gear type is needed as well.
        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Default";
        theGearData.Id = 1;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPadsGen_diff";
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedGearSelect);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Junk";
        theGearData.Id = 2;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPadsJunk_diff";
        theGearData.UnlockAchievements.Add(Global.Achievement.Crash50);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Hamburger";
        theGearData.Id = 3;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPadshamburger_diff";
        theGearData.UnlockAchievements.Add(Global.Achievement.Pizza100);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Monster";
        theGearData.Id = 4;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.SpecialGeometry = Global.ExtraGeo.MonsterHawk;
        theGearData.TextureName = "helmPadsMonster_diff";
        theGearData.UnlockAchievements.Add(Global.Achievement.PerformSuperJump5);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Cheese";
        theGearData.Id = 5;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPadsCheese_diff";
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedGearSelect);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Lazer";
        theGearData.Id = 6;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPadsLazer_diff";
        theGearData.UnlockAchievements.Add(Global.Achievement.Play100Total);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Coconut";
        theGearData.Id = 7;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPadsCocoNut_diff";
        theGearData.UnlockAchievements.Add(Global.Achievement.PlayOnMonday);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Picnic";
        theGearData.Id = 8;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPadsPicnic_diff";
        theGearData.UnlockAchievements.Add(Global.Achievement.Crash50);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Unicorn";
        theGearData.Id = 9;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPadsUnicorn_diff";
        theGearData.SpecialGeometry = Global.ExtraGeo.UnicornHorn;
        theGearData.UnlockAchievements.Add(Global.Achievement.Duck30);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "LadyBug";
        theGearData.Id = 10;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPadsLadyBug_diff";
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalPizza50);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "JackOLantern";
        theGearData.Id = 11;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads11";
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedGearSelect);
        gearManager.AddGear(theGearData);

		theGearData = new Metagame.GearData();
        theGearData.DisplayName = "CinnamonRoll";
        theGearData.Id = 12;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads12";
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedGearSelect);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Pool Ball";
        theGearData.Id = 13;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads13";
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedBoardSelect);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish10);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "DiscoBall";
        theGearData.Id = 14;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads14";
        // Helmets 14 to 16 list three achievements each, and helmets 13 and 17 to 19 list two.
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedBoardSelect);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish25);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Ice Cream";
        theGearData.Id = 15;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads15";
        theGearData.SpecialGeometry = Global.ExtraGeo.Beanie;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedBoardSelect);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish75);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Goggles";
        theGearData.Id = 16;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads16";
        theGearData.SpecialGeometry = Global.ExtraGeo.Goggles;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.UsedBoardSelect);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish200);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Pink Beanie";
        theGearData.Id = 17;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads17";
        theGearData.SpecialGeometry = Global.ExtraGeo.Beanie;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish400);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Red Beanie";
        theGearData.Id = 18;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads18";
        theGearData.SpecialGeometry = Global.ExtraGeo.Beanie;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish400);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Snowman";
        theGearData.Id = 19;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads19";
        theGearData.SpecialGeometry = Global.ExtraGeo.SnowmanNose;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        theGearData.UnlockAchievements.Add(Global.Achievement.TotalGoldfish700);
        gearManager.AddGear(theGearData);

        theGearData = new Metagame.GearData();
        theGearData.DisplayName = "Moose";
        theGearData.Id = 20;
        theGearData.gearType = Metagame.GearData.GearType.Helmet;
        theGearData.TextureName = "helmPads20";
        theGearData.SpecialGeometry = Global.ExtraGeo.MooseEars;
        theGearData.UnlockAchievements.Add(Global.Achievement.PurchasedWinterDLC);
        gearManager.AddGear(theGearData);
	}

	/// <summary>
	/// Registers every achievement Id with its description. Awake calls this before any
	/// IsAchievementUnlocked or UnlockAchievement call, and the gear catalogue refers to these same
	/// Ids.
	/// </summary>
	private void SetupAchievements(){
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.UsedRatingsModal, Description = "Use the ratings modal."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.UsedLevelSelect, Description = "Use the level selector."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.UsedGearSelect, Description = "Select your gear to unlock."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.PerformSuperJump5, Description = "Perform the super jump 5 Times. (Jump while ducking!)"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.UsedBoardSelect, Description = "Select your board to unlock."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.UnlockedJungleLevel, Description = "Unlock Jungle."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.UnlockedCandyLevel, Description = "Unlock Sweetscape Park."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.FirstPlaceOnLeaderboard, Description = "Get first place on the Leaderboard."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalPizza50, Description = "Collect 50 pizzas."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalPizza500, Description = "Collect 500 pizzas."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalPizza1000, Description = "Collect 1000 pizzas."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalPizza1500, Description = "Collect 1500 pizzas."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Crash5, Description = "Crash 5 times."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Crash50, Description = "Crash 50 times."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Duck30, Description = "Duck 30 times."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Jump100, Description = "Jump 100 times in a session."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Pizza100, Description = "Collect 100 pizzas in a session."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Play100Total, Description = "Play 100 times total."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.PlayOnSunday, Description = "Play on a Sunday."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.PlayOnMonday, Description = "Play on a Monday."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Play20InADay, Description = "Play 20 times in a day."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Skate500, Description = "Skate 500 inches in a session."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Skate1000, Description = "Skate 1000 inches in a session."});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.Skate1500, Description = "Skate 1500 inches in a session."});
		
		// Registered with an empty description, as FirstLaunchedApp is below; Awake unlocks both
		// from code.
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.PurchasedWinterDLC, Description = ""});
		
		//Challenge Points. You collect XX amount of goldfish.
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish10, Description = "Collect 10 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish25, Description = "Collect 25 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish50, Description = "Collect 50 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish75, Description = "Collect 75 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish100, Description = "Collect 100 Gold Fish in Yeti River Run!"});
		
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish200, Description = "Collect 200 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish300, Description = "Collect 300 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish400, Description = "Collect 400 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish500, Description = "Collect 500 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish600, Description = "Collect 600 Gold Fish in Yeti River Run!"});
		
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish700, Description = "Collect 700 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish800, Description = "Collect 800 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish900, Description = "Collect 900 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish1000, Description = "Collect 1000 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish1500, Description = "Collect 1500 Gold Fish in Yeti River Run!"});
		
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.TotalGoldfish2000, Description = "Collect 2000 Gold Fish in Yeti River Run!"});
		Global.AchievementManager.AddAchievement(new Global.AchievementData(){Id = Global.Achievement.FirstLaunchedApp, Description = ""});

	    // Persists the registered set once, after every addition has been made.
	    Global.AchievementManager.SaveAchievements();
	}
}
