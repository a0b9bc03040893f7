// The console host: loads the first scene (argument, default "splash"), then runs one command
// per line from standard input and prints what each returns, until "quit" or end of input.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? args[0] : "splash");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            try
            {
                string output = host.Run(line);
                if (output.Length > 0)
                    Console.WriteLine(output);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
            if (line == "quit")
                break;
        }
    }
}
