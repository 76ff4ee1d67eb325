/*
 * Turns energy gains into metal while a level runs. The handler is hooked onto the global
 * energy-change event at level start and unhooked at level end. Only positive changes pay out: a
 * gain of 20 with rate 0.1 yields 2 metal.
 */
using UnityEngine;

/*
 * 
 * effect "CMD_Add_Metal_When_Eng"
 *      rate 0.1
 * end
 * 
 */
public class Effect_CMD_Add_Metal_When_Eng : CmdEffect {

    float rate;
    public override void LevelStart()
    {
        base.LevelStart();
        // rate is read on every level start, so the config value is reapplied each level.
        rate = sd.main.GetAsFloat("rate");

        SingletonCMN<GlobalEvent>.self.EVENT_ENG_CHANGE += OnEngChange;
    }

    public override void LevelEnd()
    {
        base.LevelEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_ENG_CHANGE -= OnEngChange;
    }

    public void OnEngChange(float value)
    {
        if(value > 0)
        STG.self.ChangeMetal(value * rate, false);
    }
}
