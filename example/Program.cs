using System;

// The host's part of the start: Unity would load the first scene; this program runs the frames.
public static class Program
{
	public static void Main(string[] args)
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit")
				break;
		}
	}
}
