/// <summary>
/// Drains metal while the stockpile is above the "max" cap: each game second spent above it removes
/// "reduce" metal. Metal income is lowered by the same amount only while the drain is on.
/// </summary>
public class Effect_MUT_RES_BLACKHOLE : Effect
{
    float max_value; float reduce;
    public override void OnStart()
    {
        base.OnStart();
        max_value = sd.main.GetAsFloat("max", 0);
        reduce = sd.main.GetAsFloat("reduce", 0);
    }
    bool enable = false;
    float timer = 0;
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (STG.self.metal > max_value)
        {
            SetEnable();
            // The timer pauses below the cap and keeps its partial second for the next time metal
            // rises above it.
            timer += STG.game_delta_time;
        }
        else
        {
            SetDisable();
        }
        if (timer > 1)
        {
            timer -= 1;
            STG.self.metal -= reduce;
        }
    }

    /// <summary>
    /// The enable flag lets repeated calls change income only once per crossing of the cap.
    /// </summary>
    public void SetEnable()
    {
        if (!enable)
        {
            enable = true;
            STG.self.metal_income -= reduce;
        }
    }
    public void SetDisable()
    {
        if (enable)
        {
            enable = false;
            STG.self.metal_income += reduce;
        }
    }
}
