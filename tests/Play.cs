// Test harness: a fresh game for each test, played through the host's commands.
using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class Play
    {
        public readonly Session Session = new Session();
        public string Screen;

        /// <summary>Clears the engine, the outside stand-ins and the game's static state, then starts.</summary>
        public Play()
        {
            Engine.Reset();
            PhotonNetwork.Reset();
            Lean.LeanPool.Reset();
            Oculus.Platform.Request.Reset();
            DreamloService.Reset();
            foreach (Type type in typeof(PhotonNetworkManager).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly && !type.IsGenericTypeDefinition)
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                }
            }
            Screen = Session.Start();
        }

        /// <summary>Runs command lines; returns what they printed (errors included).</summary>
        public string Do(params string[] lines)
        {
            return string.Concat(lines.Select(Session.Execute));
        }

        public string Show()
        {
            return Screen = Session.Execute("show");
        }

        public static PhotonNetworkManager Manager => PhotonNetworkManager.photonNetworkManager;

        public static GameObject Find(string name) => GameObject.Find(name);

        /// <summary>Puts the mech at (x, 0, z) and lets that many seconds run.</summary>
        public void Teleport(float x, float z, float seconds)
        {
            Manager.localPlayer.transform.position = new Vector3(x, 0, z);
            Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>Brings the mech 3.5 units south of the north spawner, wherever its last enemy left it, and returns the enemy it spawns.</summary>
        public T Spawned<T>() where T : Component
        {
            Vector3 spawner = Find("SpawnerNorth").transform.position;
            Teleport(spawner.x, spawner.z - 3.5f, 1);
            return UnityEngine.Object.FindObjectsOfType<T>().Single();
        }

        /// <summary>From the intro to a chosen level with the mech spawned at the campaign spawn.</summary>
        public void Campaign(int level, int character = 0)
        {
            PlayerPrefsX.SetBool("TutorialCompleted", true);
            Do("click NetworkManager MainMenuShow", "click NetworkManager SingleMenu", "wait 0.5",
               "click NetworkManager LoadLevel " + level, "wait 1",
               "click NetworkManager SelectCharacter " + character, "click NetworkManager RespawnPlayer", "wait 2.5");
        }
    }
}
