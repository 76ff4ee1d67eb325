/*
 * When STG.self exists and the game is ending on a level win, a flat GHP amount read from "value"
 * (default 100) is added, truncated to int.
 */
using UnityEngine;
//恢复服物（小&大）恢复机
//Rescue+，出击关卡结束后回收少量恢复和大量恢复的恢服物（玩家可选择一种，但两种都可持有)
public class Effect_PS_GHP_Recover_Device : CmdEffect
{
    public override void OnEnd()
    {
        base.OnEnd();
        //恢复恢复盘（有恢服物飞回来）
        if (STG.self != null && STG.self.game_state == GameState.ENDING && CPMENU.cpscript.state == STG_CP_STATE.LEVEL_WIN)
        {
            var cur = CPMENU.cpscript.ghp_cur;
            var max = CPMENU.cpscript.ghp_max;
            CPMENU.cpscript.AddGHP((int)(sd.main.GetAsFloat("value",100f)));
        }

    }
}
