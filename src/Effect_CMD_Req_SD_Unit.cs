/*
 * Blocks use of the command unless the player owns at least one unit of a configured type. The
 * type is looked up at start. CanUse counts matching player units and writes a localized warning
 * when none exist. OnUpdate mirrors the same count into the command's remaining capacity.
 */
using UnityEngine;


/*
	effect "CMD_Req_SD_Unit"
		req_unit "XXX"
	end
 */
public class Effect_CMD_Req_SD_Unit : CmdEffect {
    public SD_UNIT req_unit;

    public override void OnStart()
    {
        base.OnStart();

        string id = sd.main.GetAsString("req_unit");
        // req_unit is set only when the id exists in the unit data table.
        if (SDBase<SD_UNIT>.Has(id))
            req_unit = SDBase<SD_UNIT>.dic[id];
    }

    public override bool CanUse()
    {
        if (GetReqCount() <= 0)
        {
            cmd.tech_req_text = string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "warn_cmd_req", true), req_unit.display_name);
            return false;
        }
        else return true;
    }

    public int GetReqCount()
    {
        int num = 0;
        foreach (STG_Unit unit in STG.self.unit_manager.player.Keys)
        {
            // A unit matches when its sd is the same object as req_unit.
            if (unit.sd == req_unit)
                num++;
        }
        return num;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        cmd.capacity.value_left = GetReqCount();
    }
}
