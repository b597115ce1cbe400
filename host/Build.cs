// Scene and prefab building helpers: what the editor holds as serialized objects, made in code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Build
{
	static readonly List<GameObject> roots = new List<GameObject>();
	static readonly List<Component> made = new List<Component>();
	static readonly string[] widgets = { "UILabel", "UISprite", "UIWidget", "UIButton", "UIToggle", "UIProgressBar", "UIInput", "UITable",
		"UIPanel", "UIScrollView", "UIDraggableCamera", "UISpriteAnimation", "TweenPosition", "TweenAlpha", "UIJoystick", "UIAbilityCase", "UILabelGroupControl" };

	// A scene root, built inactive so that nothing wakes before it is wired; Scene() activates the roots in order.
	public static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		roots.Add(go);
		return go;
	}

	public static void Scene()
	{
		GameObject[] list = roots.ToArray();
		roots.Clear();
		made.Clear();
		foreach (GameObject go in list) go.SetActive(true);
	}

	// A prefab asset (it never wakes) that the scenes or other prefabs point at.
	public static GameObject Asset(string name, Action<GameObject> build)
	{
		bool was = Engine.prefabMode;
		Engine.prefabMode = true;
		GameObject go = new GameObject(name);
		build(go);
		Engine.prefabMode = was;
		return go;
	}

	// A prefab asset registered under its Resources path.
	public static GameObject Prefab(string path, Action<GameObject> build)
	{
		GameObject go = Asset(path.Substring(path.LastIndexOf('/') + 1), build);
		Engine.RegisterAsset(path, go);
		return go;
	}

	public static GameObject Child(Transform parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		foreach (Type t in components) Remember(go.AddComponent(t));
		return go;
	}

	public static T Add<T>(Transform parent, string name) where T : Component
	{
		return Child(parent, name, typeof(T)).GetComponent<T>();
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return (T)Remember(go.AddComponent<T>());
	}

	// Scene parts only: a prefab's part is never a back-reference.
	static Component Remember(Component c)
	{
		if (!Engine.prefabMode) made.Add(c);
		return c;
	}

	// Fills the component's null GameObject and Component fields with new children named after the field, reusing an
	// existing game object of that type (a back-reference such as lobbyMain) where one was built before; arrays are left.
	public static T Fill<T>(T c, int depth = 3) where T : Component
	{
		int before = made.Count;
		Fill(c, depth, before);
		return c;
	}

	static void Fill(Component c, int depth, int before)
	{
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsStatic || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
				Type ft = f.FieldType;
				if (!typeof(UnityEngine.Object).IsAssignableFrom(ft) || ft.IsAbstract || (UnityEngine.Object)f.GetValue(c) != null) continue;
				if (ft == typeof(GameObject)) f.SetValue(c, Child(c.transform, f.Name));
				else if (ft == typeof(UILabelGroupControl)) f.SetValue(c, Group(c.transform, f.Name));
				else if (ft == typeof(Transform)) f.SetValue(c, Child(c.transform, f.Name).transform);
				else if (typeof(Component).IsAssignableFrom(ft))
				{
					Component old = ft.Namespace == null && !widgets.Contains(ft.Name) ? made.Take(before).FirstOrDefault(m => ft.IsInstanceOfType(m)) : null;
					if (old == null)
					{
						old = Child(c.transform, f.Name, ft).GetComponent(ft);
						if (depth > 0) Fill(old, depth - 1, before);
					}
					f.SetValue(c, old);
				}
			}
	}

	// A touch target with its handler wired by name, as the editor's onClick list holds it.
	public static UIButton Button(Transform parent, string name, MonoBehaviour target, string method)
	{
		UIButton button = Child(parent, name, typeof(BoxCollider2D), typeof(UIButton)).GetComponent<UIButton>();
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	public static UILabelGroupControl Group(Transform parent, string name)
	{
		UILabelGroupControl group = Add<UILabelGroupControl>(parent, name);
		Add<UILabel>(group.transform, "Text");
		return group;
	}

	public static UISprite[] Sprites(Transform parent, string name, int count)
	{
		UISprite[] sprites = new UISprite[count];
		for (int i = 0; i < count; i++) sprites[i] = Add<UISprite>(parent, name + i);
		return sprites;
	}

	// The shared accept/choose popup of both scenes.
	public static LobbyPopup Popup(Transform parent)
	{
		LobbyPopup popup = Add<LobbyPopup>(parent, "LobbyPopup");
		popup.goPopup = Child(popup.transform, "Popup");
		popup.lbContent = Add<UILabel>(popup.goPopup.transform, "lbContent");
		popup.goChoose = Child(popup.goPopup.transform, "Choose");
		popup.btChooseAccept = Button(popup.goChoose.transform, "PopupYes", null, null);
		popup.btChooseCancel = Button(popup.goChoose.transform, "PopupNo", null, null);
		popup.goAccept = Child(popup.goPopup.transform, "Accept");
		popup.btAccept = Button(popup.goAccept.transform, "PopupOk", null, null);
		return popup;
	}

	// The cash shop's row, a prefab the scene holds.
	public static GameObject CashItem()
	{
		return Asset("CashItem", go =>
		{
			CashItem item = Add<CashItem>(go);
			Add<BoxCollider2D>(go);
			item.button = Add<UIButton>(go);
			Fill(item);
		});
	}
}
