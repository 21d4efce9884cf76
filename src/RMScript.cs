/*
 * Sets up a scripted capture map on top of a loaded base scenario. Main reads the repeatable and
 * flip settings and places each side's starting units, adding a third base on each side when
 * player 3 is human. It then places the resource and victory nodes and registers triggers for AI
 * scheduling, adaptive army spawns, a randomized ram patrol and protips. Conditions and effects
 * attach to whichever trigger was most recently created or switched to, so the order of calls
 * decides which trigger owns each effect. Main reads none of the fields declared here.
 */
using System.Collections.Generic;
public partial class RMScript : RandomMap{
    public Dictionary<string, TerrainData> terrainList = new Dictionary<string, TerrainData>();
    public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList = new Dictionary<TerrainPickerRegionType, AnimalCollective>();
    private Class playerGroupingClass = new Class("player Grouping");
    private string m_PopupTextResourceBonus = "{61954}";
    private int m_CurrentCTTriggerIndex = 1001;
    private int m_CurrentCHTriggerIndex = 1001;
    private int m_TechStatusActive = 2;
    private int m_TechStatusObtainable = 1;
    private int[] m_TechData_Start = new int[] { 74, 113, 780, 833, 1916, 1420, 1576, 2364 };
    /// <summary>
    /// Eight rows of three values each, the same count as m_TechData_Start has entries. The
    /// champion and dummy tables share this 8x3 shape, and the dummy table holds -1 in most slots.
    /// </summary>
    private int[,] m_TechData_Age = new int[8,3]{{0, 1, 2},{110, 111, 112},{773, 774, 775},{830, 831, 832},{1917, 1918, 1919},{1483, 1418, 1419},{1573, 1574, 1575},{2365, 2366, 2367}};
    private int[,] m_TechData_ChampionAge = new int[8,3]{{0, 1498, 1179},{110, 111, 112},{1777, 1499, 1181},{1757, 1500, 1180},{1917, 1992, 1993},{1483, 1501, 1505},{1744, 1646, 1648},{2365, 2467, 2468}};
    private int[,] m_TechData_DummyAge = new int[8,3]{{-1, -1, -1},{442, 443, 444},{-1, -1, -1},{-1, -1, -1},{-1, -1, -1},{1484, -1, -1},{-1, -1, -1},{-1, -1, -1}};
    private int _gtCurrentTrackingIndex = 1001;
    private readonly int _gtLevelsPerTier = 5;
    private readonly int _gtMaxPlayerLevel = 40;
    /// <summary>
    /// This array and the two DPS arrays each hold five values, so any index into them must stay
    /// within 0..4.
    /// </summary>
    private readonly float[] _gtNuggetHp = new float[] { 150f, 180f, 225f, 450f, 700f};
    private readonly float[] _gtNuggetMeleeDps = new float[] { 0.18f, 0.18f, 0.27f, 0.55f, 0.7f};
    private readonly float[] _gtNuggetRangedDps = new float[] { 0.15f, 0.15f, 0.27f, 0.55f, 0.7f};
    private readonly string _gtPlayerTier = "GT_PlayerTier";
    private readonly int _gtStartingPlayerLevel = 20;
    public Class mClassVillages = new Class("Class Villages");
    private int resourceNodeGoldTrickle = 5;
    private int nodeCaptureTime = 5;
    private int nodeNeutralTime = 3;
    private int nodeCaptureSize = 16;
    public List<int> victoryNodeBuildingIDs = new List<int>();
    public List<int> resourceNodeBuildingIDs = new List<int>();
    private int nodeCaptureIDToIgnore = -1;
    /// <summary>
    /// The good and evil lists each hold eleven tech IDs, and both end with the same ID.
    /// </summary>
    private List<int> nodeCaptureGoodTechs = new List<int>() { 1665, 1644, 1645, 1666, 1653, 1654, 1655, 1656, 1657, 1658, 2526 };
    private List<int> nodeCaptureEvilTechs = new List<int>() { 1667, 1651, 1652, 1668, 1659, 1660, 1661, 1662, 1663, 1664, 2526 };
    private int nodeCaptureCurrentQuestID = -1;
    private string currentNodeLoc = "";
    public override void Main(){
        //Does this to increase speed
        SetStatusText("",0.01f);
        //NC
        UtilsNC_SetUpAddObjectReplacements();
        // The scenario is loaded before any setting is read or anything is placed, so the reads
        // and placements below come after it.
        InitializeFromScenario("B04\\B04_Arc1_Mode1A_Sens");

        //Read Scenario Settings
        bool isXPMode = VariableGet("isRepeatable", false);
        bool isFlipMode = VariableGet("isFlipMode", false);

        List<Vector<float>> goodBasePositions = new List<Vector<float>>();
        // Index 0 of each list is the first base; the coordinates are in meters and are converted
        // to map fractions.
        goodBasePositions.Add(new Vector<float> { X = XMetersToFraction(72), Z = ZMetersToFraction(200) });
        goodBasePositions.Add(new Vector<float> { X = XMetersToFraction(313), Z = ZMetersToFraction(45) });
        List<Vector<float>> evilBasePositions = new List<Vector<float>>();
        evilBasePositions.Add(new Vector<float> { X = XMetersToFraction(87), Z = ZMetersToFraction(200) });
        evilBasePositions.Add(new Vector<float> { X = XMetersToFraction(330), Z = ZMetersToFraction(41) });

        //NC
        UtilsNC_Initialize(isFlipMode, goodBasePositions[0].X, goodBasePositions[0].Z);

        //This is a four player map. Add up to 2 players
        bool isCoopMap = IsPlayerHuman(3);
        // The coop bases must be appended before UtilsNC_PlaceStartingUnits runs, so each list
        // then holds three positions instead of two.
        if(isCoopMap) {
            goodBasePositions.Add(new Vector<float> { X = XMetersToFraction(35), Z = ZMetersToFraction(112) });
            evilBasePositions.Add(new Vector<float> { X = XMetersToFraction(34), Z = ZMetersToFraction(130) });
        }	
        //NC
        UtilsNC_PlaceStartingUnits(goodBasePositions, evilBasePositions, isFlipMode, isXPMode);

        //Player 4 in Coop gets a City Defense
        if(isCoopMap) {
            ObjectDef cd = new ObjectDef("Coop TC");
            cd.AddItem("NPC_CityDefenseFactory", 1, 0.0f);
            cd.SetSpecificPlacementAngle(DegreesToRadians(270));
            // Placed for player 3 at the converted position with the 270-degree angle set just
            // above.
            cd.PlaceAtLoc(3, XMetersToFraction(23), ZMetersToFraction(119), 1);
        }

        //NC
        UtilsNC_SetUpPlayers(isCoopMap);
        UtilsNC_SetUpTrainingCamp(isFlipMode, isCoopMap);

        //Set Node Buildings
        UtilsNC_SetNodeBuildings("NPC_CityDefenseVictory", "NPC_CityDefenseResource", 30, 30);

        //Resource Nodes
        UtilsNC_PlaceResourceNode("LeftResource", XMetersToFraction(104), ZMetersToFraction(161), "UnitTypeScout1", DegreesToRadians(90), true);
        UtilsNC_PlaceResourceNode("RightResource", XMetersToFraction(240), ZMetersToFraction(86), "UnitTypeScout1", DegreesToRadians(45));
        UtilsNC_PlaceResourceNode("CLeftResource", XMetersToFraction(169), ZMetersToFraction(201), "UnitTypeScout1", DegreesToRadians(45));
        UtilsNC_PlaceResourceNode("CRightResource", XMetersToFraction(217), ZMetersToFraction(166), "UnitTypeScout1", DegreesToRadians(90));

        //Victory Nodes
        UtilsNC_PlaceVictoryNode("BottomVictory", XMetersToFraction(115), ZMetersToFraction(115), "UnitTypeScout1");
        UtilsNC_PlaceVictoryNode("RightVictory", XMetersToFraction(248), ZMetersToFraction(125), "UnitTypeScout1");
        UtilsNC_PlaceVictoryNode("CityVictory", XMetersToFraction(167), ZMetersToFraction(153), "UnitTypeScout1");

        // These two positions are already map fractions, so they skip the meter conversion.
        UtilsNC_SetUpVictoryPointTriggers(new List<Vector<float>> { new Vector<float> { X = 0.9f, Z = 0.8f }, new Vector<float> { X = 0.8f, Z = 0.9f } });

        //Schedule thresholds for allies & AI allies (and Gloss level)
        List<int> aiIndexByDifficulty = new List<int>() { 0, 0, 0, 
                                                          1, 1, 1, 
                                                          2, 2, 2 };
        // Switching to the new AI trigger makes the AIFunc effect below attach to it when the mode
        // is not repeatable.
        SwitchToTrigger(UtilsNC_CreateAIFuncTrigger(aiIndexByDifficulty, isFlipMode));

        //City Defense (unlock at mid-game; was unlocked at start for adaptive)
        if(!isXPMode) {
            TriggerEffect_AIFunc(2,"enableWhenHumanCapturesNode", -1);
        }

        //NC
        //Protips
        CreateTrigger("PRO_TIP",true,true);
        TriggerEffect_ShowProtip("TIP_B04_CityDefense");

        //NC
        UtilsNC_GlobalObjectives(isFlipMode, isCoopMap, "SENS");

        /////HERO-SPECIFIC

        //Enemy Hero Ability Training
        if(isFlipMode) {
            UtilsCH_SetUpEnemyHeroAbilityTriggers();
        }

        //Core Adaptive difficulty
        //PDA Setup: attackCycleLength, minArmySize, initialSpawnDelay, initialArmySizeBonus, targetLocation, addPlayerLevelCountToKills
        if(isXPMode) {
            // Targets here and in the patrol list are given as raw meter values, unlike the
            // placements above. The initial army bonus is 21 with a coop partner and 15 without.
            UtilsNC_SetUpAdaptiveArmySpawn(5, 3, 45, isCoopMap ? 21 : 15, new Vector<float> { X = 332, Z = 21 }, false);
            UtilsNC_PointDifferenceAttack(6, 3, new Vector<float> { X = 332, Z = 21 });
            UtilsNC_PointDifferenceAttack(12, 6, new Vector<float> { X = 332, Z = 21 });
            UtilsNC_PointDifferenceAttack(20, 10, new Vector<float> { X = 332, Z = 21 });
        }

        //Core Flexible difficulty
        if(isXPMode && !isFlipMode) {
            //Create locations and triggers
            List<Vector<float>> patrolLocations = new List<Vector<float>>() { 
                new Vector<float> { X = 240, Z = 86}, //Middle-right Res
                new Vector<float> { X = 169, Z = 201}, //Middle-left Res
                new Vector<float> { X = 217, Z = 166}, //Middle Res
                new Vector<float> { X = 115, Z = 115}, //Left Victory Point
                new Vector<float> { X = 248, Z = 125}, //Right Victory Point
                new Vector<float> { X = 167, Z = 153}}; //City Victory Point

            // All ram triggers act on player 7 and this one army.
            int ramArmy = CreateArmy(7, "ram army");

            List<int> ramPatrolTriggers = new List<int>();
            // One trigger per patrol location, created first so that each can name the next in the
            // chain.
            for(int i = 0; i < patrolLocations.Count; i++) {
                ramPatrolTriggers.Add(CreateTrigger("RamPatrol"+i, false, false));
            }
            CreateTrigger("RamChampTech", true, false);
            // Fires once after a random delay between 180 and 360 seconds. It deploys the rams and
            // fires the last patrol trigger, which starts the chain.
            TriggerCondition_Timer(180 + RandFloat(0, 180));
                TriggerEffect_ArmyDeploy(7, ramArmy, "no_sie_ram", "323,0,27", 3, "false");
                TriggerEffect_SetTechStatus(7,1630,m_TechStatusActive); //Sends start trigger
                TriggerEffect_FireEvent(ramPatrolTriggers[ramPatrolTriggers.Count-1]);

            //Kill army!
            int ramKillID = CreateTrigger("RamKill", false, false);
                TriggerEffect_ArmyKill(7, ramArmy);

            int ramFinalMoveID = CreateTrigger("RamFinalMove", false, false);
                // After the last patrol stop, the army moves back to the deploy point and then
                // fires the kill trigger.
                TriggerEffect_ArmyMove(7, ramArmy, "323,0,27", "true", ramKillID);

            // Builds the chain from the last trigger down. Trigger i moves the army to a location
            // picked at random from those still in the list, and on arrival fires trigger i-1;
            // trigger 0 fires the final move instead. Each picked location is removed, so none is
            // visited twice. For example, with six locations, trigger 5 picks from six entries,
            // trigger 4 from the remaining five, and so on.
            for(int i = patrolLocations.Count-1; i >= 0; i--) {
                int randIndex = RandInt(0, i);

                SwitchToTrigger(ramPatrolTriggers[i]);
                    // The destination is offset by 5 meters on both X and Z from the picked
                    // location.
                    TriggerEffect_ArmyMove(7, ramArmy, GetTriggerLocationString(patrolLocations[randIndex].X-5f, patrolLocations[randIndex].Z-5f), "true", (i > 0 ? ramPatrolTriggers[i-1] : ramFinalMoveID));
                

                patrolLocations.RemoveAt(randIndex);
            }
        }

        //NC
        if(!isXPMode) {
            //NC
            CreateTrigger("_HERO_GAMEPLAY_PROTIP",true,true);
            TriggerEffect_ShowProtip("TIP_B04_Hero_Gameplay");

            CreateTrigger("_HERO_RESPAWN_PROTIP",true,true);
            TriggerEffect_ShowProtip("TIP_B04_Hero_Respawn");
            TriggerEffect_QuestVarSet("HERO_RESPAWNING_ALREADY",1);
            // One hero is expected alone and two in coop, so the reminder shows when fewer heroes
            // than that are alive.
            int reminderHeroCount = 1;
            if(isCoopMap) {
                reminderHeroCount = 2;
            }
            TriggerCondition_PlayerUnitCountCoop(1,3,"NPC_NorthernHero01","<",reminderHeroCount);
            // The same trigger sets this variable to 1, so once it fires this check fails from
            // then on.
            TriggerCondition_QuestVarCheck("HERO_RESPAWNING_ALREADY","<",1);
        } else {
            if(!isFlipMode) {
                //Protips
                CreateTrigger("_HERO_REMINDER_PROTIP",true,true);
                TriggerEffect_ShowProtip("TIP_B04_Hero_Reminder_Good");
                CreateTrigger("_HERO_ABILITIESREMINDER_PROTIP",true,true);
                TriggerEffect_ShowProtip("TIP_B04_Abilities_Reminder_Good");

                CreateTrigger("_HERO_RESPAWN_PROTIP",true,true);
                TriggerEffect_ShowProtip("TIP_B04_Hero_Respawn");
                TriggerEffect_QuestVarSet("HERO_RESPAWNING_ALREADY",1);
                int reminderHeroCount = 1;
                if(isCoopMap) {
                    reminderHeroCount = 2;
                }
                // Same respawn reminder as the non-repeatable branch, limited to the unflipped
                // mode.
                TriggerCondition_PlayerUnitCountCoop(1,3,"NPC_NorthernHero01","<",reminderHeroCount);
                TriggerCondition_QuestVarCheck("HERO_RESPAWNING_ALREADY","<",1);
            } else {
                //Protips
                CreateTrigger("_EVIL_REMINDER_PROTIP",true,true);
                TriggerEffect_ShowProtip("TIP_B04_Hero_Reminder_Evil");
                CreateTrigger("_HERO_ABILITIESREMINDER_PROTIP",true,true);
                TriggerEffect_ShowProtip("TIP_B04_Abilities_Reminder_Evil");
            }
            //Factory Reminder
            CreateTrigger("_FACTORY_REMINDER_PROTIP",true,true);
            TriggerEffect_ShowProtip("TIP_B04_Factory_Reminder");
        }
        //NC
        if(IsPlayerHuman(3)) {
            CreateTrigger("_COOP_PROTIP",true,true);
            TriggerEffect_ShowProtip("TIP_B04_Coop_Gameplay");
        }
    }
}
