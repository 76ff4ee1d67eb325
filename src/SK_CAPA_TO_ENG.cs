/*
 * Turns a command's stored capacity into energy. Each dead player troop refills capacity, and
 * triggering drains all of it into energy, which is added when a flying icon arrives.
 */
using UnityEngine;

public class SK_CAPA_TO_ENG : Skill
{
    float eng;
    string vfx;
    bool unit_died_hooked;
    public override void OnLevelStart()
    {
        base.OnLevelStart();

        eng = cmd.sd.main.GetAsFloat("eng");
        vfx = sd_skill.main.GetAsString("vfx");

        // Each player troop that dies adds 1 capacity. The handler is added once per skill instance
        // and is never removed here.
        if (unit_died_hooked) return;
        unit_died_hooked = true;
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED += (unit) =>
        {
            if (unit.fraction == Fraction.PLAYER && unit.sd.unit_type == UNIT_TYPE.TROOP)
            {
                if (cmd.use_capacity)
                {
                    cmd.capacity.AddCapacity(1);
                }
            }
        };
    }

    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        if (cmd.use_capacity)
        {
            if (cmd.capacity.value_left > 0f)
            {
                // All remaining capacity converts one to one: 3 left gives +3 energy, shown as
                // floating text.
                var add_eng = cmd.capacity.value_left;

                if (!string.IsNullOrEmpty(vfx))
                {
                    VEffect.CreateAtPos(vfx, wpos);
                }
                FloatText.CreateFloatText("恢复电力 +"+ add_eng, wpos);

                cmd.capacity.value_left = 0f;

                // Energy is added only in the fly-icon completion callback, using the amount
                // captured before value_left was zeroed.
                STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.ENG), wpos,()=>
                {
                    STG.self.eng += add_eng;
                });

                // value_left was just set to 0, so whenever this branch runs the command removes
                // itself.
                if(cmd.capacity.value_left <= 0f)
                {
                    cmd.RemoveSelf();
                }
            }
        }
    }
}
