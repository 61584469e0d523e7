// The Player: the start of the game without Unity. It loads the Logo scene, runs frames and reads
// typed commands from stdin (see README.md).
using System;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			SceneTable.Install();
			StandIn.LoadScene("Logo");
			StandIn.Step(1f / 60);

			Commands commands = new Commands(Console.Out);
			string line;
			while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (!commands.Execute(line)) break;
			}
			PlayerPrefs.Save();
			return 0;
		}
	}
}
