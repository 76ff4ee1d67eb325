/*
 * Holds the chain for a set time before passing it on. Call sets the timer and spawns one-shot and
 * looping effects at tar_pos. Update, enabled by use_update in Parse, counts down by game time. On
 * expiry it calls End, which stops the loop effect, and then continues with sd.Next.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionDELAY : WeaponAction
{
	public float time_to_wait;
	public string vfx;
    public string loop_vfx;
    private float timer;
	private VEffect loop_fx;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        use_update = true;
        time_to_wait = parseObj.GetAsFloat("time", 0);
        vfx = parseObj.GetAsString("vfx");
        loop_vfx = parseObj.GetAsString("loop_vfx");
    }

    public override void Call()
    {
        base.Call();
        // The weapon's delay_time overrides the parsed time unless it is -1; for example, -1 keeps
        // time_to_wait.
        timer = time_to_wait;
        if (wp_data != null)
        {
            if (wp_data.HasValue("delay_time"))
            {
                if(wp_data.Get<float>("delay_time").value!=-1)
                    timer = wp_data.Get<float>("delay_time").value;
            }
        }
        // When the weapon has a positive aoe_size, both effects are sized by it.
        if (wp_data != null && wp_data.aoe_size.value > 0)
        {
            if (!string.IsNullOrEmpty(vfx))
            {
                VEffect.CreateAtPos(vfx, tar_pos,wp_data.aoe_size.value);
            }
			// The loop effect is created only when there is time to wait.
			if(timer > 0 && !string.IsNullOrEmpty(loop_vfx))
			{
                loop_fx = VEffect.CreateAtPos(loop_vfx, tar_pos,wp_data.aoe_size.value);
			}

        }
		else
		{
			if(!string.IsNullOrEmpty(vfx))
			{
				VEffect.CreateAtPos(vfx, tar_pos);
			}
			if(timer > 0 && !string.IsNullOrEmpty(loop_vfx))
			{
				loop_fx = VEffect.CreateAtPos(loop_vfx, tar_pos);
			}

		}
    }
    
    public override void Update()
    {
        base.Update();
        timer -= STG.game_delta_time;
        if (timer <= 0)
        {
            // End runs before Next, so the loop effect is stopped before the chain continues.
            End();
            sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
        }
    }
	public override void End()
	{
		base.End();
		loop_fx?.End();
	}
}
