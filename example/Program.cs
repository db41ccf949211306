using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scenes, loads the title and plays the input script from standard input.
/// Options: --android (the Android platform, for the back key), --gender f (the avatar's gender).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Play.Start();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--android")
				Application.platform = RuntimePlatform.Android;
			else if (args[i] == "--gender" && i + 1 < args.Length)
				MyGalvolia.gender = args[++i];
		}
		Play.Run(Console.In);
		return 0;
	}
}

/// <summary>
/// Runs frames and feeds the pointer, Fire1 and keys from an input script, one command a line:
/// wait N, press X Y, move X Y, release, key NAME, tap OBJECT METHOD. Each command but wait runs
/// one frame after it; # starts a comment.
/// </summary>
public static class Play
{
	public static void Start()
	{
		Engine.Reset();
		MyGalvolia.reset();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Screen.width = 800;
		Screen.height = 600;
		Scenes.Register();
		Engine.Load("title");
	}

	public static void Run(TextReader input)
	{
		string line;
		while (!Engine.quit && (line = input.ReadLine()) != null)
		{
			string[] word = line.Split('#')[0].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0)
				continue;
			switch (word[0])
			{
				case "wait":
					Frames(int.Parse(word[1]));
					continue;
				case "press":
					Input.fire1 = true;
					Input.mousePosition = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0);
					break;
				case "move":
					Input.mousePosition = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0);
					break;
				case "release":
					Input.fire1 = false;
					break;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), word[1]));
					break;
				case "tap":
					GameObject button = GameObject.Find(word[1]);
					if (button)
						button.SendMessage(word[2]);
					else
						Console.Error.WriteLine("no object " + word[1]);
					break;
				default:
					Console.Error.WriteLine("unknown command: " + line);
					continue;
			}
			Frames(1);
		}
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.quit; i++)
			Engine.Frame();
	}
}
