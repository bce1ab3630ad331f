// The host's command reader: the player's clicks, sticks, buttons and waits, and what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public class Session
    {
        /// <summary>Registers the scenes and prefabs, loads the main menu and lets the intro come up.</summary>
        public string Start()
        {
            Prefabs.Register();
            Scenes.Register();
            SceneManager.LoadScene(0);
            Engine.Run(0.5f);
            return Show();
        }

        /// <summary>Runs one command line and returns what it prints.</summary>
        public string Execute(string line)
        {
            // Everything from the first '#' on is cut off, so "click Menu Play # start" runs as
            // "click Menu Play", and a line holding only a comment prints nothing.
            int comment = line.IndexOf('#');
            if (comment >= 0)
            {
                line = line.Substring(0, comment);
            }
            // A null separator splits on any whitespace, and dropping empty entries keeps runs of
            // spaces or tabs from making empty words that would throw off the word counts below.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            try
            {
                switch (words[0])
                {
                    // The when guards choose a case by word count, so a known command with the
                    // wrong number of words falls through to the unknown-command error (for
                    // example "hover" alone); click ignores any words after the fourth.
                    case "click" when words.Length >= 3:
                        return Click(words[1], words[2], words.Length > 3 ? words[3] : null);
                    case "hover" when words.Length == 2:
                        return Hover(words[1]);
                    case "axis" when words.Length == 3:
                        // The invariant culture makes "0.5" parse the same under any machine
                        // locale; text that is not a number throws FormatException, which the
                        // catch below turns into the "not a number" error.
                        Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                        return string.Empty;
                    case "press" when words.Length == 2:
                        Input.SetButton(words[1], true);
                        return string.Empty;
                    case "release" when words.Length == 2:
                        Input.SetButton(words[1], false);
                        return string.Empty;
                    case "wait" when words.Length == 2:
                        Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        return string.Empty;
                    // What AddRemotePlayer and RemoveRemotePlayer return is discarded, so a
                    // refused join or an unknown name still prints nothing.
                    case "peer" when words.Length == 3 && words[1] == "join":
                        PhotonNetwork.AddRemotePlayer(words[2]);
                        return string.Empty;
                    case "peer" when words.Length == 3 && words[1] == "leave":
                        PhotonNetwork.RemoveRemotePlayer(words[2]);
                        return string.Empty;
                    case "show" when words.Length == 1:
                        return Show();
                    case "show" when words.Length == 2:
                        return ShowObject(words[1]);
                }
                // The echoed text is the line after the '#' part was cut, trimmed of outer spaces.
                return "error: unknown command: " + line.Trim() + "\n";
            }
            catch (FormatException)
            {
                return "error: not a number: " + line.Trim() + "\n";
            }
        }

        /// <summary>A button's onClick: the method by name on a component of that object.</summary>
        string Click(string objectName, string methodName, string argument)
        {
            // GameObject.Find returns active objects only, so clicking an object whose own or
            // parent's GameObject is inactive reports that there is no active object.
            GameObject target = GameObject.Find(objectName);
            if (target == null)
            {
                return "error: no active object " + objectName + "\n";
            }
            // Components are tried in order, and the first one with an instance method of that
            // name, public or not, taking no parameter (or exactly one when an argument was given)
            // is the only one invoked.
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
                if (method == null)
                {
                    continue;
                }
                // The argument text is converted to the parameter's type; "2" becomes the int 2
                // for a method taking an int, while "abc" throws FormatException and Execute
                // reports it as not a number.
                object[] arguments = argument == null ? new object[0]
                    : new[] { System.Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                try
                {
                    method.Invoke(behaviour, arguments);
                }
                catch (TargetInvocationException e)
                {
                    // Reflection wraps whatever the called method throws, so the inner exception's
                    // message is reported and the session keeps running.
                    return "error: " + methodName + " failed: " + e.InnerException.Message + "\n";
                }
                return string.Empty;
            }
            // Reached only when no component had a method with that name and parameter count.
            return "error: " + objectName + " has no method " + methodName + (argument == null ? "" : "(" + argument + ")") + "\n";
        }

        /// <summary>The pointer enters the object: its EventTrigger's PointerEnter entries run.</summary>
        string Hover(string objectName)
        {
            GameObject target = GameObject.Find(objectName);
            // A missing object and an object with no EventTrigger give the same error.
            EventTrigger trigger = target == null ? null : target.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                return "error: no active object " + objectName + " to hover\n";
            }
            // The entries are copied first so that a callback which changes the trigger list
            // cannot break the loop over it.
            foreach (EventTrigger.Entry entry in trigger.triggers.ToArray())
            {
                if (entry.eventID == EventTriggerType.PointerEnter)
                {
                    // Each PointerEnter entry gets a new, empty PointerEventData; entries for
                    // other event types are not run.
                    entry.callback.Invoke(new PointerEventData());
                }
            }
            return string.Empty;
        }

        /// <summary>The screen: active panels, the information line, active texts, the local player and live enemies.</summary>
        public string Show()
        {
            StringBuilder screen = new StringBuilder();
            PhotonNetworkManager manager = PhotonNetworkManager.photonNetworkManager;
            // Without the manager's static instance the screen is reported as having no menu, and
            // nothing else is printed.
            if (manager == null)
            {
                return "no menu\n";
            }
            // Reflection picks every public field whose name starts with MENU_ and holds a
            // non-null GameObject that is active in the hierarchy; the field names are printed,
            // not the objects' names.
            string[] panels = typeof(PhotonNetworkManager).GetFields()
                .Where(f => f.Name.StartsWith("MENU_") && f.GetValue(manager) is GameObject panel && panel != null && panel.activeInHierarchy)
                .Select(f => f.Name).ToArray();
            screen.Append("panels: ").Append(string.Join(" ", panels)).Append('\n');
            // The information Text is kept so the loop below can skip it and it is not printed
            // twice.
            Text info = Information.information == null ? null : Information.information.GetComponent<Text>();
            screen.Append("info: ").Append(info == null ? "" : info.text).Append('\n');
            // Every enabled Text with content is listed, and line breaks become " | " so each text
            // stays on one output line.
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                if (text != info && text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    screen.Append("text ").Append(text.name).Append(": ").Append(text.text.Replace("\n", " | ")).Append('\n');
                }
            }
            if (manager.localPlayer != null)
            {
                Player_SyncHealth health = manager.localPlayer.GetComponent<Player_SyncHealth>();
                // Each number goes through Number, so a health of 73.46 prints as 73.5.
                screen.Append("player: health ").Append(Number(health.health)).Append('/').Append(Number(health.maxHealth))
                    .Append(" ammo ").Append(Number(manager.localPlayer.ammo))
                    .Append(" position ").Append(Position(manager.localPlayer.transform.position))
                    .Append(manager.localPlayerAlive ? " alive" : " down")
                    .Append(manager.localPlayer.cloaked ? " cloaked" : "").Append('\n');
            }
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                // Mechs keep their health in Player_SyncHealth, other enemies in Health.
                Player_SyncHealth mechHealth = enemy.GetComponent<Player_SyncHealth>();
                Health health = enemy.GetComponent<Health>();
                // When an enemy has both components, Player_SyncHealth is used; with neither, no
                // health part is printed.
                screen.Append("enemy ").Append(enemy.name).Append(' ').Append(Position(enemy.transform.position))
                    .Append(mechHealth != null ? " health " + Number(mechHealth.health) : health == null ? "" : " health " + Number(health.health)).Append('\n');
            }
            return screen.ToString();
        }

        /// <summary>One object: position, rotation, active state and enabled components.</summary>
        string ShowObject(string objectName)
        {
            // The active lookup is tried first; Find then searches the wider list, which includes
            // inactive objects.
            GameObject target = GameObject.Find(objectName) ?? Find(objectName);
            if (target == null)
            {
                return "error: no object " + objectName + "\n";
            }
            Vector3 euler = target.transform.rotation.eulerAngles;
            // Components that are not Behaviours, Renderers or Colliders are always listed;
            // disabled ones of those three kinds are left out.
            string[] components = target.GetComponents<Component>()
                .Where(c => !(c is Behaviour behaviour) || behaviour.enabled)
                .Where(c => !(c is Renderer renderer) || renderer.enabled)
                .Where(c => !(c is Collider collider) || collider.enabled)
                .Select(c => c.GetType().Name).ToArray();
            // The rotation is printed as Euler angles in degrees, in the same format as the
            // position.
            return objectName + ": position " + Position(target.transform.position) + " rotation " + Position(euler)
                + (target.activeInHierarchy ? " active" : " inactive") + "\n"
                + "components: " + string.Join(" ", components) + "\n";
        }

        /// <summary>Finds an object by name among the inactive ones too.</summary>
        static GameObject Find(string objectName)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == objectName);
        }

        static string Number(float value)
        {
            // Rounding to one decimal sends midpoints to even, so 2.25 prints as 2.2; the
            // invariant culture keeps a dot as the decimal mark, so the commas in Position stay
            // unambiguous.
            return Math.Round(value, 1).ToString(CultureInfo.InvariantCulture);
        }

        static string Position(Vector3 v)
        {
            // For example, (1.234, 0, -5.06) prints as "(1.2, 0, -5.1)".
            return "(" + Number(v.x) + ", " + Number(v.y) + ", " + Number(v.z) + ")";
        }
    }
}
