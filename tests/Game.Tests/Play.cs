using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: the tests run one at a time, each starting afresh.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: starts afresh, registers the example's scenes and plays them as a player does,
/// through the example's typed commands.
/// </summary>
public abstract class Play
{
	protected Play()
	{
		Engine.Reset();
		Debug.Quiet = true;
		UnityEngine.Random.seed = 1;
	}

	/// <summary>Registers the example's scenes and loads one, then runs its first frame.</summary>
	protected static void Start(string scene = Scenes.Battle, string versionUrl = "http://localhost:1/none.json")
	{
		Scenes.Register(versionUrl);
		Application.LoadLevel(scene);
		Engine.Step(Program.FrameTime);
	}

	/// <summary>Runs a typed command of the example (wait, tap, click, key, status) and fails on a usage error.</summary>
	protected static void Do(string command)
	{
		string error = Program.Command(command.Split(' '));
		Assert.True(error == null, error);
	}

	protected static void Wait(float seconds) { Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

	protected static void Click(string name) { Do("click " + name); }

	/// <summary>Taps the screen where the camera sees the point.</summary>
	protected static void Tap(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		Do("tap " + (int)p.x + " " + (int)p.y);
	}

	/// <summary>Taps an enemy's chest.</summary>
	protected static void Tap(EnemyAI enemy) { Tap(enemy.transform.position + Vector3.up); }

	/// <summary>Runs frames until the condition holds, failing after the given time.</summary>
	protected static void WaitUntil(Func<bool> condition, float maxSeconds, string what)
	{
		for (float t = 0; !condition(); t += Program.FrameTime)
		{
			Assert.True(t < maxSeconds, "timed out waiting for " + what);
			Engine.Step(Program.FrameTime);
		}
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	protected static List<EnemyAI> Enemies() { return UnityEngine.Object.FindObjectsOfType<EnemyAI>().ToList(); }

	protected static Privador.Player Player() { return Find<Privador.Player>(); }

	/// <summary>The first GameObject of that name in the scene, active or not.</summary>
	protected static GameObject Named(string name)
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null)
			{
				GameObject g = t.name == name ? t.gameObject : GlobalHelper.FindChildGameObject(t, name, true);
				if (g != null) return g;
			}
		return null;
	}

	protected static bool Logged(string part) { return Engine.Logged.Any(l => l.Contains(part)); }

	/// <summary>A version server on this machine: answers every GET with the status and body given.</summary>
	protected sealed class Server : IDisposable
	{
		readonly HttpListener _listener = new HttpListener();
		public readonly string Url;

		public Server(string body, int status = 200)
		{
			for (int port = 18000 + Environment.ProcessId % 1000; ; port++)
			{
				try
				{
					_listener.Prefixes.Clear();
					_listener.Prefixes.Add("http://localhost:" + port + "/");
					_listener.Start();
					Url = "http://localhost:" + port + "/versionControl.json";
					break;
				}
				catch (HttpListenerException) { }
			}
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						HttpListenerContext c = _listener.GetContext();
						byte[] b = Encoding.UTF8.GetBytes(body);
						c.Response.StatusCode = status;
						c.Response.OutputStream.Write(b, 0, b.Length);
						c.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public void Dispose() { _listener.Close(); }
	}
}
