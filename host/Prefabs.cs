// The host's prefabs (the editor's part): the player mech, the avatar, the three enemies and their gun,
// the projectile, explosion, hit number and crates. Placeholder art: plain renderers, silent clips.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static class Prefabs
    {
        /// <summary>
        /// Scenes reads these fields while it builds, so they stay null until Register has run.
        /// </summary>
        public static GameObject PlayerMech, Avatar, Infantry, Tank, Walker, EnemyGun, Projectile, Explosion, HitNumber, RepairCrate, AmmoCrate;

        /// <summary>
        /// HitNumber, Explosion, the crates, Projectile and EnemyGun are registered first because
        /// the later builders read them as field values. If a builder runs before a field it reads
        /// is assigned, Convert passes the null through unchanged.
        /// </summary>
        public static void Register()
        {
            HitNumber = Engine.Prefab("HitNumber", root =>
            {
                Add<TMPro.TextMeshPro>(root);
                Add<FaceCameraHit>(root);
            });
            Explosion = Engine.Prefab("Explosion", root =>
            {
                // Mesh returns the renderer, so the tint is set on its material directly.
                Mesh(root).material.SetColor("_TintColor", Color.white);
                Add<Energy_Dome>(root, "FadeOutTime", 2f, "ScaleTime", 2f, "ScaleSize", new Vector3(2, 2, 2), "DespawnAfterAnimate", true);
            });
            // Both crates share one builder and differ only in heal amount: 1000 for repair and
            // 250 for ammo.
            RepairCrate = Crate("RepairCrate", 1000f);
            AmmoCrate = Crate("AmmoCrate", 250f);
            Projectile = Engine.Prefab("Projectile", root =>
            {
                GameObject shot = Obj("Shot", root);
                Mesh(shot);
                GameObject impact = Obj("Impact", root);
                Mesh(impact);
                // Shot and impact are child objects given as GameObjects. Solid leaves out layer
                // 2, where crates and pickups are placed.
                Add<Projectile>(root, "projectilePrefab", shot, "impactPrefab", impact, "layerMask", Solid,
                    "speed", 8f, "power", 250f, "distance", 8f);
            });
            EnemyGun = Engine.Prefab("EnemyGun", root =>
            {
                Add<ParticleSystem>(root);
                Add<AudioSource>(root, "clip", Clip("reload"));
                Add<Particle_Fire_System>(root, "range", 3f, "layerMask", Solid);
            });
            // Larger prefabs are built by named methods rather than lambdas.
            PlayerMech = Engine.Prefab("PlayerMech", BuildPlayerMech);
            Avatar = Engine.Prefab("Avatar", root =>
            {
                PhotonView view = Add<PhotonView>(root);
                Add<PUNAvatar>(root);
                // The name tag receives the same PhotonView that the avatar root carries.
                NameTag(root, view);
            });
            Infantry = Engine.Prefab("Infantry", BuildInfantry);
            Tank = Engine.Prefab("Tank", BuildTank);
            Walker = Engine.Prefab("Walker", BuildWalker);
            // Only these two prefabs are registered under a name with Resources. The other prefabs
            // are reached through the static fields.
            Resources.Register("PlayerMech", PlayerMech);
            Resources.Register("Avatar", Avatar);
        }

        static GameObject Crate(string name, float heal)
        {
            return Engine.Prefab(name, root =>
            {
                // Layer 2 keeps the crate out of every Solid mask.
                root.layer = IgnoreRaycast;
                Mesh(root);
                Add<AudioSource>(root, "clip", Clip("pickup"));
                Add<SphereCollider>(root, "isTrigger", true, "radius", 0.3f);
                // The heal amount comes from the caller, and GroundOnly is the mask the pickup
                // uses for the ground.
                Add<Health_Pickup>(root, "healthPickup", heal, "groundLayerMask", GroundOnly);
            });
        }

        static void NameTag(GameObject root, PhotonView view)
        {
            // Sits 1.5 units above the root's pivot.
            GameObject nameTag = Obj("NameTag", root, 0, 1.5f, 0);
            Add<TextMesh>(nameTag);
            // The view is already a component, so Convert passes it through as is.
            Add<FaceCameraOculusID>(nameTag, "photonView", view);
        }

        static void BuildPlayerMech(GameObject root)
        {
            root.tag = "Player";
            PhotonView view = Add<PhotonView>(root);
            // Capsule of radius 0.3 and height 1 as the mech's body collider.
            Add<CapsuleCollider>(root, "radius", 0.3f, "height", 1f);
            Add<NavMeshAgent>(root, "speed", 1f);
            Add<AudioSource>(root);
            // Two character models differ in stats. Character0 has 30 ammo, fire rate 0.2 and
            // speed 1.5; Character1 has 60, 0.4 and 1.
            GameObject[] characters = { Character(root, "Character0", 30f, 0.2f, 1.5f), Character(root, "Character1", 60f, 0.4f, 1f) };
            GameObject bar = Obj("HealthBar", root, 0, 1.2f, 0);
            // The bar is passed below as a GameObject, and Convert turns it into this Image.
            Add<Image>(bar, "color", new Color(0, 1, 0, 1));
            // The smoke object starts inactive.
            GameObject smoke = Inactive(Obj("Smoke", root, 0, 1, 0));
            Add<ParticleSystem>(smoke);
            GameObject indicator = Obj("MAP_INDICATOR", root, 0, 2, 0);
            Add<SpriteRenderer>(indicator);
            NameTag(root, view);
            // The projection cylinder around the player's view flashes on hits and heals; it reads the
            // local player, so it rides the player's mech.
            GameObject cylinder = Obj("ProjectionCylinder", root, 0, 1, 0);
            // The two eye cameras sit 0.06 apart, at ±0.03 on x.
            GameObject eyeLeft = Obj("EyeLeft", cylinder, -0.03f, 0, 0);
            GameObject eyeRight = Obj("EyeRight", cylinder, 0.03f, 0, 0);
            Add<Projection_Cylinder_Color>(cylinder, "normalColor", Color.white, "hitColor", new Color(1, 0, 0, 1),
                "cameraLeft", Add<Camera>(eyeLeft), "cameraRight", Add<Camera>(eyeRight));
            Add<Health>(root, "faceCameraHit", HitNumber);
            // The characters array is converted element by element to whatever the field's element
            // type is.
            MechCharacterStats stats = Add<MechCharacterStats>(root, "characters", characters);
            MechPlayerController controller = Add<MechPlayerController>(root, "projectilePrefab", Projectile);
            Add<Player_SyncHealth>(root, "healthDisplayImage", bar, "explosion", Explosion, "smokeTrail", smoke,
                "MapIndicator", indicator, "faceCameraHit", HitNumber, "RepairCrate", RepairCrate, "AmmoCrate", AmmoCrate,
                "mechPlayerController", controller, "audioSource", root, "rechargeSound", Clip("recharge"));
            // Tracks are added last because each Scroll_Tracks needs the controller created above.
            foreach (GameObject character in characters)
            {
                GameObject tracks = Obj("Tracks", character);
                Mesh(tracks);
                Add<Scroll_Tracks>(tracks, "mechPlayerController", controller);
            }
        }

        /// <summary>One character model of a mech: two barrels on a turret, tracks, an animator.</summary>
        static GameObject Character(GameObject root, string name, float ammo, float fireRate, float speed)
        {
            GameObject character = Obj(name, root);
            Add<Animator>(character);
            GameObject turret = Obj("Turret", character);
            GameObject barrelMesh = Obj("BarrelMesh", turret);
            Mesh(barrelMesh);
            GameObject barrel0 = Obj("Barrel0", turret, 0.15f, 0, 0.4f);
            GameObject barrel1 = Obj("Barrel1", turret, -0.15f, 0, 0.4f);
            // walkSpeed is half of driveSpeed: 0.75 for Character0 and 0.5 for Character1.
            // GameObjects given for animator and turretRotation become components of each field's
            // type.
            Add<Character_Spec>(character, "weaponAmount", ammo, "weaponReload", 2f, "fireRate", fireRate,
                "driveSpeed", speed, "walkSpeed", speed / 2, "barrelMesh", new[] { barrelMesh },
                "barrelPosition", new[] { barrel0, barrel1 }, "animator", character, "turretRotation", turret);
            return character;
        }

        /// <summary>Health with its bar, hit numbers, explosion and bonus drop, shared by the enemies.</summary>
        static void EnemyHealth(GameObject root, GameObject model, bool despawnOnDead, float maxHealth)
        {
            // Every enemy prefab is tagged Enemy here.
            root.tag = "Enemy";
            // Enemies are the master client's, like every view placed by the game rather than a player.
            Add<PhotonView>(root);
            // Enemies share one agent setup: speed 0.8 and stopping distance 1.
            Add<NavMeshAgent>(root, "speed", 0.8f, "stoppingDistance", 1f);
            Add<AudioSource>(root);
            GameObject ui = Obj("HealthUI", root, 0, 1.2f, 0);
            // The Image is kept so it can be given to Health directly. The ui object itself goes
            // to the UI field.
            Image bar = Add<Image>(ui);
            // health equals maxHealth, so an enemy starts full. despawnOnDead is true for infantry
            // and tanks and false for walkers.
            Add<Health>(root, "despawnOnDead", despawnOnDead, "health", maxHealth, "maxHealth", maxHealth, "UI", ui,
                "healthDisplayImage", bar, "explosion", Explosion, "aliveModel", model, "dropBonus", RepairCrate,
                "faceCameraHit", HitNumber, "HitIndicatorOffset", new Vector3(0, 1, 0));
            // Empty arrays are given instead of leaving these fields unset.
            Add<Hide_If_Alpha_Character>(root, "extraObject", new MonoBehaviour[0], "colliders", new Collider[0], "lights", new Light[0]);
            // The indicator sits at the section point and points toward its enemy.
            Add<Enemy_3D_Indicator>(Obj("Indicator", root));
        }

        static void BuildInfantry(GameObject root)
        {
            // Infantry body: capsule of radius 0.3 and height 0.8.
            Add<CapsuleCollider>(root, "radius", 0.3f, "height", 0.8f);
            GameObject model = Obj("Model", root);
            Add<Animator>(model);
            Mesh(model);
            GameObject muzzle = Obj("Muzzle", model, 0, 0, 0.4f);
            Mesh(muzzle);
            GameObject blood = Obj("Blood", root);
            // EnemyHealth runs before the enemy script because moveAudio and similar values
            // resolve to components it adds, such as root's AudioSource. Max health is 500 here,
            // 1000 for the tank and 1500 for the walker.
            EnemyHealth(root, model, true, 500f);
            // Infantry has a single muzzle, while tank and walker pass arrays of two. weaponAmount
            // and ammo both start at 20; the tank uses 30 and the walker 40.
            Add<EnemyInfantry>(root, "moveAudio", root, "projectilePrefab", EnemyGun, "muzzle", muzzle,
                "shadowLayerMask", GroundOnly, "blood", blood, "weaponAmount", 20f, "ammo", 20f);
        }

        static void BuildTank(GameObject root)
        {
            // Tank body: box of 0.8 by 0.6 by 1.
            Add<BoxCollider>(root, "size", new Vector3(0.8f, 0.6f, 1f));
            GameObject model = Obj("Model", root);
            Mesh(model);
            GameObject turret = Obj("Turret", model);
            GameObject muzzle0 = Obj("Muzzle", turret, 0.15f, 0, 0.6f);
            // Both muzzles are named Muzzle and differ only by their order in the array passed
            // below.
            GameObject muzzle1 = Obj("Muzzle", turret, -0.15f, 0, 0.6f);
            // Muzzle flashes show only while a shot fires.
            Mesh(muzzle0).enabled = false;
            Mesh(muzzle1).enabled = false;
            GameObject tracks = Obj("Tracks", model);
            Mesh(tracks);
            EnemyHealth(root, model, true, 1000f);
            Add<EnemyTank>(root, "turret", turret, "moveAudio", root, "projectilePrefab", EnemyGun, "muzzle", new[] { muzzle0, muzzle1 },
                "shadowLayerMask", GroundOnly, "weaponAmount", 30f, "ammo", 30f);
            // navMeshAgent resolves to the agent EnemyHealth put on root, so this line must follow
            // that call.
            Add<Scroll_Tracks_NavAgentVelocity>(tracks, "navMeshAgent", root);
        }

        static void BuildWalker(GameObject root)
        {
            Add<CapsuleCollider>(root, "radius", 0.3f, "height", 1.2f);
            GameObject model = Obj("Model", root);
            Mesh(model);
            // The Animator is kept and passed directly rather than as its GameObject.
            Animator animator = Add<Animator>(model);
            GameObject turret = Obj("Turret", model);
            GameObject muzzle0 = Obj("Muzzle", turret, 0.2f, 0, 0.4f);
            GameObject muzzle1 = Obj("Muzzle", turret, -0.2f, 0, 0.4f);
            // Muzzle flashes show only while a shot fires.
            Mesh(muzzle0).enabled = false;
            Mesh(muzzle1).enabled = false;
            // The walker is the only enemy with despawnOnDead false.
            EnemyHealth(root, model, false, 1500f);
            Add<EnemyWalker>(root, "turret", turret, "moveAudio", root, "projectilePrefab", EnemyGun, "muzzle", new[] { muzzle0, muzzle1 },
                "shadowLayerMask", GroundOnly, "animator", animator, "weaponAmount", 40f, "ammo", 40f);
        }
    }
}
