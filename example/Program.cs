using System;
using System.Globalization;
using System.IO;

/// <summary>
/// Plays the game from commands typed on standard input, one a line. What the game logs while a
/// command runs is printed as it happens (Debug.Log writes to standard output).
/// </summary>
public static class Program
{
    const string USAGE = "Commands: wait S | tap left|right | click NAME [N] | slide NAME VALUE | show";

    public static int Main(string[] _args)
    {
        // The menus format coins with "n0" and prices with "C": one culture keeps them stable.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;

        int seed = 1;
        if (_args.Length > 0 && !int.TryParse(_args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out seed))
        {
            Console.WriteLine("Usage: [seed] [data folder]");
            return 1;
        }
        string dataPath = _args.Length > 1 ? _args[1] : Path.Combine(Environment.CurrentDirectory, "save");

        GameScene scene = GameScene.Build(dataPath, seed);
        Console.Write(scene.Show());

        string line;
        while (!scene.Quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            if (!Run(scene, line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine(USAGE);
            }
        }
        Console.WriteLine(scene.Quit ? "The game quit." : "End of input.");
        return 0;
    }

    /// <summary>
    /// Returns false for a line that isn't a command, so the caller can say what is.
    /// </summary>
    static bool Run(GameScene _scene, string[] _words)
    {
        float number;
        int n = 1;
        switch (_words[0])
        {
            case "wait":
                if (_words.Length != 2 || !float.TryParse(_words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return false;
                }
                _scene.Wait(number);
                return true;
            case "tap":
                if (_words.Length != 2 || (_words[1] != "left" && _words[1] != "right"))
                {
                    return false;
                }
                _scene.Tap(_words[1] == "right");
                return true;
            case "click":
                if (_words.Length < 2 || _words.Length > 3 || (_words.Length == 3 && !int.TryParse(_words[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out n)))
                {
                    return false;
                }
                _scene.Click(_words[1], n);
                return true;
            case "slide":
                if (_words.Length != 3 || !float.TryParse(_words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return false;
                }
                _scene.Slide(_words[1], number);
                return true;
            case "show":
                if (_words.Length != 1)
                {
                    return false;
                }
                Console.Write(_scene.Show());
                return true;
        }
        return false;
    }
}
