/*
 * At each level start, creates player-side DV_MINE units at evenly spread points around the player
 * base position, logging that position first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Effect_RELIC_GEN_BOMB_AT_BASE : Effect
{
    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += OnLevelStart;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= OnLevelStart;
    }

    public void OnLevelStart()
    {
        //中央生成6个炸弹单位
        string str = "Effect_RELIC_GEN_BOMB_AT_BASE OnLevelStart : ";
        Debug.Log(str+ STG.self.player_base_pos.ToString());
        // Six points are requested around the base, with arguments 5 and 2. However many points
        // come back, one mine is created at each.
        List<Vector2> points = ConstData.GenerateEvenlyPoints(STG.self.player_base_pos, 6, 5f,2);
        for (int i = 0; i < points.Count; i++)
        {
            STG.self.CreateUnitFromSD("DV_MINE", points[i], Fraction.PLAYER);
        }
    }

}
