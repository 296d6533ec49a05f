using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The console start: plays the Unity player's part. Builds the first scene from the scene table,
/// runs frames at a fixed step and carries out the commands read from standard input.
/// </summary>
public static class Program
{
	public const float FrameStep = 1f / 30f;

	public static int Main(string[] args)
	{
		int seed = 0;
		string scene = "presplash";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
			else if (args[i] == "--scene") scene = args[i + 1];
		}
		Start(scene, seed);
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
			Command(line);
		Command("quit");
		return 0;
	}

	/// <summary>Starts the player on a scene, as Unity does with the first scene of the build.</summary>
	public static void Start(string scene, int seed)
	{
		quitted = false;
		UnityEngine.Random.InitState(seed);
		Engine.sceneBuilder = Scenes.Build;
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		Engine.Step(FrameStep);
	}

	/// <summary>Runs frames for the given time.</summary>
	public static void Wait(float seconds)
	{
		for (int i = 0, n = Mathf.CeilToInt(seconds / FrameStep - 0.001f); i < n && !Engine.quitRequested; i++)
			Engine.Step(FrameStep);
	}

	static bool quitted;

	/// <summary>Carries out one command line, then runs one frame.</summary>
	public static void Command(string line)
	{
		string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#"))
			return;
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "click":
				Button button = Find<Button>(arg);
				if (button == null)
					Console.WriteLine("No active button " + arg + ".");
				else if (!Interactable(button))
					Console.WriteLine("Button " + arg + " is not interactable.");
				else
					button.onClick.Invoke();
				break;
			case "toggle":
				string[] t = arg.Split(' ');
				Toggle toggle = Find<Toggle>(t[0]);
				if (toggle == null)
					Console.WriteLine("No active toggle " + t[0] + ".");
				else
					toggle.isOn = t.Length > 1 && t[1] == "on";
				break;
			case "type":
				string[] typed = arg.Split(' ', 2);
				InputField field = Find<InputField>(typed[0]);
				if (field == null)
					Console.WriteLine("No active input field " + typed[0] + ".");
				else
				{
					field.text = typed.Length > 1 ? typed[1] : "";
					field.onEndEdit.Invoke(field.text);
				}
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				break;
			case "wait":
				Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				return;
			case "screen":
				Screen();
				return;
			case "call":
				Call(arg);
				break;
			case "pause":
				Engine.Pause(arg != "off");
				break;
			case "quit":
				if (!quitted)
				{
					Engine.Quit();
					Console.WriteLine("Quit.");
				}
				quitted = Engine.quitRequested = true;
				return;
			default:
				Console.WriteLine("Unknown command: " + parts[0]);
				return;
		}
		Engine.Step(FrameStep);
	}

	/// <summary>The object's path from its root, as the commands name it.</summary>
	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
	}

	static T Find<T>(string name) where T : Behaviour
	{
		return Engine.AllObjects().Where(go => go.activeInHierarchy)
			.Select(go => go.GetComponent<T>())
			.Where(c => c != null && c.enabled)
			.FirstOrDefault(c => c.gameObject.name == name || PathOf(c.transform).EndsWith("/" + name));
	}

	/// <summary>As Unity's Selectable.IsInteractable: the button and every canvas group above it let it be clicked.</summary>
	static bool Interactable(Selectable selectable)
	{
		for (Transform t = selectable.transform; t != null; t = t.parent)
			if (t.GetComponent<CanvasGroup>() != null && !t.GetComponent<CanvasGroup>().interactable)
				return false;
		return selectable.interactable;
	}

	/// <summary>Prints every active label with its path, then the buttons that can be clicked.</summary>
	static void Screen()
	{
		foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy))
		{
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
				Console.WriteLine(PathOf(go.transform) + ": " + text.text);
		}
		IEnumerable<string> buttons = Engine.AllObjects()
			.Where(g => g.activeInHierarchy && g.GetComponent<Button>() != null && g.GetComponent<Button>().enabled && Interactable(g.GetComponent<Button>()))
			.Select(g => g.name);
		Console.WriteLine("Buttons: " + string.Join(", ", buttons));
	}

	/// <summary>Runs an inspector or editor button: TYPE.METHOD with plain arguments.</summary>
	static void Call(string arg)
	{
		string[] words = arg.Split(' ');
		int dot = words[0].LastIndexOf('.');
		string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
		Component target = Engine.AllObjects()
			.SelectMany(go => go.GetComponents<Component>())
			.FirstOrDefault(c => c != null && c.GetType().Name == typeName);
		if (target == null)
		{
			Console.WriteLine("No object of type " + typeName + ".");
			return;
		}
		// Only what the inspector shows as a button: public methods and those marked [Inspector].
		MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == words.Length - 1
				&& (m.IsPublic || m.IsDefined(typeof(EasyEditor.InspectorAttribute))));
		if (method == null)
		{
			Console.WriteLine("No method " + arg + ".");
			return;
		}
		try
		{
			object[] values = method.GetParameters()
				.Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, words[i + 1], true)
					: Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture))
				.ToArray();
			method.Invoke(method.IsStatic ? null : target, values);
		}
		catch (Exception e)
		{
			Console.WriteLine("Exception: " + (e is TargetInvocationException ? e.InnerException : e));
		}
	}
}
