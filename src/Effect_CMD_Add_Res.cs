/*
    effect "CMD_Add_Res"
        POP 20
        ENG 20
        BD 5
    end
    
 */
public class Effect_CMD_Add_Res : CmdEffect {
    public override void LevelStart()
    {
        base.LevelStart();

        // Each resource key is optional, and only the keys present add an ADD mod.
        if(sd.main.Has("POP"))
        {
            STG.self.max_pop.CreateMod(ModAction.ADD, sd.main.GetAsFloat("POP"), mods);
        }
        if (sd.main.Has("BD"))
        {
            STG.self.builders.CreateMod(ModAction.ADD, sd.main.GetAsFloat("BD"), mods);
        }
        if (sd.main.Has("ENG"))
        {
            STG.self.max_eng.CreateMod(ModAction.ADD, sd.main.GetAsFloat("ENG"), mods);
        }
        // AMMO is handled like the other keys even though the sample config does not list it.
        if (sd.main.Has("AMMO"))
        {
            STG.self.ammo_max.CreateMod(ModAction.ADD, sd.main.GetAsFloat("AMMO"), mods);
        }
    }
}
