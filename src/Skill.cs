/*
 * Base class for skills. It holds the skill data and owning command and exposes OnLevelStart and
 * Trigger for subclasses to override. Its CastWeapon helpers start a coroutine that fires a weapon
 * at a point or a unit after the data's delay, with an optional screen shake.
 */
using System.Collections;
using UnityEngine;

public class Skill : CoroutineObject
{
    public SD_Skill sd_skill;
    public EqCmd cmd;
    public virtual void OnLevelStart()
    {

    }
    public virtual void Trigger(Vector3 wpos)
    {

    }

    protected void CastWeapon(Vector3 wpos, Vector3 ?from = null)
    {
        // The delay defaults to 0 when the skill data has none.
        var delay = sd_skill.main.GetAsFloat("delay", 0f);
        StartCoroutine(proc_CastWeapon(delay, wpos, from), null,false);
    }

    protected void CastWeapon(STG_Unit victim, Vector3 ?from = null)
    {
        var delay = sd_skill.main.GetAsFloat("delay", 0f);
        StartCoroutine(proc_CastWeapon(delay, victim, from), null, false);
    }

    IEnumerator proc_CastWeapon(float delay, Vector3 wpos, Vector3 ?from = null)
    {
        yield return delay;
        if (sd_skill.main.Has("use_shake"))
        {
            STG.self.ShakeScreen(wpos);
        }
        var weapon_name = sd_skill.weapon;
        Debug.Log("weapon_name " + weapon_name);
        // A skill whose weapon name is not in the weapon table fires nothing.
        if(!SDBase<SD_Weapon>.Has(weapon_name))
        {
            yield break;
        }
        SD_Weapon sd_weapon_main = SDBase<SD_Weapon>.dic[weapon_name];
        // With a command, the command's main weapon data and its definition are used instead of
        // the named weapon; the name only decides whether anything fires.
        if (cmd!=null)
        {
            sd_weapon_main = cmd.weapon_main.sd;
            // Without an origin, the TriggerAt overload taking 1f is used; with one, the weapon
            // fires from that point.
            if (!from.HasValue)
            {
                sd_weapon_main.TriggerAt(cmd.weapon_main, wpos, 1f, null);
            }
            else
            {
                sd_weapon_main.TriggerAt(cmd.weapon_main, wpos, from.Value, null);
            }
        }else
        {
            if (!from.HasValue)
            {
                sd_weapon_main.TriggerAt(null, wpos, 1f, null);
            }
            else
            {
                sd_weapon_main.TriggerAt((WeaponData)null, wpos, from.Value, null);
            }
        }
    }

    /// <summary>
    /// Same flow as the position version, but aimed at a unit, with the shake at its body center.
    /// </summary>
    IEnumerator proc_CastWeapon(float delay, STG_Unit victim, Vector3 ?from = null)
    {
        yield return delay;

        if (sd_skill.main.Has("use_shake"))
        {
            STG.self.ShakeScreen(victim.GetBodyCenter());
        }

        var weapon_name = sd_skill.weapon;
        Debug.Log("weapon_name " + weapon_name);
        if (!SDBase<SD_Weapon>.Has(weapon_name))
        {
            yield break;
        }

        SD_Weapon sd_weapon_main = SDBase<SD_Weapon>.dic[weapon_name];
        if (cmd!= null)
        {
            sd_weapon_main = cmd.weapon_main.sd;
            if (!from.HasValue)
            {
                sd_weapon_main.TriggerAt(cmd.weapon_main, victim, 1f, null);
            }
            else
            {
                sd_weapon_main.TriggerAt(cmd.weapon_main, victim, from.Value, null);
            }
        }
        else
        {
            if (!from.HasValue)
            {
                sd_weapon_main.TriggerAt(null, victim, 1f, null);
            }
            else
            {
                sd_weapon_main.TriggerAt(null, victim, from.Value, null);
            }
        }

    }

}
