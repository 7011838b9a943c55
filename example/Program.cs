// The start: a console host that plays Unity's part. It registers the scenes and assets, loads the
// first scene and runs frames, reading typed commands from standard input, one a line:
//   wait SECONDS | tap X Y | click NAME | key K | status | quit
// After each command it prints a status line. Options: --scene NAME, --version-url URL.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		string scene = Scenes.Battle;
		string versionUrl = "http://localhost:8765/versionControl.json";
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--scene") scene = args[++i];
			else if (args[i] == "--version-url") versionUrl = args[++i];
		}
		UnityEngine.Random.seed = 1;
		Scenes.Register(versionUrl);
		Application.LoadLevel(scene);
		Engine.Step(FrameTime);
		Console.WriteLine(Status());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			if (w[0] == "quit") break;
			string error = Command(w);
			Console.WriteLine(error ?? Status());
		}
		return 0;
	}

	/// <summary>Runs one typed command; returns an error text, or null.</summary>
	public static string Command(string[] w)
	{
		CultureInfo inv = CultureInfo.InvariantCulture;
		float a, b;
		switch (w[0])
		{
			case "wait":
				if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, inv, out a)) return "usage: wait SECONDS";
				Engine.Run(a, FrameTime);
				return null;
			case "tap":
				if (w.Length < 3 || !float.TryParse(w[1], NumberStyles.Float, inv, out a) || !float.TryParse(w[2], NumberStyles.Float, inv, out b))
					return "usage: tap X Y";
				Engine.Touch(a, b);
				Engine.Step(FrameTime);
				return null;
			case "click":
				if (w.Length < 2) return "usage: click NAME";
				if (!Engine.Click(string.Join(" ", w, 1, w.Length - 1))) return "no active button named " + w[1];
				Engine.Step(FrameTime);
				return null;
			case "key":
				KeyCode k;
				if (w.Length < 2 || !Enum.TryParse(w[1].ToUpperInvariant(), out k)) return "usage: key R|Y|M|S";
				Engine.PressKey(k);
				Engine.Step(FrameTime);
				return null;
			case "status":
				return null;
		}
		return "unknown command: " + w[0] + " (wait, tap, click, key, status, quit)";
	}

	/// <summary>Scene, wave, kills, coins, health, player state, and each enemy with its screen point.</summary>
	public static string Status()
	{
		CultureInfo inv = CultureInfo.InvariantCulture;
		StringBuilder s = new StringBuilder("scene=" + Application.loadedLevelName);
		LevelManager lm = UnityEngine.Object.FindObjectOfType<LevelManager>();
		if (lm != null) s.Append(" wave=" + lm.currentWaveNo + " kills=" + lm.NoOfKills);
		s.Append(" coins=" + PlayerPrefs.GetInt("TotalCoins"));
		Privador.Player player = UnityEngine.Object.FindObjectOfType<Privador.Player>();
		if (player != null)
			s.Append(" health=" + player.GetComponent<Privador.PlayerHealth>().Health + " state=" + player.GetCurrentState());
		Privador.GameManager gm = UnityEngine.Object.FindObjectOfType<Privador.GameManager>();
		if (gm != null) s.Append(" game=" + gm.gameState);
		Camera cam = Camera.main;
		s.Append(" enemies=[");
		string sep = "";
		foreach (EnemyAI e in UnityEngine.Object.FindObjectsOfType<EnemyAI>())
		{
			s.Append(sep + e.enemyType + (e.IsDead() ? "(dead)" : "") + " " + e.currentState);
			if (cam != null)
			{
				Vector3 p = cam.WorldToScreenPoint(e.transform.position + Vector3.up);
				s.Append(string.Format(inv, " @{0:0},{1:0}", p.x, p.y));
			}
			sep = "; ";
		}
		s.Append("]");
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(Tags.SwordEnemyAI))
			s.Append(" swordsman=" + go.GetComponent<EnemyAISword>().GetCurrentState());
		return s.ToString();
	}
}
