/*
 * Sets up a node-capture match: it places each player's hero and the node buildings, then builds
 * triggers that hand a node to the capturer whose units hold its area, pay gold and victory points
 * while a node is held, and start the enemy AI's attacks and the objectives. Calls must come in
 * order: SetUpAddObjectReplacements before PlaceStartingUnits, which stores the XP mode that
 * SetUpPlayers reads, and SetUpPlayers and SetNodeBuildings before any node is placed, because
 * every node and victory trigger loops over the capturer list and uses the stored building names.
 * A quest resource node must be placed before GlobalObjectives, which reads its location.
 */
using System.Collections.Generic;
public partial class RMScript {
    /// <summary>
    /// Maps a good-side proto name to the evil-side proto placed in its stead; PlaceStartingUnits
    /// throws on a missing key when a base is evil.
    /// </summary>
    private Dictionary<string, string> objectReplacements = new Dictionary<string, string>();
    private bool nodeCaptureXPMode = false;
    /// <summary>
    /// Filled by SetUpPlayers; until then it is empty, and placed nodes get no capture, gold or
    /// victory triggers.
    /// </summary>
    private List<int> nodeCapturers = new List<int>();
    private string victoryNodeBuilding = "";
    private string resourceNodeBuilding = "";
    private int victoryPointInterval = 30;
    private int resourceInterval = 30;

    // The evil side's objects that stand in place of the good side's.
    public void UtilsNC_SetUpAddObjectReplacements(){
        // Needed before PlaceStartingUnits whenever any base is on the evil side.
        objectReplacements["NPC_NorthernHero01"] = "NPC_EvilHero01";
    }

    public void UtilsNC_Initialize(bool isFlipMode, float homeX, float homeZ){
        CreateTrigger("NC_START", true, false);
        TriggerEffect_QuestVarSet("NC_FLIP_MODE", isFlipMode ? 1 : 0);
        // homeX and homeZ are map fractions, converted to meters for the camera location.
        TriggerEffect_CameraCut(GetTriggerLocationString(XFractionToMeters(homeX), ZFractionToMeters(homeZ)));
    }

    // Base i belongs to player i+1. Players 1 and 3 are good and player 2 evil, unless flipped.
    public void UtilsNC_PlaceStartingUnits(List<Vector<float>> goodBasePositions, List<Vector<float>> evilBasePositions, bool isFlipMode, bool isXPMode){
        nodeCaptureXPMode = isXPMode;
        // evilBasePositions must hold at least as many entries as goodBasePositions, since both
        // are indexed by i.
        for(int i = 0; i < goodBasePositions.Count; i++) {
            int player = i + 1;
            // An exclusive-or of "not player 2" with flip mode: player 1 unflipped gives true !=
            // false, so good; flipped gives true != true, so evil; player 2 unflipped gives false
            // != false, so evil.
            bool isGood = (player != 2) != isFlipMode;
            Vector<float> position = isGood ? goodBasePositions[i] : evilBasePositions[i];
            ObjectDef hero = new ObjectDef("Start" + player);
            hero.AddItem(isGood ? "NPC_NorthernHero01" : objectReplacements["NPC_NorthernHero01"], 1, 0.0f);
            hero.PlaceAtLoc(player, position.X, position.Z, 1);
        }
    }

    public void UtilsNC_SetUpPlayers(bool isCoopMap){
        // Co-op adds player 3 as a third capturer.
        nodeCapturers = isCoopMap ? new List<int>() { 1, 2, 3 } : new List<int>() { 1, 2 };
        CreateTrigger("NC_SETUP_PLAYERS", true, false);
        foreach(int player in nodeCapturers) {
            int civ = GetPlayerCiv(player);
            TriggerEffect_SetTechStatus(player, m_TechData_Start[civ], m_TechStatusActive);
            for(int age = 0; age < 3; age++) {
                // In XP mode the champion age techs are offered in place of the normal age techs.
                TriggerEffect_SetTechStatus(player, nodeCaptureXPMode ? m_TechData_ChampionAge[civ, age] : m_TechData_Age[civ, age], m_TechStatusObtainable);
                // -1 marks a civ and age with no dummy tech.
                if(m_TechData_DummyAge[civ, age] != -1) {
                    TriggerEffect_SetTechStatus(player, m_TechData_DummyAge[civ, age], m_TechStatusObtainable);
                }
            }
        }
    }

