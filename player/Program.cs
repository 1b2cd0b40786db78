// The host: plays the part of the Unity player on the engine stand-in (stubs/UnityEngine).
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit")
				break;
		}
		return 0;
	}
}
