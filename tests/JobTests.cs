/*
 * Run the whole map script through Host.Run and check what it recorded, as text: triggers are
 * looked up by exact name and their conditions or effects joined with "; ", and placed objects of
 * a proto are listed as player@x,0,z in meters. The assertions compare exact strings, so they
 * depend on trigger names, argument order and the stub's number formatting.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

// Each test runs the map script as the host does: settings from the command line, then RMScript.Main().
public class JobTests {
    /// <summary>
    /// Host.Run gives null on arguments it does not understand, and the helpers below would then
    /// throw.
    /// </summary>
    static RMScript Run(params string[] args) { return Host.Run(args); }
    /// <summary>
    /// Single fails when the name is missing or is used by more than one trigger, so each lookup
    /// also checks that the name is unique.
    /// </summary>
    static Trigger Find(RMScript map, string name) { return map.Triggers.Single(t => t.Name == name); }
    static string Do(RMScript map, string name) { return string.Join("; ", Find(map, name).Effects); }
    static string If(RMScript map, string name) { return string.Join("; ", Find(map, name).Conditions); }
    /// <summary>
    /// Objects come in placement order; a proto with no objects gives an empty string.
    /// </summary>
    static string Placed(RMScript map, string proto) {
        return string.Join(" ", map.Objects.Where(o => o.Proto == proto).Select(o => o.Player + "@" + map.GetTriggerLocationString(o.X, o.Z)));
    }

    [Fact]
    public void StoryModeSetsUpTheMatchAfterLoadingTheScenario() {
        RMScript map = Run();
        // InitializeFromScenario clears objects and triggers, so the later checks hold only if the
        // scenario was loaded before anything was built.
        Assert.Equal("B04\\B04_Arc1_Mode1A_Sens", map.Scenario);
        Assert.Equal("QuestVarSet(\"NC_FLIP_MODE\", 0); CameraCut(\"72,0,200\")", Do(map, "NC_START"));
        // Unflipped, player 1 gets the good hero and player 2 the evil replacement, each at its
        // own base in meters.
        Assert.Equal("1@72,0,200 2@330,0,41", Placed(map, "NPC_NorthernHero01") + " " + Placed(map, "NPC_EvilHero01"));
        Assert.StartsWith("SetTechStatus(1, 1665, 1)", Do(map, "NC_TRAINING_CAMP_1001"));
        Assert.EndsWith("AIFunc(2, \"enableWhenHumanCapturesNode\", -1)", Do(map, "NC_AI"));
        Assert.Equal("AddObjective(\"OBJ_GOOD_VICTORY_SENS\", \"\") AddObjective(\"OBJ_GOOD_CAPTURE_SENS\", \"104,0,161\")", Do(map, "NC_OBJECTIVES") + " " + Do(map, "NC_QUEST"));
        // With a single human the respawn tip waits for fewer than one hero, where co-op waits for
        // fewer than two.
        Assert.Equal("PlayerUnitCountCoop(1, 3, \"NPC_NorthernHero01\", \"<\", 1); QuestVarCheck(\"HERO_RESPAWNING_ALREADY\", \"<\", 1)", If(map, "_HERO_RESPAWN_PROTIP"));
        Assert.EndsWith("QuestVarSet(\"HERO_RESPAWNING_ALREADY\", 1)", Do(map, "_HERO_RESPAWN_PROTIP"));
        Assert.DoesNotContain(map.Triggers, t => t.Name.StartsWith("Ram") || t.Name.StartsWith("CH_") || t.Name == "_COOP_PROTIP");
    }

    [Fact]
    public void CoopAddsPlayerThreeEverywhere() {
        RMScript map = Run("--coop");
        Assert.Equal("1@72,0,200 3@35,0,112 3@23,0,119", Placed(map, "NPC_NorthernHero01") + " " + Placed(map, "NPC_CityDefenseFactory"));
        // Angles are stored in radians; times 180/π this gives 270 degrees, checked to three
        // decimals.
        Assert.Equal(270, map.Objects.Single(o => o.Proto == "NPC_CityDefenseFactory").Angle * 180 / Math.PI, 3);
        Assert.Equal("ShowProtip(\"TIP_B04_Coop_Gameplay\")", Do(map, "_COOP_PROTIP"));
        Assert.Contains("OBJ_GOOD_COOP_SENS", Do(map, "NC_OBJECTIVES"));
        Assert.StartsWith("PlayerUnitCountCoop(1, 3, \"NPC_NorthernHero01\", \"<\", 2)", If(map, "_HERO_RESPAWN_PROTIP"));
        // 4 is the left resource node's index in the object list, so it shifts if anything is
        // placed before it.
        Assert.Equal("ConvertUnit(4, 3)", Do(map, "LeftResource_CAPTURE_3"));
        Assert.StartsWith("SetTechStatus(3, 1665, 1)", Do(map, "NC_TRAINING_CAMP_1002"));
    }

    [Fact]
    public void FlipModePutsTheHumansOnTheEvilSide() {
        // --civ 2=3 gives player 2 civ 3.
        RMScript map = Run("--flip", "--repeatable", "--civ", "2=3");
        Assert.Equal("1@87,0,200 2@313,0,45", Placed(map, "NPC_EvilHero01") + " " + Placed(map, "NPC_NorthernHero01"));
        Assert.StartsWith("QuestVarSet(\"NC_FLIP_MODE\", 1)", Do(map, "NC_START"));
        Assert.StartsWith("SetTechStatus(1, 1667, 1)", Do(map, "NC_TRAINING_CAMP_1001"));
        Assert.StartsWith("AddObjective(\"OBJ_EVIL_VICTORY_SENS\"", Do(map, "NC_OBJECTIVES"));
        // Each CH_ trigger has exactly one effect: civ 3's champion age tech for ages 0 to 2, set
        // to status 2, active.
        Assert.Equal("SetTechStatus(2, 1757, 2) SetTechStatus(2, 1500, 2) SetTechStatus(2, 1180, 2)", string.Join(" ", map.Triggers.Where(t => t.Name.StartsWith("CH_")).Select(t => t.Effects.Single())));
        Assert.Equal("ShowProtip(\"TIP_B04_Hero_Reminder_Evil\")", Do(map, "_EVIL_REMINDER_PROTIP"));
        Assert.DoesNotContain(map.Triggers, t => t.Name.StartsWith("Ram") || t.Name == "_HERO_RESPAWN_PROTIP");
    }

    [Fact]
    public void RepeatableModeSetsUpTheAttacks() {
        RMScript map = Run("--repeatable");
        // 45 is the initial spawn delay and 15 the size bonus for one human; co-op gives 21.
        Assert.Equal("Timer(45) AIFunc(2, \"adaptiveArmySpawn\", 5, 3, 15, \"332,0,21\", false)", If(map, "NC_ADAPTIVE_ARMY_SPAWN") + " " + Do(map, "NC_ADAPTIVE_ARMY_SPAWN"));
        Assert.Contains(", 21, ", Do(Run("--repeatable", "--coop"), "NC_ADAPTIVE_ARMY_SPAWN"));
        foreach((int points, int size) in new[] { (6, 3), (12, 6), (20, 10) }) {
            string name = "NC_POINT_DIFFERENCE_ATTACK_" + points;
            Assert.Equal($"PointDifference(1, 2, \">=\", {points}) AIFunc(2, \"pointDifferenceAttack\", {size}, \"332,0,21\")", If(map, name) + " " + Do(map, name));
        }
        Assert.DoesNotContain("enableWhenHumanCapturesNode", Do(map, "NC_AI"));
        Assert.Contains("SetTechStatus(1, 1498, 1)", Do(map, "NC_SETUP_PLAYERS"));
        Assert.Equal("ShowProtip(\"TIP_B04_Hero_Reminder_Good\") ShowProtip(\"TIP_B04_Factory_Reminder\")", Do(map, "_HERO_REMINDER_PROTIP") + " " + Do(map, "_FACTORY_REMINDER_PROTIP"));
    }

    [Fact]
    public void RamPatrolVisitsEachPointOnceThenReturnsAndDies() {
        for(int seed = 1; seed <= 5; seed++) {
            RMScript map = Run("--repeatable", "--seed", seed.ToString());
            Trigger[] patrol = map.Triggers.Where(t => t.Name.StartsWith("RamPatrol")).ToArray();
            int kill = Find(map, "RamKill").Id, final = Find(map, "RamFinalMove").Id;
            // Patrol triggers start inactive and run once each, only when an earlier step fires
            // them.
            Assert.All(patrol, t => Assert.False(t.Active || t.Looping));
            // Substring(6) drops "Timer(" and TrimEnd drops the ")", leaving the delay in seconds.
            Assert.InRange(float.Parse(If(map, "RamChampTech").Substring(6).TrimEnd(')'), CultureInfo.InvariantCulture), 180, 360);
            Assert.Equal($"ArmyDeploy(7, 0, \"no_sie_ram\", \"323,0,27\", 3, \"false\"); SetTechStatus(7, 1630, 2); FireEvent({patrol[5].Id})", Do(map, "RamChampTech"));
            Assert.Equal($"ArmyMove(7, 0, \"323,0,27\", \"true\", {kill}) ArmyKill(7, 0)", Do(map, "RamFinalMove") + " " + Do(map, "RamKill"));
            // Each step's last argument names the trigger it fires next: patrol[i-1], or
            // RamFinalMove for step 0, so the chain runs 5, 4, ..., 0, final move, kill.
            for(int i = 0; i < 6; i++) {
                Assert.EndsWith($", {(i > 0 ? patrol[i - 1].Id : final)})", patrol[i].Effects.Single());
            }
            // Sorting removes the random order, so each seed must visit the same six points, each
            // exactly once.
            Assert.Equal("110,0,110 162,0,148 164,0,196 212,0,161 235,0,81 243,0,120", string.Join(" ", patrol.Select(t => t.Effects[0].Split('"')[1]).OrderBy(l => l, StringComparer.Ordinal)));
        }
    }

    [Fact]
    public void NodesAreCapturedAndPayGoldAndVictoryPoints() {
        RMScript map = Run();
        Assert.Equal("0@104,0,161 0@240,0,86 0@169,0,201 0@217,0,166 0@115,0,115 0@248,0,125 0@167,0,153", Placed(map, "NPC_CityDefenseResource") + " " + Placed(map, "NPC_CityDefenseVictory"));
        // The second resource node is RightResource at 240,0,86.
        int node = map.resourceNodeBuildingIDs[1], city = map.victoryNodeBuildingIDs[2];
        foreach(int p in new[] { 1, 2 }) {
            Assert.True(Find(map, "RightResource_CAPTURE_" + p).Looping && Find(map, "RightResource_GOLD_" + p).Looping);
            Assert.Equal($"UnitsInArea({p}, \"UnitTypeScout1\", \"240,0,86\", 16, 5) ConvertUnit({node}, {p})", If(map, "RightResource_CAPTURE_" + p) + " " + Do(map, "RightResource_CAPTURE_" + p));
            // Doubled braces in the interpolated string give single literal braces.
            Assert.Equal($"UnitOwner({node}, {p}); Timer(30) GrantResource({p}, \"Gold\", 5); ShowPopupText({p}, \"{{61954}}\")", If(map, "RightResource_GOLD_" + p) + " " + Do(map, "RightResource_GOLD_" + p));
            // One looping trigger per victory node plus one per victory position, each granting
            // this player a point.
            Assert.Equal(5, map.Triggers.Count(t => t.Looping && t.Effects.Contains($"AddVictoryPoints({p}, 1)")));
            Assert.Equal($"UnitOwner({city}, {p}); Timer(30)", If(map, $"NC_VICTORY_POINTS_{city}_{p}"));
            Assert.Equal($"UnitsInArea({p}, \"Unit\", \"360,0,320\", 16, 30)", If(map, "NC_VICTORY_POSITION_0_" + p));
        }
    }

    [Fact]
    public void DifficultyPicksTheAIIndex() {
        // Difficulties 4 and 8 pick the list entries 1 and 2.
        Assert.StartsWith("AIFunc(2, \"setAIIndex\", 1)", Do(Run("--difficulty", "4"), "NC_AI"));
        Assert.StartsWith("AIFunc(2, \"setAIIndex\", 2)", Do(Run("--difficulty", "8"), "NC_AI"));
    }

    [Fact]
    public void OnlyCivsWithADummyAgeTechGetIt() {
        // Player 1 on civ 0 gets three obtainable age techs, while player 2 on civ 5 gets four:
        // three age techs plus one dummy.
        Assert.Equal("SetTechStatus(1, 74, 2); SetTechStatus(1, 0, 1); SetTechStatus(1, 1, 1); SetTechStatus(1, 2, 1); SetTechStatus(2, 1420, 2); SetTechStatus(2, 1483, 1); SetTechStatus(2, 1484, 1); SetTechStatus(2, 1418, 1); SetTechStatus(2, 1419, 1)", Do(Run("--civ", "2=5"), "NC_SETUP_PLAYERS"));
    }
}
