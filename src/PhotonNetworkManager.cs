/*
 * Acts as the game's single controller: it switches menus, moves between offline and online Photon
 * sessions, loads levels additively, spawns and kills the local mech, times online matches and
 * submits scores. Menus are plain panel GameObjects, and each menu method sets every panel so that
 * only one is visible. Single-player, endless and tutorial play run in a one-player offline room.
 * Multiplayer connects through the ServerConnect coroutine; a created room sends a buffered
 * LoadLevel RPC to everyone, which runs AsynchronousLoad and then LevelLoaded, which opens the
 * character or wait menu. The static fields survive the MainMenu scene reload, so Start reads
 * ConnectionMode to reopen the right menu, and the master client counts matchTime down and sends
 * LevelClear to everyone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ExitGames.Client.Photon;

using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Oculus.Platform;
using Oculus.Platform.Models;



public class PhotonNetworkManager : Photon.PunBehaviour
{
	/// <summary>
	/// Besides choosing menus, the mode gates the network callbacks: OnJoinedRoom, OnCreatedRoom,
	/// OnLeftRoom and the connection-failure messages act only in MultiPlayer.
	/// </summary>
	public enum Mode
	{
		Offline,
		SinglePlayer,
		MultiPlayer,
		Endless
	}
	
	/// <summary>
	/// Static, so it survives the scene reloads done by MainMenu and NextGame; it is false only on
	/// the first Start, which shows the intro and sets the player name.
	/// </summary>
	public static bool initialised = false;

	/// <summary>
	/// Static for the same reason as initialised; MainMenuShow and MainMenu set it back to Offline,
	/// so Start then takes its Offline branch.
	/// </summary>
	[Header("NETWORK")]
	public static Mode ConnectionMode = Mode.Offline;
	
	/// <summary>
	/// Holds "level_" plus the level number of the scene loaded additively by LoadLevel, for
	/// example "level_3"; cleared on MainMenu and NextGame.
	/// </summary>
	private string currentScene = string.Empty;
	
	public string statusText = string.Empty;
		
	/// <summary>
	/// JoinGame tries this room name before random matchmaking; OnPhotonJoinRoomFailed empties it
	/// so the retry goes to a random room.
	/// </summary>
	public static string photonRoom = string.Empty;
	
	/// <summary>
	/// Becomes the room's MaxPlayers byte in CreateNewMultiGame, where a value outside 0 to 255
	/// makes System.Convert.ToByte throw; online, LoadLevel overwrites it from the joined room.
	/// </summary>
	public int maxPlayers = 4;

	public string[] multiplayers;
	public string[] multiplayerScores;

	/// <summary>
	/// Match length in seconds; StartMatch adds 15, so 300 gives a 315 second countdown.
	/// </summary>
	public int startingTime = 300;
	/// <summary>
	/// Counted down only by the master client in Update and copied to other clients through
	/// OnPhotonSerializeView.
	/// </summary>
	public float matchTime = 0;
	public bool matchStarted = false;

	/// <summary>
	/// Filled from SystemInfo.deviceName on the first Start and reused as the Photon nickname.
	/// </summary>
	public static string OculusUserID;
	/// <summary>
	/// Serialized copy of OculusUserID, refreshed in Start and ServerConnect because the instance
	/// is rebuilt on every scene reload; WriteLeaderBoard uses it as the name for zero scores.
	/// </summary>
	[SerializeField] string OculusID;
	public static ulong OculusDataID;

	public Transform[] avatorPositions;
	[SerializeField] GameObject avatarPrefab;
	public GameObject localAvatar;

	private static bool entitlementCheckOK = false;

	[Header("SCORE")]
	public int totalScore;

	//this is our player prefab, it should be assigned in the editor and it contains all our character controls
	[Header("PLAYER")]
	[SerializeField] private string version   = "2";
	/// <summary>
	/// Seconds used both for the fade-in and for the delay before SpawnPlayer runs.
	/// </summary>
	[SerializeField] private float respawnTime = 2.0f;
	[SerializeField] GameObject     playerPrefab;

	/// <summary>
	/// Created by SelectCharacter through PhotonNetwork.Instantiate; it is destroyed before each
	/// level load, in NextGame and in MainMenuShow, and only when this client owns its PhotonView.
	/// </summary>
	public MechPlayerController localPlayer;
	public bool localPlayerAlive;

	private GameObject localVoice;

	public GameObject[] playerGameobjects;
	public string[] playerNames;

	private Transform SpawnPoint;

	//sound stuff
	[Header("SOUND")]
	public float effectVolume;
	public float musicVolume;
	public AudioClip musicWon;
	public AudioClip musicLost;
	/// <summary>
	/// RespawnPlayer indexes this array by currentLevel, so it needs an entry for every level
	/// number that is played, up to index 20 for the tutorial.
	/// </summary>
	public AudioClip[] musicTracks;
	public AudioSource musicSource;

	[Header("UI OBJECTS")]
	public GameObject CURVEDUI;
	public GameObject MENU_INTRO;
	public GameObject MENU_MAIN;
	public GameObject MENU_SINGLE;
	public GameObject MENU_CHARACTER;
	public GameObject MENU_MULTI;
	public GameObject MENU_MULTI_WAIT;
	public GameObject MENU_MULTI_LEVEL;
	public GameObject MENU_HELP;
	public GameObject MENU_GAMEPLAY;
	public GameObject MENU_PAUSE;
	public GameObject MENU_LEVELCLEAR;
	public GameObject MENU_EMPTY;
	public GameObject MENU_EXIT;
	public GameObject MENU_DEV;
	public GameObject MENU_OPTIONS;
	public GameObject MENU_REGION;
	public GameObject MENU_SCORE;
	public GameObject MENU_ENDLESS;
	
	private PhotonPlayer[] otherPlayersList;

	[SerializeField] private GameObject eventSystem;

	/// <summary>
	/// Keeps RespawnPlayer from scheduling a second SpawnPlayer; Awake clears it whenever this
	/// object is created.
	/// </summary>
	public bool respawning = false;

	/// <summary>
	/// 0 makes LoadLevel abort back to the multiplayer menu, and 20 is the tutorial level that
	/// HelpMenu loads and LevelLoaded treats specially.
	/// </summary>
	public int currentLevel;
	public bool paused = false;

	//this should be set on each client
	public static PhotonNetworkManager photonNetworkManager;

	[Header("Audio")]
	[SerializeField] AudioMixerSnapshot GameSnapshot;
	[SerializeField] AudioMixerSnapshot PauseSnapShot;
	[SerializeField] AudioMixerSnapshot VoiceOverSnapShot;
	[SerializeField] AudioMixerSnapshot MenuSnapShot;

	/// <summary>
	/// Each row is the user ID padded or cut to exactly 12 characters, a newline, then the score;
	/// the callbacks write one slot per returned entry, so these arrays need at least that many
	/// slots.
	/// </summary>
	public string[] scoreBoardSinglePlayer;
	public string[] scoreBoardMultiPlayer;
	public string[] scoreBoardEndlessPlayer;

	public static string oculusChallenger;
	/// <summary>
	/// Zero means no platform room is held; InviteFriends leaves any earlier room before creating a
	/// new one.
	/// </summary>
	static ulong oculusRoom;
	private float lastCheckedForNotifications = 0;
	/// <summary>
	/// Static copy of the PlayerPrefs "MultiScore" value, reloaded before each increment in
	/// LevelClear.
	/// </summary>
	static int mobileMultiScore = 0;


	/// <summary>
	/// Looked up once in Awake through each type's GetSceneDreamloLeaderboard; MenuScore,
	/// UpdateEndlessScores and WriteLeaderBoard use these three.
	/// </summary>
	dreamloLeaderBoard mobileLeaderBoard;
	dreamloLeaderMultiBoard mobileMultiBoard;
	dreamloLeaderEndlessBoard mobileEndlessBoard;

	/// <summary>
	/// A zero-second transition snaps the mixer straight to the snapshot; the three methods below
	/// work the same way.
	/// </summary>
	public void AudioGameMode()
	{
		GameSnapshot.TransitionTo(0.0f);
	}
	
	public void AudioPauseMode()
	{
		PauseSnapShot.TransitionTo(0.0f);
	}
	
	public void AudioVoiceOverMode()
	{
		VoiceOverSnapShot.TransitionTo(0.0f);
	}

	public void AudioMenuMode()
	{
		MenuSnapShot.TransitionTo(0.0f);
	}

	/// <summary>
	/// Sets the static reference before any Start runs, then turns every panel on so that scripts
	/// on them get their Awake before a menu method turns all but one off.
	/// </summary>
	void Awake()
	{
		mobileLeaderBoard = dreamloLeaderBoard.GetSceneDreamloLeaderboard();
		mobileMultiBoard = dreamloLeaderMultiBoard.GetSceneDreamloLeaderboard();
		mobileEndlessBoard = dreamloLeaderEndlessBoard.GetSceneDreamloLeaderboard();

		// Ten slots, one per entry that GetLeaderboardEndlessCallback writes.
		scoreBoardEndlessPlayer = new string[10];

		photonNetworkManager = this;
		
		respawning = false;
		
		MENU_MAIN 					.SetActive(true);
		MENU_SINGLE 				.SetActive(true);				
		MENU_CHARACTER 				.SetActive(true);
		MENU_MULTI 					.SetActive(true);
		MENU_MULTI_WAIT 			.SetActive(true);
		MENU_MULTI_LEVEL			.SetActive(true);		
		MENU_HELP 					.SetActive(true);		
		MENU_GAMEPLAY 				.SetActive(true);
		MENU_PAUSE 					.SetActive(true);
		MENU_LEVELCLEAR 			.SetActive(true);
		MENU_EMPTY 					.SetActive(true);		
		MENU_EXIT 					.SetActive(true);
		MENU_DEV 					.SetActive(true);				
		MENU_OPTIONS 				.SetActive(true);		
		MENU_REGION 				.SetActive(true);
		MENU_SCORE 					.SetActive(true);
		MENU_INTRO 					.SetActive(true);
		MENU_ENDLESS 				.SetActive(true);
	}
	
	void Start()
	{
		Shader.SetGlobalColor("_ColorAmbient", Color.white);

		// timeScale is set to 0 and back to 1 within the same call, so play runs at normal speed,
		// while paused stays true until GameMenu clears it.
		paused = true;
		Time.timeScale = 0;
		
		PhotonNetwork.automaticallySyncScene = true;

		PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;

		Time.timeScale = 1;

		// PlayerPrefs.GetInt gives 0 when "EndlessBest" was never saved.
		Stage_Clear.endLessBest = PlayerPrefs.GetInt("EndlessBest");

		//reset region to US on first run
		if(!PlayerPrefsX.GetBool("FirstRun"))
		{
			// Runs only while the "FirstRun" flag is unset; once it is saved, later launches skip
			// this override.
			PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.us);
			Debug.Log("First run, setting region to US");
			PlayerPrefsX.SetBool("FirstRun", true);
		}
		
		// Only one of these four branches can match; each reopens the menu of the mode that was
		// active before the scene reload, one second later, by calling a method of this component
		// through the name stored in StaticStrings. On the very first launch initialised is false,
		// so none of them run.
		if(ConnectionMode == Mode.Offline && initialised)
		{
			Invoke(StaticStrings.Strings.MainMenuShow, 1.0f);
		}

		if(ConnectionMode == Mode.SinglePlayer && initialised)
		{
			Invoke(StaticStrings.Strings.SingleMenu, 1.0f);
		}
		
		if(ConnectionMode == Mode.MultiPlayer && initialised)
		{
			Invoke(StaticStrings.Strings.MultiMenu, 1.0f);
		}

		if(ConnectionMode == Mode.Endless && initialised)
		{
			Invoke(StaticStrings.Strings.MenuEndless, 1.0f);
		}

		if(!initialised)
		{	
			initialised = true;

			// The device name becomes both the ID and the Photon nickname that
			// OnPhotonPlayerDisconnected shows.
			OculusUserID = SystemInfo.deviceName;
			PhotonNetwork.playerName = OculusUserID;

			Invoke("MenuIntro", 0.1f);
		}
		OculusID = OculusUserID;
			
		// musicTracks must hold at least one clip.
		musicSource.clip = musicTracks[0];
		musicSource.Play();

		AudioMenuMode();

		// start up the scene
		if(Island.instance == null)
		{
			// Loaded only when no Island instance is registered, so returning to this scene does
			// not add a second copy.
			SceneManager.LoadScene("Island", LoadSceneMode.Additive);
		}
	}
	
	//UI
	public void MenuIntro()
	{				
		// Leaves only the intro panel active. MENU_OPTIONS is switched on and off again in the
		// same call, so its enable and disable handlers each run once.
		Touch_Camera.touchCamera.MenuCloseMode();

		MENU_MAIN								.SetActive(false);
		MENU_SINGLE								.SetActive(false);
		MENU_CHARACTER							.SetActive(false);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(false);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(false);
		MENU_EXIT								.SetActive(false);
		MENU_DEV								.SetActive(false);
		MENU_OPTIONS							.SetActive(true);
		MENU_OPTIONS							.SetActive(false);
		MENU_SCORE								.SetActive(false);
		MENU_REGION								.SetActive(false);
		MENU_INTRO								.SetActive(true);
		MENU_ENDLESS							.SetActive(false);
	}

	/// <summary>
	/// Like every menu method here, it sets each panel on or off so the result does not depend on
	/// the previous state; adding a panel means adding a line to each of these methods.
	/// </summary>
	public void MenuScore()
	{
		Touch_Camera.touchCamera.MenuCloseMode();

		mobileLeaderBoard.LoadScores();
		mobileMultiBoard.LoadScores();

		UI_Sounds.uiSounds.Select();

		MENU_MAIN								.SetActive(false);
		MENU_SINGLE								.SetActive(false);
		MENU_CHARACTER							.SetActive(false);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(false);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(false);
		MENU_EXIT								.SetActive(false);
		MENU_DEV								.SetActive(false);
		MENU_OPTIONS							.SetActive(false);
		MENU_REGION								.SetActive(false);
		MENU_SCORE								.SetActive(true);
		MENU_ENDLESS							.SetActive(false);
	}

	/// <summary>
	/// On an error it writes 50 as the first score; otherwise it adds 100 to the first entry's
	/// score, for example 250 becomes 350. The success path reads data[0], so the list must not be
	/// empty.
	/// </summary>
	private void WriteMultiLeaderBoard(Message msg)
	{
		long oldData = 0;

		if(msg.IsError)
		{
			Leaderboards.WriteEntry("leaderboardMultiplayer", 50, null, false);
		}
		else
		{
			LeaderboardEntryList data = msg.GetLeaderboardEntryList();
			
			oldData = data[0].Score;
			oldData += 100;
			
			Leaderboards.WriteEntry("leaderboardMultiplayer", oldData, null, false);
		}
	}
	
	/// <summary>
	/// The multiplayer top 15 is requested only after the campaign rows succeed, so the chain ends
	/// in GetLeaderboardMultiCallback refreshing the score table. For example, a user ID "pilot"
	/// becomes "pilot" followed by seven spaces, and a longer ID keeps its first 12 characters.
	/// </summary>
	private void GetLeaderboardCampaignCallback(Message msg)
	{
		if(!msg.IsError)
		{
			LeaderboardEntryList data = msg.GetLeaderboardEntryList();
			
			for(int i = 0; i < data.Count; i++)
			{
				scoreBoardSinglePlayer[i] = data[i].User.OculusID.ToString().PadRight(12).Substring(0,12) + "\n" + data[i].Score.ToString();
			}

			Leaderboards.GetEntries("leaderboardMultiplayer", 15, LeaderboardFilterType.None, LeaderboardStartAt.Top).OnComplete(GetLeaderboardMultiCallback);
		}
		else
		{
			Information.information.Info("Failed to get campaign leaderboard");
		}
	}

	/// <summary>
	/// Fills the endless rows, then asks for the multiplayer top 10 and hands the rest to
	/// GetLeaderboardMultiCallback.
	/// </summary>
	private void GetLeaderboardEndlessCallback(Message msg)
	{
		if(!msg.IsError)
		{
			LeaderboardEntryList data = msg.GetLeaderboardEntryList();
			
			for(int i = 0; i < data.Count; i++)
			{
				scoreBoardEndlessPlayer[i] = data[i].User.OculusID.ToString().PadRight(12).Substring(0,12) + "\n" + data[i].Score.ToString();
			}
			
			Leaderboards.GetEntries("leaderboardMultiplayer", 10, LeaderboardFilterType.None, LeaderboardStartAt.Top).OnComplete(GetLeaderboardMultiCallback);
		}
		else
		{
			Information.information.Info("Failed to get campaign leaderboard");
		}
	}
	
	private void GetLeaderboardMultiCallback(Message msg)
	{
		if(!msg.IsError)
		{
			LeaderboardEntryList data = msg.GetLeaderboardEntryList();
			
			for(int i = 0; i < data.Count; i++)
			{
				scoreBoardMultiPlayer[i] = data[i].User.OculusID.ToString().PadRight(12).Substring(0,12) + "\n" + data[i].Score.ToString();			
			}

			// Score_Table refreshes only after every multiplayer row is written, which ends both
			// request chains.
			MENU_SCORE.GetComponent<Score_Table>().UpdateScores();
		}
		else
		{
			Information.information.Info("Failed to get multiplayer leaderboard");
		}	
	}
	
	/// <summary>
	/// The names are matched exactly and any other name does nothing. A zero score submits 50 under
	/// OculusID; any other score is rounded and submitted under the device name, so 1234.6 becomes
	/// 1235. The endless board ignores the score argument and submits Stage_Clear.endLessBest.
	/// </summary>
	public void WriteLeaderBoard(string leaderboardName, float score)
	{
		if(leaderboardName == "leaderboard")
		{
			if(score == 0)
			{
				mobileLeaderBoard.AddScore(OculusID, 50);
			}
			else
			{
				mobileLeaderBoard.AddScore(SystemInfo.deviceName, Mathf.RoundToInt(score));
			}
		}

		if(leaderboardName == "leaderboardMultiplayer")
		{
			if(score == 0)
			{
				mobileMultiBoard.AddScore(OculusID, 50);
			}
			else
			{
				mobileMultiBoard.AddScore(SystemInfo.deviceName, Mathf.RoundToInt(score));
			}
		}
		
		if(leaderboardName == "LeaderboardEndless")
		{
			mobileEndlessBoard.AddScore(SystemInfo.deviceName, Stage_Clear.endLessBest);
		}
	}

	public void MenuDev()
	{
		UI_Sounds.uiSounds.Select();

		MENU_MAIN								.SetActive(false);
		MENU_SINGLE								.SetActive(false);
		MENU_CHARACTER							.SetActive(false);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(false);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(false);
		MENU_EXIT								.SetActive(false);
		MENU_DEV								.SetActive(true);
		MENU_OPTIONS							.SetActive(false);
		MENU_REGION								.SetActive(false);
		MENU_SCORE								.SetActive(false);
		MENU_SCORE								.SetActive(false);
		MENU_ENDLESS							.SetActive(false);
	}

	public void MenuOptions()
	{
		UI_Sounds.uiSounds.Select();

		// Unlike the other menus, this panel plays with the game mixer snapshot.
		AudioGameMode();

		MENU_MAIN								.SetActive(false);
		MENU_SINGLE								.SetActive(false);
		MENU_CHARACTER							.SetActive(false);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(false);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(false);
		MENU_EXIT								.SetActive(false);
		MENU_DEV								.SetActive(false);
		MENU_OPTIONS							.SetActive(true);
		MENU_SCORE								.SetActive(false);
		MENU_REGION								.SetActive(false);
		MENU_SCORE								.SetActive(false);
		MENU_ENDLESS							.SetActive(false);
	}
	
	public void MenuExit()
	{	
		UI_Sounds.uiSounds.Select();
		
		MENU_MAIN								.SetActive(false);
		MENU_SINGLE								.SetActive(false);
		MENU_CHARACTER							.SetActive(false);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(false);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(false);		
		MENU_EXIT								.SetActive(true);
		MENU_DEV								.SetActive(false);			
		MENU_OPTIONS							.SetActive(false);	
		MENU_REGION								.SetActive(false);
		MENU_SCORE								.SetActive(false);
		MENU_ENDLESS							.SetActive(false);
	}

	/// <summary>
	/// Leaves only MENU_EMPTY active; LoadLevel and the matchmaking methods call it so no menu
	/// stays on screen while they work.
	/// </summary>
	public void MenuHide()
	{
		MENU_MAIN								.SetActive(false);
		MENU_SINGLE								.SetActive(false);
		MENU_CHARACTER							.SetActive(false);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(false);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(true);		
		MENU_EXIT								.SetActive(false);
		MENU_DEV								.SetActive(false);		
		MENU_OPTIONS							.SetActive(false);	
		MENU_REGION								.SetActive(false);
		MENU_SCORE								.SetActive(false);	
		MENU_ENDLESS							.SetActive(false);
	}
	
	public void MainMenuShow()
	{
		// Halts ServerConnect or AsynchronousLoad if either is running; methods queued with Invoke
		// are not affected.
		StopAllCoroutines();
		
		Information.information.Info(string.Empty);
		
		// Only a single-player session is left and disconnected here; a multiplayer connection
		// stays open.
		if(ConnectionMode == Mode.SinglePlayer)
		{		
			if(PhotonNetwork.inRoom)
			{
				PhotonNetwork.LeaveRoom();
			}
			
			if(PhotonNetwork.connected)
			{			
				PhotonNetwork.Disconnect();
			}
		}
		
		UI_Sounds.uiSounds.StopAudio();
		
		Touch_Camera.touchCamera.MenuMode();

		if(Island.instance != null)
		{
			Island.instance.Disable();
		}
		
		AudioMenuMode();
		
		ConnectionMode = Mode.Offline;
		UI_Sounds.uiSounds.Select();
		
		MENU_INTRO								.SetActive(false);
		MENU_MAIN								.SetActive(true);
		MENU_SINGLE								.SetActive(false);
		MENU_CHARACTER							.SetActive(false);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(false);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(false);
		MENU_EXIT								.SetActive(false);
		MENU_DEV								.SetActive(false);		
		MENU_OPTIONS							.SetActive(false);
		MENU_REGION								.SetActive(false);
		MENU_SCORE								.SetActive(false);
		MENU_INTRO								.SetActive(false);
		MENU_ENDLESS							.SetActive(false);
		
		// Only the owning client may network-destroy the mech, so the ownership check comes before
		// the call.
		if(localPlayer != null)
		{
			if(localPlayer.gameObject.GetPhotonView().isMine)
			{
				PhotonNetwork.Destroy(localPlayer.gameObject);
			}			
		}
		
		// Undoes the timeScale of 0 that the pause, character and level-clear menus set.
		Time.timeScale = 1.0f;
	}
	
	public void MainMenu()
	{
		Information.information.Info(string.Empty);
		
		currentScene = string.Empty;
		
		StopAllCoroutines();
	
		ConnectionMode = Mode.Offline;
					
		if(PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}

		// GetSceneByName finds only loaded scenes, so this relies on "MainMenu" being loaded; the
		// reload rebuilds this object, and the static fields carry the Offline mode into Start.
		SceneManager.LoadScene(SceneManager.GetSceneByName("MainMenu").buildIndex);
	}
		
	/// <summary>
	/// As an RPC, it resets every client to the menu scene. Each client destroys the avatar, voice
	/// object and mech it owns. The master also removes its buffered RPCs, such as LoadLevel and
	/// ClientMatchStatus, so later joiners do not replay them, and it relays the call to the
	/// others, who do not relay it again because they are not master. ConnectionMode is left as
	/// MultiPlayer, so Start reopens the multiplayer menu after the reload.
	/// </summary>
	[PunRPC] public void NextGame()
	{
		if(localAvatar != null)
		{
			if(localAvatar.GetPhotonView().isMine)
			{
				PhotonNetwork.Destroy(localAvatar);
			}
		}

		if(Device_Checker.instance.localVoicePrefab != null)
		{
			if(Device_Checker.instance.localVoicePrefab.GetPhotonView().isMine)
			{
				PhotonNetwork.Destroy(Device_Checker.instance.localVoicePrefab);
			}
		}
		
		if(localPlayer != null)
		{
			if(localPlayer.gameObject.GetPhotonView().isMine)
			{
				PhotonNetwork.Destroy(localPlayer.gameObject);
			}
		}
		
		if(PhotonNetwork.isMasterClient)
		{
			PhotonNetwork.RemoveRPCs(PhotonNetwork.masterClient);
			photonView.RPC("NextGame", PhotonTargets.Others);
		}
		
		Information.information.Info(string.Empty);
		
		currentScene = string.Empty;
		
		StopAllCoroutines();

		SceneManager.LoadScene(SceneManager.GetSceneByName("MainMenu").buildIndex);
	}
	
	/// <summary>
	/// Sets paused so other code can see the pause; time is frozen only in offline mode, and online
	/// the match keeps running for everyone.
	/// </summary>
	public void PauseMenu()
	{
		paused = true;

		Touch_Camera.touchCamera.MenuMode();
		
		AudioPauseMode();
		
		Information.information.Info(string.Empty);

		UI_Sounds.uiSounds.Select();
		
		MENU_MAIN								.SetActive(false);
		MENU_SINGLE								.SetActive(false);
		MENU_CHARACTER							.SetActive(false);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(true);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(false);	
		MENU_EXIT								.SetActive(false);
		MENU_DEV								.SetActive(false);	
		MENU_OPTIONS							.SetActive(false);	
		MENU_REGION								.SetActive(false);
		MENU_SCORE								.SetActive(false);
		MENU_ENDLESS							.SetActive(false);

		if(PhotonNetwork.offlineMode)
		{
			Time.timeScale = 0;
		}
	}
	
	public void GameMenu()
	{
		paused = false;

		Touch_Camera.touchCamera.GameMode();
		
		AudioGameMode();
		
		// Switched on here and off again further down in the same call, so its enable and disable
		// handlers run once each.
		MENU_OPTIONS								.SetActive(true);
		
		UI_Sounds.uiSounds.Select();
		
		MENU_MAIN									.SetActive(false);
		MENU_SINGLE									.SetActive(false);
		MENU_CHARACTER								.SetActive(false);
		MENU_MULTI									.SetActive(false);
		MENU_MULTI_WAIT								.SetActive(false);
		MENU_MULTI_LEVEL							.SetActive(false);
		MENU_HELP									.SetActive(false);
		MENU_GAMEPLAY								.SetActive(true);
		MENU_PAUSE									.SetActive(false);
		MENU_LEVELCLEAR								.SetActive(false);
		MENU_EMPTY									.SetActive(false);
		MENU_EXIT									.SetActive(false);
		MENU_DEV									.SetActive(false);
		MENU_OPTIONS								.SetActive(false);
		MENU_REGION									.SetActive(false);
		MENU_SCORE									.SetActive(false);
		MENU_ENDLESS								.SetActive(false);

		if(PhotonNetwork.offlineMode)
		{
			Time.timeScale = 1;
		}
	}

	public void CharacterMenu()
	{
		paused = true;

		Touch_Camera.touchCamera.MenuMode();

		UI_Sounds.uiSounds.Select();
		UI_Sounds.uiSounds.SelectUnit();
		
		musicSource.clip = musicWon;
		musicSource.Play();		
		
		AudioMenuMode();
		
		MENU_MAIN								.SetActive(false);
		MENU_SINGLE								.SetActive(false);
		MENU_CHARACTER							.SetActive(true);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(false);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(false);
		MENU_EXIT								.SetActive(false);
		MENU_DEV								.SetActive(false);
		MENU_OPTIONS							.SetActive(false);
		MENU_REGION								.SetActive(false);
		MENU_SCORE								.SetActive(false);
		MENU_ENDLESS							.SetActive(false);

		if(PhotonNetwork.offlineMode)
		{
			Time.timeScale = 0;
		}
	}				

	/// <summary>
	/// The mech is network-instantiated once per level from the prefab's name, then charID is
	/// passed to its stats and it is moved to its spawn. If the spawned object has no
	/// MechPlayerController, the character menu is shown again.
	/// </summary>
	public void SelectCharacter( int charID )
	{
		Information.information.Info(string.Empty);
		
		if (localPlayer == null)
		{
			var player = PhotonNetwork.Instantiate(this.playerPrefab.name, transform.position, Quaternion.identity, 0);
			localPlayer = player.GetComponent<MechPlayerController>();
		}
		
		if (localPlayer != null)
		{
			UI_Sounds.uiSounds.UnitSelected();
			localPlayer.mechCharacterStats.SelectCharacter(charID);				
			ResetSpawnPosition();
		} 
		else 
		{
			CharacterMenu();
		}
	}
	
	/// <summary>
	/// Until "TutorialCompleted" is saved, the call goes to HelpMenu, which loads the tutorial.
	/// ConnectionMode is set before the room is created so that OnCreatedRoom and OnJoinedRoom,
	/// which act only in MultiPlayer, ignore this offline one-player room.
	/// </summary>
	public void SingleMenu()
	{
		Touch_Camera.touchCamera.MapMode();
		
		if(Island.instance != null)
		{
			Island.instance.Enable();
		}	

		if(!PlayerPrefsX.GetBool("TutorialCompleted"))
		{
			HelpMenu();
			return;
		}
		
		ConnectionMode = Mode.SinglePlayer;
		
		// MultiMenu sets 30 seconds here instead.
		PhotonNetwork.BackgroundTimeout = 0f;

		if(PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		
		if(PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}

		PhotonNetwork.offlineMode = true;
		
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.MaxPlayers = 1;
		
		PhotonNetwork.CreateRoom(null, roomOptions, null);

		// The area and select sounds play only once the first campaign stage has been completed.
		if(SinglePlayer_Score.singlePlayer_Score.CampaignScore_Completed[0])
		{
			UI_Sounds.uiSounds.SelectArea();
			UI_Sounds.uiSounds.Select();
		}

		MENU_MAIN								.SetActive(false);
		MENU_SINGLE								.SetActive(false);
		MENU_SINGLE								.SetActive(true);				
		MENU_CHARACTER							.SetActive(false);
		MENU_MULTI								.SetActive(false);
		MENU_MULTI_WAIT							.SetActive(false);
		MENU_MULTI_LEVEL						.SetActive(false);
		MENU_HELP								.SetActive(false);
		MENU_GAMEPLAY							.SetActive(false);
		MENU_PAUSE								.SetActive(false);
		MENU_LEVELCLEAR							.SetActive(false);
		MENU_EMPTY								.SetActive(false);		
		MENU_EXIT								.SetActive(false);
		MENU_DEV								.SetActive(false);			
		MENU_OPTIONS							.SetActive(false);	
		MENU_REGION								.SetActive(false);
		MENU_SCORE								.SetActive(false);
		MENU_ENDLESS							.SetActive(false);
	}

	public void UpdateEndlessScores()
	{
		mobileEndlessBoard.LoadScores();
	}

	/// <summary>
	/// Sets up the same offline one-player room as SingleMenu, without the tutorial check, and
	/// shows the endless panel.
	/// </summary>
	public void EndlessMenu()
	{
		Touch_Camera.touchCamera.MenuMode();
		
		ConnectionMode = Mode.Endless;
		
		PhotonNetwork.BackgroundTimeout = 0f;
		
		if(PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		
		if(PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}
		
		PhotonNetwork.offlineMode = true;
		
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.MaxPlayers = 1;
		
		PhotonNetwork.CreateRoom(null, roomOptions, null);

		UI_Sounds.uiSounds.Select();

		MENU_MAIN									.SetActive(false);
		MENU_SINGLE									.SetActive(false);
		MENU_SINGLE									.SetActive(false);				
		MENU_CHARACTER								.SetActive(false);
		MENU_MULTI									.SetActive(false);
		MENU_MULTI_WAIT								.SetActive(false);
		MENU_MULTI_LEVEL							.SetActive(false);
		MENU_HELP									.SetActive(false);
		MENU_GAMEPLAY								.SetActive(false);
		MENU_PAUSE									.SetActive(false);
		MENU_LEVELCLEAR								.SetActive(false);
		MENU_EMPTY									.SetActive(false);	
		MENU_EXIT									.SetActive(false);
		MENU_DEV									.SetActive(false);
		MENU_OPTIONS								.SetActive(false);
		MENU_REGION									.SetActive(false);
		MENU_SCORE									.SetActive(false);
		MENU_ENDLESS								.SetActive(true);
	}
	
	/// <summary>
	/// Started only by MultiMenu, after any other coroutine is stopped. It first ends a leftover
	/// offline session, retrying every 2 seconds. If already in a room, a non-master client goes
	/// through OnJoinedRoom and the master goes to level select. Otherwise it calls
	/// ConnectToBestCloudServer every 2 seconds until connected, with no retry limit.
	/// </summary>
	IEnumerator ServerConnect()
	{
		Information.information.Info("Please Wait...");
		
		WaitForSeconds waitForSecondslong  = new WaitForSeconds(2f);
		WaitForSeconds waitForSecondsshort = new WaitForSeconds(0.5f);
		
		// The loop exits once Disconnect has ended the offline session.
		while(PhotonNetwork.offlineMode && PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
			yield return waitForSecondslong;
		}
		
		yield return waitForSecondsshort;
		
		if(PhotonNetwork.inRoom && !PhotonNetwork.isMasterClient)
		{
			OnJoinedRoom();
		}

		if(PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
		{
			MultiLevelMenu();
		}

		// A client already in a room was routed above, so it skips reconnecting.
		if(PhotonNetwork.inRoom)
		{
			yield break;
		}

		while(!PhotonNetwork.connected)
		{
			Information.information.Info("Trying to connect...");
			
			// The version string is passed as Photon's game version, and only clients with the
			// same value are matched together.
			PhotonNetwork.ConnectToBestCloudServer(version);
			yield return waitForSecondslong;
		}
		
		yield return waitForSecondsshort;

		OculusID = OculusUserID;
		PhotonNetwork.playerName = OculusUserID;
		
		yield return waitForSecondsshort;
		
		// Shows which cloud region the connection ended up on.
		Information.information.Info("Connected to " + PhotonNetwork.networkingPeer.CloudRegion.ToString() + " server");
	}
	
	public void RegionMenu()
	{
		UI_Sounds.uiSounds.Select();

		MENU_MAIN									.SetActive(false);
		MENU_SINGLE									.SetActive(false);
		MENU_CHARACTER								.SetActive(false);
		MENU_MULTI									.SetActive(false);
		MENU_MULTI_WAIT								.SetActive(false);
		MENU_MULTI_LEVEL							.SetActive(false);
		MENU_HELP									.SetActive(false);
		MENU_GAMEPLAY								.SetActive(false);
		MENU_PAUSE									.SetActive(false);
		MENU_LEVELCLEAR								.SetActive(false);
		MENU_EMPTY									.SetActive(false);	
		MENU_EXIT									.SetActive(false);
		MENU_DEV									.SetActive(false);
		MENU_OPTIONS								.SetActive(false);
		MENU_REGION									.SetActive(true);
		MENU_SCORE									.SetActive(false);
		MENU_ENDLESS								.SetActive(false);
	}

	public void MultiMenu()
	{
		ConnectionMode = Mode.MultiPlayer;
		
		PhotonNetwork.BackgroundTimeout = 30f;
		
		// Stopping first makes sure only one ServerConnect loop runs at a time.
		StopAllCoroutines();
		StartCoroutine(ServerConnect());
		
		UI_Sounds.uiSounds.Select();
		
		MENU_MAIN									.SetActive(false);
		MENU_SINGLE									.SetActive(false);
		MENU_CHARACTER								.SetActive(false);
		MENU_MULTI									.SetActive(true);
		MENU_MULTI_WAIT								.SetActive(false);
		MENU_MULTI_LEVEL							.SetActive(false);
		MENU_HELP									.SetActive(false);
		MENU_GAMEPLAY								.SetActive(false);
		MENU_PAUSE									.SetActive(false);
		MENU_LEVELCLEAR								.SetActive(false);
		MENU_EMPTY									.SetActive(false);	
		MENU_EXIT									.SetActive(false);
		MENU_DEV									.SetActive(false);
		MENU_OPTIONS								.SetActive(false);
		MENU_REGION									.SetActive(false);
		MENU_SCORE									.SetActive(false);
		MENU_ENDLESS								.SetActive(false);
	}
	
	public void MultiWaitMenu()
	{
		CreateAvatar();
		
		Information.information.Info("Waiting for players...");
		
		UI_Sounds.uiSounds.Select();
		
		MENU_MAIN									.SetActive(false);
		MENU_SINGLE									.SetActive(false);
		MENU_CHARACTER								.SetActive(false);
		MENU_MULTI									.SetActive(false);
		MENU_MULTI_WAIT								.SetActive(true);
		MENU_MULTI_LEVEL							.SetActive(false);
		MENU_HELP									.SetActive(false);
		MENU_GAMEPLAY								.SetActive(false);
		MENU_PAUSE									.SetActive(false);
		MENU_LEVELCLEAR								.SetActive(false);
		MENU_EMPTY									.SetActive(false);	
		MENU_EXIT									.SetActive(false);
		MENU_DEV									.SetActive(false);
		MENU_OPTIONS								.SetActive(false);
		MENU_REGION									.SetActive(false);
		MENU_SCORE									.SetActive(false);
		MENU_ENDLESS								.SetActive(false);
	}
	
	/// <summary>
	/// When not connected it calls MultiMenu but does not return, so the level panel replaces the
	/// multiplayer panel while ServerConnect keeps trying. The master reopens the room, which
	/// StartMatch had closed, so players can join before the next match.
	/// </summary>
	public void MultiLevelMenu()
	{	
		if(!PhotonNetwork.connected)
		{
			MultiMenu();
		}
		
		if(PhotonNetwork.inRoom)
		{
			if(PhotonNetwork.isMasterClient)
			{		
				PhotonNetwork.room.IsOpen = true;
			}
		}
		
		CreateAvatar();
		
		Information.information.Info("Select stage for match");
		
		UI_Sounds.uiSounds.Select();
		
		MENU_MAIN									.SetActive(false);
		MENU_SINGLE									.SetActive(false);
		MENU_CHARACTER								.SetActive(false);
		MENU_MULTI									.SetActive(false);
		MENU_MULTI_WAIT								.SetActive(false);
		MENU_MULTI_LEVEL							.SetActive(true);
		MENU_HELP									.SetActive(false);
		MENU_GAMEPLAY								.SetActive(false);
		MENU_PAUSE									.SetActive(false);
		MENU_LEVELCLEAR								.SetActive(false);
		MENU_EMPTY									.SetActive(false);	
		MENU_EXIT									.SetActive(false);
		MENU_DEV									.SetActive(false);
		MENU_OPTIONS								.SetActive(false);
		MENU_REGION									.SetActive(false);
		MENU_SCORE									.SetActive(false);
		MENU_ENDLESS								.SetActive(false);
	}

	/// <summary>
	/// Runs the tutorial as level 20 in an offline one-player room. LoadLevel calls MenuHide first,
	/// and the panel lines below then also switch MENU_EMPTY off.
	/// </summary>
	public void HelpMenu()
	{
		UI_Sounds.uiSounds.StopAudio();
		
		ConnectionMode = Mode.SinglePlayer;
		
		PhotonNetwork.BackgroundTimeout = 0f;
		
		if(PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		
		if(PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}

		PhotonNetwork.offlineMode = true;
		
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.MaxPlayers = 1;
		
		PhotonNetwork.CreateRoom(null, roomOptions, null);
		
		Information.information.Info(string.Empty);
		
		UI_Sounds.uiSounds.Select();
		
		currentLevel = 20;
		
		// Called directly rather than as an RPC, because the session is offline.
		LoadLevel(currentLevel);			

		MENU_MAIN									.SetActive(false);
		MENU_SINGLE									.SetActive(false);
		MENU_CHARACTER								.SetActive(false);
		MENU_MULTI									.SetActive(false);
		MENU_HELP									.SetActive(false);
		MENU_GAMEPLAY								.SetActive(false);
		MENU_PAUSE									.SetActive(false);
		MENU_LEVELCLEAR								.SetActive(false);
		MENU_EMPTY									.SetActive(false);	
		MENU_EXIT									.SetActive(false);
		MENU_DEV									.SetActive(false);
		MENU_OPTIONS								.SetActive(false);
		MENU_SCORE									.SetActive(false);
		MENU_ENDLESS								.SetActive(false);
	}
		
	/// <summary>
	/// Online, only the score leader adds 100 to the saved "MultiScore", so a saved 400 submits
	/// 500. Every client then shows the level-clear panel and freezes time, including online.
	/// </summary>
	[PunRPC] public void LevelClear()
	{
		paused = true;

		if(!PhotonNetwork.offlineMode)
		{
			// only add to the score if you're the leader
			if(PhotonNetwork.player == ScoreExtensions.GetLeader())
			{
				mobileMultiScore = PlayerPrefs.GetInt("MultiScore");
				mobileMultiScore += 100;
				
				PlayerPrefs.SetInt("MultiScore", mobileMultiScore);
				WriteLeaderBoard("leaderboardMultiplayer", mobileMultiScore);
			}
		}

		Touch_Camera.touchCamera.MenuMode();

		musicSource.clip = musicWon;
		musicSource.Play();		
		
		AudioMenuMode();
		
		MENU_MAIN									.SetActive(false);
		MENU_SINGLE									.SetActive(false);
		MENU_CHARACTER								.SetActive(false);
		MENU_MULTI									.SetActive(false);
		MENU_HELP									.SetActive(false);
		MENU_GAMEPLAY								.SetActive(false);
		MENU_PAUSE									.SetActive(false);
		MENU_LEVELCLEAR								.SetActive(true);
		MENU_EMPTY									.SetActive(false);	
		MENU_EXIT									.SetActive(false);
		MENU_DEV									.SetActive(false);
		MENU_OPTIONS								.SetActive(false);
		MENU_SCORE									.SetActive(false);
		MENU_ENDLESS								.SetActive(false);

		Time.timeScale = 0;
	}
		
	/// <summary>
	/// Sent to everyone as a buffered RPC by OnCreatedRoom, so players who join later load the same
	/// level. Online it also converts the room's byte MaxPlayers into maxPlayers. Level 0 goes back
	/// to the multiplayer menu after 2 seconds; otherwise the previous level's objects are cleared
	/// before "level_" plus the number loads additively, so 3 loads "level_3".
	/// </summary>
	[PunRPC] public void LoadLevel(int level)
	{
		MenuHide();
		
		if(!PhotonNetwork.offlineMode)
		{
			currentLevel = level;
			maxPlayers = int.Parse(PhotonNetwork.room.MaxPlayers.ToString());
		}
		
		if(Island.instance != null)
		{
			Island.instance.Disable();
		}			
		
		currentLevel = level;
		
		if(currentLevel == 0)
		{
			Invoke(StaticStrings.Strings.MultiMenu, 2);
			Information.information.Info("Loading Level Failed");
			return;
		}
		
		Information.information.Info("Loading Level");
		
		UI_Sounds.uiSounds.AreaSelected();
		
		currentScene = "level_" + level;

		if(SceneTracker.instance != null)
		{
			SceneTracker.instance.DestroySceneObjects();
		}

		StartCoroutine(AsynchronousLoad(currentScene));
		
		MENU_SINGLE									.SetActive(false);
		MENU_MULTI									.SetActive(false);
		MENU_HELP									.SetActive(false);
	}

	/// <summary>
	/// The first yield postpones the load by one frame. With activation held back, Unity stops the
	/// load at progress 0.9 until activation is allowed, and one more frame passes after isDone
	/// before LevelLoaded runs.
	/// </summary>
	private IEnumerator AsynchronousLoad(string scene)
	{
		yield return null;
		
		AsyncOperation ao = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
		
		ao.allowSceneActivation = false;
		
		while (!ao.isDone)
		{
			yield return null;
			if(ao.progress == 0.9f)
			{
				ao.allowSceneActivation = true;
			}
		}
		
		yield return null;

		LevelLoaded();
	}
	
	/// <summary>
	/// Removes any mech left from the previous level. Offline, the tutorial picks character 0 and
	/// spawns at once, while other levels open the character menu; online, the client waits in the
	/// lobby panel.
	/// </summary>
	public void LevelLoaded()
	{
		if(localPlayer != null)
		{
			if(localPlayer.gameObject.GetPhotonView().isMine)
			{
				PhotonNetwork.Destroy(localPlayer.gameObject);
			}
		}
		
		if(PhotonNetwork.offlineMode)
		{
			if(currentLevel == 20)
			{
				SelectCharacter(0);
				RespawnPlayer();
			} 
			else 
			{
				Information.information.Info("Choose your mech");
				CharacterMenu();
			}
		} 
		else 
		{
			MultiWaitMenu();
		}
	}
	
	/// <summary>
	/// In every mode it returns to the main menu after 5 seconds; the message is shown only in
	/// multiplayer.
	/// </summary>
	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		if(ConnectionMode == Mode.MultiPlayer)
		{
			Information.information.Info("Server connection failed, please try again later");
		}
		
		Invoke(StaticStrings.Strings.MainMenu, 5.0f);
	}
	
	/// <summary>
	/// Clearing photonRoom makes the retry, and any later JoinGame, use random matchmaking.
	/// </summary>
	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		photonRoom = string.Empty;
		
		Information.information.Info("Failed to join invited game...");
		Invoke(StaticStrings.Strings.FindRandomMultiGame, 1f);
	}

	public override void OnConnectionFail(DisconnectCause cause)
	{
		if(ConnectionMode == Mode.MultiPlayer)
		{
			Information.information.Info("Disconnected from server");
		}
		
		Invoke(StaticStrings.Strings.MainMenu, 1.0f);
	}

	/// <summary>
	/// Only in multiplayer inside a room, and at most one avatar per client, because of the null
	/// check; the wait menu, the level menu and every player join call it again harmlessly. The
	/// speaker call runs in every mode.
	/// </summary>
	void CreateAvatar()
	{
		if(ConnectionMode == Mode.MultiPlayer)
		{
			if(localAvatar == null)
			{
				if(PhotonNetwork.inRoom)
				{
					localAvatar = PhotonNetwork.Instantiate(this.avatarPrefab.name, transform.position, Quaternion.identity, 0);
				}
			}
		}
			
		iPhoneSpeaker.ForceToSpeaker();
	}

	/// <summary>
	/// Single-player and endless rooms also raise this callback, and the mode check keeps them out
	/// of the wait menu.
	/// </summary>
	public override void OnJoinedRoom()
	{
		if(ConnectionMode == Mode.MultiPlayer)
		{	
			Information.information.Info("Waiting for Host...");

			MultiWaitMenu();
		}
	}
	
	/// <summary>
	/// Reloads the menu scene only when a mech had been spawned.
	/// </summary>
	public override void OnLeftRoom()
	{
		if(ConnectionMode == Mode.MultiPlayer)
		{
			if(localPlayer != null)
			{
				MainMenu();
			}
		}
	}
	
	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		CreateAvatar();
	}
		
	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		Information.information.Info(otherPlayer.NickName + " left the game");
	}
		
	/// <summary>
	/// An open room means no match is running, because StartMatch closes it, so every client
	/// restarts through NextGame and the new master also relays it; during a match only the message
	/// is shown.
	/// </summary>
	public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		Information.information.Info("Host has changed");
		
		if(PhotonNetwork.room.IsOpen)
		{
			NextGame();
		}
	}
	
	public void SetPlayers(int players)
	{
		maxPlayers = players;
	}

	/// <summary>
	/// The level is stored first so OnCreatedRoom can send it. The room carries the level under "l"
	/// as a byte, so a level above 255 makes ToByte throw, and the region under "r". A client
	/// already in a room goes straight to OnCreatedRoom to send LoadLevel in that room.
	/// </summary>
	public void CreateNewMultiGame(int level)
	{
		currentLevel = level;

		if(!PhotonNetwork.connected)
		{
			Information.information.Info("Not connected, please wait");
			return;
		}
		
		Information.information.Info("Creating new game");
		
		if (!PhotonNetwork.inRoom)
		{
			Information.information.Info("Creating Room...");

			var roomOptions = new RoomOptions();
			roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
			roomOptions.CustomRoomProperties.Add("l", System.Convert.ToByte(level));
			roomOptions.CustomRoomProperties.Add("r", PhotonNetwork.networkingPeer.CloudRegion);
			roomOptions.MaxPlayers = System.Convert.ToByte(maxPlayers);
			PhotonNetwork.CreateRoom(null, roomOptions, null);
		}
		else
		{
			OnCreatedRoom();
		}

		MenuHide();
	}
	
	/// <summary>
	/// AllBufferedViaServer runs LoadLevel on every client, including this one, through the server
	/// and keeps it buffered for later joiners until NextGame removes it.
	/// </summary>
	public override void OnCreatedRoom()
	{
		if(ConnectionMode == Mode.MultiPlayer)
		{
			photonView.RPC("LoadLevel", PhotonTargets.AllBufferedViaServer, currentLevel);
			Information.information.Info("Room Created");
		}
	}
	
	public void JoinGame()
	{
		MenuHide();
		
		if(!PhotonNetwork.connected)
		{
			Information.information.Info("Not connected, please wait");
			MultiMenu();
			return;
		}
		
		// A non-empty photonRoom names a room to join directly; otherwise random matchmaking is
		// used.
		if(photonRoom != string.Empty)
		{
			PhotonNetwork.JoinRoom(photonRoom);
			Information.information.Info("Trying to join room");
		}
		else
		{
			FindRandomMultiGame();
		}
	}

	public void FindRandomMultiGame()
	{
		MenuHide();
		
		if(!PhotonNetwork.connected)
		{
			Information.information.Info("Not connected, please wait");
			MultiMenu();
			return;
		}
		
		PhotonNetwork.JoinRandomRoom();
	}
	
	/// <summary>
	/// Retries every 4 seconds without ever creating a room, so a client keeps searching until some
	/// host's room is open.
	/// </summary>
	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
			Invoke(StaticStrings.Strings.FindRandomMultiGame, 4f);
			Information.information.Info("Searching for match...");
	}
	
	/// <summary>
	/// Called by name after respawnTime from RespawnPlayer.
	/// </summary>
	public void SpawnPlayer()
	{
		if(localPlayer != null)
		{
			ResetSpawnPosition();
			localPlayer.enablePlayer();
		}
	}
	
	/// <summary>
	/// Offline, it places the mech on the campaign spawn and, if the objective is active, turns the
	/// camera rig toward it on the ground plane: a player at (0,5,0) and an objective at (10,0,10)
	/// give the direction (10,0,10). Online, the avatar's localPlayerNumber picks the spawn, so
	/// localAvatar must exist and the number must index matchSpawns.
	/// </summary>
	public void ResetSpawnPosition()
	{
		if(localPlayer != null)
		{
			if(PhotonNetwork.offlineMode)
			{			
				localPlayerAlive = false;
				localPlayer.transform.position = Campaign_Spawn.instance.transform.position;
				localPlayer.transform.rotation = Quaternion.identity;
				
				if(Map_Refresh.mapRefresh.objective.activeSelf)
				{
					var objPos = Map_Refresh.mapRefresh.objective.transform.position;
					var playerPos = localPlayer.transform.position;

					objPos.y = 0;
					playerPos.y = 0;

					GameCameraRigTrack.instance.MatchVector(objPos - playerPos);
				}
			}
			else
			{
				var pNum = localAvatar.GetComponent<PUNAvatar>().localPlayerNumber;
				
				localPlayer.transform.position = Campaign_Spawn.instance.matchSpawns[pNum].transform.position;
				localPlayer.transform.rotation = Quaternion.identity;
				
				GameCameraRigTrack.instance.MatchRotation(Campaign_Spawn.instance.matchSpawns[pNum]);
			}
		}
	}
	
	/// <summary>
	/// GameMenu runs even when a respawn is already pending; only the fade, the spawn timer and the
	/// music are skipped. The music clip is musicTracks[currentLevel], so level 20 needs at least
	/// 21 entries.
	/// </summary>
	public void RespawnPlayer()
	{		
		GameMenu();

		if(respawning)
			return;

		Sphere_Section.sphere_Section.lerp = 0;
		Sphere_Section.sphere_Section.FadeIn(respawnTime);
	
		UI_Sounds.uiSounds.Ready();
		
		Invoke(StaticStrings.Strings.SpawnPlayer, respawnTime);
				
		musicSource.clip = musicTracks[currentLevel];
		musicSource.Play();
		
		respawning = true;
	}

	/// <summary>
	/// Online, the master gives 50 points to the owner of the nearest object tagged Enemy and,
	/// through AddScoreOthers, 2 to 8 points to every other player. In endless mode the run ends
	/// through Stage_Clear; otherwise Restart runs after 2 seconds.
	/// </summary>
	public void KillPlayer()
	{
		if(!PhotonNetwork.offlineMode)
		{
			Vector3 targetPos = localPlayer.transform.position;
			
			GameObject[] players = GameObject.FindGameObjectsWithTag(StaticStrings.Strings.Enemy);
			
			if(players.Length > 0)
			{
				GameObject closest = players[0];
				
				foreach(GameObject player in players)
				{
					// Uses a strict comparison, so on a tie the earlier object in the array is
					// kept.
					if(Vector3.Distance(targetPos, player.transform.position) < Vector3.Distance(targetPos, closest.transform.position))
					{
						closest = player;
					}
				}

				photonView.RPC("AddScoreClosest", PhotonTargets.MasterClient, closest.GetComponent<PhotonView>().owner);
			}
			
			photonView.RPC("AddScoreOthers", PhotonTargets.MasterClient, PhotonNetwork.player);
		}
		
		MenuHide();
		
		Information.information.Info("Mech Destroyed");
		
		localPlayer.disablePlayer();
		
		musicSource.clip = musicLost;
		musicSource.Play();
		
		if(ConnectionMode == Mode.Endless)
		{
			Stage_Clear.stageClear.Completed();
		}
		else
		{
			Invoke(StaticStrings.Strings.Restart, 2.0f);
		}
	}
	
	[PunRPC]
	public void AddScoreOthers(PhotonPlayer ignorePlayer)
	{
		// Random.Range with int arguments excludes the maximum, so each award is between 2 and 8.
		ScoreExtensions.AddScoreOthers(ignorePlayer, Random.Range(2, 9));
	}
	
	[PunRPC]
	public void AddScoreClosest(PhotonPlayer closestPlayer)
	{
		ScoreExtensions.AddScore(closestPlayer, 50);
	}
	
	/// <summary>
	/// Counts a respawn when a Stage_Clear exists, then reopens the character menu.
	/// </summary>
	public void Restart()
	{
		if(Stage_Clear.stageClear != null)
		{
			Stage_Clear.stageClear.respawns++;
		}

		CharacterMenu();
	}

	public void InviteFriends()
	{
		if(oculusRoom != 0)
		{
			Oculus.Platform.Rooms.Leave(oculusRoom);
			oculusRoom = 0;
		}
		
		// Creates a private platform room that only invited users can join, for up to four users.
		Oculus.Platform.Rooms.CreateAndJoinPrivate(Oculus.Platform.RoomJoinPolicy.InvitedUsers, 4, false).OnComplete(OculusRoomCreated);
	}

	void OculusRoomCreated(Oculus.Platform.Message msg)
	{
		if(msg.IsError)
		{
			return;
		}
		oculusRoom = msg.GetRoom().ID;
		
		// The platform room's description is set to the current Photon room's name, so a Photon
		// room must be joined at this point.
		Oculus.Platform.Rooms.SetDescription(oculusRoom, PhotonNetwork.room.Name);
		
		Oculus.Platform.Rooms.LaunchInvitableUserFlow(oculusRoom);
	}

	[PunRPC]
	public void ClientMatchStatus(bool status)
	{
		matchStarted = status;
	}

	/// <summary>
	/// Only the master starts a match, and only once: it closes the room, resets the scores, starts
	/// the timer and sends the started state to everyone as a buffered RPC.
	/// </summary>
	public void StartMatch()
	{
		if(PhotonNetwork.isMasterClient)
		{
			if(!matchStarted)
			{
				PhotonNetwork.room.IsOpen = false;

				ScoreExtensions.ResetScores();

				matchTime = startingTime + 15;
				
				matchStarted = true;

				photonView.RPC("ClientMatchStatus", PhotonTargets.AllBufferedViaServer, matchStarted);
			}
		}
	}

	//keep course of grace time
	public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		// Runs only when a PhotonView observes this component. The writing side sends its
		// countdown, and readers overwrite their local matchTime, which must be read back as the
		// same float type.
		if (stream.isWriting)
		{
			stream.SendNext(matchTime);
		}
		else
		{
			matchTime = (float)stream.ReceiveNext();
		}
	}

	void Update()
	{
		// Pumps the platform SDK's queued results; without this, none of the OnComplete callbacks
		// in this class would fire.
		Request.RunCallbacks();

		if(PhotonNetwork.isMasterClient)
		{
			if(matchStarted)
			{
				// For example, with 0.01 seconds left and a 0.016 second frame the time goes
				// negative and is held at 0; on the next frame the else branch ends the match for
				// everyone.
				if(matchTime > 0 && matchStarted)
				{
					matchTime = matchTime - 1 * Time.deltaTime;
					
					if(matchTime < 0)
					{
						matchTime = 0;
					}
				}
				else
				{
					matchStarted = false;
					photonView.RPC("ClientMatchStatus", PhotonTargets.AllBufferedViaServer, matchStarted);
					photonView.RPC("LevelClear", PhotonTargets.AllBufferedViaServer);
				}
			}
		}
	}
	
	void FailEntitlement()
	{
		// Closes the application.
		UnityEngine.Application.Quit();
	}
 
	public void Quit()
	{
		// mobile skip
	}

	public void DebugReset()
	{
		// Wipes every saved preference, including the first-run flag, tutorial progress,
		// "MultiScore" and "EndlessBest", then reloads the menu scene.
		PlayerPrefs.DeleteAll();
		
		MainMenu();
	}

	/// <summary>
	/// Marks the tutorial done and saves every campaign stage as completed, one flag per stage that
	/// SinglePlayer_Score reports, then reloads the menu scene.
	/// </summary>
	public void DebugUnlock()
	{
		PlayerPrefsX.SetBool("TutorialCompleted", true);
		
		bool[] CampaignUnlock = new bool[SinglePlayer_Score.singlePlayer_Score.stages];
		
		for(int i = 0; i < CampaignUnlock.Length; i++)
		{
			CampaignUnlock[i] = true;
		}
		
		PlayerPrefsX.SetBoolArray("CampaignScoreCompleted", CampaignUnlock);
		MainMenu();
	}
}
