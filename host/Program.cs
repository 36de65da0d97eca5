using System;

/// <summary>
/// The start: builds the game scene (or, with --scene adtest|pcubed, a debug screen) and runs the commands read from
/// standard input, one per line, printing what each shows.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		int i = Array.IndexOf(args, "--scene");
		GameHost host = GameHost.Start(i >= 0 && i + 1 < args.Length ? args[i + 1] : "game");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected && line.Trim().Length > 0)
			{
				Console.WriteLine("> " + line);
			}
			Console.Write(host.Run(line));
			if (host.HasQuit)
			{
				break;
			}
		}
	}
}
