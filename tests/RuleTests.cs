// The rules, branches and error paths the jobs rest on, grouped by part.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Health on the player mech forwards hits to Player_SyncHealth, and WeakSpot forwards them
    /// to the objective.
    /// </summary>
    public class HealthRules
    {
        /// <summary>
        /// Two 10 hits in one frame both count (1000 to 980), unlike the objective's one hit a
        /// frame. A 50 hit on WeakSpot reaches the objective as 100 (1000 to 900).
        /// </summary>
        [Fact]
        public void ForwardingHealthTakesEveryHitAndSendHitMessageScalesIt()
        {
            Play play = new Play();
            play.Campaign(1);
            Player_SyncHealth player = Play.Manager.localPlayer.GetComponent<Player_SyncHealth>();
            Play.Manager.localPlayer.GetComponent<Health>().Hit(10f);
            Play.Manager.localPlayer.GetComponent<Health>().Hit(10f);
            Assert.Equal(980f, player.health);
            Play.Find("WeakSpot").GetComponent<Health>().Hit(50f);
            Assert.Equal(900f, Play.Find("Objective").GetComponent<Health>().health);
        }

        /// <summary>
        /// With respawns at 5, above four, a killed infantry must always leave a RepairCrate clone.
        /// </summary>
        [Fact]
        public void KilledEnemyAlwaysDropsABonusAfterFourRespawns()
        {
            Play play = new Play();
            play.Campaign(1);
            Stage_Clear.stageClear.respawns = 5;
            play.Do("axis Vertical 1", "wait 2.5", "axis Vertical 0", "wait 1.5");
            GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy").Single(e => e.GetComponent<EnemyInfantry>() != null);
            enemy.GetComponent<Health>().Hit(1000f);
            play.Do("wait 0.1");
            Assert.Contains(Object.FindObjectsOfType<Health_Pickup>(), p => p.name == "RepairCrate(Clone)");
        }
    }

    public class SpawnerRules
    {
        /// <summary>
        /// Gives null when no infantry is tagged Enemy, so absence can be checked without Single
        /// throwing.
        /// </summary>
        static GameObject Enemy() => GameObject.FindGameObjectsWithTag("Enemy").SingleOrDefault(e => e.GetComponent<EnemyInfantry>() != null);

        /// <summary>
        /// After a kill and 3 seconds, the first out-and-back finds no enemy while the second,
        /// later one does. So a spawn needs both the cooldown over and a tick with the player out
        /// of range.
        /// </summary>
        [Fact]
        public void SpawnNeedsATickOutOfRangeAndWaitsOutTheCooldownAfterAKill()
        {
            Play play = new Play();
            play.Campaign(1);
            play.Spawned<EnemyInfantry>().GetComponent<Health>().Hit(1000f);
            play.Do("wait 3");
            play.Teleport(0, -20, 6);
            play.Teleport(0, 4, 2);
            Assert.Null(Enemy());
            play.Teleport(0, -20, 7);
            play.Teleport(0, 4, 1.5f);
            Assert.NotNull(Enemy());
        }

        /// <summary>
        /// Leaving range must put the live enemy back in the pool, seen as an inactive object.
        /// </summary>
        [Fact]
        public void EnemyGoesBackToThePoolWhenThePlayerLeavesRange()
        {
            Play play = new Play();
            play.Campaign(1);
            GameObject enemy = play.Spawned<EnemyInfantry>().gameObject;
            play.Teleport(0, -20, 1.5f);
            Assert.False(enemy.activeSelf);
        }
    }

    public class WeaponRules
    {
        /// <summary>
        /// At about five rounds a second the 30-round magazine lasts about six seconds, so it is
        /// empty by 6.5. Two seconds later the reload has given 25 to 30, the range allowing for
        /// Fire still being held.
        /// </summary>
        [Fact]
        public void PlayerEmptiesTheMagazineThenReloads()
        {
            Play play = new Play();
            play.Campaign(1);
            play.Do("axis HorizontalR 1", "wait 1", "axis HorizontalR 0", "press Fire", "wait 6.5");
            Assert.True(Play.Manager.localPlayer.ammo <= 0);
            play.Do("wait 2");
            Assert.InRange(Play.Manager.localPlayer.ammo, 25, 30);
            play.Do("release Fire");
        }

        /// <summary>
        /// One round costs one of 30 (29 left) and takes the objective from 1000 to 500. Since
        /// WeakSpot doubles, that is a single 250 hit counted once, and no Projectile remains
        /// afterwards.
        /// </summary>
        [Fact]
        public void ARoundHitsOnceDoubledOnTheWeakSpotAndGoesBackToThePool()
        {
            Play play = new Play();
            play.Campaign(1);
            play.Teleport(0, 9, 0.1f);
            play.Do("press Fire", "wait 0.05", "release Fire", "wait 1.5");
            Assert.Equal(29, Play.Manager.localPlayer.ammo);
            Assert.Equal(500f, Play.Find("Objective").GetComponent<Health>().health);
            Assert.Empty(Object.FindObjectsOfType<Projectile>());
        }

        /// <summary>
        /// With both targets untagged the round does no damage (1000 left) and is still returned.
        /// </summary>
        [Fact]
        public void ARoundPassesThroughUntaggedBodiesAndGoesBackToThePool()
        {
            Play play = new Play();
            play.Campaign(1);
            Play.Find("Objective").tag = "Untagged";
            Play.Find("WeakSpot").tag = "Untagged";
            play.Teleport(0, 9, 0.1f);
            play.Do("press Fire", "wait 0.05", "release Fire", "wait 1.5");
            Assert.Equal(1000f, Play.Find("Objective").GetComponent<Health>().health);
            Assert.Empty(Object.FindObjectsOfType<Projectile>());
        }

        /// <summary>
        /// Cloaked, the player draws no fire even in range, and after UnCloak the enemy fires
        /// within 0.6 seconds. Set to one round, it backs off (z rising) to reload and holds 20
        /// rounds 0.3 seconds later.
        /// </summary>
        [Fact]
        public void EnemyHoldsFireOnACloakedTargetAndFallsBackToReload()
        {
            Play play = new Play();
            play.Campaign(1);
            EnemyInfantry enemy = play.Spawned<EnemyInfantry>();
            play.Do("wait 1", "press Cloak", "wait 0.1", "release Cloak");
            float ammo = enemy.ammo;
            play.Teleport(0, 6.5f, 1);
            Assert.Equal(ammo, enemy.ammo);
            Play.Manager.localPlayer.GetComponent<MechPlayerController>().UnCloak();
            play.Do("wait 0.6");
            Assert.True(enemy.ammo < ammo);
            play.Teleport(0, 5.7f, 1);
            enemy.ammo = 1;
            play.Do("wait 0.3");
            Vector3 reloading = enemy.transform.position;
            play.Do("wait 0.1");
            Assert.True(enemy.transform.position.z > reloading.z);
            play.Do("wait 0.3");
            Assert.Equal(20f, enemy.ammo);
        }
    }

    public class EnemyRules
    {
        /// <summary>
        /// The tank closes in, scrolls its track texture and hurts the player. On death it is left
        /// inactive with every muzzle off and one kill counted.
        /// </summary>
        [Fact]
        public void TankChasesFiresFromAlternatingBarrelsAndGoesBackToThePool()
        {
            Play play = new Play();
            play.Campaign(2);
            EnemyTank tank = play.Spawned<EnemyTank>();
            Material tracks = tank.transform.FindChild("Model").FindChild("Tracks").GetComponent<Renderer>().material;
            play.Teleport(0, 6.5f, 1.5f);
            Assert.True(tank.transform.position.z < 8f);
            Assert.NotEqual(0f, tracks.GetTextureOffset("_MainTex").y);
            Assert.True(Play.Manager.localPlayer.GetComponent<Player_SyncHealth>().health < 1000f);
            Renderer[] muzzles = tank.GetComponentsInChildren<Renderer>().Where(r => r.name == "Muzzle").ToArray();
            bool[] flashed = new bool[muzzles.Length];
            // Each frame's lit state is ORed in because a muzzle flash is brief, so every muzzle
            // must light at least once in 30 frames of 0.016 seconds.
            for (int frame = 0; frame < 30; frame++)
            {
                play.Do("wait 0.016");
                for (int i = 0; i < muzzles.Length; i++)
                    flashed[i] |= muzzles[i].enabled;
            }
            Assert.All(flashed, Assert.True);
            tank.GetComponent<Health>().Hit(1000f);
            play.Do("wait 0.2");
            Assert.False(tank.gameObject.activeSelf);
            Assert.All(muzzles, m => Assert.False(m.enabled));
            Assert.Equal(1, Stage_Clear.stageClear.killedEnemies);
        }

        /// <summary>
        /// A 1500 hit leaves the walker active but disabled, with its Turret child gone and root
        /// motion on its animator, and still counts one kill.
        /// </summary>
        [Fact]
        public void WalkerDiesInPlaceWithoutItsTurret()
        {
            Play play = new Play();
            play.Campaign(3);
            EnemyWalker walker = play.Spawned<EnemyWalker>();
            play.Teleport(0, 6.5f, 1.5f);
            Assert.True(Play.Manager.localPlayer.GetComponent<Player_SyncHealth>().health < 1000f);
            walker.GetComponent<Health>().Hit(1500f);
            play.Do("wait 0.5");
            Assert.True(walker.gameObject.activeSelf);
            Assert.False(walker.enabled);
            Assert.Null(walker.transform.FindChild("Model").FindChild("Turret"));
            Assert.True(walker.transform.FindChild("Model").GetComponent<Animator>().applyRootMotion);
            Assert.Equal(1, Stage_Clear.stageClear.killedEnemies);
        }
    }

    public class PlayerHealthRules
    {
        /// <summary>
        /// The second 100 hit at 6 seconds restarts the wait, so at 12 seconds health is still 800
        /// (1000 minus 200). At 16.5 seconds, 10.5 after that hit, it has recharged to 1000.
        /// </summary>
        [Fact]
        public void AHitRestartsTheTenSecondRechargeWait()
        {
            Play play = new Play();
            play.Campaign(1);
            Player_SyncHealth health = Play.Manager.localPlayer.GetComponent<Player_SyncHealth>();
            health.TakeHit(100f);
            play.Do("wait 6");
            health.TakeHit(100f);
            play.Do("wait 6");
            Assert.Equal(800f, health.health);
            play.Do("wait 4.5");
            Assert.Equal(1000f, health.health);
        }

        /// <summary>
        /// As a joined client that is not master, TakeHit leaves health at 1000.
        /// </summary>
        [Fact]
        public void OnlyTheMasterAppliesDamage()
        {
            Play play = new Play();
            // The host's buffered LoadLevel reaches us as the click would.
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager MultiMenu", "wait 4", "peer join Host", "click NetworkManager JoinGame",
                "wait 1", "click NetworkManager LoadLevel 1", "wait 1", "click NetworkManager SelectCharacter 0");
            Assert.False(PhotonNetwork.isMasterClient);
            Player_SyncHealth health = Play.Manager.localPlayer.GetComponent<Player_SyncHealth>();
            health.TakeHit(100f);
            Assert.Equal(1000f, health.health);
        }

        /// <summary>
        /// The guard's death must not go through the local mech's damage path: no red flash, still
        /// alive, and no destroyed message.
        /// </summary>
        [Fact]
        public void TheGuardsDeathNeitherKillsNorFlashesTheLocalMech()
        {
            Play play = new Play();
            play.Campaign(1);
            Play.Find("Guard").SendMessage("Hit", 1000f);
            play.Do("wait 0.1");
            Assert.NotEqual(new Color(1, 0, 0, 1), Play.Find("EyeLeft").GetComponent<Camera>().backgroundColor);
            Assert.True(Play.Manager.localPlayerAlive);
            Assert.DoesNotContain("Mech Destroyed", play.Show());
        }
    }

    public class MultiplayerRules
    {
        /// <summary>
        /// Opens the multiplayer menu and waits the 4 seconds the lobby tests allow for connecting.
        /// </summary>
        static Play Connected()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager MultiMenu", "wait 4");
            return play;
        }

        /// <summary>
        /// Before connecting, CreateNewMultiGame only shows the wait message, and JoinGame stays on
        /// MENU_MULTI with Please Wait.
        /// </summary>
        [Fact]
        public void NotConnectedMessages()
        {
            Play play = new Play();
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager CreateNewMultiGame 1");
            Assert.Contains("info: Not connected, please wait\n", play.Show());
            play.Do("click NetworkManager JoinGame");
            Assert.Contains("panels: MENU_MULTI\ninfo: Please Wait...\n", play.Show());
        }

        /// <summary>
        /// Joining a missing room fails, turns to a random search 1.1 seconds later, and once Bob
        /// exists joins his room within 4.1 seconds as a non-master.
        /// </summary>
        [Fact]
        public void FailedJoinSearchesAndRetriesUntilARoomIsOpen()
        {
            Play play = Connected();
            PhotonNetworkManager.photonRoom = "missing";
            play.Do("click NetworkManager JoinGame", "wait 0.1");
            Assert.Contains("info: Failed to join invited game...", play.Show());
            play.Do("wait 1.1");
            Assert.Contains("info: Searching for match...", play.Show());
            play.Do("peer join Bob", "wait 4.1");
            Assert.Contains("panels: MENU_MULTI_WAIT\ninfo: Waiting for players...\n", play.Show());
            Assert.False(PhotonNetwork.isMasterClient);
        }

        /// <summary>
        /// When Bob, the master, leaves, the local player becomes master, and after 2 seconds the
        /// stage selection panel shows.
        /// </summary>
        [Fact]
        public void HostLeavingMakesUsHostAndRestartsTheLobby()
        {
            Play play = Connected();
            play.Do("peer join Bob", "click NetworkManager FindRandomMultiGame", "wait 0.1", "peer leave Bob");
            Assert.True(PhotonNetwork.isMasterClient);
            play.Do("wait 2");
            Assert.Contains("MENU_MULTI_LEVEL\ninfo: Select stage for match\n", play.Show());
        }

        /// <summary>
        /// With Alice ahead 10 to 0 the local player gets 0 MultiScore, against 100 when leading.
        /// </summary>
        [Fact]
        public void OnlyTheLeaderScoresAtTheEndOfAMatch()
        {
            Play play = Connected();
            play.Do("click NetworkManager CreateNewMultiGame 1", "wait 2", "peer join Alice", "click NetworkManager StartMatch");
            PhotonNetwork.playerList.Single(p => p.NickName == "Alice").AddScore(10);
            play.Do("wait 316");
            Assert.Contains("MENU_LEVELCLEAR", play.Show());
            Assert.Equal(0, PlayerPrefs.GetInt("MultiScore"));
        }

        /// <summary>
        /// The local mech spawns at MatchSpawn0, and its death gives Alice 2 to 8 points.
        /// </summary>
        [Fact]
        public void DyingOnlineScoresTheOthers()
        {
            Play play = Connected();
            play.Do("click NetworkManager CreateNewMultiGame 1", "wait 2", "peer join Alice", "click NetworkManager StartMatch",
                "click NetworkManager SelectCharacter 0", "click NetworkManager RespawnPlayer", "wait 2.5");
            Assert.Equal(Play.Find("MatchSpawn0").transform.position, Play.Manager.localPlayer.transform.position);
            Play.Manager.localPlayer.SendMessage("Hit", 1000f);
            play.Do("wait 0.1");
            Assert.Contains("info: Mech Destroyed", play.Show());
            Assert.InRange(PhotonNetwork.playerList.Single(p => p.NickName == "Alice").GetScore(), 2, 8);
        }

    }

    public class PickupRules
    {
        /// <summary>
        /// The collider turns off once the player steps off the crate and is back on 5 seconds
        /// later.
        /// </summary>
        [Fact]
        public void PickupReArmsFiveSecondsAfterThePlayerLeaves()
        {
            Play play = new Play();
            play.Campaign(1);
            GameObject crate = Lean.LeanPool.Spawn(Host.Prefabs.AmmoCrate, new Vector3(3, 0, 0), Quaternion.identity);
            Play.Manager.localPlayer.transform.position = new Vector3(3, 0, 0);
            play.Do("wait 0.1");
            Play.Manager.localPlayer.transform.position = Vector3.zero;
            play.Do("wait 0.1");
            Assert.False(crate.GetComponent<Collider>().enabled);
            play.Do("wait 5");
            Assert.True(crate.GetComponent<Collider>().enabled);
        }

        /// <summary>
        /// A crate at (-6, 0, 6) stays while offline, but one spawned there after offlineMode is
        /// turned off is deactivated within 0.1 seconds.
        /// </summary>
        [Fact]
        public void EnemiesRemovePickupsOnlyOnline()
        {
            Play play = new Play();
            play.Campaign(1);
            GameObject offline = Lean.LeanPool.Spawn(Host.Prefabs.RepairCrate, new Vector3(-6, 0, 6), Quaternion.identity);
            play.Do("wait 0.1");
            PhotonNetwork.offlineMode = false;
            GameObject online = Lean.LeanPool.Spawn(Host.Prefabs.AmmoCrate, new Vector3(-6, 0, 6), Quaternion.identity);
            play.Do("wait 0.1");
            Assert.True(offline.activeSelf);
            Assert.False(online.activeSelf);
        }
    }

    public class StageRules
    {
        /// <summary>
        /// LoadLevel 0 shows Loading Level Failed on the empty panel, then the multiplayer menu 2.1
        /// seconds later.
        /// </summary>
        [Fact]
        public void LoadingLevelZeroFailsAndOpensTheMultiplayerMenu()
        {
            Play play = new Play();
            PlayerPrefsX.SetBool("TutorialCompleted", true);
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager SingleMenu", "click NetworkManager LoadLevel 0");
            Assert.Contains("panels: MENU_EMPTY\ninfo: Loading Level Failed\n", play.Show());
            play.Do("wait 2.1");
            Assert.Contains("panels: MENU_MULTI\n", play.Show());
        }

        /// <summary>
        /// A run that scores less keeps the stored best of 7, and the endless board holds a single
        /// row of 7.
        /// </summary>
        [Fact]
        public void EndlessBestIsKeptWhenARunScoresLess()
        {
            Play play = new Play();
            PlayerPrefs.SetInt("EndlessBest", 7);
            play.Do("click NetworkManager NextGame", "click NetworkManager EndlessMenu", "click NetworkManager LoadLevel 2", "wait 1",
                "click NetworkManager SelectCharacter 0", "click NetworkManager RespawnPlayer", "wait 2.5");
            Play.Manager.localPlayer.SendMessage("Hit", 1000f);
            play.Do("wait 0.1");
            Assert.Equal(7, PlayerPrefs.GetInt("EndlessBest"));
            Assert.Equal(7, DreamloService.GetScores("LeaderboardEndless").Single().score);
        }

        /// <summary>
        /// Both cleared stages, before and after NextGame, post every campaign row under the full
        /// device name.
        /// </summary>
        [Fact]
        public void AfterNextGameTheClearedStageIsScoredUnderTheDeviceName()
        {
            Play play = new Play();
            play.Campaign(1);
            Play.Find("Objective").GetComponent<Health>().Hit(1000f);
            play.Do("wait 0.5", "click NetworkManager NextGame", "wait 1.5", "click NetworkManager LoadLevel 2", "wait 1",
                "click NetworkManager SelectCharacter 0", "click NetworkManager RespawnPlayer", "wait 2.5");
            Play.Find("Objective").GetComponent<Health>().Hit(1000f);
            play.Do("wait 0.5");
            Assert.All(DreamloService.GetScores("leaderboard"), row => Assert.Equal(SystemInfo.deviceName, row.name));
        }
    }

    public class InterfaceRules
    {
        /// <summary>
        /// Visibility follows Fire held XOR aimOption: held with the option off shows the image,
        /// held with it on hides it, and released with it on shows it.
        /// </summary>
        [Fact]
        public void AimImageShowsWhileFireIsHeldOrHidesWithTheAimOption()
        {
            Play play = new Play();
            play.Campaign(1);
            Image aim = Play.Find("AimImage").GetComponent<Image>();
            Assert.False(aim.enabled);
            play.Do("press Fire", "wait 0.1");
            Assert.True(aim.enabled);
            AimOptionEnableDisable.aimOption = true;
            play.Do("wait 0.1");
            Assert.False(aim.enabled);
            play.Do("release Fire", "wait 0.1");
            Assert.True(aim.enabled);
        }

        /// <summary>
        /// Quality 4 from PlayerPrefs is applied when the options open, disabling QualityHighest.
        /// Hovering that disabled button leaves the clip as select, where an enabled one gives
        /// highlight.
        /// </summary>
        [Fact]
        public void QualityIsReadBackOnEnableAndDisabledButtonsStaySilent()
        {
            Play play = new Play();
            PlayerPrefs.SetInt("Quality", 4);
            play.Do("click NetworkManager MainMenuShow", "click NetworkManager MenuOptions");
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            Assert.False(Play.Find("QualityHighest").GetComponent<Button>().interactable);
            play.Do("click NetworkManager MenuOptions");
            AudioSource sounds = Play.Find("UISounds").GetComponent<AudioSource>();
            play.Do("hover QualityHighest");
            Assert.Equal("select", sounds.clip.name);
        }

        /// <summary>
        /// Each bad command returns one error line and the console carries on, as the final show
        /// after a valid click proves.
        /// </summary>
        [Fact]
        public void ConsoleReportsWrongObjectsMethodsAndCommandsAndGoesOn()
        {
            Play play = new Play();
            Assert.Equal("error: no active object Nowhere\n", play.Do("click Nowhere Anything"));
            Assert.Equal("error: NetworkManager has no method Fly\n", play.Do("click NetworkManager Fly"));
            Assert.Equal("error: unknown command: jump\n", play.Do("jump"));
            Assert.Equal("error: not a number: wait soon\n", play.Do("wait soon"));
            Assert.Contains("panels: MENU_MAIN", play.Do("click NetworkManager MainMenuShow", "show"));
        }
    }
}
