public partial class RMScript {
    // The enemy (player 2) gets its civ's champion age techs one age at a time as the match goes on.
    public void UtilsCH_SetUpEnemyHeroAbilityTriggers(){
        int civ = GetPlayerCiv(2);
        for(int age = 0; age < 3; age++) {
            CreateTrigger("CH_ENEMY_HERO_ABILITY_" + m_CurrentCHTriggerIndex++, true, false);
            TriggerCondition_Timer(300 * (age + 1));
            TriggerEffect_SetTechStatus(2, m_TechData_ChampionAge[civ, age], m_TechStatusActive);
        }
    }
}
