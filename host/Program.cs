// The stand-in host: does what the Unity player would (registers the prefabs and scenes, runs the frame loop) and takes
// the player's touches and keys as typed commands, one a line, from standard input or a script file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// The loop tests Engine.quitRequested before each read, so once it is set no further line is
	/// taken; blank lines and lines starting with # return an empty result and print nothing.
	/// </summary>
	public static void Main(string[] args)
	{
		// An existing GAME_DATA_DIR is kept; "save" is used only when the variable is unset.
		if (Environment.GetEnvironmentVariable("GAME_DATA_DIR") == null) Environment.SetEnvironmentVariable("GAME_DATA_DIR", "save");
		Boot();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while (!Engine.quitRequested && (line = input.ReadLine()) != null)
		{
			string output = Run(line);
			if (output.Length > 0) Console.WriteLine("> " + output);
		}
	}

	public static void Boot()
	{
		// Reset comes first so the prefab and scene registrations below go into a fresh engine;
		// scenes 3 and 4 share one builder.
		Engine.Reset();
		Prefabs.Register();
		Engine.RegisterScene(0, Lobby.Build);
		Engine.RegisterScene(3, Stage.Build);
		Engine.RegisterScene(4, Stage.Build);
		Engine.LoadLevel(0);
		Engine.Step();
	}

	// Runs one command and says what it did; errors are reported, not thrown.
	public static string Run(string line)
	{
		// Runs of spaces collapse, so "  press   PopupOk " splits to ["press", "PopupOk"].
		string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return "";
		try
		{
			switch (a[0])
			{
				case "wait":
					// Invariant culture makes "0.5" parse the same under any system locale.
					float s = float.Parse(a[1], CultureInfo.InvariantCulture);
					Engine.Run(s);
					return "waited " + s + " s";
				case "press":
					GameObject go = Find(a[1]);
					Collider2D col = go.GetComponent<Collider2D>();
					// An object with no Collider2D is still clicked; only a disabled collider or a
					// missing event handler blocks the press.
					if (UICamera.eventHandler == null || (col != null && !col.enabled)) return "blocked: " + Path(go) + " takes no touch now";
					UICamera.Click(go);
					Engine.Step();
					return "pressed " + Path(go);
				case "type":
					// The remaining words are rejoined with single spaces, so repeated spaces in
					// the typed text become one.
					Find(a[1]).GetComponent<UIInput>().value = string.Join(" ", a.Skip(2));
					return "typed into " + a[1];
				case "call":
					return Call(a[1], a.Skip(2).ToArray());
				case "key":
					Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1]));
					Engine.Step();
					return "key " + a[1];
				case "stick":
				case "release":
					return Stick(a);
				case "pause":
				case "resume":
					Engine.Pause(a[0] == "pause");
					Engine.Step();
					return a[0] == "pause" ? "app paused" : "app resumed";
				case "show":
					return Show();
				case "quit":
					Application.Quit();
					return "quit";
			}
			return "error: unknown command " + a[0];
		}
		catch (Exception e)
		{
			// Handlers run through MethodInfo.Invoke arrive wrapped in TargetInvocationException;
			// unwrapping reports the handler's own message. A missing argument such as "press"
			// alone lands here too, as an index error.
			return "error: " + (e is TargetInvocationException ? e.InnerException : e).Message;
		}
	}

	static string Path(GameObject go)
	{
		// Builds the full hierarchy name, e.g. "UI Root/LobbyMain/MainUI".
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}

	// An active object by name, or by the end of its path ("Popup/Accept"); "name#2" is the second of that name.
	public static GameObject Find(string name)
	{
		// Because hash must be above 0, a name that starts with # is searched for as written;
		// "PopupOk#2" gives n = 2 and the name "PopupOk".
		int n = 1, hash = name.IndexOf('#');
		if (hash > 0) { n = int.Parse(name.Substring(hash + 1)); name = name.Substring(0, hash); }
		GameObject[] all = Engine.AllGameObjects().Where(g => g.activeInHierarchy).ToArray();
		GameObject[] found = all.Where(g => g.name == name).ToArray();
		// Paths are matched only when no active object has exactly that name.
		if (found.Length == 0) found = all.Where(g => Path(g).EndsWith("/" + name)).ToArray();
		if (found.Length < n) throw new ArgumentException("no active object " + name + (n > 1 ? "#" + n : ""));
		return found[n - 1];
	}

	// A handler the editor wires to a button: a public <Type>.<Method> on the active component of that type.
	static string Call(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		string type = target.Substring(0, dot), method = target.Substring(dot + 1);
		Component c = Engine.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>())
			.FirstOrDefault(m => m.GetType().Name == type);
		if (c == null) throw new ArgumentException("no active " + type);
		// The first public method with that name and that many parameters is used; the component
		// is the first active one whose type name matches.
		MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
		if (m == null) throw new ArgumentException(type + " has no public " + method + " taking " + args.Length + " arguments");
		object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		m.Invoke(c, values);
		Engine.Step();
		return "called " + target + (args.Length > 0 ? " " + string.Join(" ", args) : "");
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(GameObject)) return Find(s);
		if (typeof(Component).IsAssignableFrom(t)) return Find(s).GetComponent(t);
		// Other parameter types come from the text, e.g. "3" for an int parameter.
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	// Touch and drag a joystick: x, y from -1 to 1 of its full radius.
	static string Stick(string[] a)
	{
		JoystickController jc = JoystickController.Instance;
		if (jc == null) throw new ArgumentException("no joysticks here");
		// Any word other than "move" selects the aim stick.
		UIJoystick stick = a[1] == "move" ? jc.moveJoystick : jc.directionJoystick;
		Transform t = stick.standardSprite.cachedTransform;
		if (a[0] == "release")
		{
			UICamera.Press(stick.gameObject, false, t.position);
			Engine.Step();
			return "released " + a[1];
		}
		float x = float.Parse(a[2], CultureInfo.InvariantCulture), y = float.Parse(a[3], CultureInfo.InvariantCulture);
		// The offset is in world units: x = 0.5 with a 100-unit radius under the stage's 2/720 UI
		// scale gives 0.5 × 100 × 2/720 ≈ 0.139.
		Vector3 center = t.position, offset = new Vector3(x, y, 0) * stick.dragMaxRadius * t.lossyScale.z;
		// Press at the centre, then drag to the offset, before one Step, so the stick sees a touch
		// that began at its centre.
		UICamera.Press(stick.gameObject, true, center);
		UICamera.Drag(stick.gameObject, center + offset);
		Engine.Step();
		return "stick " + a[1] + " at " + x + " " + y;
	}

	// The screen: every active label.
	static string Show()
	{
		List<string> lines = new List<string> { "scene " + Engine.loadedLevel };
		// Labels with empty text are left out, and line breaks in a label are shown as " / " so
		// each label stays on one line.
		foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
			if (!string.IsNullOrEmpty(l.text)) lines.Add("  " + Path(l.gameObject) + ": " + l.text.Replace("\n", " / "));
		return string.Join(Environment.NewLine, lines);
	}
}
