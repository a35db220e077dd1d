// The player: does the engine's part of starting the game and no more.
// It sets the engine stand-in up, loads the start scene and runs frames, driven by commands on standard input:
// click X Y, press X Y, release, key NAME, type TEXT, wait SECONDS, screen, quit.
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Scenes.Start();
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			{
				Run(line.Trim());
			}
		}

		public static void Run(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				return;
			}
			string arg = parts.Length > 1 ? parts[1] : "";
			switch (parts[0])
			{
				case "click":
				case "press":
					string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					float x = float.Parse(xy[0], CultureInfo.InvariantCulture);
					float y = float.Parse(xy[1], CultureInfo.InvariantCulture);
					if (parts[0] == "click")
					{
						EngineHost.Click(x, y);
					}
					else
					{
						EngineHost.Press(x, y);
					}
					break;
				case "release":
					EngineHost.Release();
					break;
				case "key":
					EngineHost.Key(arg);
					break;
				case "type":
					EngineHost.Type(arg);
					break;
				case "wait":
					EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
					break;
				case "screen":
					Console.WriteLine(EngineHost.DescribeScreen());
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Console.WriteLine("Unknown command: " + line);
					break;
			}
		}
	}
}
