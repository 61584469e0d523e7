// The Player's typed commands: wait, click, tap, key, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public class Commands
	{
		private readonly TextWriter output;

		public Commands(TextWriter output)
		{
			this.output = output;
		}

		/// <summary>Runs one command line; false when the Player should stop.</summary>
		public bool Execute(string line)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return true;
			try
			{
				switch (words[0])
				{
					case "wait":
						StandIn.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
						break;
					case "click":
						Click(words[1], words.Skip(2).ToArray());
						break;
					case "tap":
						StandIn.PressPointer(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
						StandIn.Step(1f / 60);
						StandIn.ReleasePointer();
						StandIn.Step(1f / 60);
						StandIn.Step(1f / 60);
						break;
					case "key":
						StandIn.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
						StandIn.Step(1f / 60);
						StandIn.Step(1f / 60);
						StandIn.Step(1f / 60);
						break;
					case "show":
						Show();
						break;
					case "quit":
						return false;
					default:
						output.WriteLine("unknown command: " + words[0]);
						break;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			return !StandIn.QuitRequested;
		}

		/// <summary>
		/// What a button's onClick does: calls the public method on the topmost open object that has
		/// it (a popup before the scene behind it), then runs a frame. A method that a toggle's
		/// onValueChanged calls (ToggleWire) is reached by clicking that toggle.
		/// </summary>
		void Click(string method, string[] args)
		{
			foreach (MonoBehaviour behaviour in TopmostFirst<MonoBehaviour>())
			{
				if (ToggleWire.Click(behaviour, method, args))
				{
					StandIn.Step(1f / 60);
					return;
				}
				// A Unity Button's onClick runs only the listeners wired to it. Here, any active,
				// enabled component with a public instance method of this name and argument count
				// qualifies, and the first match in reversed scene order is called.
				MethodInfo info = behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
					.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
				if (info == null) continue;
				object[] values = info.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
				info.Invoke(behaviour, values);
				StandIn.Step(1f / 60);
				return;
			}
			output.WriteLine("nothing to click: " + method);
		}

		static object Convert(string value, Type type)
		{
			if (type.IsEnum) return Enum.Parse(type, value);
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		static IEnumerable<T> TopmostFirst<T>() where T : Component
		{
			return StandIn.SceneObjects().Reverse()
				.Where(o => o.activeInHierarchy)
				.SelectMany(o => o.GetComponents<T>())
				.Where(c => !(c is Behaviour b) || b.enabled);
		}

		void Show()
		{
			output.WriteLine("scene: " + StandIn.ActiveSceneName);
			// A popup whose parts are all hidden (the info bar between screens) is not on the screen.
			foreach (GameObject popup in StandIn.SceneObjects().Reverse().Where(o => o.activeInHierarchy && o.transform.parent == null && (o.name.EndsWith("Popup") || o.name.EndsWith("Popup2"))
				&& (o.transform.childCount == 0 || Enumerable.Range(0, o.transform.childCount).Any(i => o.transform.GetChild(i).gameObject.activeSelf))))
			{
				output.WriteLine("popup: " + popup.name);
			}
			foreach (BaseController controller in StandIn.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<BaseController>()))
			{
				foreach (FieldInfo field in controller.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.FieldType == typeof(GameObject)))
				{
					GameObject obj = field.GetValue(controller) as GameObject;
					if (obj != null && obj.activeInHierarchy) output.WriteLine("shown " + controller.GetType().Name + "." + field.Name);
				}
			}
			foreach (MapHeroController hero in StandIn.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MapHeroController>()))
			{
				Vector3 at = hero.transform.localPosition;
				int stage = Enumerable.Range(1, GameDataManager.Instance.MAX_ICON_CNT).FirstOrDefault(n => hero.getIconPosX(n - 1) == (int)at.x && hero.getIconPosY(n - 1) == (int)at.y);
				output.WriteLine("hero on stage " + stage + (hero.objChar.activeSelf ? "" : " (hidden)"));
			}
			foreach (Text text in StandIn.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Text>()))
			{
				if (!string.IsNullOrEmpty(text.text)) output.WriteLine("text " + PathOf(text.transform) + ": " + text.text.Replace("\n", "\\n"));
			}
			foreach (Toggle toggle in StandIn.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Toggle>()))
			{
				if (toggle.isOn) output.WriteLine("toggle " + PathOf(toggle.transform) + ": on");
			}
			foreach (CardManager card in StandIn.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<CardManager>()))
			{
				if (card.gameBoardMgr == null || !(bool)IsLiveCard.Invoke(card.gameBoardMgr, new object[] { card })) continue;
				Vector3 point = Camera.allCameras[0].WorldToScreenPoint(card.transform.position);
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "card {0} {1} num {2} gem {3} at {4:0} {5:0}{6}{7}{8}", card.name, card.CardType, card.CardNum, card.GemType, point.x, point.y,
					card.IsGoldMode ? " gold" : "", card.IsQuestionCard && !card.spriteCardIcon.gameObject.activeSelf ? " face-down" : "", card.gameBoardMgr.PrevSelectCardIdx == card.Idx ? " selected" : card.IsHintOn ? " hint" : ""));
			}
			foreach (BatManager bat in StandIn.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<BatManager>()))
			{
				Vector3 point = Camera.allCameras[0].WorldToScreenPoint(bat.transform.position);
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "bat at {0:0} {1:0}", point.x, point.y));
			}
		}

		static readonly MethodInfo IsLiveCard = typeof(GameBoardManager).GetMethod("IsLiveCard", BindingFlags.NonPublic | BindingFlags.Instance);

		static string PathOf(Transform transform)
		{
			string path = transform.name;
			if (transform.parent != null) path = transform.parent.name + "/" + path;
			return path;
		}
	}
}
