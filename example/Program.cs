using System;
using System.IO;

/// <summary>
/// Starts the game: `dotnet run --project example [EN|CH] [save folder]`, then one command a line on
/// standard input; the screen is printed after each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var language = args.Length > 0 && args[0].ToUpperInvariant() == "CH" ? Language.CH : Language.EN;
        string save = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        Host.Start(language, save);
        Console.WriteLine(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                if (!Host.Execute(line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                // As in Unity, a handler that throws is printed and the game goes on.
                Console.WriteLine("[error] " + e);
            }
            Console.WriteLine(Host.Screen());
        }
    }
}
