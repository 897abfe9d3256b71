using System;
using System.IO;
using UnityEngine;

// Start: dotnet run --project example [-- --save DIR], then commands on standard input.
class Program {
	static void Main(string[] args) {
		string save = args.Length > 1 && args[0] == "--save" ? args[1] : Path.Combine(Path.GetTempPath(), "rabbits");
		Host.Start(save);
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) Host.Run(line);
		Console.WriteLine("quit");
	}
}
