// Stand-in for the game engine that loads map scripts; the engine itself is not rebuilt here.
// It runs no match: it records what a script places and the triggers it builds, with their
// conditions and effects as text, so that a run can be read and tested.
using System;
using System.Collections.Generic;
using System.Globalization;

public class Vector<T> {
    public T X, Y, Z;
}

public class Class {
    public string Name;
    public Class(string name) { Name = name; }
}

public class TerrainData {}
public class AnimalCollective {}
public enum TerrainPickerRegionType {}

public class PlacedObject {
    public int Id, Player;
    public string Name, Proto;
    public float X, Z, Angle;
}

public class Trigger {
    public int Id;
    public string Name;
    public bool Active, Looping;
    public List<string> Conditions = new List<string>();
    public List<string> Effects = new List<string>();
}

public class ObjectDef {
    private string name;
    private List<string> protos = new List<string>();
    private float angle;
    public ObjectDef(string name) { this.name = name; }
    public void AddItem(string proto, int count, float distance) {
        for(int i = 0; i < count; i++) protos.Add(proto);
    }
    public void SetSpecificPlacementAngle(float radians) { angle = radians; }
    // Places count copies of the definition at the spot (map fractions); returns the first one's id.
    public int PlaceAtLoc(int player, float x, float z, int count) {
        List<PlacedObject> objects = RandomMap.Current.Objects;
        int first = objects.Count;
        for(int c = 0; c < count; c++) {
            foreach(string proto in protos) {
                objects.Add(new PlacedObject { Id = objects.Count, Player = player, Name = name, Proto = proto,
                    X = RandomMap.Current.XFractionToMeters(x), Z = RandomMap.Current.ZFractionToMeters(z), Angle = angle });
            }
        }
        return first;
    }
}

public abstract class RandomMap {
    public static RandomMap Current;
    // Match settings, filled by the host.
    public Dictionary<string, object> Variables = new Dictionary<string, object>();
    public HashSet<int> HumanPlayers = new HashSet<int>() { 1 };
    public Dictionary<int, int> Civs = new Dictionary<int, int>();
    public float MapSizeMeters = 400;
    public Random Random = new Random();
    // What the script built.
    public string Scenario = "";
    public List<PlacedObject> Objects = new List<PlacedObject>();
    public List<Trigger> Triggers = new List<Trigger>();
    private Trigger current;

    protected RandomMap() { Current = this; }
    public abstract void Main();

    // The loading screen is not shown here.
    public void SetStatusText(string text, float progress) {}
    // Loading a scenario starts the map afresh: what was placed or built before it is gone.
    public void InitializeFromScenario(string name) {
        Scenario = name;
        Objects.Clear();
        Triggers.Clear();
        current = null;
    }
    public T VariableGet<T>(string name, T defaultValue) {
        return Variables.TryGetValue(name, out object value) ? (T)value : defaultValue;
    }
    public float XMetersToFraction(float meters) { return meters / MapSizeMeters; }
    public float ZMetersToFraction(float meters) { return meters / MapSizeMeters; }
    public float XFractionToMeters(float fraction) { return fraction * MapSizeMeters; }
    public float ZFractionToMeters(float fraction) { return fraction * MapSizeMeters; }
    public bool IsPlayerHuman(int player) { return HumanPlayers.Contains(player); }
    public int GetPlayerCiv(int player) { return Civs.TryGetValue(player, out int civ) ? civ : 0; }
    public float DegreesToRadians(float degrees) { return degrees * (float)Math.PI / 180f; }
    public int RandInt(int min, int max) { return Random.Next(min, max + 1); }
    public float RandFloat(float min, float max) { return min + (float)Random.NextDouble() * (max - min); }
    public string GetTriggerLocationString(float xMeters, float zMeters) { return Text(xMeters) + ",0," + Text(zMeters); }

    private int armies;
    public int CreateArmy(int player, string name) { return armies++; }

    public int CreateTrigger(string name, bool active, bool looping) {
        current = new Trigger { Id = Triggers.Count, Name = name, Active = active, Looping = looping };
        Triggers.Add(current);
        return current.Id;
    }
    public void SwitchToTrigger(int id) { current = Triggers[id]; }

    private static string Text(object value) {
        if(value is string s) return "\"" + s + "\"";
        if(value is float f) return f.ToString("0.##", CultureInfo.InvariantCulture);
        if(value is bool b) return b ? "true" : "false";
        return value.ToString();
    }
    private static string Call(string name, object[] args) {
        return name + "(" + string.Join(", ", Array.ConvertAll(args, Text)) + ")";
    }
    private void Condition(string name, params object[] args) { current.Conditions.Add(Call(name, args)); }
    private void Effect(string name, params object[] args) { current.Effects.Add(Call(name, args)); }

    public void TriggerCondition_Timer(float seconds) { Condition("Timer", seconds); }
    public void TriggerCondition_PlayerUnitCountCoop(int player, int otherPlayer, string unitType, string op, int count) { Condition("PlayerUnitCountCoop", player, otherPlayer, unitType, op, count); }
    public void TriggerCondition_QuestVarCheck(string name, string op, int value) { Condition("QuestVarCheck", name, op, value); }
    public void TriggerCondition_UnitsInArea(int player, string unitType, string location, float radius, float seconds) { Condition("UnitsInArea", player, unitType, location, radius, seconds); }
    public void TriggerCondition_UnitOwner(int unit, int player) { Condition("UnitOwner", unit, player); }
    public void TriggerCondition_PointDifference(int player, int otherPlayer, string op, int points) { Condition("PointDifference", player, otherPlayer, op, points); }

    public void TriggerEffect_AIFunc(int player, string function, params object[] args) {
        List<object> all = new List<object>() { player, function };
        all.AddRange(args);
        Effect("AIFunc", all.ToArray());
    }
    public void TriggerEffect_ShowProtip(string tip) { Effect("ShowProtip", tip); }
    public void TriggerEffect_ArmyDeploy(int player, int army, string proto, string location, int count, string flag) { Effect("ArmyDeploy", player, army, proto, location, count, flag); }
    public void TriggerEffect_SetTechStatus(int player, int tech, int status) { Effect("SetTechStatus", player, tech, status); }
    public void TriggerEffect_FireEvent(int trigger) { Effect("FireEvent", trigger); }
    public void TriggerEffect_ArmyKill(int player, int army) { Effect("ArmyKill", player, army); }
    public void TriggerEffect_ArmyMove(int player, int army, string location, string attackMove, int fireEvent) { Effect("ArmyMove", player, army, location, attackMove, fireEvent); }
    public void TriggerEffect_QuestVarSet(string name, int value) { Effect("QuestVarSet", name, value); }
    public void TriggerEffect_ConvertUnit(int unit, int player) { Effect("ConvertUnit", unit, player); }
    public void TriggerEffect_GrantResource(int player, string resource, int amount) { Effect("GrantResource", player, resource, amount); }
    public void TriggerEffect_ShowPopupText(int player, string text) { Effect("ShowPopupText", player, text); }
    public void TriggerEffect_AddVictoryPoints(int player, int points) { Effect("AddVictoryPoints", player, points); }
    public void TriggerEffect_AddObjective(string key, string location) { Effect("AddObjective", key, location); }
    public void TriggerEffect_CameraCut(string location) { Effect("CameraCut", location); }
}
