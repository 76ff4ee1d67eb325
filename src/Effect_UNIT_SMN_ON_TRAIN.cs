/*
 * On each unit the owning command creates, reads the optional station flag (default false) and num
 * count (default 1). It then returns early if player troops are full.
 */
using UnityEngine;

public class Effect_UNIT_SMN_ON_TRAIN : CmdEffect
{
    public override void OnStart()
    {
        base.OnStart();
        cmd.EVENT_UNIT_CREATE += OnTrain;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        cmd.EVENT_UNIT_CREATE -= OnTrain;
    }

    void OnTrain(STG_Unit unit)
    {
        bool station = false;
        if (sd.main.Has("station"))
        {
            station = sd.main.GetAsBool("station");
        }

        float num = 1;
        if (sd.main.Has("num"))
        {
            num = sd.main.GetAsFloat("num");
        }

        //部队增加检测
        var st = STG.self;
        if (st.unit_manager.IsPlayerTroopsFull()) return;
    }

}
