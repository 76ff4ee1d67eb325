/*
 * Every TICK_TIME of game time, finds living corpse units within 2.5 of the target. For each one
 * it sends a projectile to the target and kills the corpse. Each projectile's arrival calls
 * AddBuff, which adds the configured buff to the target, so the buff is applied once per collected
 * corpse.
 */
using UnityEngine;
public class Effect_UNIT_SOUL_COLLECT_HOST : UnitEffect
{
    protected readonly string PJT_ENEMY = "BULLET_CORPSE_ENEMY";

    protected readonly string PJT_PLAYER = "BULLET_CORPSE_PLAYER";

    protected readonly float TICK_TIME = 3f;

    private float timer;
    private string buff;
    public override void OnStart()
    {
        base.OnStart();
        timer = 0f;
        buff = sd.main.GetAsString("buff");
        if (string.IsNullOrEmpty(buff))
        {
            Debug.LogError("Buff Require");
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if (timer > TICK_TIME)
        {
            // Resetting to 0 drops any time beyond the 3 second tick.
            timer = 0f;
            int layMask = ConstData.GetLayerMask(Fraction.CORPSE_BOTH);
            Collider2D[] array = Physics2D.OverlapCircleAll(target.transform.position, 2.5f, layMask);
            for (int i = 0; i < array.Length; i++)
            {
                STG_Unit component = array[i].GetComponent<STG_Unit>();
                if (component && !component.dead)
                {
                    string pjt = PJT_PLAYER;
                    // Corpses of fraction CORPSE_P use the player projectile. Any other corpse
                    // caught by the CORPSE_BOTH mask uses the enemy one.
                    if (component.fraction != Fraction.CORPSE_P)
                    {
                        pjt = PJT_ENEMY;
                    }
                    STG.self.ui.btnAction.PJT_WPOS_TO_UNIT(target, component.transform.position, AddBuff, pjt, 0.4f);
                    component.Die();
                }
            }
        }
    }

    public void AddBuff()
    {
        target.effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic[buff], target, 1, 20, true);
    }
}
