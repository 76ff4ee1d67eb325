/*
 * When the host unit dies, shows a floating "+N FPT" text at its position, where N is
 * value_per_layer times layer; for example, 5 × 3 gives 15.
 */
using UnityEngine;

public class Effect_UNIT_FreePointTarget : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        //监听目标死亡事件
        target.EVENT_Die += OnDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnDie;
    }

    public void OnDie(STG_Unit u)
    {

        int add_num = sd.main.GetAsInt("value_per_layer") * this.layer;
        FloatText.CreateFloatText("+"+add_num+"FPT", u.transform.position, 0.8f);
    }

}
