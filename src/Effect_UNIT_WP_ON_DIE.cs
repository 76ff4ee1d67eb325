/// <summary>
/// When the host unit dies, immediately fires its reloader's weapon once at the death position,
/// using the unit's weapon data. The handler is subscribed in OnStart and removed in OnEnd.
/// </summary>
public class Effect_UNIT_WP_ON_DIE : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        //监听目标死亡事件
        target.EVENT_Die += OnDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnDie;
    }

    private void OnDie(STG_Unit u)
    {
        //目标死亡时立刻触发武器发射
        u.unit_ai.reloader.sd.TriggerAt(u.unit_ai.wp_data, u.transform.position, 1);
    }

}
