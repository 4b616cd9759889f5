// The console player: starts the game as Unity starts its first scene, then runs frames and reads commands
// (one a line) from standard input or from the files named on the command line.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		var player = new GamePlayer();
		player.Boot();
		TextReader input = args.Length > 0 ? new StringReader(string.Join("\n", Array.ConvertAll(args, File.ReadAllText))) : Console.In;
		string line;
		while (!player.Quit && (line = input.ReadLine()) != null)
		{
			string answer;
			try { answer = player.Do(line); }
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) { answer = line + ": " + e.Message; }
			if (answer.Length > 0) Console.WriteLine(answer);
		}
		return 0;
	}
}
