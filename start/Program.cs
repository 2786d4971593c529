using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

// The start: the console host that does the engine's part for the game's scripts. It builds the scenes
// that the game loads from scenes.json, runs frames of 1/30 s and passes typed commands in.
public static class Program
{
	private static JObject s_scenes;
	private static bool s_quit;

	public static int Main(string[] args)
	{
		Boot();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while (!s_quit && (line = input.ReadLine()) != null)
		{
			if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
			{
				Console.WriteLine(Execute(line));
			}
		}
		return 0;
	}

	// Loads Scene_Boot on a fresh engine and runs its first frame.
	public static void Boot()
	{
		EngineHost.Reset();
		s_quit = false;
		s_scenes = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scenes.json")));
		EngineHost.SceneLoader = LoadScene;
		Application.LoadLevel("Scene_Boot");
		EngineHost.Step();
	}

	private static void LoadScene(string name, bool additive)
	{
		JArray objects = s_scenes[name] as JArray;
		if (objects == null)
		{
			// A scene whose script is not in the code loads as an empty root of that name.
			new GameObject(name);
			return;
		}
		ObjectBuilder.BuildScene(objects);
	}

	// Runs one typed command and returns the line that tells what it did.
	public static string Execute(string line)
	{
		try
		{
			return Run(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		}
		catch (Exception e)
		{
			return "error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message;
		}
	}

	private static string Run(string[] words)
	{
		switch (words[0])
		{
			case "wait":
				float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
				EngineHost.Run(seconds);
				return "waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s";
			case "click":
				return Click(Find(words[1]), words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
			case "set":
				return Set(Find(words[1]), words[2], string.Join(" ", words.Skip(3)));
			case "tap":
				return Tap(words);
			case "play":
				return Play(words[1], words.Length > 2 ? words[2] : "Normal");
			case "show":
				return words.Length > 1 ? Show(Find(words[1])) : ShowScreens();
			case "leave":
				EngineHost.LeaveApp();
				return "left the app";
			case "return":
				EngineHost.ReturnToApp();
				return "returned to the app";
			case "network":
				Application.internetReachability = words[1] == "none" ? NetworkReachability.NotReachable
					: words[1] == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
				return "network " + Application.internetReachability;
			case "back":
				Input.PressKey(KeyCode.Escape);
				return "pressed back";
			case "drag":
				return Drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
			case "quit":
				EngineHost.Quit();
				s_quit = true;
				return "quit";
			default:
				return "unknown command: " + words[0];
		}
	}

	// NAME, or NAME[k] for the k-th active object of that name (copies of one template share a name).
	private static GameObject Find(string name)
	{
		int bracket = name.EndsWith("]") ? name.LastIndexOf('[') : -1;
		GameObject go = bracket < 0 ? GameObject.Find(name) : EngineHost.AllGameObjects
			.Where(o => o.activeInHierarchy && o.name == name.Substring(0, bracket))
			.ElementAtOrDefault(int.Parse(name.Substring(bracket + 1, name.Length - bracket - 2)));
		if (go == null)
		{
			throw new ArgumentException("no active object named " + name);
		}
		return go;
	}

	// What a UI button's wiring does: call that public method on the scripts of the object.
	private static string Click(GameObject go, string method, string arg)
	{
		foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo info = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1 && (m.GetParameters().Length == 1) == (arg != null));
			if (info == null)
			{
				continue;
			}
			object[] args = new object[info.GetParameters().Length];
			if (args.Length == 1)
			{
				Type type = info.GetParameters()[0].ParameterType;
				args[0] = type == typeof(string) ? arg : Find(arg).GetComponent(type);
			}
			info.Invoke(script, args);
			return "clicked " + go.name + "." + method + (arg != null ? " " + arg : "");
		}
		throw new ArgumentException("no public method " + method + " on " + go.name);
	}

