/*
 * Draws the status bars that float over one unit: shield or defence, health, energy, lifetime and
 * a special value, plus named extra bars added at run time and up to three effect icons. Each
 * frame Update reads the unit, decides which groups are visible and renders them, then SortBars
 * stacks the visible groups so hidden ones leave no gap. InitSize must run first, because it sizes
 * the five fixed groups and registers their stacking order. Core units also get a numeric readout.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class NewBar : MonoBehaviour
{


    public float ICON_HEIGHT = 0.22f;

    public STG_Unit unit;
    public GameObject body;

    public float size_x = 1;

    public UI_BarGroup bar_group_def_shd;
    public UI_BarGroup bar_group_hp;
    public UI_BarGroup bar_group_eng;
    public UI_BarGroup bar_group_life;
    public UI_BarGroup bar_group_sp;

    public GameObject group_hp_layer;
    public TextMeshPro txt_num;

    public MulColor mc_num;
    


    public SpriteRenderer[] sr_effects;

    /// <summary>
    /// Fixed groups in top-to-bottom stacking order, filled by InitSize.
    /// </summary>
    List<UI_BarGroup> bar_groups = new List<UI_BarGroup>();

    /// <summary>
    /// Extra bars keyed by name, created by SetBar and stacked after the fixed groups.
    /// </summary>
    Dictionary<string, UI_BarGroup> dic_bars = new Dictionary<string, UI_BarGroup>();
    public void InitSize(float _size_x)
    {
        size_x = _size_x;
        // Width scales with size_x, e.g. size_x 2 gives bars 1.2 wide; the health bar is slightly
        // taller than the others.
        bar_group_def_shd.InitSize(new Vector2(0.6f * size_x, 0.12f));
        bar_group_hp.InitSize(new Vector2(0.6f * size_x, 0.15f));
        bar_group_eng.InitSize(new Vector2(0.6f * size_x, 0.12f));
        bar_group_life.InitSize(new Vector2(0.6f * size_x, 0.12f));
        bar_group_sp.InitSize(new Vector2(0.6f * size_x, 0.12f));
        bar_groups.Add(bar_group_def_shd);
        bar_groups.Add(bar_group_hp);
        bar_groups.Add(bar_group_eng);
        bar_groups.Add(bar_group_life);
        bar_groups.Add(bar_group_sp);
    }
    /// <summary>
    /// Hides only the shield/defence, health and energy groups; the life and special-value bars set
    /// their own visibility.
    /// </summary>
    public void HideState()
    {
        bar_group_def_shd.gameObject.SetActive(false);
        bar_group_hp.gameObject.SetActive(false);
        bar_group_eng.gameObject.SetActive(false);

    }
    public void ShowState()
    {
        bar_group_def_shd.gameObject.SetActive(true);
        bar_group_hp.gameObject.SetActive(true);
        bar_group_eng.gameObject.SetActive(true);
    }

    public void Update()
    {
        if (unit == null) return;

        // Health-related bars are suppressed for full units when the setting asks for it, and for
        // colliderless units, corpses and units in shadow.
        bool need_hp = true;
        if (SingletonCMN<GlobalObject>.self.settings.hide_hp_bar_when_full)
        {
            if (unit.IsFullState())
            {
                need_hp = false;
            }
        }

        if (unit.no_collider)
            need_hp = false;
        if (unit.fraction == Fraction.CORPSE_P || unit.fraction == Fraction.CORPSE_M)
            need_hp = false;

        if (unit.in_shadow) need_hp = false;
        if (need_hp)
        {
            Update_SHD_DEF();
            UpdateEng();
            bar_group_hp.gameObject.SetActive(true);
        }
        else
        {
            HideState();
        }

        // Health is rendered even while hidden, so the fill is current when the group shows again.
        Update_HP();

        UpdateLife();

        UpdateSpValue();

        // Sorting runs after every visibility change of this frame, so positions match what is
        // shown.
        SortBars();

        UpdateEffect();

        if (unit is CoreUnit)
        {
            group_hp_layer.gameObject.SetActive(true);
            // Core units show the global hp rounded to a whole number, e.g. 12.6 shows as 13.
            txt_num.text = STG.self.ghp.ToString("0");
            mc_num.setColor(0); // normal
        }
        else
        {
            group_hp_layer.gameObject.SetActive(false);
        }

    }

    private void SortBars()
    {
        int count = 0;

        foreach (var b in bar_groups)
        {
            if (b.gameObject.activeSelf)
            {
                // Each visible bar sits 0.1 below the previous one: the first at y 0.1, then 0,
                // then -0.1; hidden bars take no slot.
                b.transform.localPosition = new Vector3(0, 0.2f - 0.1f * (count + 1));
                count++;
            }
        }

        // Named bars continue the same count, so they stack below the visible fixed groups.
        foreach (var b in dic_bars.Values)
        {
            if(b.gameObject.activeSelf)
            {
                b.transform.localPosition = new Vector3(0, 0.2f - 0.1f * (count + 1));
                count ++;
            }
        }
    }
    private void Update_SHD_DEF()
    {
        // Shield takes priority over defence, and a shield below 1 counts as none.
        if (unit.cur_shd >= 1) // have shd
        {
            bar_group_def_shd.Render((int)unit.cur_shd, (int)unit.unit_data.max_shd.value);
            bar_group_def_shd.SetColorAsPreset(0);
            bar_group_def_shd.gameObject.SetActive(true); 
        }
        else if (unit.unit_data.def.value > 0) // have def
        {
            // Defence has no maximum here, so it is drawn as a full bar of its value over itself.
            bar_group_def_shd.Render((int)unit.unit_data.def.value, (int)unit.unit_data.def.value);
            bar_group_def_shd.SetColorAsPreset(1);
            bar_group_def_shd.gameObject.SetActive(true);
        }
        else
        {
            bar_group_def_shd.gameObject.SetActive(false);
        }
    }

    Fraction last_fraction;
    private void Update_HP()
    {
        // Fill fraction, e.g. 30 hp of 120 max renders 0.25.
        float val = unit.cur_hp / unit.unit_data.max_hp.value;
        bar_group_hp.Render(val);

        // The bar is recoloured only when the fraction differs from the last one seen, which
        // spares a colour call every frame.
        if (last_fraction != unit.fraction)
        {
            last_fraction = unit.fraction;
            bar_group_hp.SetColorAsFraction(unit.fraction); // when fraction changed
        }
    }

    private void UpdateEng()
    {
        if (unit.unit_data.max_eng.value > 0)
        {
            bar_group_eng.Render(unit.cur_eng_percent);
            bar_group_eng.gameObject.SetActive(true);
        }
        else
        {
            bar_group_eng.gameObject.SetActive(false);
        }
    }

    private void UpdateLife()
    {
        // A max_life_time of -1 means the unit has no lifetime, so the bar is hidden.
        if (unit.max_life_time > -1)
        {
            bar_group_life.Render(unit.life_time / unit.max_life_time);
            bar_group_life.gameObject.SetActive(true);
        }
        else
        {
            bar_group_life.gameObject.SetActive(false);
        }
    }

    private void UpdateSpValue()
    {
        // Both -1 and 0 mean no special value; leaving out 0 also keeps the division below from
        // dividing by zero.
        if (unit.sp_value_max != -1 && unit.sp_value_max != 0)
        {
            float val = unit.sp_value / unit.sp_value_max;
            bar_group_sp.Render(val);
            bar_group_sp.gameObject.SetActive(true);
        }
        else
        {
            bar_group_sp.gameObject.SetActive(false);
        }
    }

    float timer = 0;
    private void UpdateEffect()
    {
        timer += STG.game_delta_time;
        // Icons refresh at most once per game second unless the effect host marks itself dirty.
        if (timer < 1 && !unit.effect_host.dirty)
            return;



        timer = 0;
        unit.effect_host.dirty = false;

        // At most three icons are shown, one for each renderer indexed below.
        int effect_count = Mathf.Min(3, unit.effect_host.effects_with_icons.Count);
        if (effect_count > 0)
        {
            sr_effects[0].enabled = false;
            sr_effects[1].enabled = false;
            sr_effects[2].enabled = false;
            // Centres the row: with 3 icons offer is 1, giving x of -0.2, 0 and 0.2; with 2 icons,
            // x is -0.1 and 0.1.
            float offer = (effect_count - 1) * 0.5f;
            for (int i = 0; i < effect_count; i++)
            {
                sr_effects[i].enabled = true;
                sr_effects[i].sprite = unit.effect_host.effects_with_icons[i].sd.GetIconSp();
                sr_effects[i].transform.localPosition = new Vector3((i - offer) * 0.2f, ICON_HEIGHT);
            }
        }
        else
        {
            sr_effects[0].enabled = false;
            sr_effects[1].enabled = false;
            sr_effects[2].enabled = false;
        }

    }

    /// <summary>
    /// On first use of a name, clones the special-value group under body as a new bar, then updates
    /// its fill, optional colour and label; the label is overwritten on every call, so leaving out
    /// text clears it.
    /// </summary>
    public void SetBar(string name, float percentage, Color? color = null, string text = "")
    {

        if (!dic_bars.ContainsKey(name))
        {

            var bar_go = GameObject.Instantiate(bar_group_sp.gameObject, body.transform);
            var new_bar = bar_go.GetComponent<UI_BarGroup>();
            new_bar.name = name;
            new_bar.gameObject.SetActive(true);


            dic_bars.Add(name, new_bar);
        }

        dic_bars[name].Render(percentage);
        if (color != null)
        {
            dic_bars[name].SetColor((Color)color);
        }

        dic_bars[name].txt_bar.text = text;

    }

    public void RemoveBar(string name)
    {

        if (dic_bars.ContainsKey(name))
        {
            var target_bar = dic_bars[name];
            dic_bars.Remove(name);
            if (unit != null)
            {
                // The bar always leaves the dictionary, but its object is destroyed only while a
                // unit is set.
                GameObject.Destroy(target_bar.gameObject);
            }
        }
    }
}
