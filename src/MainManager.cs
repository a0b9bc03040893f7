/*
 * Drives the main menu scene. On start it plays music, logs into play services, applies the
 * inspector reset flags, refreshes the coin, equipment and stage UI, and restores the saved start
 * stage for the current difficulty. Each frame, Escape quits from the opening state or closes the
 * panel that matches mainSceneState. StartGame and PlayTutorial both go through PrepareStartGame,
 * which writes stage numbers and the seed into GameManager, seeds the random generator, plays the
 * start animation and loads the play scene after a delay. The rewarded ad path adds 100 coins.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Zentabex;

public class MainManager : MonoBehaviour {
	MainUIManager _mum;
	/// <summary>
	/// Looks up the UI manager by tag on first access and caches it, so later accesses skip the
	/// scene search.
	/// </summary>
	public MainUIManager mum {
		get {
			if (_mum == null) {
				_mum = GameObject.FindGameObjectWithTag ("MainUIManager").GetComponent<MainUIManager> ();
			}
			return _mum;
		}
	}

	public Animator zentabexAnimator;

	public bool isAdWatched;

	public bool isForceTutorial;
	public bool isResetCoin;
	public bool isResetBestScore;


	/// <summary>
	/// Read by Update to decide what Escape does.
	/// </summary>
	public MainSceneState mainSceneState;

	// open and start game state
	public string startStagePref = "startstage";
	/// <summary>
	/// Overwritten in Start from PlayerPrefs, so this value only holds until then.
	/// </summary>
	public int startStageNumber = 1;

	// game state
	public string defaultCharacterId = "zentabex";

	void Awake () {
	}

	// Use this for initialization
	void Start () {
		// sound
		MusicManager.Instance.SetTrack (0);
		MusicManager.Instance.Play ();

		// gpgs
		GPGSManager.Instance.LoginGPGS ();

		if (isForceTutorial) {
			GameManager.Instance.SetTutorialStatus (0);
		}

		if (isResetCoin) {
			ScoreManager.Instance.ResetCoin ();
		}

		if (isResetBestScore) {
			ScoreManager.Instance.SetBestScore (0);
		}

		// starting scene updates UI
		mum.UpdateCoinUI (ScoreManager.Instance.GetCoinBalance ());

		// Replaces any earlier selection each time the scene starts, before UpdateStartEquipment
		// reads it.
		GameManager.Instance.selectedCharacterId = defaultCharacterId;

		mum.UpdateStartEquipment (GameManager.Instance.selectedCharacterId);

		SetStartStageNumberFromPlayerPref ();
	}

	void SetStartStageNumberFromPlayerPref(){

		int difficulty = (int)GameManager.Instance.GetGameDifficulty ();
		// The key is the prefix plus the difficulty as an integer, so difficulty 2 reads
		// "startstage2". It falls back to 1 when the key is absent.
		startStageNumber = PlayerPrefs.GetInt (startStagePref + difficulty.ToString (), 1);

		mum.UpdateStageButton (GameManager.Instance.GetGameDifficulty (), startStageNumber);
	}

	// Update is called once per frame
	void Update () {

		// Escape key for Android
		if (Input.GetKeyDown(KeyCode.Escape)) {

			if (Application.platform == RuntimePlatform.Android) {

				// States not listed here do nothing when Escape is pressed.
				if (mainSceneState == MainSceneState.opening) {

					Application.Quit ();

				} else if (mainSceneState == MainSceneState.setting) {

					mum.ProcessSettingBackButton ();

				} else if (mainSceneState == MainSceneState.character) {

					mum.characterPanel.CloseCharacterPanel ();

				} else if (mainSceneState == MainSceneState.difficulty) {
			
					mum.stagePanel.CloseStagePanel ();

				} else if (mainSceneState == MainSceneState.monster) {

					mum.enemyPanel.CloseEnemyPanel ();

				} else if (mainSceneState == MainSceneState.upgrade) {

					mum.upgradePanel.CloseUpgradePanel ();

				} else if (mainSceneState == MainSceneState.doonarebirth) {

					mum.zentabexRebirthPanel.CloseZentabexRebirthPanel ();

				}
				
			} else {   // other platform except android 

				if (mainSceneState == MainSceneState.opening) {

					Application.Quit ();

				} else if (mainSceneState == MainSceneState.setting) {

					mum.ProcessSettingBackButton ();

				} else if (mainSceneState == MainSceneState.character) {

					mum.characterPanel.CloseCharacterPanel ();

				} else if (mainSceneState == MainSceneState.difficulty) {

					mum.stagePanel.CloseStagePanel ();

				} else if (mainSceneState == MainSceneState.monster) {

					mum.enemyPanel.CloseEnemyPanel ();

				} else if (mainSceneState == MainSceneState.upgrade) {

					mum.upgradePanel.CloseUpgradePanel ();

				} else if (mainSceneState == MainSceneState.doonarebirth) {

					mum.zentabexRebirthPanel.CloseZentabexRebirthPanel ();

				}
			}

		}

	}


	// UI
	public void PlayTutorial() {
		GameManager.Instance.SetTutorialStatus (0);
		StartGame();
	}

	public void StartGame(){
		PrepareStartGame();

	}


	/// <summary>
	/// The result arrives later through the callback, not as a return value.
	/// </summary>
	public void GetCoinWithAd () {

		ShowOptions showOptions = new ShowOptions ();
		showOptions.resultCallback = GetCoinWithAdCallBack;

		AdsManager.Instance.ShowAd (showOptions, "coinWithAd");

	}

	void GetCoinWithAdCallBack(ShowResult result) {
		// Only Skipped withholds the reward. Finished and Failed both run the same reward step.
		switch (result) {
		case ShowResult.Finished:
			FollowingGetCoinWithAdCallBack ();
			break;
		case ShowResult.Skipped:
			// the ad was skipped before reaching the end.
			break;
		case ShowResult.Failed:
			// the ad failed to show; the reward is still given.
			FollowingGetCoinWithAdCallBack ();
			break;
		}

	}

	void FollowingGetCoinWithAdCallBack(){

		SoundManager.Instance.Play ("coin");
		ScoreManager.Instance.AddCoinToBalance (100);
		mum.UpdateCoinUI (ScoreManager.Instance.GetCoinBalance ());
		mum.upgradePanel.MakeItemLists();
		// Hides the button once the reward is given.
		mum.coinWithAdButton.gameObject.SetActive (false);
	}



	public void PrepareStartGame(){

		// to prevent process in battle scene when Monster is created
		GameManager.Instance.isStartStage = true;

		// also process in battle scene when Monster is created
		GameManager.Instance.isTownStage = false;

		// Status 0 starts the tutorial at current stage -100 with next battle stage 1. Otherwise
		// play starts at the chosen stage, with next battle stage -99.
		if (GameManager.Instance.GetTutorialStatus () == 0) {
			GameManager.Instance.currentStageNumber = -100;
			GameManager.Instance.nextBattleStageNumber = 1;
		} else {
			GameManager.Instance.currentStageNumber = startStageNumber;
			GameManager.Instance.nextBattleStageNumber = -99;
		}

		GameManager.Instance.isPlayerRevived = false;

		// A continued game takes the saved seed, and a random seed uses the current time as a
		// string. If neither flag is set, the existing currentSeed is kept.
		if (GameManager.Instance.isContinueGame) {

			GameManager.Instance.currentSeed = GameManager.Instance.saveData.seed;

		} else if(GameManager.Instance.isRandomSeed) {

			GameManager.Instance.currentSeed = DateTime.Now.ToString ();
		}

		// Must come after the stage and seed assignments above, because both values are passed in.
		GameManager.Instance.InitRandomGenerator (GameManager.Instance.currentSeed, GameManager.Instance.currentStageNumber);

		mum.StartGame ();

		// make zentabex play start anim and after run deploy UI
		zentabexAnimator.SetTrigger ("start");

		// The 1.05 s delay lets the start animation play first. Invoke finds the method by its
		// string name, so renaming LoadPlayScene breaks this without a compile error.
		Invoke ("LoadPlayScene", 1.05f);
	}


	IEnumerator WaitForAd () {
		float currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		// Waits one frame so the ad can begin showing before isShowing is polled.
		yield return null;

		while (Advertisement.isShowing)
			yield return null;

		// Restores the saved scale rather than 1, keeping any slow-motion or pause that was active
		// before.
		Time.timeScale = currentTimeScale;
	}

	// scene loading
	public void LoadPlayScene () {
		GameManager.Instance.LoadPlayScene();
	}
}
