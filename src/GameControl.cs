/*
 * Runs a level-based arrow game's screen flow. It loads each level as an additive scene gathered
 * under one root object and switches between the play HUD and the pause, failure, completion and
 * no-life canvases. It also keeps a five-life counter in Data.control that refills with elapsed
 * time. Every change to lives goes through UpdateHeart, which also redraws the hearts, the retry
 * button and the countdown labels. Rewarded-video events only record an outcome in reward and
 * rewardResult; Update later passes that outcome to the action stored by ShowAd. Other scripts
 * reach this object through the static instance, and star scores, unlocks, coins and sound
 * settings are written to the same save data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class GameControl : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so other scripts can use it from their own Start onward.
	/// </summary>
	public static GameControl instance;
	/// <summary>
	/// One-based number of the level in play: Data.control.levels and level_info are read at level
	/// - 1, and the next level's entry at level.
	/// </summary>
	public static int level;
	public List<Transform> Levels;
	/// <summary>
	/// While true, Update does not slide the equipped-arrow frame. OpenUIMenu clears it and the
	/// menu openers set it, but only OpenUIMenu touches Time.timeScale.
	/// </summary>
	public static bool paused = true;

	/// <summary>
	/// Both dictionaries are replaced with empty ones on each SelectLevel, so entries from a
	/// destroyed level are not carried over; nothing in this class adds to them.
	/// </summary>
	public Dictionary<string, Trigger> triggers = new Dictionary<string, Trigger>();
	public Dictionary<int, List<Portal>> portals = new Dictionary<int, List<Portal>>();

	/// <summary>
	/// Root object that _SelectLevel builds around the loaded level's objects, and the object
	/// DestroyLevel removes. Several methods check it for null to tell whether a level is in play;
	/// a destroyed Unity object also compares equal to null.
	/// </summary>
	private Transform insLevel;

	private Transform star_1;
	private Transform star_2;
	private Transform star_3;

	private Player player;
	private Transform equiped_frame;
	/// <summary>
	/// Target local x for the equipped frame, set by SelectArrow and SetEquipedArrow and approached
	/// by Update.
	/// </summary>
	private float pos_x_skill;

	/// <summary>
	/// Minutes per refilled life; used by the refill in Update and by the countdown in FixedUpdate.
	/// </summary>
	public float minutes = 2;
	/// <summary>
	/// Copy of Data.control.timeMark, the moment refill time is counted from; every place that
	/// resets the mark sets this too.
	/// </summary>
	private DateTime pTime;
	private TimeSpan span;
	private TimeSpan spanUntil;

	private bool removedLife = false;
	/// <summary>
	/// Set when a video grants a life. OpenMenu and OpenFailureMenu skip their one-life charge once
	/// while it is set, then clear it.
	/// </summary>
	private bool addedLife = false;

	private RewardBasedVideoAd rewardVideo;
	private InterstitialAd interstitial;
	/// <summary>
	/// True while a load is pending; a repeated load call returns at once until a handler clears
	/// the flag.
	/// </summary>
	private bool loadingInterstitial;
	private bool loadingAd;
	/// <summary>
	/// Whether a video was ready when the no-life menu opened; WatchAdsLife branches on this
	/// snapshot, not on the current state.
	/// </summary>
	private bool hasAd = false;

	/// <summary>
	/// rewardAction is the callback given to ShowAd. reward marks that a video handler has run, and
	/// rewardResult holds its outcome until Update delivers it.
	/// </summary>
	private Action<ShowResult> rewardAction;
	private ShowResult rewardResult;
	private bool reward;

	/// <summary>
	/// Runs before any Start, so instance is set before other objects use it.
	/// </summary>
	void Awake () {
		instance = this;		
	}
	
	// Use this for initialization
	void Start () {
		// Start looks up many objects by name, and most of those lookups are used without a null
		// check, so the named canvases and labels must exist in the scene.
		CheckSound ();
		CheckEffect ();
		CloseAllMenu ();

		equiped_frame = GameObject.Find ("Skill_Equiped").transform;

		star_1 = GameObject.Find ("Star1").transform;
		star_2 = GameObject.Find ("Star2").transform;
		star_3 = GameObject.Find ("Star3").transform;

		// pTime is set before UpdateHeart(0). With full lives that call moves the mark and pTime
		// to now; otherwise it only redraws.
		paused = true;
		pTime = Data.control.timeMark;
		UpdateHeart (0);

		startAds ();
	}

	/// <summary>
	/// Initializes the Google Mobile Ads SDK and requests one interstitial and one rewarded video.
	/// </summary>
	void startAds(){
		Debug.Log ("Starting Ads");
		string appId = "ca-app-pub-0000000000000000~0000000000";
		MobileAds.Initialize (appId);

		loadInterstitial ();

		loadAd ();
	}

	/// <summary>
	/// Each call builds a new InterstitialAd and adds the handlers to that new object.
	/// loadingInterstitial stays true until a close, failure or leave event clears it.
	/// </summary>
	private void loadInterstitial(){
		if (loadingInterstitial) {
			return;
		}
		print ("Ads loadInterstitial");
		loadingInterstitial = true;

		string adUnitId = "ca-app-pub-0000000000000000/0000000000";
		interstitial = new InterstitialAd(adUnitId);
		AdRequest request = new AdRequest.Builder ().AddTestDevice ("TEST_DEVICE_ID_1").AddTestDevice ("TEST_DEVICE_ID_2").AddTestDevice ("TEST_DEVICE_ID_3").AddTestDevice ("TEST_DEVICE_ID_4").AddTestDevice ("TEST_DEVICE_ID_5").Build ();
		interstitial.LoadAd(request);
		interstitial.OnAdClosed += HandleInterstitialClose;
		interstitial.OnAdFailedToLoad += HandleInterstitial;
		interstitial.OnAdLeavingApplication += HandleInterstitial;
	}

	/// <summary>
	/// rewardVideo is set from the shared RewardBasedVideoAd.Instance on each load. loadingAd
	/// blocks further loads until a video handler clears it.
	/// </summary>
	private void loadAd(){
		if (loadingAd) {
			return;
		}
		print ("Ads loadAd");
		loadingAd = true;

		string adUnitId = "ca-app-pub-0000000000000000/1111111111";
		rewardVideo = RewardBasedVideoAd.Instance;
		AdRequest request = new AdRequest.Builder ().AddTestDevice ("TEST_DEVICE_ID_1").AddTestDevice ("TEST_DEVICE_ID_2").AddTestDevice ("TEST_DEVICE_ID_3").AddTestDevice ("TEST_DEVICE_ID_4").AddTestDevice ("TEST_DEVICE_ID_5").Build ();
		rewardVideo.LoadAd(request, adUnitId);
		// The video is one shared instance, so the handlers of an earlier load are taken off first.
		rewardVideo.OnAdRewarded -= HandleReward;
		rewardVideo.OnAdClosed -= HandleClose;
		rewardVideo.OnAdLeavingApplication -= HandleCancel;
		rewardVideo.OnAdFailedToLoad -= HandleCancel;
		rewardVideo.OnAdRewarded += HandleReward;
		rewardVideo.OnAdClosed += HandleClose;
		rewardVideo.OnAdLeavingApplication += HandleCancel;
		rewardVideo.OnAdFailedToLoad += HandleCancel;
	}

	/// <summary>
	/// Dropping the reference makes later events from the old ad stop at the handlers' null check.
	/// IsInvoking keeps repeated events from queueing more than one delayed load, 30 seconds later.
	/// </summary>
	private void reloadInterstitial(){
		interstitial = null;
		if (!IsInvoking ("loadInterstitial")) {
			Invoke ("loadInterstitial", 30);
		}
	}

	private void reloadAd(){
		rewardVideo = null;
		if (!IsInvoking ("loadAd")) {
			Invoke ("loadAd", 30);
		}
	}
		
	/// <summary>
	/// Handles both load failure and leaving the app. loadingInterstitial is cleared so the delayed
	/// loadInterstitial is not rejected by its own guard.
	/// </summary>
	public void HandleInterstitial(object sender, EventArgs args){
		if(interstitial == null){
			return;
		}
		reloadInterstitial ();
		loadingInterstitial = false;
	}

	public void HandleInterstitialClose(object sender, EventArgs args){
		if(interstitial == null){
			return;
		}
		reloadInterstitial ();
		loadingInterstitial = false;
	}

	/// <summary>
	/// Reports a finished view. reloadAd nulls rewardVideo, so a close event that soon follows on
	/// the same ad returns at the null check and cannot overwrite Finished with Failed.
	/// </summary>
	public void HandleReward(object sender, EventArgs args){
		if(rewardVideo == null){
			return;
		}
		reloadAd ();
		loadingAd = false;
		reward = true;
		rewardResult = ShowResult.Finished;
	}

	/// <summary>
	/// Handles load failure and leaving the app by reporting Failed through the same path. If no
	/// ShowAd is waiting, Update finds rewardAction null and just clears the flag.
	/// </summary>
	public void HandleCancel(object sender, EventArgs args){
		if(rewardVideo == null){
			return;
		}
		reloadAd ();
		loadingAd = false;
		reward = true;
		rewardResult = ShowResult.Failed;
	}

	/// <summary>
	/// Reached when the video closes before any reward event was handled, so the outcome is Failed.
	/// </summary>
	public void HandleClose(object sender, EventArgs args){
		if(rewardVideo == null){
			return;
		}
		reloadAd ();
		loadingAd = false;
		reward = true;
		rewardResult = ShowResult.Failed;
	}

	/// <summary>
	/// A shown ad is no longer loaded, so it is shown at most once; the reference is kept so that
	/// its close event passes the null check in the handler and schedules the next one.
	/// </summary>
	public void ShowInterstitial(){
		if (interstitial != null && interstitial.IsLoaded ()) {
			interstitial.Show ();
		}
	}
		
	public bool isAd(){
		return rewardVideo != null && rewardVideo.IsLoaded ();
	}

	/// <summary>
	/// With no loaded video, the action runs at once with Failed. Otherwise it is stored and runs
	/// later from Update, after a video handler sets reward.
	/// </summary>
	public void ShowAd(Action<ShowResult> action){
		if (rewardVideo != null && rewardVideo.IsLoaded ()) {
			print("Show Ad");
			rewardVideo.Show();
			rewardAction = action;
		}else{
			print("Ad failed to load");
			action(ShowResult.Failed);
		}
	}

	// Update is called once per frame
	void Update () {
		// The frame moves in fixed 26-unit steps with y held at 8; for example, going from x 0 to
		// a target of 52 takes two frames.
		if (!paused && equiped_frame != null) {
			if (equiped_frame.localPosition.x != pos_x_skill) {
				if (equiped_frame.localPosition.x > pos_x_skill) {
					equiped_frame.localPosition = new Vector3 (equiped_frame.localPosition.x - 26, 8, 0);					
				} else {
					equiped_frame.localPosition = new Vector3 (equiped_frame.localPosition.x + 26, 8, 0);
				}
			} 
		}

		// Refill counts the whole minutes elapsed. With minutes = 2, 7 minutes away yields 3 lives;
		// after the grant the time mark resets to now, so leftover seconds toward the next life are
		// dropped.
		span = DateTime.Now - pTime;
		// The cast drops partial minutes, so with minutes = 2, an absence of 1 minute 59 seconds
		// grants nothing yet.
		if ((int)span.TotalMinutes >= minutes) {
			int lifes = 0;
			// At most five lives come from one pass, and UpdateHeart caps the total at 5 as well.
			if ((int)span.TotalMinutes >= minutes * 5) {
				lifes = 5;
			} else if ((int)span.TotalMinutes >= minutes * 4) {
				lifes = 4;
			} else if ((int)span.TotalMinutes >= minutes * 3) {
				lifes = 3;
			} else if ((int)span.TotalMinutes >= minutes * 2) {
				lifes = 2;
			} else if ((int)span.TotalMinutes >= minutes) {
				lifes = 1;
			}
			UpdateHeart (lifes);
			// The mark is saved, so refill time keeps counting while the app is closed.
			Data.control.timeMark = DateTime.Now;
			pTime = Data.control.timeMark;
			Data.control.Save();
		}

		// The stored action is called once with the recorded outcome and then cleared, so each
		// ShowAd result is delivered a single time.
		if (reward) {
			if (rewardAction != null) {
				rewardAction (rewardResult);
			}
			reward = false;
			rewardAction = null;
		}
	}

	/// <summary>
	/// Writes the time left until the next life into three labels at each physics step while lives
	/// are below five. For example, 1 minute 5 seconds left shows 01:05. The bonus modes hold lives
	/// at 5, so their label text from UpdateHeart is not overwritten here.
	/// </summary>
	void FixedUpdate(){
		if (Data.control.lifes < 5) {
			spanUntil = pTime.AddMinutes (minutes) - DateTime.Now;
			GameObject.Find ("NextLifeTxF").GetComponent<Text> ().text = "Next life in " + spanUntil.Minutes.ToString ("00") + ":" + spanUntil.Seconds.ToString ("00");
			GameObject.Find ("NextLifeTxN").GetComponent<Text> ().text = "Next life in " + spanUntil.Minutes.ToString ("00") + ":" + spanUntil.Seconds.ToString ("00");
			GameObject.Find ("NextLifeTxP").GetComponent<Text> ().text = "Next life in " + spanUntil.Minutes.ToString ("00") + ":" + spanUntil.Seconds.ToString ("00");
		}
	}

	/// <summary>
	/// Only infinityLife switches to the infinite icon with an empty count; the hour bonus still
	/// shows the number, which UpdateHeart holds at 5.
	/// </summary>
	public void UpdateLifeCount(){
		if (!Data.control.infinityLife) {
			GameObject.Find ("LifeValue").GetComponent<Text> ().text = Data.control.lifes.ToString ();
			GameObject.Find ("Life").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites\\UI\\life hud menu");
			GameObject.Find ("LifeValueGame").GetComponent<Text> ().text = Data.control.lifes.ToString ();
			GameObject.Find ("LifeGame").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites\\UI\\life hud menu");
		} else {
			GameObject.Find ("LifeValue").GetComponent<Text> ().text = string.Empty;
			GameObject.Find ("Life").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites\\UI\\life infinita hud menu");
			GameObject.Find ("LifeValueGame").GetComponent<Text> ().text = string.Empty;
			GameObject.Find ("LifeGame").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites\\UI\\life infinita hud menu");
		}
	}

	/// <summary>
	/// num is added to the lives (a negative num spends), the result is clamped to 0..5 and saved,
	/// and then the hearts, Retry button and labels are redrawn. num 0 only redraws, and restarts
	/// the timer when lives are full.
	/// </summary>
	public void UpdateHeart(int num){
		Sprite heart_life = Resources.Load<Sprite> ("Sprites\\UI\\vida");
		Sprite heart_life_empty = Resources.Load<Sprite> ("Sprites\\UI\\vida vazio");

		// The hour bonus lasts one hour from hourLife_Start. Once it has expired, the flag is
		// cleared and saved and the method falls through to normal counting.
		if(Data.control.infinityLife || Data.control.hourLife){
			if (Data.control.infinityLife || DateTime.Now < Data.control.hourLife_Start.AddHours (1)) {

				GameObject Next_life_F = GameObject.Find ("NextLifeTxF");
				GameObject Next_life_N = GameObject.Find ("NextLifeTxN");
				GameObject Next_life_P = GameObject.Find ("NextLifeTxP");
				string next_life = "Infinite Lives";
				if(Data.control.hourLife && !Data.control.infinityLife){
					next_life = "Bonus Life, expires "+ Data.control.hourLife_Start.AddHours (1).ToString ("dd/MM/yyyy HH:mm");
				}
				if (Next_life_F != null) {
					Next_life_F.GetComponent<Text> ().text = next_life;
				}
				if (Next_life_N != null) {
					Next_life_N.GetComponent<Text> ().text = next_life;
				}
				if (Next_life_P != null) {
					Next_life_P.GetComponent<Text> ().text = next_life;
				}

				// Every heart in the three rows (suffixes P, F and N) gets the full sprite.
				for (int i = 1; i <= 5; i++) {
					GameObject.Find ("Hearth"+i+"P").transform.localScale = new Vector3 (0f, 0f, 0f);
					GameObject.Find ("Hearth"+i+"P").GetComponent<Image> ().sprite = heart_life;
					GameObject.Find ("Hearth"+i+"P").GetComponent<Expand> ().active = true;
					GameObject.Find ("Hearth"+i+"F").transform.localScale = new Vector3 (0f, 0f, 0f);
					GameObject.Find ("Hearth"+i+"F").GetComponent<Image> ().sprite = heart_life;
					GameObject.Find ("Hearth"+i+"F").GetComponent<Expand> ().active = true;
					GameObject.Find ("Hearth"+i+"N").transform.localScale = new Vector3 (0f, 0f, 0f);
					GameObject.Find ("Hearth"+i+"N").GetComponent<Image> ().sprite = heart_life;
					GameObject.Find ("Hearth"+i+"N").GetComponent<Expand> ().active = true;
				}

				// Lives are kept at 5 while a bonus runs, which also keeps the FixedUpdate
				// countdown idle.
				if (Data.control.lifes != 5) {
					Data.control.lifes = 5;
					Data.control.Save ();
				}
				UpdateLifeCount ();

				GameObject.Find ("Retry").GetComponent<Button> ().interactable = true;
				return;
			} else {
				Data.control.hourLife = false;
				Data.control.hourLife_Start = DateTime.Now;
				Data.control.Save ();
			}
		} 

		// The mark is reset before the change below, so when a life is spent from 5, the wait for
		// its refill starts at that moment.
		if(Data.control.lifes == 5){
			Data.control.timeMark = DateTime.Now;
			pTime = Data.control.timeMark;
			Data.control.Save();
		}

		// A gain is applied only below 5, while a spend is always applied. For example, 4 lives
		// with num 3 gives 7, clamped to 5; 0 lives with num -1 stays at 0.
		if (Data.control.lifes < 5 || num < 0) {
			Data.control.lifes = Data.control.lifes + num;
			if (Data.control.lifes > 5) {
				Data.control.lifes = 5;
			}
			if (Data.control.lifes < 0) {
				Data.control.lifes = 0;
			}
			Data.control.Save ();
		}

		print ("Lives: "+ Data.control.lifes);

		if (Data.control.lifes == 0) {
			GameObject.Find ("Retry").GetComponent<Button> ().interactable = false;
		} else {
			GameObject.Find ("Retry").GetComponent<Button> ().interactable = true;
		}

		if (Data.control.lifes == 5) {
			if (GameObject.Find ("NextLifeTxF") != null) {
				GameObject.Find ("NextLifeTxF").GetComponent<Text> ().text = "FULL";
			}
			if (GameObject.Find ("NextLifeTxN") != null) {
				GameObject.Find ("NextLifeTxN").GetComponent<Text> ().text = "FULL";
			}
			if (GameObject.Find ("NextLifeTxP") != null) {
				GameObject.Find ("NextLifeTxP").GetComponent<Text> ().text = "FULL";
			}
		}
		// Hearts up to the count get the full sprite; the rest have their Image disabled.
		for (int i = 1; i <= 5; i++) {
			if (i <= Data.control.lifes) {
				GameObject.Find ("Hearth"+i+"P").transform.localScale = new Vector3 (0f, 0f, 0f);
				GameObject.Find ("Hearth"+i+"P").GetComponent<Image> ().sprite = heart_life;
				GameObject.Find ("Hearth"+i+"P").GetComponent<Expand> ().active = true;
				GameObject.Find ("Hearth"+i+"F").transform.localScale = new Vector3 (0f, 0f, 0f);
				GameObject.Find ("Hearth"+i+"F").GetComponent<Image> ().sprite = heart_life;
				GameObject.Find ("Hearth"+i+"F").GetComponent<Expand> ().active = true;
				GameObject.Find ("Hearth"+i+"N").transform.localScale = new Vector3 (0f, 0f, 0f);
				GameObject.Find ("Hearth"+i+"N").GetComponent<Image> ().sprite = heart_life;
				GameObject.Find ("Hearth"+i+"N").GetComponent<Expand> ().active = true;
			} else {
				GameObject.Find ("Hearth"+i+"P").GetComponent<Image> ().enabled = false;
				GameObject.Find ("Hearth"+i+"F").GetComponent<Image> ().enabled = false;
				GameObject.Find ("Hearth"+i+"N").GetComponent<Image> ().enabled = false;
			}
		}

		UpdateLifeCount ();
	}

	public void RetryGame(){
		// Read before SelectLevel or OpenNoLifeMenu closes every menu.
		bool complete = GameObject.Find ("CanvasComplete").GetComponent<Canvas> ().enabled;
		if (Data.control.lifes > 0) {
			SelectLevel (level);
		} else {
			OpenNoLifeMenu ();
		}
		// Retrying from the completion screen costs nothing. Retrying from pause or failure spends
		// one life after the level restarts or the no-life menu opens.
		if (!complete) {
			UpdateHeart (-1);
		}
	}

	/// <summary>
	/// The only menu opener that resumes play and sets Time.timeScale back to 1.
	/// </summary>
	public void OpenUIMenu(){
		paused = false;
		Time.timeScale = 1f;

		CloseAllMenu ();
		GameObject.Find ("CanvasUI").GetComponent<Canvas> ().enabled = true;
	}

	/// <summary>
	/// Finishing level 10 with Data.control.review unset shows MenuReview once and sets the flag.
	/// The stars and unlock then wait until Review calls back into this method.
	/// </summary>
	public void OpenCompleteMenu(){
		paused = true;

		CloseAllMenu ();
		if (!Data.control.review && level == 10) {
			Data.control.review = true;
			Data.control.Save ();
			GameObject.Find ("MenuReview").GetComponent<ExpandWindow> ().Activate ();
		} else {
			CalculateStars ();
			GameObject.Find ("MenuComplete").GetComponent<ExpandWindow> ().Activate ();
			// Next is disabled on the last level, whose number is the sum of the three areas'
			// level counts; for example, with 20 + 20 + 20 levels, that is level 60.
			if (level == Data.control.archery_school_levels + Data.control.arrow_valley_levels + Data.control.forest_temple_levels) {
				GameObject.Find ("Next").GetComponent<Button> ().interactable = false;
			} else {
				GameObject.Find ("Next").GetComponent<Button> ().interactable = true;
			}
		}
	}

	/// <summary>
	/// A first loss offers the video continue when a video is loaded. After a continue was used
	/// (watched_ads), the plain failure menu opens and a life is charged, unless a video life was
	/// just granted.
	/// </summary>
	public void OpenFailureMenu(){
		paused = true;
		PlayAudio ("Lost");

		CloseAllMenu ();
		if (player.watched_ads) {
			if (!addedLife) {
				UpdateHeart (-1);
			}
			addedLife = false;
			GameObject.Find ("MenuFailure").GetComponent<ExpandWindow> ().Activate ();
		} else if(isAd()){
			GameObject.Find ("MenuFailureAds").GetComponent<ExpandWindow> ().Activate ();
		}else{			
			GameObject.Find ("MenuFailure").GetComponent<ExpandWindow> ().Activate ();
		}
	}

	/// <summary>
	/// hasAd records whether a video is ready right now; the button text and WatchAdsLife's branch
	/// both follow this value.
	/// </summary>
	public void OpenNoLifeMenu(){
		CloseAllMenu ();
		GameObject.Find ("MenuNoLife").GetComponent<ExpandWindow> ().Activate ();

		hasAd = isAd ();
		print ("Has Ad: " + hasAd);
		GameObject.Find ("AdsLifeText").GetComponent<Text> ().text = hasAd ? "free" : "More";
	}

	public void OpenPauseMenu(){
		paused = true;
		PlayAudio ("Click");

		CloseAllMenu ();
		GameObject.Find ("MenuPause").GetComponent<ExpandWindow> ().Activate ();
	}

	public void Review(){
		// Opens the store page by product name, then goes on to the completion screen with the
		// flag already set.
		Application.OpenURL("market://details?id=" + Application.productName);
		OpenCompleteMenu ();
	}

	/// <summary>
	/// Shows an interstitial if one is loaded, without waiting for it, and loads the next level.
	/// </summary>
	public void NextLevel(){
		PlayAudio ("Click");
		ShowInterstitial ();
		level++;

		SelectLevel (level);
	}

	/// <summary>
	/// Without a network connection, the blocker closes at once and no video is requested. With a
	/// connection but no loaded video, ShowAd calls HandleShowResult with Failed right away, which
	/// closes the blocker.
	/// </summary>
	public void WatchAds(){
		OpenBlocker ();
		Time.timeScale = 1f;
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			GetPlayerInstance ();
			ShowAd (HandleShowResult);
		} else {
			CloseBlocker ();
		}
	}

	/// <summary>
	/// Without a ready video, the player is sent to the store scrolled to 0.86 of its width, and
	/// the level is removed.
	/// </summary>
	public void WatchAdsLife(){
		if (!hasAd) {
			CloseAllMenu ();
			GetComponent<Menu> ().OpenStore ();
			GameObject.Find ("StoreScroll").GetComponent<ScrollRect> ().horizontalNormalizedPosition = 0.86f;
			DestroyLevel ();
		} else {
			OpenBlocker ();
			Time.timeScale = 1f;
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				GetPlayerInstance ();
				ShowAd (HandleShowResultLife);
			} else {
				CloseBlocker ();
			}
		} 
	}

	/// <summary>
	/// A life is charged only when neither the complete nor the no-life canvas is shown, the player
	/// has played, and no video life was just granted. The map is then chosen by level range; for
	/// example, with 20 school and 20 valley levels, level 25 opens Arrow Valley.
	/// </summary>
	public void OpenMenu(){
		//Check Lose
		if (!GameObject.Find ("CanvasComplete").GetComponent<Canvas> ().enabled && !GameObject.Find ("CanvasNoLife").GetComponent<Canvas> ().enabled) {
			if (player != null && player.played && !addedLife) {
				UpdateHeart (-1);
			}
		}
		addedLife = false;
		CloseAllMenu ();
		if (insLevel != null) {
			if (level <= Data.control.archery_school_levels) {
				GetComponent <Menu> ().OpenMapArcherySchool();
			} else if (level <= Data.control.archery_school_levels + Data.control.arrow_valley_levels) {
				GetComponent <Menu> ().OpenMapArrowValley ();
			} else if (level <= Data.control.archery_school_levels + Data.control.arrow_valley_levels + Data.control.forest_temple_levels) {
				GetComponent <Menu> ().OpenMapForestTemple ();
			} else {
				GetComponent <Menu> ().OpenMenu ();
			}
		}
		DestroyLevel ();
	}

	private void OpenBlocker(){
		GameObject.Find ("CanvasBlocker").GetComponent<Canvas> ().enabled = true;
	}

	public void CloseBlocker(){
		GameObject.Find ("CanvasBlocker").GetComponent<Canvas> ().enabled = false;
	}

	/// <summary>
	/// Closes the no-life canvas, and returns to the map only when a level is loaded.
	/// </summary>
	public void CloseNoLife(){
		GameObject.Find ("CanvasNoLife").GetComponent<Canvas> ().enabled = false;
		if (insLevel != null) {
			OpenMenu ();
		}
	}

	/// <summary>
	/// Also resets the AdsLife button and NoLifeText that HandleShowResultLife changes, and
	/// refreshes the coin labels. Every lookup here except CanvasUI is used without a null check.
	/// </summary>
	private void CloseAllMenu(){
		GameObject.Find ("CanvasPause").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("CanvasFailure").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("CanvasFailureAds").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("CanvasComplete").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("CanvasReview").GetComponent<Canvas> ().enabled = false;
		if (GameObject.Find ("CanvasUI") != null) {
			GameObject.Find ("CanvasUI").GetComponent<Canvas> ().enabled = false;
		}
		GameObject.Find ("CanvasBlocker").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("CanvasNoLife").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("AdsLife").GetComponent<Button> ().interactable = true;
		GameObject.Find ("NoLifeText").GetComponent<Text> ().text = "No Life!";
		DestroyKnobs ();
		UpdateCoinsText ();
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame.
	/// </summary>
	private void DestroyLevel(){
		if (insLevel != null) {
			Destroy (insLevel.gameObject);
		}
	}

	/// <summary>
	/// With no lives, this opens the no-life menu instead. Otherwise it clears the per-level
	/// dictionaries and this object's coroutines (including star pops), removes the old level and
	/// loads the scene "Level" + cLvl additively. That scene is usable only on the next frame, so
	/// _SelectLevel finishes the setup after one yield.
	/// </summary>
	public void SelectLevel(int cLvl){
		print ("Select Level: "+cLvl);
		if (Data.control.lifes > 0) {
			triggers = new Dictionary<string, Trigger> ();
			portals = new Dictionary<int, List<Portal>> ();
			StopAllCoroutines ();

			DestroyLevel ();

			OpenUIMenu ();
			Menu.CloseAllMenu ();

			//Create Level
			level = cLvl;
			string phase = "Level" + cLvl;

			SceneManager.LoadScene (phase, LoadSceneMode.Additive);
			StartCoroutine (_SelectLevel (cLvl));
		} else {
			OpenNoLifeMenu ();
		}
	}

	/// <summary>
	/// Moves every root object of the loaded scene under a new "Level" object, then merges that
	/// scene into "Game" so the whole level can be destroyed as one. The camera field of view comes
	/// from the level's Map component.
	/// </summary>
	private IEnumerator _SelectLevel(int cLvl){
		string phase = "Level" + cLvl;
		string phaseName = string.Empty;
		yield return null;
		GameObject[] gs = SceneManager.GetSceneByName (phase).GetRootGameObjects ();
		GameObject lg = new GameObject ("Level");
		foreach (GameObject g in gs) {
			g.transform.SetParent (lg.transform);
		}
		SceneManager.MergeScenes (SceneManager.GetSceneByName (phase), SceneManager.GetSceneByName ("Game"));
		insLevel = lg.transform;
		insLevel.localPosition = new Vector3 (0f, 0f, 0f);

		Camera.main.fieldOfView = insLevel.GetComponentInChildren<Map> ().fov;

		GetPlayerInstance ();
		SetCoinAvailable ();

		// The title sprite uses the same level ranges as OpenMenu; a level past all three ranges
		// keeps the previous sprite.
		phaseName = level.ToString ();
		if (level <= Data.control.archery_school_levels) {
			GameObject.Find("TitleHUD").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\hud archery school");
		} else if (level <= Data.control.archery_school_levels + Data.control.arrow_valley_levels) {
			GameObject.Find("TitleHUD").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\hud arrow valley");
		} else if (level <= Data.control.archery_school_levels + Data.control.arrow_valley_levels + Data.control.forest_temple_levels) {
			GameObject.Find("TitleHUD").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\hud forest temple");
		}
		GameObject.Find ("TextTitleMap").GetComponent<Text> ().text = phaseName;
	}

	/// <summary>
	/// When no "Player" object exists, player keeps its earlier reference.
	/// </summary>
	private void GetPlayerInstance(){
		if (GameObject.Find ("Player") != null) {
			player = GameObject.Find ("Player").GetComponent<Player> ();					
		}
	}

	/// <summary>
	/// Removes the level's "Coin" object when that level's Coin_Count is 0 or less.
	/// </summary>
	private void SetCoinAvailable(){
		print ((level - 1) + ", " + Data.control.levels.Count);
		if (Data.control.levels [level - 1].Coin_Count <= 0) {
			GameObject Coin = GameObject.Find ("Coin");
			if (Coin != null) {
				Destroy (Coin);
			}
		}
	}

	/// <summary>
	/// A clip whose name contains "Theme" plays when sound is on. Otherwise any clip, including a
	/// theme while sound is off, plays when effects are on.
	/// </summary>
	public void PlayAudio(string name){
		AudioSource audioSource = GetAudio (name);

		//Check System Audio Enabled
		if (audioSource != null && Data.control.sound && name.Contains ("Theme")) {
			audioSource.PlayOneShot (audioSource.clip);
		//Check Effect Audio
		} else if(audioSource != null && Data.control.effect){
			audioSource.PlayOneShot (audioSource.clip);
		}
	}

	public void StopAudio(string name){
		AudioSource audioSource = GetAudio (name);

		if (audioSource != null) {
			audioSource.Stop ();
		}
	}

	/// <summary>
	/// Returns the first AudioSource on this object whose clip name matches exactly, or null if
	/// none does.
	/// </summary>
	private AudioSource GetAudio(string name){
		foreach (AudioSource a in GetComponents<AudioSource>()) {
			if (a.clip.name == name) {
				return a;
			}
		}
		return null;
	}

	public void SelectArrow(string name){
		GetPlayerInstance ();
		// The named button's x becomes the frame's target, which Update then slides toward.
		pos_x_skill = GameObject.Find (name).transform.localPosition.x;
		if (player != null) {
			player.ShotArrow ();
			player.equiped_arrow = name;
		}
		PlayAudio ("Click");
	}

	public void SetEquipedArrow(string name){
		GetPlayerInstance ();
		pos_x_skill = GameObject.Find (name).transform.localPosition.x;
		// Places the frame directly at the target instead of sliding it.
		equiped_frame.localPosition = new Vector3( pos_x_skill, 8, 0);
		player.equiped_arrow = name;
	}

	public void SoundOnOf(){
		Data.control.sound = !Data.control.sound;
		Data.control.Save();
		CheckSound ();
	}

	public void EffectOnOf(){
		Data.control.effect = !Data.control.effect;
		Data.control.Save();
		CheckEffect ();
	}

	/// <summary>
	/// Starts or stops the School_Theme source and sets the on/off text and sprite; an empty button
	/// label means on and "X" means off.
	/// </summary>
	public void CheckSound(){
		if (Data.control.sound) {
			//Theme
			AudioSource audioSource = GetAudio ("School_Theme");
			audioSource.Play();

			GameObject.Find("Button_Audio").GetComponentInChildren<Text>().text = string.Empty;

			GameObject.Find("Audio").GetComponentInChildren<Text>().text = "on";
			GameObject.Find("Audio").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\botao sound on");
		} else {
			StopAudio ("School_Theme");
			GameObject.Find("Button_Audio").GetComponentInChildren<Text>().text = "X";

			GameObject.Find("Audio").GetComponentInChildren<Text>().text = "off";
			GameObject.Find("Audio").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\botao sound off");
		}
	}

	public void CheckEffect(){
		if (Data.control.effect) {
			GameObject.Find ("Button_Effect").GetComponentInChildren<Text> ().text = string.Empty;
		} else {
			GameObject.Find ("Button_Effect").GetComponentInChildren<Text> ().text = "X";
		}
	}

	/// <summary>
	/// Fewer arrows earn more stars. For example, with stars_3_used 3 and stars_2_used 5, using 4
	/// arrows gives 2 stars and using 6 gives 1; a finished level earns at least 1.
	/// </summary>
	private int CheckScoreNeeded(int used){
		if (used <= Data.control.level_info [level - 1].stars_3_used) {
			return 3;
		}
		if (used <= Data.control.level_info [level - 1].stars_2_used) {
			return 2;
		}
		return 1;
	}

	/// <summary>
	/// Arrows used is t_arrow minus u_arrow. Only a better score replaces the saved one, and the
	/// next level (index level) is unlocked if it exists. All of this is saved before the stars
	/// animate.
	/// </summary>
	private void CalculateStars(){
		GetPlayerInstance ();

		int used = player.t_arrow - player.u_arrow;
		int Star = CheckScoreNeeded (used);

		star_1.localScale = new Vector3 (0, 0, 0);
		star_2.localScale = new Vector3 (0, 0, 0);
		star_3.localScale = new Vector3 (0, 0, 0);

		//Define new Score
		if (Data.control.levels [level - 1].Score < Star) {
			Data.control.levels[level - 1].Score = Star;				
		}

		//Unlock next Level
		if (level < Data.control.levels.Count && Data.control.levels [level] != null) {
			Data.control.levels [level].Locked = false;
		}

		Data.control.Save ();
		StartCoroutine (PopStars (Star));
	}

	/// <summary>
	/// Pops the earned stars one after another, 0.7 seconds apart in scaled time; the sounds play
	/// only while a level is loaded.
	/// </summary>
	IEnumerator PopStars(int stars){    
		float delay = 0.7f;
		if (stars == 1) {
			yield return new WaitForSeconds(delay);
			star_1.GetComponent<Expand>().active = true;			
			if (insLevel != null) {
				PlayAudio ("Star_1");
			}
		}
		else if (stars == 2) {
			yield return new WaitForSeconds(delay);
			star_1.GetComponent<Expand>().active = true;
			if (insLevel != null) {
				PlayAudio ("Star_1");
			}
			yield return new WaitForSeconds(delay);
			star_2.GetComponent<Expand>().active = true;
			if (insLevel != null) {
				PlayAudio ("Star_2");
			}
		} else if (stars == 3) {
			yield return new WaitForSeconds(delay);
			star_1.GetComponent<Expand>().active = true;
			if (insLevel != null) {
				PlayAudio ("Star_1");
			}
			yield return new WaitForSeconds(delay);
			star_2.GetComponent<Expand>().active = true;
			if (insLevel != null) {
				PlayAudio ("Star_2");
			}
			yield return new WaitForSeconds(delay);
			star_3.GetComponent<Expand>().active = true;
			if (insLevel != null) {
				PlayAudio ("Star_3");
			}
		}
	}

	/// <summary>
	/// A finished video during game over sets c_normal to 2, adds 2 to t_arrow, clears game_over
	/// and sets watched_ads, so the next loss does not offer the video again. The blocker closes in
	/// every outcome.
	/// </summary>
	void HandleShowResult (ShowResult result) {
		print ("HandleShowResult: " + result.ToString ());
		switch (result)
		{
		case ShowResult.Finished:
			if (player != null && player.game_over) {
				player.c_normal = 2;
				player.t_arrow += 2;
				player.game_over = false;
				player.watched_ads = true;

				OpenUIMenu ();
			}
			break;
		case ShowResult.Failed:
			break;
		}
		CloseBlocker ();
	}

	/// <summary>
	/// A finished video adds one life, sets addedLife so the next exit does not charge a life, and
	/// disables the button until CloseAllMenu resets it.
	/// </summary>
	void HandleShowResultLife (ShowResult result) {
		print ("HandleShowResultLife: " + result.ToString ());
		switch (result)
		{
		case ShowResult.Finished:
			UpdateHeart (1);
			PlayAudio ("buyed");
			addedLife = true;

			GameObject.Find ("AdsLife").GetComponent<Button> ().interactable = false;
			GameObject.Find ("NoLifeText").GetComponent<Text> ().text = "You earned 1 life!";
			break;
		case ShowResult.Failed:
			break;
		}
		CloseBlocker ();
	}

	/// <summary>
	/// value is added as given, so a negative value spends coins; the total is saved and every
	/// "CashTx" label is refreshed.
	/// </summary>
	public void CalculateCoins(int value){
		Data.control.coins = Data.control.coins + value;
		Data.control.Save ();
		UpdateCoinsText ();
	}

	public void UpdateCoinsText(){
		GameObject[] list = GameObject.FindGameObjectsWithTag ("CashTx");
		foreach (GameObject l in list) {
			l.GetComponent<Text> ().text = Data.control.coins.ToString ();
		}
	}

	/// <summary>
	/// Returns the current level root, or null when no level is loaded.
	/// </summary>
	public Transform getLevel(){
		return insLevel;
	}

	/// <summary>
	/// Empty body; CloseAllMenu calls it on every menu change.
	/// </summary>
	public void DestroyKnobs(){
	}
}
