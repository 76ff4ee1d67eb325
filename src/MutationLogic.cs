/*
 * Applies up to three parsed effects of a mutation to the running stage and can undo them. Start
 * passes each non-null po_effect slot to Parse, which sends "V" entries to ApplyValue and "E"
 * entries to CastEffect. The modifiers and effects created are kept in mods and effects, and End
 * undoes only what those lists hold.
 */
using System.Collections.Generic;
using UnityEngine;
using static CLEF;
using static ConstData;

public class MutationLogic
{
    public SD_Mutation sd;
    List<Effect> effects = new List<Effect>();
    List<SuperMod> mods = new List<SuperMod>();
    public MutationLogic(SD_Mutation sd_mutation)
    {
        sd = sd_mutation;
    }

    public void Start()
    {
        if(sd.po_effect1 != null)
        {
            Parse(sd.po_effect1);
        }
        if (sd.po_effect2 != null)
        {
            Parse(sd.po_effect2);
        }
        if (sd.po_effect3 != null)
        {
            Parse(sd.po_effect3);
        }
    }

    public void Parse(ParsableObject po)
    {
        // Entries with any other name are ignored.
        switch (po.name)
        {
            case "V":
                ApplyValue(po);
                break;
            case "E":
                CastEffect(STG.self.effect_host, po);
                break;
        }
    }

    private void ApplyValue(ParsableObject po)
    {
        string key = (string)po.object_value;
        switch (key)
        {
            case "eng":
                float v_eng = po.GetAsFloat(key);
                STG.self.max_eng.CreateMod(ModAction.ADD, v_eng, mods);
                // Energy is refilled to the raised maximum right after the modifier is added.
                STG.self.eng = STG.self.max_eng.value;
                break;
            case "bd":
                float v_bd = po.GetAsFloat(key);
                STG.self.builders.CreateMod(ModAction.ADD, v_bd, mods);
                break;
            case "NO_DROP":
                STG.level_data.cpscript.cp_data.new_troop_at_base.CreateMod(ModAction.SET, true, mods);
                break;
            case "pop":
                float v_pop = po.GetAsFloat(key);
                STG.self.max_pop.CreateMod(ModAction.ADD, v_pop, mods);
                break;
            case "metal":
                // Metal is set directly rather than through a modifier, so End does not restore
                // it.
                STG.self.metal = po.GetAsFloat(key);
                break;
        }
    }

    private void CastEffect(EffectHost host, ParsableObject po)
    {
        string eff_name = po.GetAsString("eff");
        // A missing time reads as -1, and unknown effect names are skipped without error.
        float time = po.GetAsFloat("time", -1f);
        if (!SDBase<SD_Effect>.Has(eff_name)) return;
        SD_Effect sd_effect = SDB_Effect.dic[eff_name];
        Effect effect = host.AddEffect(sd_effect, time);
        effects.Add(effect);
    }

    public void End()
    {
        foreach(SuperMod mod in mods)
        {
            if(mod != null)
            {
                mod.cv.RemoveMod(mod);
            }
        }

        foreach(Effect eff in effects)
        {
            if(eff != null)
            {
                eff.tobedel = true;
            }
        }
        // Clearing the lists makes a second End call do nothing.
        mods.Clear();
        effects.Clear();
    }
}
