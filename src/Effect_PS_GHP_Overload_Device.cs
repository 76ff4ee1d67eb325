/*
 * When the game is ending on a level win, GHP is added equal to the missing amount divided by
 * "rate" (default 0.5), truncated to int.
 */
using UnityEngine;

//超载服物上升装置,提供机甲给机甲服使用的上升装置

public class Effect_PS_GHP_Overload_Device : CmdEffect
{
    public override void OnEnd()
    {
        base.OnEnd();
        //提供过载道具掉落
        if (STG.self.game_state == GameState.ENDING && CPMENU.cpscript.state == STG_CP_STATE.LEVEL_WIN)
        {
            var cur = CPMENU.cpscript.ghp_cur;
            var max = CPMENU.cpscript.ghp_max;
            // With cur 70 and max 100, the 30 missing divided by 0.5 adds 60.
            CPMENU.cpscript.AddGHP((int)( (max-cur)/sd.main.GetAsFloat("rate",0.5f)));
        }
    }
}
