/// <summary>
/// Both classes make the target unit untargetable through a SET mod kept in the effect's mods, one
/// as a unit effect and one as a buff client.
/// </summary>
public class Effect_Not_Tagetable : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.unit_data.targetable.CreateMod(ModAction.SET, false, mods);
    }
}
public class Effect_BUFF_Not_Tagetable : Effect_UNIT_Buff_Client
{
    public override void OnStart()
    {
        base.OnStart();
        target.unit_data.targetable.CreateMod(ModAction.SET, false, mods);
    }
}