    public void UtilsNC_SetUpTrainingCamp(bool isFlipMode, bool isCoopMap){
        List<int> humans = isCoopMap ? new List<int>() { 1, 3 } : new List<int>() { 1 };
        foreach(int player in humans) {
            // One trigger per human player, named from a shared counter that keeps rising across
            // calls.
            CreateTrigger("NC_TRAINING_CAMP_" + m_CurrentCTTriggerIndex++, true, false);
            // In flip mode the humans play the evil side, so they get the evil tech list.
            foreach(int tech in isFlipMode ? nodeCaptureEvilTechs : nodeCaptureGoodTechs) {
                TriggerEffect_SetTechStatus(player, tech, m_TechStatusObtainable);
            }
        }
    }

    public void UtilsNC_SetNodeBuildings(string victoryBuilding, string resourceBuilding, int victoryPointInterval, int resourceInterval){
        victoryNodeBuilding = victoryBuilding;
        resourceNodeBuilding = resourceBuilding;
        // The parameters shadow the fields, so this. is needed or the assignment would go to the
        // parameter itself.
        this.victoryPointInterval = victoryPointInterval;
        this.resourceInterval = resourceInterval;
    }

    public void UtilsNC_PlaceResourceNode(string name, float x, float z, string unitType, float angle, bool isQuestNode = false){
        int id = UtilsNC_PlaceNode(name, x, z, unitType, resourceNodeBuilding, angle);
        resourceNodeBuildingIDs.Add(id);
        if(isQuestNode) {
            // Kept for GlobalObjectives, which adds the capture objective only when this location
            // has been set.
            currentNodeLoc = GetTriggerLocationString(XFractionToMeters(x), ZFractionToMeters(z));
        }
        foreach(int player in nodeCapturers) {
            // Looping, so gold keeps coming every resourceInterval seconds while player owns the
            // node; node names must be unique, since the trigger names are built from them.
            CreateTrigger(name + "_GOLD_" + player, true, true);
            TriggerCondition_UnitOwner(id, player);
            TriggerCondition_Timer(resourceInterval);
            TriggerEffect_GrantResource(player, "Gold", resourceNodeGoldTrickle);
            TriggerEffect_ShowPopupText(player, m_PopupTextResourceBonus);
        }
    }

    public void UtilsNC_PlaceVictoryNode(string name, float x, float z, string unitType){
        victoryNodeBuildingIDs.Add(UtilsNC_PlaceNode(name, x, z, unitType, victoryNodeBuilding, 0.0f));
    }

    // Places a node building for player 0; each capturer's units held on it convert it.
    private int UtilsNC_PlaceNode(string name, float x, float z, string unitType, string building, float angle){
        ObjectDef node = new ObjectDef(name);
        node.AddItem(building, 1, 0.0f);
        node.SetSpecificPlacementAngle(angle);
        // Player 0 owns the node at first, and player 0 is never a capturer.
        int id = node.PlaceAtLoc(0, x, z, 1);
        string location = GetTriggerLocationString(XFractionToMeters(x), ZFractionToMeters(z));
        foreach(int player in nodeCapturers) {
            // Looping, so a node can change hands back and forth as different capturers hold its
            // area.
            CreateTrigger(name + "_CAPTURE_" + player, true, true);
            TriggerCondition_UnitsInArea(player, unitType, location, nodeCaptureSize, nodeCaptureTime);
            TriggerEffect_ConvertUnit(id, player);
        }
        return id;
    }

