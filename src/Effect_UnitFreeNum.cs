/// <summary>
/// Declares a command effect with no behavior beyond what CmdEffect provides.
/// </summary>
public class Effect_UnitFreeNum : CmdEffect
{
}
