/*
 * Unit effect that grows a monster fog around its target. StartFog sets a growth from the current
 * radius to a maximum, each update interpolates the radius, and SetRadius applies it to the
 * particles, the range hint and an aoe_size mod on the target's AI weapon.
 */
using UnityEngine;

public class Effect_UNIT_FOG_SOURCE : UnitEffect
{
    ParticleSystem ps;
    ParticleSystem.ShapeModule shape;
    GameObject fog_range_hint;
    public float cur_radius;

    float fog_radius_start;
    float fog_radius_end;
    float timer;
    float TIMER_MAX ;
    bool started;
    SuperMod<float>mod;
    public override void OnStart()
    {
        base.OnStart();
        cur_radius=1;
        ps=STG.self.CreateRes<ParticleSystem>("PS_MonsterFog",null);
        ps.transform.position=target.transform.position;
        shape=ps.shape;
        if (sd.main.GetAsBool("auto_start",false))
        {
            float max_size=sd.main.GetAsFloat("range",8);
            float train_time=sd.main.GetAsFloat("time",3);
            StartFog(max_size,train_time);
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!started)
        {
            return;
        }
        // Growth runs only while the end radius exceeds the start. Lerp clamps, so past TIMER_MAX
        // the radius holds at the end; for example, 1 to 8 over 3 s gives 4.5 at 1.5 s.
        if (fog_radius_start<fog_radius_end)
        {
            timer+=STG.game_delta_time;
            cur_radius=Mathf.Lerp(fog_radius_start,fog_radius_end,timer/TIMER_MAX);
            SetRadius(cur_radius);
        }
    }
    public override void OnEnd()
    {
        base.OnEnd();
        if (mod!=null)
        {
            mod.cv.RemoveMod(mod);
            mod=null;
        }
        var em=ps.emission;
        em.rateOverTime=0;
        var ma=ps.main;
        // Emission stops and the simulation runs five times faster so remaining particles clear
        // before the object is destroyed 20 s later.
        ma.simulationSpeed=5;
        GameObject.Destroy(ps.gameObject,20);
    }
    public void StartFog(float max_size=16,float time_max=180)
    {
        fog_radius_start=cur_radius;
        fog_radius_end=max_size;
        started=true;
        timer=0;
        TIMER_MAX=time_max;
        if (fog_range_hint==null)
        {
            fog_range_hint=STG.self.CreateRes("FUI_MONSTER_FOG_HINT",target.transform);
            fog_range_hint.transform.position=target.transform.position;
        }
        
    }
    public void SetRadius(float r)
    {
        shape.radius=r;
        // fog_range_hint is created in StartFog, so StartFog must run before this.
        fog_range_hint.transform.localScale=Vector3.one*r;
        if (mod!=null)
        {
            mod.cv.RemoveMod(mod);
        }
        // Replacing the previous mod keeps a single aoe_size bonus equal to the current radius.
        mod=target.unit_ai.wp_data.aoe_size.CreateMod(ModAction.ADD,r,null);
        
        var em=ps.emission;
        // For r = 8 the rate is 8*8*0.1+1 = 7.4.
        em.rateOverTime=r*r*0.1f+1;
    }
}
