/*
 * Grows a fractional farmer count by one per create_time seconds, capped at farmer_max unless that
 * is -1, and once a second adds the whole farmer count to metal with floating text. The global
 * metal_income is kept in step by swapping the old whole count for the new one whenever it
 * changes, and OnEnd removes the last one.
 */
using UnityEngine;

//农民管理协程
public class Effect_UNIT_Farmer_Manager : UnitEffect
{
    //农民数量
    public float farmer; //实际小数位置
    public float farmer_max;
    public float farmer_create_time;
    private float mining_timer;
    private int last_farmer;
    public override void OnStart()
    {
        base.OnStart();

        farmer = sd.main.GetAsFloat("num_init", 1f);
        farmer_max = sd.main.GetAsFloat("num_max", -1f);
        farmer_create_time = sd.main.GetAsFloat("create_time", -1f);
        mining_timer = 0f;
        last_farmer = 0;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        farmer += STG.game_delta_time / farmer_create_time;

        mining_timer += STG.game_delta_time;

        if(farmer_max != -1f && farmer > farmer_max)
        {
            farmer = farmer_max;
        }

        // Runs before last_farmer is updated so OnFarmerChange can subtract the old count; the
        // first update, with last_farmer 0, adds the initial count.
        if(last_farmer != (int)farmer)
        {
            OnFarmerChange();
        }
        last_farmer = (int)farmer;

        if(mining_timer > 1f)
        {
            mining_timer -= 1f;
            STG.self.metal += last_farmer;

            string str = string.Format("<color=#F99223FF>+{0}</color>", Mathf.RoundToInt(last_farmer));
            STG.self.GetFloatText().Show(str, STG.toWP(target.transform.position), 0.8f);
        }
    }

    private void OnFarmerChange()
    {
        STG.self.metal_income -= last_farmer;
        STG.self.metal_income += (int)farmer;
    }

    public override void OnEnd()
    {
        base.OnEnd();

        STG.self.metal_income -= last_farmer;
    }
}
