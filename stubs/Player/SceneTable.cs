// The Player's scene table: scene name -> root components, prefab path -> components, and how a
// saved scene would fill each serialized field (Unity's scenes and prefabs are not in the repository).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class SceneTable
	{
		static readonly Type[] GameScene = { typeof(GameBoardManager), typeof(CardBoxManager), typeof(ComboManager), typeof(PoisionManager), typeof(GameHintManager), typeof(GameEffectManager), typeof(EffectHammerLine) };

		/// <summary>Scene -> the components on its root objects (one root each).</summary>
		static readonly Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>
		{
			{ "Logo", new[] { typeof(LogoController), typeof(SoundManager) } },
			{ "HalloweenMain", new[] { typeof(MainController) } },
			{ "Main", new[] { typeof(MainController) } },
			{ "Menu", new[] { typeof(MenuController), typeof(MapMainController), typeof(MapCloudManager), typeof(MapHeroController) } },
			{ "MenuCave", new[] { typeof(MenuController), typeof(MapMainController), typeof(MapCloudManager), typeof(MapHeroController) } },
			{ "HalloweenMenu", new[] { typeof(HalloweenMenuController) } },
			{ "GameTip", new[] { typeof(GameTipController) } },
			{ "Game", new[] { typeof(SingleModeController) }.Concat(GameScene).ToArray() },
			{ "HalloweenGame", new[] { typeof(HalloweenGameController) }.Concat(GameScene).ToArray() },
			{ "BattleGame", new[] { typeof(BattleModeController) }.Concat(GameScene).ToArray() },
			{ "TestMenuServer", new[] { typeof(TestMenuServerController) } },
		};

		/// <summary>Values a saved scene sets on a field: "Scene:Type.field" or "Type.field".</summary>
		static readonly Dictionary<string, object> Values = new Dictionary<string, object>
		{
			{ "MenuCave:MenuController.caveModeOn", true },
		};

		/// <summary>How many elements a list or array field holds: "Type.field".</summary>
		static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
		{
		};

		/// <summary>Fields that hold a prefab: "Type.field" -> prefab path.</summary>
		static readonly Dictionary<string, string> PrefabFields = new Dictionary<string, string>
		{
		};

		/// <summary>Prefab path -> root components, where the last part of the path names no game class.</summary>
		static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
		{
			{ "Prefabs/prefabCard", new[] { typeof(UnityEngine.UI.Image), typeof(CardManager) } },
			{ "Prefabs/Menu/prefabMapIcon", new[] { typeof(MapIconController) } },
			{ "Prefabs/prefabMoveCard", new[] { typeof(CardMoveManager) } },
			{ "_Prefabs/Effect/keyLock", new[] { typeof(EffectKeyLock) } },
			{ "_Prefabs/Effect/thunderbort", new[] { typeof(EffectThunderbolt) } },
			{ "_Prefabs/Effect/hammer", new[] { typeof(EffectHammer) } },
			{ "_Prefabs/Effect/missileMove", new[] { typeof(EffectMissile2) } },
		};

		/// <summary>Components that sit beside a root component (same object) or on a child of it.</summary>
		static readonly Dictionary<Type, Type[]> Beside = new Dictionary<Type, Type[]>
		{
			{ typeof(SoundManager), new[] { typeof(AudioSource) } },
		};

		static readonly Dictionary<Type, Type[]> Below = new Dictionary<Type, Type[]>
		{
			{ typeof(SoundManager), new[] { typeof(SoundList) } },
		};

		static readonly Dictionary<string, string> Tags = new Dictionary<string, string>
		{
			{ "Prefabs/prefabCard", "Card" },
		};

		static string sceneName;

		public static void Install()
		{
			StandIn.SceneBuilder = BuildScene;
			StandIn.PrefabProvider = BuildPrefab;
		}

		static bool BuildScene(string name)
		{
			Type[] roots;
			if (!Scenes.TryGetValue(name, out roots)) return false;
			sceneName = name;
			Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
			shared[typeof(Camera)] = new GameObject("Main Camera").AddComponent<Camera>();
			List<Component> made = new List<Component>();
			foreach (Type type in roots)
			{
				Component component = new GameObject(type.Name).AddComponent(type);
				Type[] extra;
				if (Beside.TryGetValue(type, out extra)) foreach (Type t in extra) component.gameObject.AddComponent(t);
				if (Below.TryGetValue(type, out extra)) foreach (Type t in extra) Child(component, t.Name).gameObject.AddComponent(t);
				shared[type] = component;
				made.Add(component);
			}
			foreach (Component component in made) Fill(component, shared, 0);
			return true;
		}

		static GameObject BuildPrefab(string path)
		{
			if (!path.StartsWith("Prefabs/") && !path.StartsWith("_Prefabs/")) return null;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Type[] types;
			if (!Prefabs.TryGetValue(path, out types))
			{
				Type type = typeof(GameDefine).Assembly.GetType(name);
				types = type != null && typeof(MonoBehaviour).IsAssignableFrom(type) ? new[] { type } : new Type[0];
			}
			GameObject root = new GameObject(name);
			string tag;
			if (Tags.TryGetValue(path, out tag)) root.tag = tag;
			sceneName = null;
			Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
			List<Component> made = types.Select(t => root.AddComponent(t)).ToList();
			foreach (Component component in made) shared[component.GetType()] = component;
			foreach (Component component in made) Fill(component, shared, 0);
			return root;
		}

		/// <summary>Fills the serialized fields that a saved scene or prefab would have set.</summary>
		static void Fill(Component component, Dictionary<Type, Component> shared, int depth)
		{
			if (!(component is MonoBehaviour) || component.GetType().Assembly != typeof(GameDefine).Assembly) return;
			foreach (FieldInfo field in SerializedFields(component.GetType()))
			{
				string key = field.DeclaringType.Name + "." + field.Name;
				object value;
				if ((sceneName != null && Values.TryGetValue(sceneName + ":" + key, out value)) || Values.TryGetValue(key, out value))
				{
					field.SetValue(component, value);
					continue;
				}
				object current = field.GetValue(component);
				if (current != null && !(current is UnityEngine.Object o && o == null) && !(current is ICollection c && c.Count == 0)) continue;
				value = Make(field.FieldType, field.Name, key, component, shared, depth);
				if (value != null) field.SetValue(component, value);
			}
		}

		static object Make(Type type, string name, string key, Component owner, Dictionary<Type, Component> shared, int depth)
		{
			string prefab;
			if (PrefabFields.TryGetValue(key, out prefab)) return Resources.Load(prefab);
			if (type == typeof(GameObject)) return Child(owner, name).gameObject;
			if (typeof(Component).IsAssignableFrom(type))
			{
				Component found = shared.Values.FirstOrDefault(c => type.IsInstanceOfType(c));
				if (found != null) return found;
				Transform child = Child(owner, name);
				if (typeof(Transform).IsAssignableFrom(type)) return child.GetComponent(type) ?? child.gameObject.AddComponent(type);
				Component made = child.gameObject.AddComponent(type);
				if (depth < 3) Fill(made, shared, depth + 1);
				return made;
			}
			if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Resources.Load(name, type);

			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element == null || !(typeof(UnityEngine.Object).IsAssignableFrom(element))) return null;
			int count;
			Counts.TryGetValue(key, out count);
			IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
			for (int i = 0; i < count; i++) list.Add(Make(element, name + i, key + "[]", owner, new Dictionary<Type, Component>(), depth));
			if (!type.IsArray) return list;
			Array array = Array.CreateInstance(element, count);
			list.CopyTo(array, 0);
			return array;
		}

		static Transform Child(Component owner, string name)
		{
			Transform child = new GameObject(name).transform;
			child.SetParent(owner.transform, false);
			return child;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsDefined(typeof(NonSerializedAttribute), true) || field.IsDefined(typeof(HideInInspector), true)) continue;
					if (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) yield return field;
				}
			}
		}
	}
}
