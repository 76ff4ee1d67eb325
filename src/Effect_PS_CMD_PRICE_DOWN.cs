//指定命令价格下调
public class Effect_PS_CMD_PRICE_DOWN : CmdEffect
{
    public override void Activate()
    {
        base.Activate();

        // Strings other than TROOP, BD or SKILL match no case, so no price changes.
        switch (sd.main.GetAsString("type",""))
        {
            case "TROOP":
                // The -0.2 mod is stored in mods, which Deactivate passes through ClearMODS.
                STG.level_data.cpscript.cp_data.price_mul_troop.CreateMod(ModAction.ADD, -0.2f, mods);
                break;
            case "BD":
                STG.level_data.cpscript.cp_data.price_mul_bd.CreateMod(ModAction.ADD, -0.2f, mods);
                break;
            case "SKILL":
                STG.level_data.cpscript.cp_data.price_mul_skill.CreateMod(ModAction.ADD, -0.2f, mods);
                break;
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
        ClearMODS();
    }
}
