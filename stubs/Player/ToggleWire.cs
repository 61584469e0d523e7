// Part of the Player's scene table: a saved scene's Toggle.onValueChanged call to a method of the
// popup that holds the toggle list, with the toggle's list index or the toggle itself as its fixed
// argument. A Player `click Method [index]` on a wired method clicks the toggle instead.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public class ToggleWire : MonoBehaviour
	{
		public MonoBehaviour target;
		public string method;
		public int index;

		public void Fire(bool isOn)
		{
			if (target == null) return;
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
			object arg = info.GetParameters()[0].ParameterType == typeof(Toggle) ? (object)GetComponent<Toggle>() : index;
			info.Invoke(target, new[] { arg });
		}

		/// <summary>Clicks the active toggle wired to target's method (with that index, if given): it flips and fires onValueChanged.</summary>
		public static bool Click(MonoBehaviour target, string method, string[] args)
		{
			ToggleWire wire = StandIn.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<ToggleWire>())
				.FirstOrDefault(w => w.target == target && w.method == method && (args.Length == 0 || w.index.ToString() == args[0]));
			if (wire == null) return false;
			wire.GetComponent<Toggle>().OnPointerClick(null);
			return true;
		}
	}
}
