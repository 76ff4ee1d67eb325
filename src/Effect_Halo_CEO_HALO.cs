/*
 * Grants rewards from the target's death event and lowers the target's defense. Each time that
 * event fires, the handler adds buff_level metal with a floating text. It also rolls buff_level_C
 * percent for a random capacity bonus: energy, population or builders, each weighted 1. The bonus
 * is applied inside the callback passed to the fly-icon animation, not immediately.
 */
using UnityEngine;

/*
effect "Halo_CEO_HALO"
    buff_level 0.5     击杀敌人额外奖励 【N点】的基础粮食
    buff_level_B  3     被动防御力下降【N点】
    buff_level_C  5     击杀敌人时，有【N%】概率随机获得人口/燃料/建造力中的一种
end
*/
public class Effect_Halo_CEO_HALO : Effect_UNIT_Buff_Client
{
    /// <summary>
    /// The three resource types are added with equal weight in OnStart.
    /// </summary>
    WeightedList<Item.ResType> wl = new WeightedList<Item.ResType>();

    float res_when_kill;
    float def_down;
    float probability;

    public override void OnStart()
    {
        base.OnStart();
        res_when_kill = link_cmd.Get<float>("buff_level").value;
        def_down = link_cmd.Get<float>("buff_level_B").value;
        // buff_level_C 5 becomes 0.05.
        probability = link_cmd.Get<float>("buff_level_C").value / 100f;

        target.EVENT_Die += OnKillEnemy;
        // buff_level_B is negated into an ADD mod, so 3 lowers defense by 3.
        target.unit_data.def.CreateMod(ModAction.ADD, -def_down, mods);
        wl.Add(Item.ResType.ENG, 1);
        wl.Add(Item.ResType.POP, 1);
        wl.Add(Item.ResType.BUILDER, 1);
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnKillEnemy;

    }

    public void OnKillEnemy(STG_Unit unit)
    {

        // buff_level_C is a percent, converted to a 0 to 1 fraction for Random.value.
        if (Random.value <= probability)
        {
            Item.ResType res_type = wl.Get();

            STG.self.ui.fly_icon.DoFlyIcon(new Item(res_type), unit.transform.position, () => 
            {
                switch (res_type)
                {
                    case Item.ResType.ENG:
                        // These capacity mods are created without the effect's mods collection,
                        // unlike the defense mod.
                        STG.self.max_eng.CreateMod(ModAction.ADD, 1);
                        break;
                    case Item.ResType.POP:
                        STG.self.max_pop.CreateMod(ModAction.ADD, 1);
                        break;
                    case Item.ResType.BUILDER:
                        STG.self.builders.CreateMod(ModAction.ADD, 1);
                        break;
                }
            });
        }
        // Metal is added on every call, whether or not the roll succeeded.
        STG.self.metal += res_when_kill;
        STG.self.GetFloatText().Show(ConstData.Wrap_Metal(res_when_kill.ToString("F0")), unit.transform.position, 0.8f);
    }
}
