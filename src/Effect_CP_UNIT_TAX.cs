/// <summary>
/// Charges a periodic upkeep: every "interval" seconds the player loses "value" metal per player
/// troop, and a negative floating text appears over each troop.
/// </summary>
public class Effect_CP_UNIT_TAX : Effect
{
    float interval, value;
    float timer = 0;
    public override void OnStart()
    {
        base.OnStart();
        interval = sd.main.GetAsFloat("interval", 0);
        value = sd.main.GetAsFloat("value", 0);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if (timer > interval)
        {
            // Subtracting keeps the overshoot; with interval 0 the charge runs on every update
            // with positive time. Example: value 2 and 5 troops cost 10 metal.
            timer -= interval;
            var count = STG.self.unit_manager.player_troops.Count;
            STG.self.metal -= value * count;
            foreach (var u in STG.self.unit_manager.player_troops)
            {
                FloatText.CreateFloatText(ConstData.ToStrColor(value * -1), u.transform.position,0.8f);
            }
        }
    }
}
