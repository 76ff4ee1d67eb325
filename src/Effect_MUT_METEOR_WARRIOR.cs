/*
 * Every interval seconds of game time, picks a point on a ring around the player's position and
 * plays the drop effect there. DoCreateUnit is passed as the callback and creates a monster of the
 * configured type at that point. Subtracting interval keeps the overshoot, so spawn timing does
 * not drift.
 */
using UnityEngine;

[xc.ExportCSLua]
public class Effect_MUT_METEOR_WARRIOR : Effect
{
    public float interval;
    public string unit;
    public string drop_fx;
    float timer;

    public override void OnStart()
    {
        base.OnStart();
        interval = (sd.main.GetAsFloat("interval"));
        unit = (sd.main.GetAsString("unit"));
        drop_fx = (sd.main.GetAsString("drop_fx"));
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if(timer > interval)
        {
            timer -= interval;
            Vector2 rd = STG.GetRandomPos_Ring(STG.self.command.GetPlayerPos(), 5, 3);
            STG.self.DoUnitCreateFX(rd, DoCreateUnit, drop_fx, 1, 0);
        }
    }

    public void DoCreateUnit(Vector2 wpos)
    {
        STG.self.CreateUnitFromSD(unit,wpos,Fraction.MONSTER);
    }
}
