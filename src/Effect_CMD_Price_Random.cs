/*
 * Randomly re-rolls the command's metal price multiplier on a jittered timer. One MUL mod is
 * created at zero at start, and OnUpdate sets it to a value between min and max whenever the timer
 * passes the interval.
 */
using UnityEngine;

/*
 * effect "CMD_Price_Random"
 *      interval 2
 *      min 0.5
 *      max 2
 * end
 * 
 */
public class Effect_CMD_Price_Random : CmdEffect {

    float timer;
    private float interval;
    private float min;
    private float max;

    private SuperMod<float> mod_metal;

    public override void OnStart()
    {
        base.OnStart();
        interval = sd.main.GetAsFloat("interval");
        min = sd.main.GetAsFloat("min", -1);
        max = sd.main.GetAsFloat("max", 1);

        mod_metal = cmd.cost_metal.CreateMod(ModAction.MUL,0, mods);

        
        // Starting the timer at the interval makes the first roll happen on the first update.
        timer = interval;
    }


    public override void OnUpdate()
    {
        base.OnUpdate();

        timer += STG.game_delta_time;

        if (timer > interval)
        {
            // Subtracting interval times a factor from 0.5 to 1.2 spaces rolls unevenly. With
            // interval 2 the next roll comes 1 to 2.4 seconds later.
            timer -= interval * Random.Range(0.5f, 1.2f);
            mod_metal.SetValue(Random.Range(min, max));
        }
    }

}
