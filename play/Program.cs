// The start: the host's part of the Unity player. It registers the scenes (built in code, as a
// scene file would hold them), loads scene 0 and runs frames, playing the input device from the
// commands on standard input, one a line. At the end of its input it quits as Unity does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	static Dictionary<GUIText, string> _shownTexts = new Dictionary<GUIText, string>();

	public static void Main(string[] args)
	{
		Play(Console.In);
	}

	public static void Play(TextReader input)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		_shownTexts.Clear();
		Engine.Reset();
		Scenes.Register();
		Engine.Start();
		// The splash takes no input: it runs until it has handed over to the next scene.
		for (int i = 0; i < 100000 && Application.loadedLevel == 0 && !Engine.quitRequested; i++)
		{
			Frame();
		}

		string line;
		while (!Engine.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			try
			{
				Execute(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("bad command: " + (e.InnerException ?? e).Message);
			}
		}
		Engine.Quit();
	}

	static void Execute(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string command = words[0];
		string rest = line.Substring(command.Length).Trim();
		switch (command)
		{
			case "tap":
				if (Point(rest))
				{
					Engine.PointerDown();
					Frame();
					Engine.PointerUp();
					Frame();
				}
				break;
			case "down":
				if (Point(rest))
				{
					Engine.PointerDown();
					Frame();
				}
				break;
			case "up":
				if (rest.Length == 0 || Point(rest))
				{
					Engine.PointerUp();
					Frame();
				}
				break;
			case "move":
				Engine.MovePointer(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
				Frame();
				break;
			case "touch":
				Vector2? at = Where(rest);
				if (at.HasValue)
				{
					Engine.TouchDown(at.Value);
					Frame();
				}
				break;
			case "lift":
				Engine.TouchUp();
				Frame();
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest);
				Engine.KeyDown(key);
				Frame();
				Engine.KeyUp(key);
				break;
			case "wait":
				float seconds = float.Parse(rest, CultureInfo.InvariantCulture);
				int frames = (int)Math.Ceiling(seconds / Engine.frameStep - 1e-4);
				for (int i = 0; i < frames && !Engine.quitRequested; i++) Frame();
				break;
			case "send":
				Send(words);
				break;
			case "screen":
				foreach (string shown in Engine.Shown()) Console.WriteLine("  " + shown);
				break;
			default:
				Console.WriteLine("unknown command: " + command);
				break;
		}
	}

	// One frame, then the GUI texts that changed are shown.
	static void Frame()
	{
		Engine.Frame();
		foreach (GameObject go in Engine.Live())
		{
			GUIText text = go.GetComponent<GUIText>();
			string before;
			if (text == null || !text.enabled || !go.activeInHierarchy) continue;
			if (_shownTexts.TryGetValue(text, out before) && before == text.text) continue;
			_shownTexts[text] = text.text;
			Console.WriteLine(text.text);
		}
	}

	static Vector2? Where(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Console.WriteLine("no active object named " + name);
			return null;
		}
		Vector2? at = Engine.ScreenPointOf(go);
		if (!at.HasValue) Console.WriteLine(name + " is not on screen");
		return at;
	}

	static bool Point(string name)
	{
		Vector2? at = Where(name);
		if (at.HasValue) Engine.MovePointer(at.Value);
		return at.HasValue;
	}

	// Calls the method on the object's components, static ones too, as the native side and the
	// gameplay do.
	static void Send(string[] words)
	{
		GameObject go = GameObject.Find(words[1]);
		if (go == null)
		{
			Console.WriteLine("no active object named " + words[1]);
			return;
		}
		object[] args = words.Length > 3 ? new object[] { Argument(words[3]) } : new object[0];
		bool called = false;
		foreach (Component c in go.GetComponents<Component>())
		{
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy))
			{
				if (m.Name != words[2] || m.GetParameters().Length != args.Length) continue;
				object[] values = new object[args.Length];
				for (int i = 0; i < args.Length; i++) values[i] = System.Convert.ChangeType(args[i], m.GetParameters()[i].ParameterType, CultureInfo.InvariantCulture);
				m.Invoke(m.IsStatic ? null : c, values);
				called = true;
				break;
			}
		}
		if (!called) Console.WriteLine(words[1] + " has no method " + words[2]);
	}

	static object Argument(string word)
	{
		int i;
		float f;
		if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return word;
	}
}
