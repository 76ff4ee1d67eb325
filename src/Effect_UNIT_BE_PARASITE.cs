/*
 * Hides a parasite inside its host. The source is hidden, made untargetable and its reloader
 * paused. Each frame it is moved onto the target, and every tick it damages the target and
 * recovers the same amount of its own HP. The effect ends when either unit dies, and OnEnd shows
 * the source again and restarts its reloader.
 */
using UnityEngine;

public class Effect_UNIT_BE_PARASITE : Effect_UNIT_CONTROLLED
{
    float damage;
    float tick;
    float timer;
    public override void OnStart()
    {
        base.OnStart();
        source.HideUnitBody();
        source.unit_data.targetable.CreateMod(ModAction.SET, false, mods);
        if (source.unit_ai.reloader)
        {
            source.unit_ai.reloader.active_by_script = false;
        }
        target.EVENT_Die += OnTargetDie;
        timer = 0;
        // tick and damage fall back to the source weapon's reload and damage when the effect data
        // omits them.
        tick = sd.main.GetAsFloat("tick", source.wp_data.sd.reload);
        damage = sd.main.GetAsFloat("damage", source.wp_data.damage.value);
    }
    public override void OnEnd()
    {
        base.OnEnd();
        if (source)
        {
            source.ShowUnitBody();
        }
        target.EVENT_Die -= OnTargetDie;
        if (source && source.unit_ai.reloader)
        {
            source.unit_ai.reloader.active_by_script = true;
            source.unit_ai.Interupt();
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        // Once the source is gone or dead, the effect flags itself for removal and skips the tick.
        if (source == null || source.dead)
        {
            this.tobedel = true;
            target.EVENT_Die -= OnTargetDie;
            return;
        }
        // Copying the target's position each frame makes the source travel with its host.
        source.transform.position = target.transform.position;
        timer += STG.game_delta_time;
        if (timer > tick)
        {
            // Resetting to 0 instead of subtracting tick drops any leftover time.
            timer = 0;
            if (!target.dead)
            {
                STG.self.Damage(source.wp_data, target, damage);
            }
            if (source)
            {
                // reduced_hp counts damage taken, so lowering it heals the source. It is clamped
                // at 0, which means full HP.
                source.reduced_hp -= damage;
                if (source.reduced_hp < 0)
                {
                    source.reduced_hp = 0;
                }
            }
        }
    }
    public void OnTargetDie(STG_Unit unit)
    {
        this.tobedel = true;
    }
}
