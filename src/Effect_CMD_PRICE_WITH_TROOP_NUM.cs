/*
 * Scales the metal cost of the owning command by how many units of a target command are in the
 * player command. The count is redone on every update while the command is activated.
 */
using UnityEngine;

public class Effect_CMD_PRICE_WITH_TROOP_NUM : CmdEffect
{
    SuperMod<float> smod;
    string target_cmd;
    public override void Activate()
    {
        base.Activate();
        smod = cmd.cost_metal.CreateMod(ModAction.MUL, 0, mods);
        // Defaults to this command's own name, so by default it counts its own units.
        target_cmd = sd.main.GetAsString("target_cmd", cmd.sd.name);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!cmd.activated) return;
        var count = 0;
        EqCmd new_cmd;
        if(STG.self.dic_cmd.TryGetValue(target_cmd, out new_cmd))
        {
            foreach (var u in STG.self.command.units)
            {
                if (u.cmd == new_cmd)
                {
                    count++;
                }
            }
            // With 3 matching units the mod value is 2, and with 1 it is 0. If the target command
            // is not found, the last value stays.
            smod.mod_value = count - 1;
            smod.cv.dirty = true;
        }
    }
}
