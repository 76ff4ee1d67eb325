/*
	effect "CMD_Add_BD_Charge"
		add  1
	end
 */
public class Effect_CMD_Add_BD_Charge : CmdEffect {
    private float add;

    public override void OnStart()
    {
        base.OnStart();
        // Defaults to one extra charge when "add" is absent.
        add = sd.main.GetAsFloat("add", 1);
    }


    public override void LevelStart()
    {
        base.LevelStart();
        STG.self.build_charge_max.CreateMod(ModAction.ADD, add, mods);
    }
}
