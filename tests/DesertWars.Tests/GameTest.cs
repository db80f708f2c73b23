using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DesertWars;
using Example;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DesertWars.Tests
{
	/// <summary>
	/// The game started as the example starts it (the host's scenes and prefabs, the servers beside it), on a fresh
	/// player's machine; frames run through the engine stand-in. The logged errors and exceptions are collected.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		static IDisposable s_Servers;
		static readonly string s_Root = Path.Combine(Path.GetTempPath(), "desertwars-tests-" + Guid.NewGuid().ToString("N"));

		protected readonly List<string> Errors = new List<string>();
		protected readonly List<string> Log = new List<string>();
		protected readonly string DataPath;

		protected GameTest()
		{
			if (s_Servers == null)
				s_Servers = Host.StartServers(Path.Combine(s_Root, "server"));
			Engine.LogToConsole = false;
			Engine.Reset();
			DataPath = Path.Combine(s_Root, Guid.NewGuid().ToString("N"));
			Engine.PersistentDataPath = DataPath;
			ResetStatics();
			Application.logMessageReceived += OnLog;
			Host.RegisterScenes();
			Host.RegisterPrefabs();
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			PhotonNetwork.Disconnect();
		}

		void OnLog(string condition, string stackTrace, LogType type)
		{
			Log.Add(condition);
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
				Errors.Add(type + ": " + condition);
		}

		/// <summary>The program's own statics that a fresh process would start without.</summary>
		static void ResetStatics()
		{
			foreach (var name in new[] { "_commandProcessorEventHandler", "_requestQueue", "_definitions" })
				typeof(TaskInitDependencyInjection).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			ContainerHolder.Container = null;
			Initializer.Instance = null;
			GameModePicker.GameMode = GameMode.TeamDeathmatch;
		}

		/// <summary>The shipped config as this test wants it (set before the start).</summary>
		protected static DesertWarsConfig Config { get { return Resources.Load<DesertWarsConfig>("DesertWarsConfig"); } }

		/// <summary>Starts the game ("Main" with the Initializer) and runs it until its start is done.</summary>
		protected void Start()
		{
			SceneManager.LoadScene("Main");
			Run(() => Log.Contains("Initializer: done") || Errors.Count > 0, 20f);
		}

		/// <summary>A player who has played the tutorial: the start goes to the main menu, the state kept on this machine.</summary>
		protected void StartInMenu()
		{
			Config.DisableTutorial = true;
			Config.UseLocalState = true;
			Start();
		}

		/// <summary>Runs frames (1/30 s each) until the condition holds, within realSeconds of real time; false if not.</summary>
		protected bool Run(Func<bool> condition, float realSeconds = 10f)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (clock.Elapsed.TotalSeconds < realSeconds)
			{
				if (condition()) return true;
				Engine.Step(1f / 30f);
				System.Threading.Thread.Sleep(1);
			}
			return condition();
		}

		/// <summary>Runs the given number of frames.</summary>
		protected void Frames(int count)
		{
			for (int i = 0; i < count; i++) Engine.Step(1f / 30f);
		}

		protected static Gui Gui { get { return UnityEngine.Object.FindObjectOfType<Gui>(); } }

		protected static T Resolve<T>() { return ContainerHolder.Container.Resolve<T>(); }
	}
}
