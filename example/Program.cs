using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief The start: registers the scenes, loads Logo (or the scene named on the command line),
//!	runs frames in real time and carries out the commands typed on standard input (or read from
//!	--script FILE) between frames. End of input ends the program after its commands ran.
//--------------------------------------------------------------------
public static class Program
{
	const string USAGE = "usage: Example [SCENE] [--script FILE]   (SCENE: Logo Title Adventure Camp Shop PointShop Quest Memory Data HowTo WorldMap Debug SoundCheck)";

	public static int Main(string[] _args)
	{
		string scene = "Logo";
		string script = null;
		for (int i = 0; i < _args.Length; i++)
		{
			if (_args[i] == "--script" && i + 1 < _args.Length)
			{
				script = _args[++i];
			}
			else if (_args[i] == "--help" || _args[i] == "-h")
			{
				Console.WriteLine(USAGE);
				Console.WriteLine(GameHost.HELP);
				return 0;
			}
			else if (Array.IndexOf(GameScenes.NAMES, _args[i]) >= 0)
			{
				scene = _args[i];
			}
			else
			{
				Console.Error.WriteLine("unknown scene or option: " + _args[i]);
				Console.Error.WriteLine(USAGE);
				return 2;
			}
		}

		ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		bool isEcho = script != null || Console.IsInputRedirected;
		int isEnd = 0;
		if (script != null)
		{
			foreach (string line in File.ReadAllLines(script))
			{
				commands.Enqueue(line);
			}
			isEnd = 1;
		}
		else
		{
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					commands.Enqueue(line);
				}
				Interlocked.Exchange(ref isEnd, 1);
			});
			reader.IsBackground = true;
			reader.Start();
		}

		GameScenes.RegisterAll();
		Console.WriteLine("Starting scene " + scene + " (type help for the commands; quit or end of input ends)");
		GameHost host = new GameHost(true);
		EngineHost.LoadScene(scene);
		while (true)
		{
			string command;
			if (commands.TryDequeue(out command))
			{
				if (isEcho && command.Trim().Length > 0 && !command.Trim().StartsWith("#"))
				{
					Console.WriteLine("> " + command);
				}
				if (!host.Execute(command))
				{
					break;
				}
				continue;
			}
			if (Volatile.Read(ref isEnd) == 1)
			{
				if (commands.IsEmpty)
				{
					break;
				}
				continue;
			}
			host.Step();
		}
		EngineHost.Quit();
		return 0;
	}
}
