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
			{ "GameBoardManager.stars", 3 }, { "GameBoardManager.starObjs", 3 }, { "GameBoardManager.imgQuests", 2 },
			{ "CardBoxManager.objCards", 4 }, { "CardBoxManager.spCards", 4 }, { "EffectHammerLine.stars", 2 },
			{ "MapMainController.mapBgCtrs", 6 }, { "MapIconController.stars", 3 }, { "MapIconController.objStars", 3 },
			{ "HalloweenMenuController.spBadges", 3 }, { "HalloweenMenuController.imgPlus", 3 }, { "HalloweenMenuController.lbBageNames", 3 },
			{ "HalloweenMenuController.lbItemCnts", 3 }, { "HalloweenMenuController.objGroups", 4 },
			{ "GameStartPopup.spStars", 3 }, { "GameStartPopup.spBadges", 3 }, { "GameStartPopup.lbBageNames", 3 },
			{ "GameStartPopup.imgPlus", 3 }, { "GameStartPopup.lbItemCnts", 3 },
			{ "GameClearPopup.stars", 3 }, { "GameClearPopup.buttons", 3 }, { "GameResultSuccessPopup.infoStars", 5 },
			{ "GameItemShopPopup.toggleItems", 7 }, { "GameItemShopPopup.textItemCnts", 7 },
			{ "ItemShopListItem.spIcons", 4 }, { "ItemShopListItem.lbItemCounts", 4 }, { "ItemShopListItem.imgIcon", 4 }, { "ItemShopListItem.lbItemMoneys", 4 },
			{ "ItemShopPopup.tabBgs", 3 }, { "ItemShopPopup.tabTitles", 3 }, { "SettingPopup.speeds", 3 },
			{ "TreasureShopPopup.menus", 6 }, { "TreasureShopPopup.infoStars", 5 }, { "TreasureShopPopup.itemCurInfo", 5 },
			{ "TreasureShopPopup.itemCurIcon", 5 }, { "TreasureShopPopup.objCurInfos", 5 }, { "TreasureShopPopup.itemTotalInfo", 5 },
			{ "TreasureShopPopup.itemTotalIcon", 5 }, { "TreasureShopPopup.objTotalInfos", 5 }, { "TreasureShopItem.stars", 5 },
		};

		/// <summary>Toggle lists whose onValueChanged the scene wires to a method of the owner, one ToggleGroup a list: "Type.list" -> method ({0} = index + 1).</summary>
		static readonly Dictionary<string, string> ToggleMethods = new Dictionary<string, string>
		{
			{ "ItemShopPopup.tabBgs", "OnEventChageToggle" }, { "GameItemShopPopup.toggleItems", "OnEventChangeTogle" },
			{ "SettingPopup.speeds", "OnValueChangeToggle{0}" },
		};

		/// <summary>List elements that carry their index in a field: "Type.list" -> element field.</summary>
		static readonly Dictionary<string, string> IndexFields = new Dictionary<string, string>
		{
			{ "TreasureShopPopup.menus", "itemIdx" },
		};

		/// <summary>GameObject fields that point at the object of another component: "Type.field" -> that type.</summary>
		static readonly Dictionary<string, Type> Owners = new Dictionary<string, Type>
		{
			{ "MapMainController.Target", typeof(MenuController) },
			{ "TreasureShopItem.Target", typeof(TreasureShopPopup) },
		};

		/// <summary>Fields whose object sits under the object of another field of the same component: "Type.field" -> that field
		/// ("Type.list[]": each element under the element of the same index of that list).</summary>
		static readonly Dictionary<string, string> Holders = new Dictionary<string, string>
		{
			{ "UserInfoPopup.objHeart", "objContainer" }, { "UserInfoPopup.lbDiaCnt", "objContainer" }, { "UserInfoPopup.lbGoldCnt", "objContainer" },
			{ "UserInfoPopup.lbHeartCnt", "objHeart" }, { "UserInfoPopup.labHeartHelp", "objHeart" },
			{ "TreasureShopPopup.itemCurInfo[]", "objCurInfos" }, { "TreasureShopPopup.itemCurIcon[]", "objCurInfos" },
			{ "TreasureShopPopup.itemTotalInfo[]", "objTotalInfos" }, { "TreasureShopPopup.itemTotalIcon[]", "objTotalInfos" },
			{ "StarShopListItem.textButton", "objButton" },
		};

		/// <summary>GameObject fields whose object the saved scene keeps hidden until the code shows it.</summary>
		static readonly HashSet<string> Hidden = new HashSet<string>
		{
			"MainController.objButtonTest", "GameItemManager.objPressed",
		};

		/// <summary>Components that a GameObject field's object (or each list element) carries: "Type.field".</summary>
		static readonly Dictionary<string, Type[]> ObjectComponents = new Dictionary<string, Type[]>
		{
			{ "GameBoardManager.starObjs[]", new[] { typeof(Animation) } },
		};

		/// <summary>Fields that hold a prefab: "Type.field" -> prefab path.</summary>
		static readonly Dictionary<string, string> PrefabFields = new Dictionary<string, string>
		{
			{ "GameStartPopup.objRankItem", "Prefabs/Item/RankListItem" },
			{ "GameClearPopup.objRankItem", "Prefabs/Item/RankListItem" },
			{ "GameItemShopPopup.objListItem", "Prefabs/Item/ItemShopListItem" },
			{ "ItemShopPopup.objListItem", "Prefabs/Item/BaseShopListItem" },
			{ "GameStarShopPopup.objItem", "Prefabs/Item/StarShopListItem" },
			{ "PresentBoxPopup.objPresent", "Prefabs/Item/PresentListItem" },
			{ "HalloweenRankPopup.objListItem", "Prefabs/Item/HalloweenRankListItem" },
			{ "HalloweenRankRwdPopup.objListItem", "Prefabs/Item/HalloweenRankRwdListItem" },
		};

		/// <summary>Prefab path -> root components, where the last part of the path names no game class.</summary>
		static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
		{
			{ "Prefabs/prefabCard", new[] { typeof(UnityEngine.UI.Image), typeof(Animator), typeof(CardManager) } },
			{ "_Prefabs/Effect/batWait", new[] { typeof(UnityEngine.UI.Image), typeof(BatManager) } },
			{ "_Prefabs/Effect/hammerStar", new[] { typeof(UnityEngine.UI.Image) } },
			{ "_Prefabs/Effect/pfTreasure", new[] { typeof(TreasureManager) } },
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
			{ typeof(CardBoxManager), new[] { typeof(Animator) } },
			{ typeof(GameGrayInfoPopup), new[] { typeof(Animation) } },
		};

		/// <summary>Root components that sit under a parent object of this name.</summary>
		static readonly Dictionary<Type, string> Parents = new Dictionary<Type, string>
		{
			{ typeof(CardBoxManager), "BottomPanel" },
		};

		/// <summary>Sizes of prefab roots that taps must hit.</summary>
		static readonly Dictionary<string, Vector2> Sizes = new Dictionary<string, Vector2>
		{
			{ "Prefabs/prefabCard", new Vector2(52, 66) },
			{ "_Prefabs/Effect/batWait", new Vector2(80, 80) },
		};

		/// <summary>Animation events that a trigger plays: trigger -> the methods, in order.</summary>
		static readonly Dictionary<string, string[]> AnimationEvents = new Dictionary<string, string[]>
		{
			{ "aniCardFront", new[] { "aniCardFront1", "aniCardFront2", "aniCardFront3", "aniCardFront4" } },
			{ "aniCardBack", new[] { "aniCardBack1", "aniCardBack2", "aniCardBack3", "aniCardBack4" } },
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
			StandIn.AnimatorTrigger = PlayEvents;
		}

		static void PlayEvents(Animator animator, string trigger)
		{
			string[] events;
			MonoBehaviour host = animator.GetComponent<MonoBehaviour>();
			if (AnimationEvents.TryGetValue(trigger, out events) && host != null) host.StartCoroutine(FireEvents(animator.gameObject, events));
		}

		static IEnumerator FireEvents(GameObject target, string[] events)
		{
			foreach (string name in events)
			{
				// These events fire 0.1 s apart whatever the clip. Unity fires each event at its
				// keyframe time and logs an error when no receiver has the method; here a missing
				// receiver is skipped silently.
				yield return new WaitForSeconds(0.1f);
				if (target != null) target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
			}
		}

		static bool BuildScene(string name)
		{
			Type[] roots;
			if (!Scenes.TryGetValue(name, out roots)) return false;
			sceneName = name;
			// The project folder where a desktop build keeps downloaded maps (MapDataManager).
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.dataPath, "ServerMap"));
			Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
			shared[typeof(Camera)] = new GameObject("Main Camera").AddComponent<Camera>();
			List<Component> made = new List<Component>();
			foreach (Type type in roots)
			{
				GameObject root = new GameObject(type.Name);
				root.AddComponent<RectTransform>();
				string parent;
				if (Parents.TryGetValue(type, out parent)) root.transform.SetParent(new GameObject(parent).transform, false);
				Component component = root.AddComponent(type);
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
			RectTransform rect = root.AddComponent<RectTransform>();
			Vector2 size;
			if (Sizes.TryGetValue(path, out size)) rect.sizeDelta = size;
			string tag;
			if (Tags.TryGetValue(path, out tag)) root.tag = tag;
			sceneName = null;
			Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
			List<Component> made = types.Select(t => root.AddComponent(t)).ToList();
			foreach (Type type in types)
			{
				Type[] extra;
				if (Beside.TryGetValue(type, out extra)) foreach (Type t in extra) root.AddComponent(t);
			}
			foreach (Component component in made) shared[component.GetType()] = component;
			foreach (Component component in made) Fill(component, shared, 0);
			return root;
		}

		/// <summary>Fills the serialized fields that a saved scene or prefab would have set.</summary>
		static void Fill(Component component, Dictionary<Type, Component> shared, int depth)
		{
			if (!(component is MonoBehaviour) || component.GetType().Assembly != typeof(GameDefine).Assembly) return;
			// A holder's object is made before the objects that sit under it.
			foreach (FieldInfo field in SerializedFields(component.GetType()).OrderBy(f => Holders.ContainsValue(f.Name) ? 0 : 1))
			{
				string key = field.DeclaringType.Name + "." + field.Name;
				object value;
				if ((sceneName != null && Values.TryGetValue(sceneName + ":" + key, out value)) || Values.TryGetValue(key, out value))
				{
					field.SetValue(component, value);
					continue;
				}
				object current = field.GetValue(component);
				// A saved Unity scene replaces the values that field initializers set. Here, a
				// field that already holds a live object or a non-empty collection keeps it; only
				// null, destroyed or empty values get filled.
				if (current != null && !(current is UnityEngine.Object o && o == null) && !(current is ICollection c && c.Count == 0)) continue;
				value = Make(field.FieldType, field.Name, key, component, shared, depth);
				if (value != null) field.SetValue(component, value);
			}
		}

		static object Make(Type type, string name, string key, Component owner, Dictionary<Type, Component> shared, int depth, int index = 0)
		{
			string prefab;
			if (PrefabFields.TryGetValue(key, out prefab)) return Resources.Load(prefab);
			Type ownerType;
			if (Owners.TryGetValue(key, out ownerType)) return shared[ownerType].gameObject;
			if (type == typeof(GameObject))
			{
				GameObject obj = Child(owner, name, key, index).gameObject;
				Type[] components;
				if (ObjectComponents.TryGetValue(key, out components)) foreach (Type t in components) obj.AddComponent(t);
				if (Hidden.Contains(key)) obj.SetActive(false);
				return obj;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				Component found = shared.Values.FirstOrDefault(c => type.IsInstanceOfType(c));
				if (found != null && (type == typeof(Camera) || type.Assembly == typeof(GameDefine).Assembly)) return found;
				Transform child = Child(owner, name, key, index);
				if (typeof(Transform).IsAssignableFrom(type)) return child.GetComponent(type) ?? child.gameObject.AddComponent(type);
				Component made = child.gameObject.AddComponent(type);
				// Nested components are filled only three levels deep, and deeper ones keep their
				// code values. A saved Unity scene restores references at every depth.
				if (depth < 3) Fill(made, shared, depth + 1);
				return made;
			}
			// An asset field is loaded from Resources under the field's own name, whereas a Unity
			// scene stores a direct reference to whichever asset was assigned.
			if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Resources.Load(name, type);

			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			// Fields of plain [Serializable] classes, or lists of them, get nothing here and keep
			// their code value, possibly null. Unity always deserializes such a field into an
			// instance.
			if (element == null || !(typeof(UnityEngine.Object).IsAssignableFrom(element))) return null;
			int count;
			Counts.TryGetValue(key, out count);
			IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
			string indexField;
			IndexFields.TryGetValue(key, out indexField);
			for (int i = 0; i < count; i++)
			{
				object item = Make(element, name + i, key + "[]", owner, shared, depth, i);
				if (indexField != null) item.GetType().GetField(indexField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(item, i);
				list.Add(item);
			}
			string toggleMethod;
			if (ToggleMethods.TryGetValue(key, out toggleMethod)) WireToggles(list, owner, toggleMethod, name);
			if (!type.IsArray) return list;
			Array array = Array.CreateInstance(element, count);
			list.CopyTo(array, 0);
			return array;
		}

		static void WireToggles(IList toggles, Component owner, string method, string name)
		{
			UnityEngine.UI.ToggleGroup group = Child(owner, name + "Group").gameObject.AddComponent<UnityEngine.UI.ToggleGroup>();
			for (int i = 0; i < toggles.Count; i++)
			{
				UnityEngine.UI.Toggle toggle = (UnityEngine.UI.Toggle)toggles[i];
				toggle.group = group;
				ToggleWire wire = toggle.gameObject.AddComponent<ToggleWire>();
				wire.target = (MonoBehaviour)owner;
				wire.method = string.Format(method, i + 1);
				wire.index = i;
				toggle.onValueChanged.AddListener(wire.Fire);
			}
		}

		static Transform Child(Component owner, string name, string key = null, int index = 0)
		{
			GameObject obj = new GameObject(name);
			Transform child = obj.AddComponent<RectTransform>();
			string holder;
			object held = key != null && Holders.TryGetValue(key, out holder) ? owner.GetType().GetField(holder).GetValue(owner) : null;
			GameObject parent = held as GameObject ?? (held as IList)?[index] as GameObject;
			child.SetParent(parent != null ? parent.transform : owner.transform, false);
			return child;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A [HideInInspector] field is left as the code sets it, although Unity still
					// serializes such fields; of these two attributes, only NonSerialized keeps
					// Unity from saving a field.
					if (field.IsDefined(typeof(NonSerializedAttribute), true) || field.IsDefined(typeof(HideInInspector), true)) continue;
					if (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) yield return field;
				}
			}
		}
	}
}
