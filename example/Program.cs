using System;

// The host's part of the start: Unity would load the first scene and run the frames; this program builds the
// scene, then carries out the commands read from standard input, one a line.
public static class Program
{
    public static void Main(string[] args)
    {
        Host host = new Host(Scene.Build());
        string line;
        while (!host.hasQuit && (line = Console.ReadLine()) != null)
        {
            string output = host.Run(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
    }
}
