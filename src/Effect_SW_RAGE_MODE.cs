/*
 * While cmd is activated, every tick_time seconds each player troop loses damage percent of its
 * max hp, with shields ignored. Each troop also gets an attack ADD mod, both at Activate and
 * whenever a troop is trained later. The mods are tracked per unit in dic_unit_mod so that death
 * or Deactivate can take them off.
 */
using System.Collections.Generic;

public class Effect_SW_RAGE_MODE : CmdEffect
{
	public float tick_time;
    public float damage;


	Dictionary<STG_Unit, List<SuperMod>> dic_unit_mod = new Dictionary<STG_Unit, List<SuperMod>>();
	public override void Activate()
	{
        base.Activate();

        // damage is a percentage: the default 1 means 1% of max hp per tick.
        damage = sd.main.GetAsFloat("damage", 1f);
        tick_time = sd.main.GetAsFloat("tick", 1f);

		foreach (var item in STG.self.unit_manager.player_troops)
		{
            MulSpawnerDamage(item);
		}


		//register new created events
		SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ += MulSpawnerDamage;

        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED += RemoveMods;
	}

	public override void Deactivate()
	{
        base.Deactivate();

		//unregister new created events
		SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ -= MulSpawnerDamage;
		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED -= RemoveMods;

		// Mods are first collected into a flat list, then each one is removed from its own cv.
		List<SuperMod> removes = new List<SuperMod>();
		foreach (var item in dic_unit_mod.Keys)
		{
			removes.AddRange(dic_unit_mod[item]);
		}
		foreach (var item in removes)
		{
			item.cv.RemoveMod(item);
		}

	}

    float timer;
	public override void OnUpdate()
	{
		base.OnUpdate();
		if (!cmd.activated)
		{
			return;
		}

		timer += STG.game_delta_time;
		if (timer >= tick_time)
		{
			// Subtracting tick_time keeps the overshoot for the next tick.
			timer -= tick_time;
            //scan all units，each unit lost 1% hp
            foreach (var item in STG.self.unit_manager.player_troops)
            {

				WeaponData data = new WeaponData();
				data.Init();
                data.ignore_shd.SetDefaultValue(true);
				// With damage 1 and max_hp 300, each troop takes 3 per tick.
				item.OnDam(damage*0.01f * item.unit_data.max_hp.value, true, data, null);

			}


		}
	}

    public void MulSpawnerDamage(STG_Unit unit, EqCmd cmd = null)
    {
        // The list is created on first use; calling this again for the same unit appends another
        // mod.
        if (!dic_unit_mod.ContainsKey(unit))
            dic_unit_mod.Add(unit, null);

        if (dic_unit_mod[unit] == null)
        {
            dic_unit_mod[unit] = new List<SuperMod>();
        }


        //根据当前属性生成一个新的属性
        var mod = unit.unit_data.atk.CreateMod(ModAction.ADD, unit.unit_data.atk.value+unit.wp_data.damage.value);
        mod.cv.dirty = true;

		dic_unit_mod[unit].Add(mod);
    }

    //不需要脱钩，因为单位死亡会直接删除自己的属性
    public void RemoveMods(STG_Unit unit)
    {
        if (!dic_unit_mod.ContainsKey(unit))
            return;

        if (dic_unit_mod[unit] == null)
            return;

        // The mods come off, but the unit's entry stays in dic_unit_mod.
        foreach (var item in dic_unit_mod[unit])
        {
            item.cv.RemoveMod(item);
		}
    }
}
