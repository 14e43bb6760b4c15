// The example host: it does Unity's part for one game. It builds the game's scene, reads commands from
// standard input, one a line, runs frames for them and prints the log as it comes.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using EduUtils.Interface;

public static class Player {
	public static MonoBehaviour game;
	public static bool over;

	public static void Main(string[] args) {
		Start(args[0]);
		string line;
		while (!over && (line = Console.ReadLine()) != null) {
			try {
				Run(line);
			} catch (Exception e) {
				Console.WriteLine(e.Message);
			}
		}
	}

	// Builds the scene of the game whose start class is given and runs its first frame.
	public static MonoBehaviour Start(string startClass) {
		Type scene = Type.GetType("Scenes." + startClass + "Scene");
		if (scene == null) throw new ArgumentException("no scene for " + startClass);
		Engine.Reset();
		over = false;
		game = (MonoBehaviour)scene.GetMethod("Build").Invoke(null, null);
		Frame();
		return game;
	}

	public static void Run(string line) {
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0]) {
			case "click":
				if (words.Length == 3) Click(Number(words[1]), Number(words[2])); else Click(words[1]);
				break;
			case "press":
				if (words.Length == 3) Press(Number(words[1]), Number(words[2])); else Press(words[1]);
				break;
			case "release": Release(); break;
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
			case "wait": Wait(Number(words[1])); break;
			case "look": Console.Write(Look()); break;
			default: throw new ArgumentException("commands: click NAME|X Y, press NAME|X Y, release, key KEY, wait SECONDS, look");
		}
	}

	private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Click(string name) { Click(Where(name)); }
	public static void Click(float x, float y) { Click(new Vector3(x, y)); }

	private static void Click(Vector3 at) {
		Press(at);
		Release();
	}

	public static void Press(string name) { Press(Where(name)); }
	public static void Press(float x, float y) { Press(new Vector3(x, y)); }

	private static void Press(Vector3 at) {
		Input.mousePosition = at;
		Input.SetMouseButton(true);
		Frame();
	}

	public static void Release() {
		Input.SetMouseButton(false);
		Frame();
	}

	public static void Key(KeyCode key) {
		Input.SetKey(key, true);
		Frame();
		Input.SetKey(key, false);
		Frame();
	}

	public static void Wait(float seconds) {
		for (int i = Mathf.RoundToInt(seconds * 60); i > 0 && !over; i--) Frame();
	}

	// The active objects as a tree, each with its name and world position.
	public static string Look() {
		StringBuilder text = new StringBuilder();
		foreach (GameObject root in Engine.roots) Look(root.transform, "", text);
		return text.ToString();
	}

	private static void Look(Transform t, string indent, StringBuilder text) {
		if (!t.gameObject.activeSelf) return;
		text.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} ({2:0.##}, {3:0.##})", indent, t.name, t.position.x, t.position.y));
		for (int i = 0; i < t.childCount; i++) Look(t.GetChild(i), indent + "  ", text);
	}

	// The first active object of that name, at its collider's centre if it has one.
	private static Vector3 Where(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) throw new ArgumentException("no active object named " + name);
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		return box != null ? go.transform.TransformPoint(box.offset) : go.transform.position;
	}

	private static void Frame() {
		if (over) return;
		Engine.Frame();
		MainGameScript main = game as MainGameScript;
		if (main == null || !main.gameIsDead) return;
		over = true;
		DetectiveGameBaseClass scored = main as DetectiveGameBaseClass;
		Console.WriteLine("Game over: result " + main.result + (scored != null ? ", points " + scored.points : ""));
	}
}
