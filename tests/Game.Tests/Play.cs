using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Runs the game the way the Player does: a clean engine, a fresh data folder, the game's hosts
	/// pointed at a game server stand-in on this machine.
	/// </summary>
	public static class Play
	{
		static readonly System.Collections.Generic.Dictionary<string, int> servers = new System.Collections.Generic.Dictionary<string, int>();

		/// <summary>A clean player; with server, the game's hosts go to a server stand-in started with serverArgs.</summary>
		public static void Start(string scene = "Logo", string platform = null, bool server = true, string serverArgs = "")
		{
			Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
			Environment.SetEnvironmentVariable("PLAYER_PLATFORM", platform);
			int port = server ? ServerPort(serverArgs) : FreePort();
			Environment.SetEnvironmentVariable("PLAYER_HOSTS", $"game-server.example=127.0.0.1:{port},raw.githubusercontent.com=127.0.0.1:{port}");
			Restart(scene);
		}

		/// <summary>A new run of the Player on the same data folder.</summary>
		public static void Restart(string scene = "Logo")
		{
			StandIn.ResourcesRoot = Path.Combine(Root(), "Resources");
			Player.SceneTable.Install();
			StandIn.Reset();
			StandIn.LoadScene(scene);
			StandIn.Step();
		}

		public static string Command(string line)
		{
			StringWriter output = new StringWriter();
			new Player.Commands(output).Execute(line);
			return output.ToString();
		}

		public static string Show()
		{
			return Command("show");
		}

		/// <summary>A command, then seconds of game time; the screen after.</summary>
		public static string Run(string command, float seconds = 1f)
		{
			Command(command);
			StandIn.Run(seconds);
			return Show();
		}

		/// <summary>A clean player from the title to the map; close names the button that closes the event offer.</summary>
		public static void ToMenu(string serverArgs = "", string close = "OnClickCancel")
		{
			Start(serverArgs: serverArgs);
			StandIn.Run(6f);
			Command("click BtnStartGame");
			StandIn.Run(2f);
			if (close != null) Command("click " + close);
		}

		public static T Find<T>() where T : Component
		{
			return StandIn.SceneObjects().SelectMany(o => o.GetComponents<T>()).FirstOrDefault();
		}

		static int ServerPort(string serverArgs)
		{
			int serverPort;
			if (servers.TryGetValue(serverArgs, out serverPort)) return serverPort;
			serverPort = FreePort();
			servers[serverArgs] = serverPort;
			string[] args = ("--port " + serverPort + " " + serverArgs).Split(' ', StringSplitOptions.RemoveEmptyEntries)
				.Concat(new[] { "--resources", Path.Combine(Root(), "Resources"), "--data", Path.Combine(Root(), "stubs", "GameServer", "Data") }).ToArray();
			new Thread(() => GameServer.Program.Main(args)) { IsBackground = true }.Start();
			for (int i = 0; i < 100; i++)
			{
				try { new TcpClient("127.0.0.1", serverPort).Dispose(); break; }
				catch (SocketException) { Thread.Sleep(50); }
			}
			return serverPort;
		}

		/// <summary>The repository's folder, found from this file's own path.</summary>
		static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "")
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
		}

		static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
