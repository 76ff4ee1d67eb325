/*
 * Top-bar resource readout. It keeps one text entry per configured property, in list order, and
 * rewrites them all every frame from the stage state. Entries with nothing to show are hidden.
 * Each case builds a coloured rich-text string of an icon and a value, often current over maximum.
 * GetResTarget uses the same order to find the entry that a flying resource icon should head to.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_STG_TOP_RES_GENERAL : MonoBehaviour
{
    public enum RES_TYPE
    {
        METAL,
        POP,
        FACTORY_HARDCORE,
        BUILDER_HARDCORE,
        FACTORY_BATTALION,
        AMMO_BATTALION,
        HOSPITAL_BATTALION,
        MEDAL_BATTALION,
        FACTORY_CHRNO,
        CHARGE_CHRNO,
        RADAR_CHRNO,
        ENG_DOCTOR,
        BALL_DOCTOR,

    }

    /// <summary>
    /// Order matters: entry i is the child text for properties[i], and GetResTarget depends on
    /// that.
    /// </summary>
    public List<RES_TYPE> properties;
    public TextMeshProUGUI txt;

    
    System.Text.StringBuilder sb;

    List<TextMeshProUGUI> list_txt;
    void Start () {
        sb = new System.Text.StringBuilder();
        list_txt = new List<TextMeshProUGUI>();
        // Hides existing children first, then fills or creates one text per property at index i,
        // so the children match the list.
        UI_Tool_Libiary.HideChildren(transform);
        for (int i = 0; i < properties.Count; i++)
        {
            var ins_txt = UI_Tool_Libiary.ReplaceOrAddItemToList<TextMeshProUGUI>(transform, txt.gameObject, i);
            list_txt.Add(ins_txt);
        }
    }

    void Update () {
        // Skips the frame until the stage, its unit manager and its max population exist.
        if(STG.self == null) { return; }
        if(STG.self.unit_manager == null) { return; }
        if(STG.self.max_pop == null) { return; }

        for (int i = 0; i < properties.Count; ++i)
        {
            var p = properties[i];
            // Cleared first, so a case that writes nothing leaves an empty text, and that entry is
            // hidden below.
            list_txt[i].text = "";
            switch (p)
            {
                case RES_TYPE.METAL:
                {
                    // The amount is floored at 0. Income gets an explicit "+" only when it is zero
                    // or more, since negatives already carry their own minus: 12.4 shows "+12", -3
                    // shows "-3".
                    list_txt[i].text = $"<color=#F99223FF>{ConstData.ICON_METAL}{FormatValue(Mathf.Max(0f,STG.self.metal))}{(STG.self.metal_income >= 0f ? ("+"+STG.self.metal_income.ToString("F0")) : (STG.self.metal_income.ToString("F0")))}</color>";
                    break;
                }
                case RES_TYPE.POP:
                    list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_POP}{FormatValue(STG.self.unit_manager.GetTroopPopSum())}/{STG.self.max_pop.value}</color>";
                    break;
                case RES_TYPE.FACTORY_HARDCORE:
                    list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_FAC_HARDCORE}{STG.self.factories.value}</color>";
                    break;
                case RES_TYPE.BUILDER_HARDCORE:
                    // Free builders are the total less those in use, shown over the total.
                    list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_BUILDER_HARDCORE}{FormatValue(STG.self.builders.value - STG.self.total_bd_bw_in_use)}/{STG.self.builders.value}</color>";
                    break;
                case RES_TYPE.FACTORY_BATTALION:
                    list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_FAC_BATTALION}{STG.self.factories.value}</color>";
                    break;
                case RES_TYPE.AMMO_BATTALION:
                    // The shown ammo is clamped into 0 to max, so an overshoot never shows above
                    // the cap.
                    list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_AMMO_BATTALION}{FormatValue(Mathf.Clamp(STG.self.ammo, 0, STG.self.ammo_max.value))}/{FormatValue(STG.self.ammo_max.value)}</color>";
                    break;
                case RES_TYPE.HOSPITAL_BATTALION:
                    float tar_val = 0;
                    float cur_val = 0;
                    // Sums current and maximum over every tower that carries the battalion
                    // hospital effect; the entry shows only if any maximum exists.
                    SD_Effect tmp_ef = SDBase<SD_Effect>.dic["B_BATTALION_HOSPITAL"];
                    foreach (var kv in STG.self.unit_manager.towers)
                    {
                        if(kv.Key.effect_host.GetEffect(tmp_ef) is Effect_UNIT_B_BATTALION_HOSPITAL e)
                        {
                            tar_val += e.max;
                            cur_val += e.cur;
                        }
                    }
                    if(tar_val > 0)
                    {
                        list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_HOSPITAL_BATTALION}{(int)cur_val}/{(int)tar_val}</color>";
                    }
                    break;
                case RES_TYPE.FACTORY_CHRNO:
                    list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_FAC_CHRNO}{STG.self.factories.value}</color>";
                    break;
                case RES_TYPE.CHARGE_CHRNO:
                    list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_CHARGE_CHRNO}{(int)Mathf.Max(0f, STG.self.build_charge)}/{(int)STG.self.build_charge_max.value}</color>";
                    break;
                case RES_TYPE.RADAR_CHRNO:
                    // Counts towers whose data is the orbit command unit and shows the count only
                    // when at least one exists.
                    int radar_c = 0;
                    SD_UNIT tmp_unit = SDBase<SD_UNIT>.dic["B_CHRNO_ORBIT_COM"];
                    foreach (var kv in STG.self.unit_manager.towers)
                    {
                        if(kv.Key.sd == tmp_unit)
                        {
                            radar_c++;
                        }
                    }
                    if(radar_c > 0)
                    {
                        // Reuses one StringBuilder so the count text is built without extra
                        // concatenation.
                        sb.Clear();
                        sb.Append(" <color=#08FFD5>");
                        sb.Append(ConstData.ICON_RADAR_CHRNO);
                        sb.Append(radar_c);
                        sb.Append("</color>");
                        list_txt[i].text = sb.ToString();
                    }
                    break;
                case RES_TYPE.ENG_DOCTOR:
                    list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_ENG_DOCTOR}{FormatValue(Mathf.Clamp(STG.self.eng, 0, STG.self.max_eng.value))}/{STG.self.max_eng.value}</color>";
                    break;
                case RES_TYPE.BALL_DOCTOR:
                    // Hidden while the maximum is 0 or less, since the entry's text stays empty.
                    if(STG.self.eleball_max.value > 0)
                    {
                        list_txt[i].text = $" <color=#08FFD5>{ConstData.ICON_BALL_DOCTOR}{(int)Mathf.Max(0, STG.self.eleball)}/{(int)STG.self.eleball_max.value}</color>";
                    }
                    break;
            }
            // Visibility follows the text, so empty results take up no space in the bar.
            if(list_txt[i].text == "")
            {
                list_txt[i].gameObject.SetActive(false);
            }
            else
            {
                list_txt[i].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Above 9999 the value is shown in thousands with a localised suffix: 12345 becomes "12" plus
    /// the sign. At or below 9999 it is floored, so 87.9 becomes "87".
    /// </summary>
    public string FormatValue (float value) {
        if(value > 9999)
        {
            return (value /1000f).ToString("0") + GlobalLocalization.self.GetLocalizedString("CMN", "thousand_sign");
        }
        else
        {
            return Mathf.Floor(value).ToString("0");
        }
    }

    /// <summary>
    /// Maps an item resource type to its bar entry. Types not listed fall back to METAL, and the
    /// bar's own transform is returned when the entry is not configured.
    /// </summary>
    public Transform GetResTarget (Item.ResType item_type) {
        RES_TYPE rt = RES_TYPE.METAL;
        switch (item_type)
        {
            case Item.ResType.METAL:
                rt = RES_TYPE.METAL;
                break;
            case Item.ResType.POP:
                rt = RES_TYPE.POP;
                break;
            case (Item.ResType.BUILDER):
                rt = RES_TYPE.BUILDER_HARDCORE;
                break;
            case (Item.ResType.ENG):
                rt = RES_TYPE.ENG_DOCTOR;
                break;
            case (Item.ResType.AMMO):
                rt = RES_TYPE.AMMO_BATTALION;
                break;
            case (Item.ResType.BD_CHARGE):
                rt = RES_TYPE.CHARGE_CHRNO;
                break;
        }

        if(properties.Contains(rt))
        {
            // Child index equals list index, because Start builds one child per property in order.
            return transform.GetChild(properties.IndexOf(rt));
        }
        else
        {
            return transform;
        }
    }
}
