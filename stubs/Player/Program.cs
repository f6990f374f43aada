// Stands in for Unity's player: the console start, which loads 00_Boot and runs frames on commands.
using System;
using System.IO;

namespace StandIn
{
	public static class Program
	{
		// Commands: tap NAME|PATH[#N] (the N-th of that name), type TEXT, back (closes a web page), wait N, look, quit; from the script file if given, else standard input.
		public static int Main(string[] args)
		{
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			using (var session = new Session())
			{
				string line;
				while (!session.Quit && (line = input.ReadLine()) != null)
				{
					line = line.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					int space = line.IndexOf(' ');
					string cmd = space < 0 ? line : line.Substring(0, space);
					string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
					Console.WriteLine("> " + line);
					switch (cmd)
					{
						case "tap":
							if (!session.Tap(arg)) Console.WriteLine("tap: no active object " + arg);
							break;
						case "type":
							session.Type(arg);
							break;
						case "wait":
							int n;
							session.Wait(int.TryParse(arg, out n) ? n : 1);
							break;
						case "back":
							if (!session.Back()) Console.WriteLine("back: no page open");
							break;
						case "look":
							Console.WriteLine(session.Look());
							break;
						case "quit":
							Console.WriteLine("== quit");
							return 0;
						default:
							Console.WriteLine("commands: tap NAME[#N], type TEXT, back, wait N, look, quit");
							break;
					}
				}
				Console.WriteLine(session.Quit ? "== quit (Application.Quit)" : "== quit");
			}
			return 0;
		}
	}
}
