using UnityEngine;

//自主训练研究，训练时间缩短50%，训练价格和训练价格提升50%
/// <summary>
/// 训练时间缩短50 %
///训练
///价格提升50 %
/// </summary>
public class Effect_CMD_SELF_TEACH : CmdEffect
{
    float time_rate;
    float price_rate;

    public override void LevelStart()
    {
        base.LevelStart();

        time_rate = sd.main.GetAsFloat("time_rate",0);
        price_rate = sd.main.GetAsFloat("price_rate", 0);

        //所有的专家命令
        foreach (var item in STG.self.eq_skill)
        {
            // Only troop commands that have a worker are scaled. Their time and metal cost both
            // take multipliers that are undone with mods.
            if(item.sd.type == CmdBaseType.TROOP && item.worker != null)  //启动类命令需要时间
            {
                item.worker.time_max.CreateMod(ModAction.MUL,time_rate,mods);
                item.cost_metal.CreateMod(ModAction.MUL, price_rate, mods);
            }
        }


    }


}
