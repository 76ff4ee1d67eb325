/*
 * When a unit carrying an Effect_UNIT_Veteran_Base dies, its total experience is rebuilt. That
 * total is split evenly among the veteran effects of player units within range of where it died.
 * OnStart loads range and subscribes; OnEnd unsubscribes.
 */
using UnityEngine;

//战友之间情谊永存，部署的单位死后40米内的其他部署单位会获得1倍的战友经验
/// <summary>
///部隊（我方城镇）部署的单位死后15格（普通六边格子为准）内的其他部隊（我方城鎮）部署的單位會獲得80 %的战友经验
/// </summary>
public class Effect_CMD_Battalion_Eternal : CmdEffect
{
    float range;

    public override void OnStart()
    {
        base.OnStart();
        range = sd.main.GetAsFloat("range");

		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED += OnUnitDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();
		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED -= OnUnitDie;
    }

    public void OnUnitDie(STG_Unit dead)
    {
        //死亡单位经验值
        var veteran = dead.effect_host.GetEffect<Effect_UNIT_Veteran_Base>();
        if (veteran == null)
            return;

        // A unit at level 0 with no current experience has nothing to share.
        if (veteran.level == 0 && veteran.cur_exp==0)
            return;

        //计算过去的所有经验累加
        float exps = veteran.cur_exp;
        // Adds the requirement of each level already passed: at level 3 with cur_exp 40, exps = 40
        // + GetExpByLevel(1) + GetExpByLevel(2).
        for (int lv = 2; lv <= veteran.level; lv++)
        {
            exps += veteran.GetExpByLevel(lv-1);
        }


        //处理所有该单位的effect,不考虑对邮件干员的处理，只考虑部署
        var veterans=new System.Collections.Generic.List< Effect_UNIT_Veteran_Base >();
        
        foreach (var item in STG.self.unit_manager.player.Keys)
        {
            if (Vector2.Distance(dead.transform.position, item.transform.position) > range)
                continue;

            var _veteran = item.effect_host.GetEffect<Effect_UNIT_Veteran_Base>();
            if (_veteran != null)
                veterans.Add(_veteran);
        }
        foreach (var item in veterans)
        {
            // Even split: 300 exps among 3 veterans in range gives each 100. When none are in
            // range the loop never runs, so no division happens.
            item.AddExp(exps / veterans.Count);
        }


    }
}