    // Positions are map fractions.
    public void UtilsNC_SetUpVictoryPointTriggers(List<Vector<float>> positions){
        // Two kinds of points per capturer: owning a victory node for victoryPointInterval
        // seconds, or keeping any unit at a listed position for that long.
        foreach(int player in nodeCapturers) {
            foreach(int id in victoryNodeBuildingIDs) {
                CreateTrigger("NC_VICTORY_POINTS_" + id + "_" + player, true, true);
                TriggerCondition_UnitOwner(id, player);
                TriggerCondition_Timer(victoryPointInterval);
                TriggerEffect_AddVictoryPoints(player, 1);
            }
            for(int i = 0; i < positions.Count; i++) {
                CreateTrigger("NC_VICTORY_POSITION_" + i + "_" + player, true, true);
                TriggerCondition_UnitsInArea(player, "Unit", GetTriggerLocationString(XFractionToMeters(positions[i].X), ZFractionToMeters(positions[i].Z)), nodeCaptureSize, victoryPointInterval);
                TriggerEffect_AddVictoryPoints(player, 1);
            }
        }
    }

    public int UtilsNC_CreateAIFuncTrigger(List<int> aiIndexByDifficulty, bool isFlipMode){
        int id = CreateTrigger("NC_AI", true, false);
        // The difficulty variable, 0 when unset, indexes the list, so the list needs an entry for
        // each difficulty the match can use.
        TriggerEffect_AIFunc(2, "setAIIndex", aiIndexByDifficulty[VariableGet("difficulty", 0)]);
        TriggerEffect_AIFunc(2, "setFlipMode", isFlipMode);
        // The returned id lets a caller add more effects to this trigger.
        return id;
    }

    public void UtilsNC_GlobalObjectives(bool isFlipMode, bool isCoopMap, string suffix){
        string side = isFlipMode ? "EVIL" : "GOOD";
        CreateTrigger("NC_OBJECTIVES", true, false);
        // With suffix SENS and no flip this gives OBJ_GOOD_VICTORY_SENS.
        TriggerEffect_AddObjective("OBJ_" + side + "_VICTORY_" + suffix, "");
        if(isCoopMap) {
            TriggerEffect_AddObjective("OBJ_" + side + "_COOP_" + suffix, "");
        }
        if(currentNodeLoc != "") {
            // The quest trigger's id is kept in nodeCaptureCurrentQuestID.
            nodeCaptureCurrentQuestID = CreateTrigger("NC_QUEST", true, false);
            TriggerEffect_AddObjective("OBJ_" + side + "_CAPTURE_" + suffix, currentNodeLoc);
        }
    }

    // The target is in meters.
    public void UtilsNC_SetUpAdaptiveArmySpawn(int attackCycleLength, int minArmySize, int initialSpawnDelay, int initialArmySizeBonus, Vector<float> targetLocation, bool addPlayerLevelCountToKills){
        CreateTrigger("NC_ADAPTIVE_ARMY_SPAWN", true, false);
        TriggerCondition_Timer(initialSpawnDelay);
        // Unlike the other methods here, the target is not converted from fractions.
        TriggerEffect_AIFunc(2, "adaptiveArmySpawn", attackCycleLength, minArmySize, initialArmySizeBonus, GetTriggerLocationString(targetLocation.X, targetLocation.Z), addPlayerLevelCountToKills);
    }

    public void UtilsNC_PointDifferenceAttack(int pointDifference, int armySize, Vector<float> targetLocation){
        // The threshold goes into the name, so several thresholds can each get their own one-shot
        // trigger.
        CreateTrigger("NC_POINT_DIFFERENCE_ATTACK_" + pointDifference, true, false);
        TriggerCondition_PointDifference(1, 2, ">=", pointDifference);
        TriggerEffect_AIFunc(2, "pointDifferenceAttack", armySize, GetTriggerLocationString(targetLocation.X, targetLocation.Z));
    }
}
