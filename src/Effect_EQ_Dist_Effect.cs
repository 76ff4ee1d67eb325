/*
 * Reads the unit_effect key once at start, then adds that effect to every unit the owning command
 * creates until this effect ends.
 */
using UnityEngine;

public class Effect_EQ_Dist_Effect : CmdEffect
{
    private string effect;
    public override void OnStart()
    {
        base.OnStart();

        effect = sd.main.GetAsString("unit_effect");
        cmd.EVENT_UNIT_CREATE += OnCreate;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        cmd.EVENT_UNIT_CREATE -= OnCreate;
    }

    void OnCreate(STG_Unit unit)
    {
        unit.effect_host.AddUnitEffect(SD_Effect.dic[effect]);
        
    }

}
