/// <summary>
/// While active, adds the "metal" amount (default 0) to the player's metal for every kill event
/// whose second unit is a monster. The gain is shown as floating text at that unit.
/// </summary>
public class Effect_CP_KILL_GEN_METAL : Effect
{
    float metal;
    public override void OnStart()
    {
        base.OnStart();
        metal = sd.main.GetAsFloat("metal", 0);
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED += OnUnitKilled;
    }
    public override void OnEnd()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED -= OnUnitKilled;
    }
    private void OnUnitKilled(STG_Unit arg1, STG_Unit arg2)
    {
        if (arg2.fraction == Fraction.MONSTER)
        {
            STG.self.metal += metal;
            FloatText.CreateFloatText(ConstData.ToStrColor(metal), arg2.transform.position,0.8f);
        }
    }
}
