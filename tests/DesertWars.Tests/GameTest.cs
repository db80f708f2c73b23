using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DesertWars;
using Example;
using LordaraLib.ServerClientUtils;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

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
			Engine.LogToConsole = false;
			Engine.Reset();
			Engine.SystemLanguage = SystemLanguage.English;
			PointConfigAtTestServers();
			if (s_Servers == null)
				s_Servers = Host.StartServers(Path.Combine(s_Root, "server"));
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

		static readonly int s_ServerPort = FreePort(), s_ChatPort = FreePort();

		/// <summary>This run's servers listen on free ports of this machine, so that test runs side by side do not clash.</summary>
		static void PointConfigAtTestServers()
		{
			Config.ServerUrl = "http://127.0.0.1:" + s_ServerPort + "/";
			Config.ChatPort = s_ChatPort;
		}

		static int FreePort()
		{
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>The program's own statics that a fresh process would start without.</summary>
		protected static void ResetStatics()
		{
			foreach (var name in new[] { "_commandProcessorEventHandler", "_requestQueue", "_definitions" })
				typeof(TaskInitDependencyInjection).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			ContainerHolder.Container = null;
			Initializer.Instance = null;
			GameModePicker.GameMode = GameMode.TeamDeathmatch;
			CarScript.PlayerTeam = TestPlugins.DesertWars.Protobuff.Team.None;
			typeof(Tutorial).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			typeof(DPISwitcher).GetField("_FixedDpiSet", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			// Its static constructor follows the active scene through an event that Engine.Reset clears: run it again.
			var rerun = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, typeof(SceneManagerExtensions).Module, true);
			var il = rerun.GetILGenerator();
			il.Emit(System.Reflection.Emit.OpCodes.Call, typeof(SceneManagerExtensions).TypeInitializer);
			il.Emit(System.Reflection.Emit.OpCodes.Ret);
			rerun.Invoke(null, null);
		}

		/// <summary>The shipped config as this test wants it (set before the start).</summary>
		protected static DesertWarsConfig Config { get { return Resources.Load<DesertWarsConfig>("DesertWarsConfig"); } }

		/// <summary>Starts the game ("Main" with the Initializer) and runs it until its start is done.</summary>
		protected void Start()
		{
			int errors = Errors.Count;
			SceneManager.LoadScene("Main");
			Run(() => Log.Contains("Initializer: done") || Errors.Count > errors, 20f);
		}

		/// <summary>A player who has played the tutorial: the start goes to the main menu, the state kept on this machine.</summary>
		protected void StartInMenu()
		{
			Config.DisableTutorial = true;
			Config.UseLocalState = true;
			Start();
		}

		/// <summary>
		/// Quits once what the game queued for the profile server (or this machine) is saved, and starts it again as
		/// Start() does, on the same machine (its prefs and saved state) with the same config.
		/// </summary>
		protected void Restart()
		{
			Assert.True(Saved());
			bool disableTutorial = Config.DisableTutorial, useLocalState = Config.UseLocalState;
			PhotonNetwork.Disconnect();
			Engine.Reset();
			PointConfigAtTestServers();
			Config.DisableTutorial = disableTutorial;
			Config.UseLocalState = useLocalState;
			ResetStatics();
			Host.RegisterScenes();
			Host.RegisterPrefabs();
			Log.Clear();
			Start();
		}

		/// <summary>Runs frames until what the game queued for the profile server (or this machine) is saved.</summary>
		protected bool Saved()
		{
			var queue = Resolve<RequestQueue>();
			Func<string, object> field = name => typeof(RequestQueue).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(queue);
			return Run(() => ((ICollection)field("_queue")).Count == 0 && field("_sending") == null && field("_localStateCore") == null);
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

		/// <summary>A serialized part (or state) of an object, as the inspector shows it.</summary>
		protected static T Part<T>(object owner, string field)
		{
			for (var t = owner.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return (T)f.GetValue(owner);
			}
			throw new MissingFieldException(owner.GetType().Name, field);
		}

		/// <summary>The text of a label part (TextMeshPro or UI Text).</summary>
		protected static string Text(object owner, string field)
		{
			var text = Part<Component>(owner, field);
			return text is TMPro.TMP_Text ? ((TMPro.TMP_Text)text).text : ((UnityEngine.UI.Text)text).text;
		}

		/// <summary>Whether a part (an object or a component's object) is switched on itself.</summary>
		protected static bool Shown(object owner, string field)
		{
			var part = Part<object>(owner, field);
			return (part as GameObject ?? ((Component)part).gameObject).activeSelf;
		}

		protected static T Resolve<T>() { return ContainerHolder.Container.Resolve<T>(); }

		protected static string Loc(string key) { return Resolve<LordaraLib.Localization.LocalizationData>().Get(key); }

		/// <summary>The message box's description, when one is up.</summary>
		protected static string MessageBox()
		{
			return Gui.TopDialog is GenericMessageBoxScreen ? Text(Gui.TopDialog, "_description") : null;
		}
	}
}
