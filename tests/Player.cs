using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Players share one server stand-in, where a random opponent is whoever waits: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A player at the console: the host started as the README starts it, against one server
/// stand-in, with its own saved data. Each Play runs one start of the game with the lines given.
/// </summary>
public sealed class Player
{
	private static readonly GameServer.Server server = StartServer();
	private readonly string prefs = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid() + ".playerprefs");

	public static GameServer.Server Server { get { return server; } }

	/// <summary>
	/// The machine's settings that this phone's starts get (e.g. FACEBOOK_ACCOUNT for the Facebook stand-in).
	/// </summary>
	public Dictionary<string, string> Environment { get; } = new Dictionary<string, string>();

	private static GameServer.Server StartServer()
	{
		GameServer.Server started = new GameServer.Server();
		started.Start();
		return started;
	}

	/// <summary>
	/// Starts the game, types the lines, and returns all it printed.
	/// </summary>
	public string Play(params string[] lines)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		start.Environment["http_proxy"] = "http://127.0.0.1:" + server.Port;
		start.Environment["GAME_PREFS"] = prefs;
		foreach (KeyValuePair<string, string> setting in Environment)
			start.Environment[setting.Key] = setting.Value;
		using Process process = Process.Start(start);
		var error = process.StandardError.ReadToEndAsync();
		process.StandardInput.WriteLine(string.Join("\n", lines));
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output + error.Result;
	}

	/// <summary>
	/// A new account's tutorial (Dutch) played through from its first popup to Continue on EndTurnMenu.
	/// </summary>
	public static readonly string[] Tutorial = { "CloseButton", "key T A F E L Return", "CloseButton", "key W A T E R Return", "CloseButton", "wait 125", "Continue" };

	/// <summary>
	/// Makes an email account (password "secret", name Mia) on a phone of its own, and plays its tutorial.
	/// </summary>
	public static void MakeEmailAccount(string email)
	{
		new Player().Play(new[] { "EmailLogin", "type emailAddress " + email, "type password secret", "type displayName Mia", "Play", "wait 2" }.Concat(Tutorial).Append("wait 4").ToArray());
	}

	/// <summary>
	/// Logs in anonymously on a first start, plays the new account's tutorial through to MainMenu and
	/// closes the welcome credits; then starts the game again (it logs in by itself) with the lines
	/// and returns what that start printed. Later starts log in by themselves (use Play).
	/// </summary>
	public string Login(params string[] lines)
	{
		string tutorial = Play(new[] { "AnonymousLogin", "wait 2" }.Concat(Tutorial).Concat(new[] { "wait 2", "CloseButton" }).ToArray());
		Assert.Contains("> Continue\n== MainMenu\n[Popup] Credits verdiend", tutorial);
		return Play(new[] { "wait 2" }.Concat(lines).ToArray());
	}

	/// <summary>
	/// Starts the game inside the test's own process, so that a step may be a test's own call (an
	/// Action) between the lines. The game's statics live on, so this runs once per test process.
	/// </summary>
	public string PlayHere(params object[] steps)
	{
		System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
		System.Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Scene.Load();
			Program.Settle(2f);
			foreach (object step in steps)
			{
				if (step is Action call)
					call();
				else
				{
					Console.WriteLine("> " + step);
					Program.Run((string)step);
				}
			}
			UnityEngine.Engine.Quit();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
