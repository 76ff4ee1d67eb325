using UnityEngine;

public class Effect_UNIT_BM_BOMB_CURSE : UnitEffect
{
    float range;
    float timer;
    string vfx;
    bool exploded;
    public override void OnStart()
    {
        base.OnStart();
        range = sd.main.GetAsFloat("range", 0);
        vfx = sd.main.GetAsString("vfx", "");
        // timer counts down from the effect's remaining time.
        this.timer = time_left;
        exploded = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer -= STG.game_delta_time;
        // The check compares against one frame, not zero, so the blast happens on the last frame
        // before expiry. The exploded flag keeps it from repeating if the effect lives on past that frame.
        if (!exploded && timer <= STG.game_delta_time)
        {
            exploded = true;
            VEffect.CreateAtPos(vfx, target.GetBodyCenter());
            var list = Physics2D.OverlapCircleAll(target.transform.position, range, ConstData.GetLayerMask(Fraction.ENEMY));
            for (int j = 0; j < list.Length; j++)
            {
                var unit = list[j].GetComponent<STG_Unit>();
                if (unit)
                {
                    STG.self.Damage(link_cmd.weapon_main, unit, link_cmd.weapon_main.damage.value);
                }
            }
        }
    }
}