	// What typing or dragging does: put the value into the widget held in that field of the object's script.
	private static string Set(GameObject go, string field, string value)
	{
		foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
		{
			FieldInfo info = null;
			for (Type type = script.GetType(); type != null && info == null; type = type.BaseType)
			{
				info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			}
			if (info == null)
			{
				continue;
			}
			object widget = info.GetValue(script);
			if (widget is UIInput)
			{
				((UIInput)widget).value = value;
			}
			else if (widget is UISlider)
			{
				((UISlider)widget).value = float.Parse(value, CultureInfo.InvariantCulture);
			}
			else if (widget is UIPopupList)
			{
				((UIPopupList)widget).value = value;
			}
			else if (widget is UILabel)
			{
				((UILabel)widget).text = value;
			}
			else
			{
				throw new ArgumentException(field + " holds no widget that takes a value");
			}
			return "set " + go.name + "." + field + " = " + value;
		}
		throw new ArgumentException("no field " + field + " on " + go.name);
	}

	// A touch at a screen point, or at where that object is on screen.
	private static string Tap(string[] words)
	{
		Vector3 point;
		if (words.Length > 2)
		{
			point = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0.0f);
		}
		else
		{
			GameObject go = Find(words[1]);
			Camera camera = Camera.main;
			foreach (Camera other in UnityEngine.Object.FindObjectsOfType<Camera>())
			{
				if ((camera == null || (camera.cullingMask & (1 << go.layer)) == 0) && (other.cullingMask & (1 << go.layer)) != 0 && other.enabled)
				{
					camera = other;
					break;
				}
			}
			point = camera.WorldToScreenPoint(go.collider != null ? go.collider.bounds.center : go.transform.position);
		}
		Input.Tap(new Vector2(point.x, point.y));
		return "tapped " + point.x.ToString("0", CultureInfo.InvariantCulture) + " " + point.y.ToString("0", CultureInfo.InvariantCulture);
	}

	// A one-finger drag by that many screen pixels, over one frame, then the finger lifts.
	private static string Drag(float dx, float dy)
	{
		IT_Gesture.Drag(new Vector2(dx, dy));
		EngineHost.Step();
		IT_Gesture.DragEnd();
		EngineHost.Step();
		return "dragged " + dx.ToString(CultureInfo.InvariantCulture) + " " + dy.ToString(CultureInfo.InvariantCulture);
	}

	// What the level preview's play button does: only what is unlocked is offered; set the difficulty and go to the gameplay scene.
	private static string Play(string levelID, string difficulty)
	{
		LevelDef level = GameData.GetInstance().GetAssetsData().GetLevelAsset(levelID);
		if (level == null)
		{
			throw new ArgumentException("no level " + levelID);
		}
		EDifficulty selected = (EDifficulty)Enum.Parse(typeof(EDifficulty), difficulty, true);
		if (!GameData.GetInstance().GetLevelData().IsLevelUnlocked(levelID, (int)selected))
		{
			return "refused: " + levelID + " " + selected + " is locked";
		}
		Game.SetSelectedLevelDifficulty(selected);
		GameSceneManager.GetInstance().GoToGameplayScene(level);
		return "play " + levelID + " " + difficulty;
	}

	private static string ShowScreens()
	{
		List<string> names = EngineHost.AllGameObjects
			.Where(go => go.transform.parent == null && go.activeInHierarchy && go.GetComponent<SSController>() != null)
			.Select(go => go.name).ToList();
		return "showing: " + string.Join(", ", names);
	}

	// The object's tree with each active label's text, slider and input value.
	private static string Show(GameObject go)
	{
		StringBuilder text = new StringBuilder();
		Describe(go.transform, 0, text);
		return text.ToString().TrimEnd();
	}

	private static void Describe(Transform t, int depth, StringBuilder text)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		text.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
		UILabel label = t.GetComponent<UILabel>();
		UISlider slider = t.GetComponent<UISlider>();
		UIInput input = t.GetComponent<UIInput>();
		UIPopupList list = t.GetComponent<UIPopupList>();
		if (label != null)
		{
			text.Append(" \"").Append(label.text).Append('"');
		}
		if (slider != null)
		{
			text.Append(" slider=").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
		}
		if (input != null)
		{
			text.Append(" input=\"").Append(input.value).Append('"');
		}
		if (list != null)
		{
			text.Append(" list=").Append(list.value);
		}
		text.AppendLine();
		foreach (Transform child in t)
		{
			Describe(child, depth + 1, text);
		}
	}
}
