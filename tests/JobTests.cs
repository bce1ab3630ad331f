// One short test a job, played through the host's scenes and commands.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds a new Play before reading static state such as Play.Manager, PlayerPrefs or
    /// Time.timeScale. The number after wait is read as seconds, which the timing checks below
    /// assume.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// With no input, the start-up shows only the intro panel, saves FirstRun and plays the
        /// first music track. The three clicks then go from the main menu to the endless menu to
        /// NextGame, and 1.5 seconds later the endless menu is back with no main menu.
        /// </summary>
        [Fact]
        public void StartUp_ShowsIntroSetsRegionPlaysMusicLoadsIslandAndReloadReopensModeMenu()
        {
            Play play = new Play();
            // The trailing newline pins the end of the panel list, so any second panel listed
            // after MENU_INTRO makes the check fail.
            Assert.Contains("panels: MENU_INTRO\n", play.Screen);
            Assert.True(PlayerPrefsX.GetBool("FirstRun"));
            Assert.True(Play.Manager.musicSource.isPlaying);
            Assert.Same(Play.Manager.musicTracks[0], Play.Manager.musicSource.clip);
            Assert.NotNull(Island.instance);
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager EndlessMenu", "click NetworkManager NextGame", "wait 1.5");
            Assert.Contains("MENU_ENDLESS", play.Show());
            Assert.DoesNotContain("MENU_MAIN", play.Screen);
        }

        /// <summary>
        /// Each menu method must leave exactly its own panel listed, so a method that leaves the
        /// previous panel open fails at the next step. MenuHide must leave only MENU_EMPTY.
        /// </summary>
        [Fact]
        public void Panels_OpenOneAtATimeAndPauseStopsTimeOffline()
        {
            Play play = new Play();
            foreach (var (method, panel) in new[] { ("MainMenuShow", "MENU_MAIN"), ("MenuOptions", "MENU_OPTIONS"), ("MenuDev", "MENU_DEV"),
                ("MenuExit", "MENU_EXIT"), ("RegionMenu", "MENU_REGION"), ("MenuScore", "MENU_SCORE"), ("MenuHide", "MENU_EMPTY") })
            {
                play.Do("click NetworkManager " + method);
                Assert.Contains("panels: " + panel + "\n", play.Show());
            }
            // The pause checks need a running stage, so stage 1 is entered first.
            play.Campaign(1);
            // The pause panel starts with no parent. Pausing must put it under CURVEDUI and
            // resuming must detach it again, as the checks before and after each click require.
            Transform pause = Play.Manager.MENU_PAUSE.transform;
            Assert.Null(pause.parent);
            play.Do("click NetworkManager PauseMenu", "wait 0.1");
            // Pausing offline freezes time at 0, and GameMenu restores it to 1.
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("MENU_PAUSE", play.Show());
            Assert.Same(Play.Manager.CURVEDUI.transform, pause.parent);
            play.Do("click NetworkManager GameMenu", "wait 0.1");
            Assert.Equal(1, Time.timeScale);
            Assert.DoesNotContain("MENU_PAUSE", play.Show());
            Assert.Null(pause.parent);
        }

        /// <summary>
        /// With no TutorialCompleted flag, single player runs level 20 with mech 0 and the help
        /// overlay. After 19 more seconds (22 in all) the tutorial has ended: index 0 of
        /// CampaignScore_Completed is set and only the stage menu shows.
        /// </summary>
        [Fact]
        public void Tutorial_RunsLevel20ThenMarksStageZeroAndOpensStageSelect()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager SingleMenu", "wait 3");
            Assert.Equal(20, Play.Manager.currentLevel);
            Assert.Equal(0, Play.Manager.localPlayer.mechCharacterStats.characterIndex);
            Assert.NotNull(Play.Find("HelpOverlay"));
            play.Do("wait 19");
            Assert.True(SinglePlayer_Score.singlePlayer_Score.CampaignScore_Completed[0]);
            Assert.Contains("panels: MENU_SINGLE\n", play.Show());
            play.Do("click NetworkManager LoadLevel 1", "wait 1");
            // Exactly one Stage_Clear must exist after loading stage 1, so one left over from the
            // tutorial level would fail Assert.Single.
            Assert.Single(Object.FindObjectsOfType<Stage_Clear>());
            Assert.Equal(1, Play.Manager.currentLevel);
            // Reopening single player after a stage goes straight to the stage menu and keeps the
            // connection mode at SinglePlayer.
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager SingleMenu", "wait 1");
            Assert.Contains("panels: MENU_SINGLE\n", play.Show());
            Assert.Equal(PhotonNetworkManager.Mode.SinglePlayer, PhotonNetworkManager.ConnectionMode);
        }

        /// <summary>
        /// With the tutorial flag already set, single player skips level 20. Highlighting stage 1
        /// shows its marker, and no StageMarker0 is found at all.
        /// </summary>
        [Fact]
        public void CampaignStage_ChoosesMechAndSpawnsFacingTheObjective()
        {
            Play play = new Play();
            PlayerPrefsX.SetBool("TutorialCompleted", true);
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager SingleMenu", "click Stage1 Highlight 1");
            Assert.True(Play.Find("StageMarker1").activeSelf);
            Assert.Null(Play.Find("StageMarker0"));
            play.Do("click NetworkManager LoadLevel 1", "wait 1");
            // The two lines must come back to back: only the character panel, followed by the mech
            // prompt. No help overlay follows, because the tutorial is done.
            Assert.Contains("panels: MENU_CHARACTER\ninfo: Choose your mech\n", play.Show());
            Assert.Null(Play.Find("HelpOverlay"));
            // Starting from index 1, NextCharacter is expected to give index 0.
            play.Do("click NetworkManager SelectCharacter 1", "click PlayerMech(Clone) NextCharacter");
            Assert.Equal(0, Play.Manager.localPlayer.mechCharacterStats.characterIndex);
            // One second after RespawnPlayer the sphere section is still fading in (lerp 0.2 to
            // 0.8) and the mech is not yet alive. After 1.5 more seconds it is alive at the origin
            // with 1000 of 1000 health and 30 rounds, facing +z within one degree.
            play.Do("click NetworkManager RespawnPlayer", "wait 1");
            Assert.InRange(Sphere_Section.sphere_Section.lerp, 0.2f, 0.8f);
            Assert.False(Play.Manager.localPlayerAlive);
            play.Do("wait 1.5");
            Assert.Contains("player: health 1000/1000 ammo 30 position (0, 0, 0) alive", play.Show());
            Assert.Contains("MENU_GAMEPLAY", play.Screen);
            Assert.True(Vector3.Angle(Vector3.forward, GameCameraRigTrack.instance.transform.forward) < 1f);
        }

        /// <summary>
        /// Holding Vertical at 1 for 2.5 seconds moves the mech 3.5 to 4 units along z, about 1.4
        /// to 1.6 units a second. Meanwhile the track texture scrolls and the camera rig stays
        /// within half a unit of the mech.
        /// </summary>
        [Fact]
        public void PlayerMech_DrivesTurnsCameraFiresHitsAndCloaks()
        {
            Play play = new Play();
            play.Campaign(1);
            MechPlayerController mech = Play.Manager.localPlayer;
            Material tracks = mech.transform.FindChild("Character0").FindChild("Tracks").GetComponent<Renderer>().material;
            play.Do("axis Vertical 1", "wait 2.5", "axis Vertical 0");
            Assert.InRange(mech.transform.position.z, 3.5f, 4f);
            Assert.NotEqual(0f, tracks.GetTextureOffset("_MainTex").y);
            Assert.True(Vector3.Distance(GameCameraRigTrack.instance.transform.position, mech.transform.position) < 0.5f);
            // Half a second of HorizontalR at 1 turns the rig 20 to 40 degrees, so about 40 to 80
            // degrees a second. The following half second at -1 turns it back before firing.
            play.Do("axis HorizontalR 1", "wait 0.5", "axis HorizontalR 0");
            Assert.InRange(GameCameraRigTrack.instance.transform.rotation.eulerAngles.y, 20f, 40f);
            // One second of fire takes the 30-round magazine down to 24 to 26, about five rounds a
            // second, and kills the one enemy ahead.
            play.Do("axis HorizontalR -1", "wait 0.5", "axis HorizontalR 0", "press Fire", "wait 1");
            Assert.InRange(mech.ammo, 24, 26);
            Assert.Equal(1, Stage_Clear.stageClear.killedEnemies);
            // Cloak sets the Cloaked tag, and any Hit message must drop the cloak and restore the
            // Player tag.
            play.Do("release Fire", "press Cloak", "wait 0.1", "release Cloak");
            Assert.Equal("Cloaked", mech.tag);
            mech.SendMessage("Hit", 10f);
            Assert.Equal("Player", mech.tag);
        }

        /// <summary>
        /// Driving 2.5 seconds forward brings the player into range of the infantry spawner. The
        /// spawner places a single 500-health enemy within 1.5 units of (0, 0, 8).
        /// </summary>
        [Fact]
        public void Enemies_SpawnInRangeChaseShootDieAndAreCounted()
        {
            Play play = new Play();
            play.Campaign(1);
            play.Do("axis Vertical 1", "wait 2.5", "axis Vertical 0", "wait 1.5");
            GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy").Single(e => e.GetComponent<EnemyInfantry>() != null);
            Assert.Equal(500f, enemy.GetComponent<Health>().health);
            Assert.True(Vector3.Distance(enemy.transform.position, new Vector3(0, 0, 8)) < 1.5f);
            // After closing in, the enemy has shot the player but is itself unhurt at 500. It
            // keeps 0.7 to 1.1 units from the player.
            play.Do("axis Vertical 1", "wait 2", "axis Vertical 0", "wait 3");
            Assert.True(Play.Manager.localPlayer.GetComponent<Player_SyncHealth>().health < 1000f);
            Assert.Equal(500f, enemy.GetComponent<Health>().health);
            Assert.InRange(Vector3.Distance(enemy.transform.position, Play.Manager.localPlayer.transform.position), 0.7f, 1.1f);
            // The enemy must follow the player sideways to an x above 0.3.
            play.Teleport(1.5f, Play.Manager.localPlayer.transform.position.z, 1);
            Assert.True(enemy.transform.position.x > 0.3f);
            // 1000 is twice the enemy's 500 health, so it dies. The kill counter reads 1 and the
            // enemy object is left inactive.
            enemy.GetComponent<Health>().Hit(1000f);
            play.Do("wait 0.5");
            Assert.Equal(1, Stage_Clear.stageClear.killedEnemies);
            Assert.False(enemy.activeSelf);
        }

        /// <summary>
        /// Two 100 hits in one frame count once, leaving 900 of 1000, and spawn a single hit
        /// number. The HealthUI child hides again within 1.1 seconds.
        /// </summary>
        [Fact]
        public void Health_OneHitAFrameBarForASecondHitNumbersAndDeathEffects()
        {
            Play play = new Play();
            play.Campaign(1);
            Health objective = Play.Find("Objective").GetComponent<Health>();
            objective.Hit(100f);
            objective.Hit(100f);
            Assert.Equal(900f, objective.health);
            Assert.True(objective.transform.FindChild("HealthUI").gameObject.activeSelf);
            Assert.Single(Object.FindObjectsOfType<FaceCameraHit>());
            play.Do("wait 1.1");
            Assert.False(objective.transform.FindChild("HealthUI").gameObject.activeSelf);
            // ShieldMesh appears only after its generator takes a hit. The final 900 hit takes the
            // objective from 900 to 0, which within 0.2 seconds spawns an energy dome and removes
            // the objective.
            Assert.Null(Play.Find("ShieldMesh"));
            Play.Find("ShieldGenerator").SendMessage("Hit", 50f);
            Assert.True(Play.Find("ShieldMesh").activeSelf);
            objective.Hit(900f);
            play.Do("wait 0.2");
            Assert.NotEmpty(Object.FindObjectsOfType<Energy_Dome>());
            Assert.Null(Play.Find("Objective"));
        }

        /// <summary>
        /// A 960 hit leaves 40 of 1000, which turns on the Smoke child and turns the left eye
        /// camera background red. Healing 100 gives 140, and 10.5 seconds without damage recharges
        /// to the full 1000.
        /// </summary>
        [Fact]
        public void PlayerHealth_DamageHealRechargeSmokeFlashAndDeath()
        {
            Play play = new Play();
            play.Campaign(1);
            Player_SyncHealth health = Play.Manager.localPlayer.GetComponent<Player_SyncHealth>();
            Play.Manager.localPlayer.SendMessage("Hit", 960f);
            play.Do("wait 0.1");
            Assert.Equal(40f, health.health);
            Assert.True(health.transform.FindChild("Smoke").gameObject.activeSelf);
            Assert.Equal(new Color(1, 0, 0, 1), Play.Find("EyeLeft").GetComponent<Camera>().backgroundColor);
            health.Heal(100f);
            Assert.Equal(140f, health.health);
            play.Do("wait 10.5");
            Assert.Equal(1000f, health.health);
            // A 1000 hit kills at once, showing Mech Destroyed and a " down" marker. 2.1 seconds
            // later the character menu is back and the stage's respawn count is 1.
            Play.Manager.localPlayer.SendMessage("Hit", 1000f);
            play.Do("wait 0.1");
            Assert.Contains("info: Mech Destroyed", play.Show());
            Assert.Contains(" down", play.Screen);
            play.Do("wait 2.1");
            Assert.Contains("panels: MENU_CHARACTER\n", play.Show());
            Assert.Equal(1, Stage_Clear.stageClear.respawns);
        }

        /// <summary>
        /// The guard's shield is up at the start and gone after one second. With the player at (-3,
        /// 0, 6) the guard drives from its home at (-6, 0, 6), raises a barrel, hits the player and
        /// leaves 32 to 35 ammo. Once the player is at (0, 0, -6) it must be home within 0.1 units
        /// after 8 seconds, with no barrel out.
        /// </summary>
        [Fact]
        public void GuardMech_ShieldsChasesFiresAndReturnsHome()
        {
            Play play = new Play();
            play.Campaign(1);
            GameObject guard = Play.Find("Guard");
            Assert.NotNull(Play.Find("GuardShield"));
            play.Do("wait 1");
            Assert.Null(Play.Find("GuardShield"));
            Play.Manager.localPlayer.transform.position = new Vector3(-3, 0, 6);
            play.Do("wait 0.5");
            Assert.True(guard.transform.position.x > -6f);
            Assert.NotNull(Play.Find("GuardBarrel0") ?? Play.Find("GuardBarrel1"));
            play.Do("wait 1");
            Assert.True(Play.Manager.localPlayer.GetComponent<Player_SyncHealth>().health < 1000f);
            Assert.InRange(guard.GetComponent<MechEnemyController>().ammo, 32f, 35f);
            Play.Manager.localPlayer.transform.position = new Vector3(0, 0, -6);
            play.Do("wait 8");
            Assert.True(Vector3.Distance(guard.transform.position, new Vector3(-6, 0, 6)) < 0.1f);
            Assert.Null(Play.Find("GuardBarrel0"));
        }

        /// <summary>
        /// After snapping, the pickup rests at y -0.6 to three decimals. Touching it after a 500
        /// hit restores 1000 and hides its renderer, and two seconds later it is destroyed.
        /// </summary>
        [Fact]
        public void Pickups_SnapToGroundHealHideAndDespawn()
        {
            Play play = new Play();
            play.Campaign(1);
            GameObject pickup = Play.Find("HealthPickup");
            Assert.Equal(-0.6f, pickup.transform.position.y, 3);
            Player_SyncHealth health = Play.Manager.localPlayer.GetComponent<Player_SyncHealth>();
            health.TakeHit(500f);
            Play.Manager.localPlayer.transform.position = pickup.transform.position;
            play.Do("wait 0.1");
            Assert.Equal(1000f, health.health);
            Assert.False(pickup.GetComponent<Renderer>().enabled);
            play.Do("wait 2");
            // Uses == rather than Assert.Null, because the variable still holds the reference and
            // only UnityEngine.Object's overloaded equality reports a destroyed object as null.
            Assert.True(pickup == null);
        }

        /// <summary>
        /// Within half a second, a 1000 hit on the objective removes the pylon and plays
        /// objectiveDestroyed. It also saves stage 1 in CampaignScoreCompleted, posts a campaign
        /// leaderboard score and freezes time under the level clear panel.
        /// </summary>
        [Fact]
        public void StageClear_ObjectiveDestroyedSavesStageAndShowsLevelClear()
        {
            Play play = new Play();
            play.Campaign(1);
            Play.Find("Objective").GetComponent<Health>().Hit(1000f);
            play.Do("wait 0.5");
            Assert.Null(Play.Find("Pylon"));
            Assert.Equal("objectiveDestroyed", Play.Find("UISounds").GetComponent<AudioSource>().clip.name);
            Assert.True(PlayerPrefsX.GetBoolArray("CampaignScoreCompleted")[1]);
            Assert.NotEmpty(DreamloService.GetScores("leaderboard"));
            Assert.Contains("panels: MENU_LEVELCLEAR\n", play.Show());
            Assert.Equal(0, Time.timeScale);
        }

        /// <summary>
        /// EndlessMenu must leave PhotonNetwork offline yet in a room. killedEnemies is forced to 3
        /// so that the death saves 3 as the best.
        /// </summary>
        [Fact]
        public void Endless_DeathEndsTheRunAndSavesTheBest()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager EndlessMenu");
            Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.inRoom);
            Assert.Contains("panels: MENU_ENDLESS\n", play.Show());
            play.Do("click NetworkManager LoadLevel 1", "wait 1", "click NetworkManager SelectCharacter 0", "click NetworkManager RespawnPlayer", "wait 2.5");
            Stage_Clear.stageClear.killedEnemies = 3;
            Play.Manager.localPlayer.SendMessage("Hit", 1000f);
            play.Do("wait 0.1");
            Assert.Equal(3, PlayerPrefs.GetInt("EndlessBest"));
            Assert.Contains("panels: MENU_LEVELCLEAR\n", play.Show());
            play.Do("click NetworkManager UpdateEndlessScores");
            // A row is the device name padded with spaces or cut to exactly 12 characters, then a
            // newline, then the score. A name "Desk" gives "Desk" plus 8 spaces, a newline and 3.
            Assert.StartsWith(SystemInfo.deviceName.PadRight(12).Substring(0, 12) + "\n3", Play.Manager.scoreBoardEndlessPlayer[0]);
        }

        /// <summary>
        /// The campaign board holds 120 and the multiplayer board 300. The score menu first shows
        /// the campaign board in Scores1to5, with the first glow at partial alpha 0.2 seconds in,
        /// and UpdateScores on the menu switches the same text to the multiplayer board.
        /// </summary>
        [Fact]
        public void Leaderboards_ScoreMenuShowsCampaignThenMultiBoard()
        {
            Play play = new Play();
            Play.Manager.WriteLeaderBoard("leaderboard", 120);
            Play.Manager.WriteLeaderBoard("leaderboardMultiplayer", 300);
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager MenuScore");
            Text top = Play.Find("Scores1to5").GetComponent<Text>();
            Assert.StartsWith(SystemInfo.deviceName.PadRight(12).Substring(0, 12) + "\n120", top.text);
            play.Do("wait 0.2");
            Assert.InRange(Play.Find("ScoreGlow0").GetComponent<Image>().color.a, 0.55f, 0.8f);
            play.Do("click MENU_SCORE UpdateScores");
            Assert.StartsWith(SystemInfo.deviceName.PadRight(12).Substring(0, 12) + "\n300", top.text);
        }

        /// <summary>
        /// After 4 seconds the lobby reports the us server. Creating a stage 1 game opens the wait
        /// panel, with the avatar's name tag showing the device name. A simulated peer raises the
        /// player list to 2, and its departure is announced by name.
        /// </summary>
        [Fact]
        public void MultiplayerLobby_ConnectCreatePeersJoinAndLeave()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager MultiMenu", "wait 4");
            Assert.Contains("info: Connected to us server", play.Show());
            play.Do("click NetworkManager CreateNewMultiGame 1", "wait 2");
            Assert.Contains("panels: MENU_MULTI_WAIT\n", play.Show());
            Assert.Equal(1, Play.Manager.currentLevel);
            Assert.Equal(SystemInfo.deviceName, Play.Manager.localAvatar.GetComponentInChildren<TextMesh>().text);
            play.Do("peer join Alice");
            Assert.Equal(2, PhotonNetwork.playerList.Length);
            play.Do("peer leave Alice");
            Assert.Contains("info: Alice left the game", play.Show());
        }

        /// <summary>
        /// StartMatch closes the room and sets a 315-second timer, so a 316-second wait ends the
        /// match. Leading 5 to 0, the local player gets 100 MultiScore, and the list shows each
        /// name (the local one through ShortUserName) with its score.
        /// </summary>
        [Fact]
        public void MultiplayerMatch_TimerEndsInLevelClearAndLeaderScores()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager MultiMenu", "wait 4", "click NetworkManager CreateNewMultiGame 1",
                "wait 2", "peer join Alice", "click NetworkManager StartMatch");
            Assert.False(PhotonNetwork.room.IsOpen);
            Assert.Equal(315f, Play.Manager.matchTime);
            PhotonNetwork.player.AddScore(5);
            play.Do("wait 316");
            Assert.Contains("MENU_LEVELCLEAR", play.Show());
            Assert.Equal(100, PlayerPrefs.GetInt("MultiScore"));
            string rows = Engine.Objects.Single(o => o.name == "PlayerList").GetComponent<Text>().text;
            Assert.StartsWith(SystemInfo.deviceName.ShortUserName() + "\n Score: 5\nAlice\n Score: 0\n", rows);
            Assert.EndsWith("000", rows);
        }

        /// <summary>
        /// The EU button reconnects and reports the eu server after 4 seconds, and reopening the
        /// region menu shows eu as current.
        /// </summary>
        [Fact]
        public void Region_SelectRegionReconnectsThere()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager RegionMenu", "click RegionEU ChangeRegion", "wait 4");
            Assert.Contains("info: Connected to eu server", play.Show());
            play.Do("click NetworkManager RegionMenu");
            Assert.Equal("eu", Play.Find("CurrentRegion").GetComponent<Text>().text);
        }

        /// <summary>
        /// InviteFriends must record a room description containing the room name and open exactly
        /// one invite flow.
        /// </summary>
        [Fact]
        public void InviteFriends_DescribesPrivateRoomWithTheGameRoom()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager MultiMenu", "wait 4", "click NetworkManager CreateNewMultiGame 1",
                "wait 2", "click NetworkManager InviteFriends", "wait 0.1");
            Assert.Contains(PhotonNetwork.room.Name, Oculus.Platform.Rooms.descriptions.Values);
            Assert.Single(Oculus.Platform.Rooms.invitableFlows);
        }

        /// <summary>
        /// DebugUnlock sets the tutorial flag and every entry of CampaignScoreCompleted, and the
        /// main menu returns after 1.5 seconds. DebugReset clears the tutorial flag and returns to
        /// the same menu.
        /// </summary>
        [Fact]
        public void Debug_UnlockOpensStagesAndResetClearsThem()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager MenuDev", "click NetworkManager DebugUnlock", "wait 1.5");
            Assert.True(PlayerPrefsX.GetBool("TutorialCompleted"));
            Assert.All(PlayerPrefsX.GetBoolArray("CampaignScoreCompleted"), Assert.True);
            Assert.Contains("panels: MENU_MAIN\n", play.Show());
            play.Do("click NetworkManager DebugReset", "wait 1.5");
            Assert.False(PlayerPrefsX.GetBool("TutorialCompleted"));
            Assert.Contains("panels: MENU_MAIN\n", play.Show());
        }

        /// <summary>
        /// The first antialiasing change gives 2 and reports it, the render scale step gives 1.25,
        /// and the FPS text is refreshed within 0.2 seconds.
        /// </summary>
        [Fact]
        public void Settings_CycleAntialiasingRenderScaleQualityAndAimOption()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager MenuDev", "click AAButton Change");
            Assert.Equal(2, QualitySettings.antiAliasing);
            Assert.Contains("info: Antialiasing set to:2", play.Show());
            play.Do("click RenderScaleButton Change");
            Assert.Equal(1.25f, UnityEngine.VR.VRSettings.renderScale);
            play.Do("wait 0.2");
            Assert.Contains(" fps", Play.Find("FPSText").GetComponent<Text>().text);
            // Quality 2 is saved and its QualityMedium button is disabled, so the current level
            // can't be picked again. Hovering an enabled button plays highlight.
            play.Do("click NetworkManager MenuOptions", "click MENU_OPTIONS ChangeQuality 2");
            Assert.Equal(2, PlayerPrefs.GetInt("Quality"));
            Assert.False(Play.Find("QualityMedium").GetComponent<Button>().interactable);
            play.Do("hover QualityLow");
            Assert.Equal("highlight", Play.Find("UISounds").GetComponent<AudioSource>().clip.name);
            play.Do("click AimOption Change");
            Assert.True(AimOptionEnableDisable.aimOption);
        }

        /// <summary>
        /// The map camera renders into the shared foreground texture that MapFG also shows, 8 to 12
        /// times a second. The map panel sits just in front, at z between -0.5 and -0.01.
        /// </summary>
        [Fact]
        public void Map_RendersTexturesAndRefreshesTheForeground()
        {
            Play play = new Play();
            play.Campaign(1);
            Camera mapCamera = Play.Find("MapCamera").GetComponent<Camera>();
            Assert.Same(Map_Refresh.FGRenderTexture, mapCamera.targetTexture);
            Assert.Same(Map_Refresh.FGRenderTexture, Play.Find("MapFG").GetComponent<RawImage>().texture);
            int renders = mapCamera.renderCount;
            play.Do("wait 1");
            Assert.InRange(mapCamera.renderCount - renders, 8, 12);
            Assert.InRange(Play.Find("MapPanel").transform.position.z, -0.5f, -0.01f);
            Camera background = Play.Find("MapBGCamera").GetComponent<Camera>();
            // Setting RefreshImage forces exactly one background render, after which the
            // background camera's target texture is cleared again.
            Host.Build.Set(background.GetComponent<MapBG>(), "RefreshImage", true);
            play.Do("wait 0.05");
            Assert.Equal(1, background.renderCount);
            Assert.Null(background.targetTexture);
            // Taking the objective texture places ObjectiveCamera at (0, 0, 16) and leaves Rock5's
            // renderer on.
            play.Do("click MapCamera TakeObjectiveTexture");
            Assert.Same(Map_Refresh.ObjectiveRenderTexture, Play.Find("MapObjective").GetComponent<RawImage>().texture);
            Assert.Equal(new Vector3(0, 0, 16), Play.Find("ObjectiveCamera").transform.position);
            Assert.True(Play.Find("Rock5").GetComponent<Renderer>().enabled);
            // The refresh must survive the camera being disabled and re-enabled, again giving 8 to
            // 12 renders a second.
            mapCamera.gameObject.SetActive(false);
            play.Do("wait 0.2");
            mapCamera.gameObject.SetActive(true);
            renders = mapCamera.renderCount;
            play.Do("wait 1", "click MapCamera TakeObjectiveTexture");
            Assert.InRange(mapCamera.renderCount - renders, 8, 12);
            Assert.NotNull(Play.Find("MapObjective").GetComponent<RawImage>().texture);
        }

        /// <summary>
        /// On stage 3 the section starts fully faded in (lerp 1) with a culling offset of 4 and
        /// CLIP_SPHERE on. With nothing hit, HitPoint sits 4 units along the hand's forward.
        /// </summary>
        [Fact]
        public void Culling_SphereSectionFadesInAndHidesFarObjects()
        {
            Play play = new Play();
            play.Campaign(3);
            Assert.Equal(1f, Sphere_Section.sphere_Section.lerp);
            Assert.Equal(4f, CustomShaders.cullingOffset, 3);
            Assert.True(Shader.IsKeywordEnabled("CLIP_SPHERE"));
            Assert.True(Play.Find("Rock2").GetComponent<Renderer>().enabled);
            Assert.True(Play.Find("Rock5").GetComponent<Renderer>().enabled);
            Assert.False(RayCast_Pointer.raycastPointer.hit);
            Transform hand = Play.Find("Hand").transform;
            Assert.True(Vector3.Distance(hand.position + hand.forward * 4, Play.Find("HitPoint").transform.position) < 0.01f);
            // After 11.5 seconds of driving forward the pointer hits the objective's collider,
            // with HitPoint at z 15.5.
            play.Do("axis Vertical 1", "wait 11.5", "axis Vertical 0");
            Assert.Same(Play.Find("Objective").GetComponent<Collider>(), RayCast_Pointer.raycastPointer.hitObject);
            Assert.Equal(15.5f, Play.Find("HitPoint").transform.position.z, 3);
            // LampLight exists with the player at (3, 0, 3). Moving to (0, 0, -10) removes it,
            // hides Rock2 and stops the chimney smoke.
            Play.Manager.localPlayer.transform.position = new Vector3(3, 0, 3);
            play.Do("wait 1");
            Assert.NotNull(Play.Find("LampLight"));
            Play.Manager.localPlayer.transform.position = new Vector3(0, 0, -10);
            play.Do("wait 2");
            Assert.False(Play.Find("Rock2").GetComponent<Renderer>().enabled);
            Assert.Null(Play.Find("LampLight"));
            Assert.False(Play.Find("ChimneySmoke").GetComponent<ParticleSystem>().isPlaying);
            // A walker 1.5 across and 4.4 ahead of the player falls outside the section. Its
            // renderer goes off, and its Indicator moves to the section point, aimed at the walker
            // within one degree.
            EnemyWalker walker = play.Spawned<EnemyWalker>();
            Assert.True(walker.GetComponentInChildren<Renderer>().enabled);
            walker.transform.position = Play.Manager.localPlayer.transform.position + new Vector3(1.5f, 0, 4.4f);
            play.Do("wait 0.3");
            Assert.False(walker.GetComponentInChildren<Renderer>().enabled);
            Transform indicator = walker.transform.FindChild("Indicator");
            Assert.Equal(CustomShaders.sectionPoint, indicator.position);
            Assert.True(Vector3.Angle(indicator.forward, walker.transform.position - CustomShaders.sectionPoint) < 1f);
        }

        /// <summary>
        /// Billboards and hit numbers face along the line from the camera to themselves, the sky
        /// dome sits one unit below the camera, the horizon sits at it, and the compass copies its
        /// rotation. CURVEDUI uses the main camera, and the compass renderer is off while paused.
        /// </summary>
        [Fact]
        public void CameraFacing_BillboardsAndFollowersTrackTheCamera()
        {
            Play play = new Play();
            play.Campaign(1);
            Transform camera = Play.Find("CAMERA").transform;
            Transform billboard = Play.Find("Billboard").transform;
            Assert.True(Vector3.Angle(billboard.forward, billboard.position - camera.position) < 1f);
            Assert.Equal(camera.position + new Vector3(0, -1, 0), Play.Find("SkyDome").transform.position);
            Assert.Equal(camera.position, Play.Find("Horizon").transform.position);
            Assert.Equal(camera.rotation, Play.Find("Compass").transform.rotation);
            Assert.Same(Camera.main, Play.Find("CURVEDUI").GetComponent<Canvas>().worldCamera);
            Assert.Null(Play.Find("NameTag"));
            Play.Find("Objective").GetComponent<Health>().Hit(10f);
            play.Do("wait 0.05");
            Transform hit = Object.FindObjectsOfType<FaceCameraHit>().Single().transform;
            Assert.True(Vector3.Angle(hit.forward, hit.position - camera.position) < 1f);
            play.Do("click NetworkManager PauseMenu");
            play.Do("wait 0.05");
            Assert.False(Play.Find("Compass").GetComponent<SpriteRenderer>().enabled);
            // ResetCamera after a turn restores the identity rotation. MatchVector to +x is still
            // more than 45 degrees off after 0.2 seconds and within one degree after 0.6.
            play.Do("click NetworkManager GameMenu", "axis HorizontalR 1", "wait 0.5", "axis HorizontalR 0", "click CameraRig ResetCamera");
            Assert.Equal(Quaternion.identity, GameCameraRigTrack.instance.transform.rotation);
            GameCameraRigTrack.instance.MatchVector(Vector3.right);
            play.Do("wait 0.2");
            Assert.True(Vector3.Angle(Vector3.right, GameCameraRigTrack.instance.transform.forward) > 45f);
            play.Do("wait 0.4");
            Assert.True(Vector3.Angle(Vector3.right, GameCameraRigTrack.instance.transform.forward) < 1f);
        }

        /// <summary>
        /// The radar turns 80 to 100 degrees in one second, the drone leaves (-5, 2, 10), and the
        /// flyer stays 1.75 to 2.25 high. The guard's wheel turns to a negative local x while it
        /// drives, and 0.3 seconds after the objective dies the dome is still growing, with scale
        /// between 0 and 2.
        /// </summary>
        [Fact]
        public void Motion_RotatesDriftsBobsAndAnimatesEffects()
        {
            Play play = new Play();
            play.Campaign(1);
            Quaternion radar = Play.Find("Radar").transform.rotation;
            play.Do("wait 1");
            Assert.InRange(Vector3.Angle(radar * Vector3.forward, Play.Find("Radar").transform.forward), 80f, 100f);
            Assert.NotEqual(new Vector3(-5, 2, 10), Play.Find("Drone").transform.position);
            Assert.InRange(Play.Find("Flyer").transform.position.y, 1.75f, 2.25f);
            Play.Manager.localPlayer.transform.position = new Vector3(-3, 0, 6);
            play.Do("wait 1");
            Assert.InRange(Play.Find("GuardWheel").transform.localRotation.x, -1f, -0.01f);
            Play.Find("Objective").GetComponent<Health>().Hit(1000f);
            play.Do("wait 0.3");
            Energy_Dome dome = Object.FindObjectsOfType<Energy_Dome>().Single();
            Assert.True(dome.transform.localScale.x > 0f && dome.transform.localScale.x < 2f);
        }

        /// <summary>
        /// Water and glass get render queues 3100 and 3200, and the main camera renders depth.
        /// PlayerSpawn0 is gone but its entry in spawnPoints is kept. UpdateList then lists Ground
        /// and DestroySceneObjects removes it.
        /// </summary>
        [Fact]
        public void SceneHelpers_TrackRootsSetQueuesAndRecordSpawns()
        {
            Play play = new Play();
            play.Campaign(1);
            Assert.Equal(3100, Play.Find("Water").GetComponent<Renderer>().material.renderQueue);
            Assert.Equal(3200, Play.Find("Glass").GetComponent<Renderer>().material.renderQueue);
            Assert.Equal(DepthTextureMode.Depth, Camera.main.depthTextureMode);
            Assert.Null(Play.Find("PlayerSpawn0"));
            Assert.NotNull(Player_Spawn.spawnPoints[0]);
            play.Do("click SceneTracker UpdateList");
            Assert.Contains(Play.Find("Ground"), SceneTracker.instance.sceneObjects);
            play.Do("click SceneTracker DestroySceneObjects", "wait 0.1");
            Assert.Null(Play.Find("Ground"));
        }
    }
}
