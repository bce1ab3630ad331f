// The host's scenes (the editor's part): the main menu, the island, the campaign levels and the tutorial.
// Placeholder art: plain renderers and silent clips.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    static class Scenes
    {
        /// <summary>
        /// Serves as the tutorial's level number, as the stage count given to SinglePlayer_Score
        /// and as the last music track index.
        /// </summary>
        public const int TutorialLevel = 20;
        /// <summary>
        /// Level numbers in build order. Their scene indices start at 2.
        /// </summary>
        static readonly int[] Levels = { 1, 2, 3, TutorialLevel };

        // The main menu's camera rig, which the levels' shader test rig reads.
        static GameObject cameraRig;

        /// <summary>
        /// MainMenu takes index 0 and Island index 1. Levels 1, 2, 3 and 20 take indices 2, 3, 4
        /// and 5, under names such as "level_20".
        /// </summary>
        public static void Register()
        {
            SceneManager.Register("MainMenu", 0, BuildMainMenu);
            SceneManager.Register("Island", 1, BuildIsland);
            for (int i = 0; i < Levels.Length; i++)
            {
                // Each iteration copies the level into a fresh local so every lambda captures its
                // own value. A for-loop variable is shared across iterations, so capturing i would
                // leave every lambda seeing Levels.Length.
                int level = Levels[i];
                SceneManager.Register("level_" + level, 2 + i, () => BuildLevel(level));
            }
        }

        static void BuildMainMenu()
        {
            // Reassigned on every menu build. BuildLevel reads it for level 3, so it is null if a
            // level is built before any menu.
            cameraRig = Obj("CameraRig");
            Add<GameCameraRigTrack>(cameraRig, "offset", Vector3.zero);
            Add<Sphere_Section>(cameraRig, "maxRadius", 3f, "cullingOffset", 1f);
            // The camera sits 1.5 up and 2.5 back from the rig.
            GameObject cameraObject = Obj("CAMERA", cameraRig, 0, 1.5f, -2.5f);
            cameraObject.tag = "MainCamera";
            Add<Camera>(cameraObject);
            Add<CameraPosition>(cameraObject);
            Add<RenderDepth>(cameraObject);
            GameObject hand = Obj("Hand", cameraObject, 0.2f, -0.3f, 0.3f);
            Obj("HitPoint", hand);
            // Solid covers everything except layer 2 and GroundOnly covers only the ground. The
            // hand is passed as a GameObject and converted to the field's type.
            Add<RayCast_Pointer>(hand, "aimLayerMask", Solid, "aimLayerMaskNoGameObjects", GroundOnly, "TouchRightHand", hand);
            Add<FollowCamera>(Obj("SkyDome"), "OffSet", new Vector3(0, -1, 0));
            Add<Match_Position>(Obj("Horizon"));
            GameObject compass = Obj("Compass");
            // The SpriteRenderer is created inline and handed to the script.
            Add<LockRotationCamera>(compass, "hideWhenPaused", true, "spriteRenderer", Add<SpriteRenderer>(compass));

            GameObject information = Obj("Information");
            Add<Text>(information);
            Add<Information>(information);
            GameObject sounds = Obj("UISounds");
            Add<AudioSource>(sounds);
            Add<UI_Sounds>(sounds, "selectClip", Clip("select"), "selectUnitClip", Clip("selectUnit"), "unitSelectedClip", Clip("unitSelected"),
                "selectAreaClip", Clip("selectArea"), "areaSelectedClip", Clip("areaSelected"), "highlightClip", Clip("highlight"),
                "objectiveDestroyedClip", Clip("objectiveDestroyed"), "readyClip", Clip("ready"));
            GameObject touchCamera = Obj("TouchCamera");
            // The three view objects are created as children of the touch camera and passed as
            // field values in one call.
            Add<Touch_Camera>(touchCamera, "menuView", Obj("MenuView", touchCamera), "gameView", Obj("GameView", touchCamera),
                "mapView", Obj("MapView", touchCamera));
            Add<Device_Checker>(Obj("DeviceChecker"));
            // stages is 20, the tutorial's level number.
            Add<SinglePlayer_Score>(Obj("SinglePlayerScore"), "stages", TutorialLevel);
            Add<dreamloLeaderBoard>(Obj("CampaignBoard"));
            Add<dreamloLeaderMultiBoard>(Obj("MultiBoard"));
            Add<dreamloLeaderEndlessBoard>(Obj("EndlessBoard"));

            GameObject manager = Obj("NetworkManager");
            GameObject music = Obj("Music", manager);
            Add<PhotonView>(manager);
            // 21 entries, track0 through track20.
            AudioClip[] tracks = new AudioClip[TutorialLevel + 1];
            for (int i = 0; i < tracks.Length; i++)
            {
                tracks[i] = Clip("track" + i);
            }
            // The clips, prefabs and the music AudioSource are built inline. Both scoreboard
            // arrays have 15 slots, matching the three five-row columns that BuildScore creates.
            PhotonNetworkManager networkManager = Add<PhotonNetworkManager>(manager, "OculusID", "", "multiplayers", new string[4], "multiplayerScores", new string[4],
                "avatarPrefab", Prefabs.Avatar, "playerPrefab", Prefabs.PlayerMech, "musicWon", Clip("won"), "musicLost", Clip("lost"),
                "musicTracks", tracks, "musicSource", Add<AudioSource>(music), "eventSystem", Obj("EventSystem"),
                "GameSnapshot", Snapshot("Game"), "PauseSnapShot", Snapshot("Pause"), "VoiceOverSnapShot", Snapshot("VoiceOver"),
                "MenuSnapShot", Snapshot("Menu"), "scoreBoardSinglePlayer", new string[15], "scoreBoardMultiPlayer", new string[15]);

            GameObject curvedUi = Obj("CURVEDUI");
            Add<Canvas>(curvedUi);
            Add<SetEventCamera>(curvedUi);
            // Set after creation because the panels below are parented under this canvas.
            Set(networkManager, "CURVEDUI", curvedUi);
            // Each name serves both as the panel object's name and as the network manager member
            // it is stored in. A name with no matching field or property throws
            // MissingFieldException.
            foreach (string panel in new[] { "MENU_INTRO", "MENU_MAIN", "MENU_SINGLE", "MENU_CHARACTER", "MENU_MULTI", "MENU_MULTI_WAIT",
                "MENU_MULTI_LEVEL", "MENU_HELP", "MENU_GAMEPLAY", "MENU_PAUSE", "MENU_LEVELCLEAR", "MENU_EMPTY", "MENU_EXIT", "MENU_DEV",
                "MENU_OPTIONS", "MENU_REGION", "MENU_SCORE", "MENU_ENDLESS" })
            {
                Set(networkManager, panel, Obj(panel, curvedUi));
            }
            // The panels are read back through the manager's members, so these calls must follow
            // the loop that fills them.
            BuildOptions(networkManager.MENU_OPTIONS);
            BuildDev(networkManager.MENU_DEV);
            BuildScore(networkManager.MENU_SCORE);
            BuildRegion(networkManager.MENU_REGION);
            BuildGameplay(networkManager.MENU_GAMEPLAY);
            Add<Game_Menu_Parent>(networkManager.MENU_PAUSE);
            // Three stage buttons, Stage0 to Stage2, go under the single-player panel.
            for (int stage = 0; stage < 3; stage++)
            {
                Add<HighlightStage>(HoverButton("Stage" + stage, networkManager.MENU_SINGLE));
            }
            Add<Text>(Obj("RegionText", networkManager.MENU_MULTI));
            // Finds the text object created on the previous line by its name and puts GetRegion
            // beside its Text, so both names must stay the same.
            Add<GetRegion>(networkManager.MENU_MULTI.transform.FindChild("RegionText").gameObject);
        }

        static AudioMixerSnapshot Snapshot(string name)
        {
            // The snapshot's name is set so the four snapshots can be told apart.
            return new AudioMixerSnapshot { name = name };
        }

        /// <summary>A button that sounds when the pointer enters it.</summary>
        static GameObject HoverButton(string name, GameObject parent)
        {
            // Returns the button object so callers can add their own script to it. Each button
            // gets an Image, a Button, an EventTrigger and Highlight_Noise_UI.
            GameObject button = Obj(name, parent);
            Add<Image>(button);
            Add<Button>(button);
            Add<EventTrigger>(button);
            Add<Highlight_Noise_UI>(button);
            return button;
        }

        static void BuildOptions(GameObject panel)
        {
            // Four quality buttons are passed as GameObjects and converted to each field's type.
            Add<RenderQualitySwitch>(panel, "lowButton", HoverButton("QualityLow", panel), "medButton", HoverButton("QualityMedium", panel),
                "highButton", HoverButton("QualityHigh", panel), "highestButton", HoverButton("QualityHighest", panel));
            Add<AimOptionEnableDisable>(HoverButton("AimOption", panel));
        }

        static void BuildDev(GameObject panel)
        {
            Add<Set_AA_Dev>(HoverButton("AAButton", panel));
            // A float[] already fits the field, so Convert passes it through unchanged.
            Add<Set_RenderScale_Dev>(HoverButton("RenderScaleButton", panel), "renderScale", new[] { 1f, 1.25f, 1.5f, 0.75f });
            GameObject fps = Obj("FPSText", panel);
            Add<Text>(fps);
            Add<FPS_to_Text>(fps);
            Add<FPSDisplay>(panel);
            GameObject remoteDebug = Obj("RemoteDebug", panel);
            Add<TextMesh>(remoteDebug);
            Add<GearVRRemoteDebug>(remoteDebug);
        }

        static void BuildScore(GameObject panel)
        {
            GameObject[] images = { Obj("ScoreGlow0", panel), Obj("ScoreGlow1", panel) };
            foreach (GameObject image in images)
            {
                // White at half alpha.
                Add<Image>(image, "color", new Color(1, 1, 1, 0.5f));
                Add<Glow_Blink>(image);
            }
            // Three text columns hold rows 1 to 5, 6 to 10 and 11 to 15. The two sprites differ
            // only by name.
            Add<Score_Table>(panel, "scores1to5", Add<Text>(Obj("Scores1to5", panel)), "scores6to10", Add<Text>(Obj("Scores6to10", panel)),
                "scores11to15", Add<Text>(Obj("Scores11to15", panel)), "images", images, "image", Add<Image>(Obj("BoardImage", panel)),
                "campaignSprite", new Sprite { name = "Campaign" }, "multiSprite", new Sprite { name = "Multiplayer" });
        }

        static void BuildRegion(GameObject panel)
        {
            // Each region button carries its own enum value, which passes through Convert
            // unchanged.
            Add<SelectRegion>(HoverButton("RegionEU", panel), "regionCode", CloudRegionCode.eu);
            Add<SelectRegion>(HoverButton("RegionUS", panel), "regionCode", CloudRegionCode.us);
            Add<SelectRegion>(HoverButton("RegionAsia", panel), "regionCode", CloudRegionCode.asia);
            GameObject text = Obj("CurrentRegion", panel);
            Add<Text>(text);
            // Same Text plus GetRegion pairing as on the multiplayer panel.
            Add<GetRegion>(text);
        }

        static void BuildGameplay(GameObject panel)
        {
            GameObject aim = Obj("AimImage", panel);
            Add<Image>(aim);
            Add<Image_HideTouch>(aim, "controlName", "Fire");
            GameObject fireGlow = Obj("FireGlow", panel);
            Add<Image>(fireGlow);
            Add<Glow_Blink>(fireGlow);
            GameObject playerList = Obj("PlayerList", panel);
            Add<Text>(playerList);
            // The background object is a sibling of the list, not its child.
            Add<Player_List>(playerList, "BG", Obj("PlayerListBG", panel));
            GameObject map = Obj("MapPanel", panel);
            Add<Map_Move>(map);
            // The foreground and objective images are children of the map panel.
            GameObject foreground = Obj("MapFG", map);
            Add<RawImage>(foreground);
            Add<FG_Map_Texture>(foreground);
            GameObject objective = Obj("MapObjective", map);
            Add<RawImage>(objective);
            Add<Objective_Map_Texture>(objective);
        }

        static void BuildIsland()
        {
            GameObject island = Obj("Island");
            // The map starts inactive.
            GameObject map = Inactive(Obj("IslandMap", island));
            GameObject[] markers = new GameObject[3];
            for (int i = 0; i < markers.Length; i++)
            {
                // Markers sit at x = 0, 2 and 4 in the map's local space.
                markers[i] = Obj("StageMarker" + i, map, i * 2, 0, 0);
                Add<SpriteRenderer>(markers[i]);
            }
            Add<Island>(island, "map", map, "stageMarkers", markers);
        }

        /// <summary>
        /// A level: ground, spawn, stage rules, one enemy spawner per side, the objective and the map,
        /// a guard mech, a pickup, and the culling, camera-facing, motion and scene-helper scripts.
        /// Level 1 spawns infantry, level 2 tanks, level 3 walkers; level 20 is the tutorial.
        /// </summary>
        static void BuildLevel(int level)
        {
            // Pivots are at the middle of the bodies, on the plane y = 0; the ground lies below them.
            GameObject ground = Obj("Ground", null, 0, -1.1f, 0);
            // Layer 8 puts the ground in GroundOnly. The box is 1 tall and centred at -1.1, so its
            // top face is at y = -0.6.
            ground.layer = Ground;
            Add<BoxCollider>(ground, "size", new Vector3(200, 1, 200));
            GameObject spawn = Obj("SpawnPoint");
            GameObject[] matchSpawns = new GameObject[4];
            for (int i = 0; i < matchSpawns.Length; i++)
            {
                // i % 2 picks x and i < 2 picks z, giving (-1,-1), (1,-1), (-1,1) and (1,1): the
                // corners of a 2 by 2 square around the spawn point.
                matchSpawns[i] = Obj("MatchSpawn" + i, spawn, i % 2 == 0 ? -1 : 1, 0, i < 2 ? -1 : 1);
            }
            Add<Campaign_Spawn>(spawn, "matchSpawns", matchSpawns);
            // Level 2 gets tanks and level 3 walkers. Every other level, including the tutorial,
            // gets infantry.
            GameObject enemy = level == 2 ? Prefabs.Tank : level == 3 ? Prefabs.Walker : Prefabs.Infantry;
            Add<Stage_Clear>(Obj("StageClear"), "spawnableEnemies", new[] { enemy }, "spawnDistance", 5f);
            // One spawner sits 8 units north and one 8 units east of the origin.
            Add<Enemy_Spawner>(Obj("SpawnerNorth", null, 0, 0, 8));
            Add<Enemy_Spawner>(Obj("SpawnerEast", null, 8, 0, 0));

            // The objective sits 16 units north and carries the Enemy tag like the enemies.
            GameObject objective = Obj("Objective", null, 0, 0, 16);
            objective.tag = "Enemy";
            Add<PhotonView>(objective);
            Add<BoxCollider>(objective, "size", new Vector3(1, 3, 1));
            GameObject objectiveModel = Obj("ObjectiveModel", objective);
            Mesh(objectiveModel);
            // The bar sits 2.5 up, above the 3-tall collider's top at 1.5.
            GameObject objectiveUi = Obj("HealthUI", objective, 0, 2.5f, 0);
            // health equals maxHealth, so the objective starts at 1000 of 1000. despawnOnDead is
            // not set here and keeps its default.
            Add<Health>(objective, "health", 1000f, "maxHealth", 1000f, "UI", objectiveUi, "healthDisplayImage", Add<Image>(objectiveUi),
                "explosion", Prefabs.Explosion, "aliveModel", objectiveModel, "faceCameraHit", Prefabs.HitNumber);
            // A weak spot on the objective's front, at the height of the mech's rounds, passes its hits on, doubled.
            GameObject weakSpot = Obj("WeakSpot", objective, 0, 0, -0.6f);
            weakSpot.tag = "Enemy";
            Add<BoxCollider>(weakSpot, "size", new Vector3(0.4f, 0.4f, 0.4f));
            Add<Health>(weakSpot, "faceCameraHit", Prefabs.HitNumber);
            // The Rigidbody is added to the objective and given to the weak spot's script.
            Add<SendHitMessage>(weakSpot, "rigidBody", Add<Rigidbody>(objective), "hitMultiplier", 2f);
            GameObject pylon = Obj("Pylon", null, 1.5f, 0, 16);
            Mesh(pylon);
            // The pylon is passed to LinkDestroy on the objective.
            Add<LinkDestroy>(objective, "linkedObject", new[] { pylon });

            // The map camera sits 30 above the origin, and the objective camera 10 above the
            // objective at z = 16.
            GameObject mapCamera = Obj("MapCamera", null, 0, 30, 0);
            Add<Camera>(mapCamera);
            GameObject objectiveCamera = Obj("ObjectiveCamera", null, 0, 10, 16);
            Add<Camera>(objectiveCamera);
            // The background texture is named after the level, for example "level2". The
            // background mask is the ground only and the foreground mask is Solid.
            Add<Map_Refresh>(mapCamera, "ObjectiveCamera", objectiveCamera, "levelBG", new Texture { name = "level" + level },
                "BGLayerMask", GroundOnly, "FGLayerMask", Solid, "objective", objective);
            GameObject mapBackground = Obj("MapBGCamera", null, 0, 40, 0);
            Add<Camera>(mapBackground);
            // A 256 by 256 render texture with a 16-bit depth buffer.
            Add<MapBG>(mapBackground, "BGRenderTexture", new RenderTexture(256, 256, 16), "BGLayerMask", GroundOnly);

            // Every level, the tutorial included, gets the guard.
            BuildGuard();
            // Unlike the crates, healthPickup is not set here, so that field keeps its default.
            GameObject pickup = Obj("HealthPickup", null, 2, 0, 3);
            // Layer 2, as for the crates.
            pickup.layer = IgnoreRaycast;
            Mesh(pickup);
            Add<AudioSource>(pickup);
            Add<SphereCollider>(pickup, "isTrigger", true, "radius", 0.3f);
            Add<Health_Pickup>(pickup, "groundLayerMask", GroundOnly);
            GameObject generator = Obj("ShieldGenerator", null, -3, 0, 12);
            generator.tag = "Shield";
            Add<BoxCollider>(generator);
            GameObject shieldMesh = Obj("ShieldMesh", generator);
            Mesh(shieldMesh);
            Add<AudioSource>(generator);
            // The mesh object is converted to the component type of the shieldRenderer field.
            Add<Shield>(generator, "shieldRenderer", shieldMesh);
            Add<Health>(generator, "faceCameraHit", Prefabs.HitNumber);

            GameObject scenery = Obj("Scenery");
            for (int i = 0; i < 6; i++)
            {
                // Six rocks at x = -5, -3, -1, 1, 3 and 5, all at z = 2.
                Mesh(Obj("Rock" + i, scenery, i * 2 - 5, 0, 2));
            }
            Add<Hide_If_Alpha>(scenery);
            GameObject lamp = Obj("Lamp", null, 3, 0, 3);
            GameObject lampLight = Obj("LampLight", lamp, 0, 2, 0);
            Add<Light>(lampLight);
            // The lamp's script is given its light child in an array.
            Add<Hide_Distance_GameObject>(lamp, "gameObjects", new[] { lampLight });
            GameObject smoke = Obj("Chimney", null, -4, 0, 2);
            Add<ParticleSystem>(Obj("ChimneySmoke", smoke, 0, 2, 0));
            Add<Hide_Distance_Particle_System>(smoke);
            Add<FaceCamera>(Obj("Billboard", null, -2, 1, 6));
            Add<Rotate_Repeat>(Obj("Radar", null, 4, 0, 10), "rotationAxis", new Vector3(0, 90, 0));
            Add<RandomMove>(Obj("Drone", null, -5, 2, 10));
            GameObject flyer = Obj("Flyer", null, 5, 2, 12);
            Mesh(flyer);
            Add<Flyer_Animation>(flyer, "speed", 1f, "value1", 0.25f, "value2", 2f);
            GameObject water = Obj("Water", null, 6, -0.1f, 6);
            Mesh(water);
            // The water is given queue 3100 and the glass a later 3200.
            Add<SetRenderQueue>(water, "m_queues", new[] { 3100 });
            GameObject glass = Obj("Glass", null, -6, 0, 8);
            Mesh(glass);
            Add<SetRenderQueueDebug>(glass, "m_queues", new[] { 3200 });
            Add<SceneTracker>(Obj("SceneTracker"));
            // Two player spawns at (-1, 0, -1) and (1, 0, -1).
            Add<Player_Spawn>(Obj("PlayerSpawn0", null, -1, 0, -1));
            Add<Player_Spawn>(Obj("PlayerSpawn1", null, 1, 0, -1));
            Add<Help_Overlay>(Obj("HelpOverlay"));
            // Only the tutorial level gets TutorialTimer.
            if (level == TutorialLevel)
            {
                Add<Map_Enable_Level1>(Obj("TutorialTimer"));
            }
            if (level == 3)
            {
                // Only level 3 gets the shader tester. It receives the main menu's rig, so a menu
                // must have been built first.
                Add<Shader_Tester>(Obj("ShaderTester"), "sectionPoint", cameraRig, "normalColor", Color.white);
            }
        }

        /// <summary>The guard mech: its trigger sphere is its range, its barrels carry FireTest.</summary>
        static void BuildGuard()
        {
            // The guard stands at (-6, 0, 6).
            GameObject guard = Obj("Guard", null, -6, 0, 6);
            guard.tag = "Enemy";
            Add<SphereCollider>(guard, "isTrigger", true, "radius", 4f);
            // Add reuses only components of the same type, so the trigger sphere and this body
            // capsule both end up on the guard.
            Add<CapsuleCollider>(guard, "radius", 0.4f, "height", 1.2f);
            Add<NavMeshAgent>(guard, "speed", 1f);
            Add<AudioSource>(guard);
            PhotonView view = Add<PhotonView>(guard);
            Obj("PlayerRotation", guard);
            GameObject look = Obj("Look", guard);
            GameObject shield = Obj("GuardShield", guard);
            Mesh(shield);
            GameObject model = Obj("GuardModel", guard);
            Animator animator = Add<Animator>(model);
            Add<Rotate_Wheels>(Obj("GuardWheel", model, 0, -0.4f, 0.3f), "animator", animator);
            GameObject turret = Obj("GuardTurret", model);
            // Barrels at ±0.25 on x, 0.7 forward on the turret.
            GameObject[] barrels = { Obj("GuardBarrel0", turret, 0.25f, 0, 0.7f), Obj("GuardBarrel1", turret, -0.25f, 0, 0.7f) };
            foreach (GameObject barrel in barrels)
            {
                Add<FireTest>(barrel, "sphereCastSize", 0.2f, "hitAmount", 200f);
            }
            // barrelMesh is an empty array. The model GameObject resolves to its Animator for the
            // animator field.
            Add<Character_Spec>(model, "weaponAmount", 40f, "weaponReload", 2f, "fireRate", 0.25f, "driveSpeed", 1f, "walkSpeed", 0.5f,
                "barrelMesh", new GameObject[0], "barrelPosition", barrels, "animator", model, "turretRotation", turret);
            GameObject bar = Obj("GuardHealthBar", guard, 0, 1.6f, 0);
            GameObject smoke = Inactive(Obj("GuardSmoke", guard));
            // Health is added before Player_SyncHealth, as on the player mech.
            Add<Health>(guard, "faceCameraHit", Prefabs.HitNumber);
            Add<MechCharacterStats>(guard, "characters", new[] { model });
            // The guard shares the player's health script, which reads a mech controller for cloaking;
            // its own copy stays disabled.
            MechPlayerController controller = Add<MechPlayerController>(guard);
            // Disabling stops only its Unity callbacks. Its fields are still set and it is still
            // passed below.
            controller.enabled = false;
            Add<Player_SyncHealth>(guard, "healthDisplayImage", Add<Image>(bar), "explosion", Prefabs.Explosion, "smokeTrail", smoke,
                "faceCameraHit", Prefabs.HitNumber, "RepairCrate", Prefabs.RepairCrate, "AmmoCrate", Prefabs.AmmoCrate,
                "mechPlayerController", controller, "audioSource", guard, "rechargeSound", Clip("recharge"));
            // shootAudio and moveAudio both resolve to the guard's single AudioSource.
            Add<MechEnemyController>(guard, "ammo", 40f, "shootAudio", guard, "moveAudio", guard, "layerMask", Solid, "lookDirectionTransform", look,
                "shield", shield);
        }
    }
}
