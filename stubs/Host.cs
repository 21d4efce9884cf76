// The host's part of a match, standing in for the game that loads the map script: it takes the
// match settings from the command line, runs RMScript.Main() on the engine stand-in and prints
// the scenario, every placed object and every trigger that the script built.
using System;

public static class Host {
    const string Usage = "usage: RMScript [--repeatable] [--flip] [--coop] [--difficulty 0-8] [--civ PLAYER=0-7] [--seed N]";

    // Sets up the match from the arguments and runs the script; null when an argument is not understood.
    public static RMScript Run(string[] args) {
        RMScript map = new RMScript();
        for(int i = 0; i < args.Length; i++) {
            string next = i + 1 < args.Length ? args[i + 1] : "";
            string[] civ = next.Split('=');
            if(args[i] == "--repeatable") map.Variables["isRepeatable"] = true;
            else if(args[i] == "--flip") map.Variables["isFlipMode"] = true;
            else if(args[i] == "--coop") map.HumanPlayers.Add(3);
            else if(args[i] == "--difficulty" && int.TryParse(next, out int difficulty) && difficulty >= 0 && difficulty <= 8) { map.Variables["difficulty"] = difficulty; i++; }
            else if(args[i] == "--seed" && int.TryParse(next, out int seed)) { map.Random = new Random(seed); i++; }
            else if(args[i] == "--civ" && civ.Length == 2 && int.TryParse(civ[0], out int player) && int.TryParse(civ[1], out int c) && c >= 0 && c <= 7) { map.Civs[player] = c; i++; }
            else return null;
        }
        map.Main();
        return map;
    }

    public static int Main(string[] args) {
        RMScript map = Run(args);
        if(map == null) {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        Console.WriteLine("Scenario " + map.Scenario);
        foreach(PlacedObject o in map.Objects) {
            Console.WriteLine($"Object {o.Id}: {o.Proto} ({o.Name}) for player {o.Player} at {map.GetTriggerLocationString(o.X, o.Z)}, angle {o.Angle:0.###}");
        }
        foreach(Trigger t in map.Triggers) {
            Console.WriteLine($"Trigger {t.Id}: {t.Name}" + (t.Active ? "" : " (inactive)") + (t.Looping ? " (looping)" : ""));
            foreach(string c in t.Conditions) Console.WriteLine("    if " + c);
            foreach(string e in t.Effects) Console.WriteLine("    do " + e);
        }
        return 0;
    }
}
