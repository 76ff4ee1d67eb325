/*
 * Makes the target move unseen during an attack. At attack start it becomes untargetable and loses
 * collision, and the reloader's target position is recorded. On trigger it warps to that position
 * and is restored. Any damage it deals to a BD-type unit kills that unit outright.
 */
using UnityEngine;

public class Effect_UNIT_Prepare_Ground_To_Target : UnitEffect
{
    SuperMod targetable_mod;
    Vector3 target_pos;
    bool moving;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_ATTACK += this.StartMove;
        target.EVENT_TRIGGER += this.EndMove;
        target.EVENT_CAUSE_DAMAGE_BEFORE += OnDam;
    }

    public void StartMove() 
    {
        // The mod is kept so that EndMove or OnEnd can remove it.
        targetable_mod = target.unit_data.targetable.CreateMod(ModAction.SET, false);
        target.no_collider = true;
        moving = true;
        target_pos = target.unit_ai.reloader.trigger_target_pos;
    }

    public void EndMove()
    {
        targetable_mod.cv.RemoveMod(targetable_mod);
        target.no_collider = false;
        moving = false;
        target.move.WarpTo(target_pos);
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_ATTACK -= StartMove;
        target.EVENT_TRIGGER -= EndMove;
        target.EVENT_CAUSE_DAMAGE_BEFORE -= OnDam;
        // If the effect ends between attack start and trigger, this restores targetability and
        // collision without warping.
        if (moving)
        {
            targetable_mod.cv.RemoveMod(targetable_mod);
            target.no_collider = false;
            moving = false;
        }
    }

    public void OnDam(ref STG_Unit u, ref float damage)
    {
        if (u.sd.unit_type == UNIT_TYPE.BD)
        {
            u.Die();
        }
    }
}
