// The player: does the engine's part of starting the game and no more.
// It sets the engine stand-in up, loads the start scene and runs frames, driven by commands on standard input:
// click X Y, move X Y, key NAME, press NAME, release NAME (a key or Mouse0), type TEXT, wait SECONDS, screen, quit, and
// message OBJECT METHOD (a message of the device, such as its low-memory warning, sent to a named object as a native
// plug-in does).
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
					string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					EngineHost.Click(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
					break;
				case "key":
					EngineHost.Key(arg);
					break;
				case "move":
					string[] to = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					EngineHost.Move(float.Parse(to[0], CultureInfo.InvariantCulture), float.Parse(to[1], CultureInfo.InvariantCulture));
					break;
				case "press":
					EngineHost.Press(arg);
					break;
				case "release":
					EngineHost.Release(arg);
					break;
				case "type":
					EngineHost.Type(arg);
					break;
				case "wait":
					EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
					break;
				case "message":
					string[] target = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					GameObject.Find(target[0]).SendMessage(target[1]);
					EngineHost.Frame();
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
