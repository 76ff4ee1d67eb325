/*
 * Popup for picking one reward, in tech mode or command mode depending on which Show overload ran.
 * Each Show fills con_options with option widgets, wires their clicks to OnTechSel or OnCmdSel and
 * preselects the first entry. OnBtn_Confirm grants the chosen entry as an Item that flies from its
 * option's position, hands the stored callback to that redeem call and hides the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class POP_TECH_SEL : UI_WINDOW
{
    public Button btn_confirm;
    public Transform con_options;
    public GameObject prefab_opt_tech;
    public GameObject prefab_opt_cmd;

    public System.Action callback;

    /// <summary>
    /// Set by the Show overloads, and decides which selection OnBtn_Confirm grants.
    /// </summary>
    bool mode_tech;

    /// <summary>
    /// Maps each shown tech to its widget for highlighting and for the fly start position; a tech
    /// listed twice makes Add throw.
    /// </summary>
    Dictionary<SD_Tech, UI_TECH_SEL_OPTION> dic_tech_opt = new Dictionary<SD_Tech, UI_TECH_SEL_OPTION>();
    List<SD_Tech> sd_tehcs;
    SD_Tech selected_tech;

    Dictionary<SD_Cmd, UI_ITEM_SEL_OPTION> dic_cmd_opt = new Dictionary<SD_Cmd, UI_ITEM_SEL_OPTION>();
    List<SD_Cmd> sd_cmds;
    SD_Cmd selected_cmd;

    private void Awake()
    {
        // Registered once in Awake, so repeated Show calls do not stack confirm listeners.
        btn_confirm.onClick.AddListener(this.OnBtn_Confirm);
    }


    public void Show(List<SD_Tech> techs, System.Action cb)
    {
        Show(true);

        mode_tech = true;

        sd_tehcs = techs;
        callback = cb;

        dic_tech_opt.Clear();
        UI_Tool_Libiary.HideChildren(con_options);

        for (int i = 0; i < sd_tehcs.Count; ++i)
        {
            UI_TECH_SEL_OPTION ut = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_TECH_SEL_OPTION>(con_options, prefab_opt_tech, i);            
            ut.SetData(sd_tehcs[i]);
            ut.RenderSelect(false);
            ut.callback = this.OnTechSel;
            dic_tech_opt.Add(sd_tehcs[i], ut);
        }

        // An empty list throws here; otherwise the first entry is selected, which also plays the
        // click sound.
        OnTechSel(techs[0]);
    }


    public void OnTechSel(SD_Tech tech)
    {
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI_HIGH);
        selected_tech = tech;
        // Highlights only the option whose tech matches the selection and clears the rest.
        foreach (UI_TECH_SEL_OPTION opt in dic_tech_opt.Values)
            opt.RenderSelect(opt.sd_tech == selected_tech);
    }


    public void Show(List<SD_Cmd> cmds, System.Action cb)
    {
        Show(true);

        mode_tech = false;

        sd_cmds = cmds;
        callback = cb;

        dic_cmd_opt.Clear();
        UI_Tool_Libiary.HideChildren(con_options);

        for (int i = 0; i < sd_cmds.Count; ++i)
        {
            UI_ITEM_SEL_OPTION ut = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_ITEM_SEL_OPTION>(con_options, prefab_opt_cmd, i);
            ut.SetData(sd_cmds[i]);
            ut.RenderSelect(false);
            ut.callback = this.OnCmdSel;
            dic_cmd_opt.Add(sd_cmds[i], ut);
        }

        // Same rule as the tech overload: an empty list throws, otherwise the first command starts
        // selected.
        OnCmdSel(cmds[0]);
    }


    public void OnCmdSel(SD_Cmd cmd)
    {
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI_HIGH);
        selected_cmd = cmd;
        foreach (UI_ITEM_SEL_OPTION opt in dic_cmd_opt.Values)
            opt.RenderSelect(opt.sd_cmd == selected_cmd);
    }



    /// <summary>
    /// The dictionary lookup gives the world position the reward flies from, so the selection must
    /// be one of the shown entries.
    /// </summary>
    public void OnBtn_Confirm()
    {
        if (mode_tech)
        {
            Item item = new Item(Item.ResType.FIXED_HERO_TECH);
            item.sd_tech = selected_tech;
            SingletonCMN<TAManager>.self.TechReward(TAManager.TECH_GET_ACTION.CHOOSE, selected_tech);
            CPMENU.self.RedeemRewardWithFly(item, dic_tech_opt[selected_tech].transform.position, () => { callback?.Invoke(); });
        }
        else
        {
            Item item = new Item(Item.ResType.FIXED_CMD_ITEM);
            item.sd_cmd = selected_cmd;
            CPMENU.self.RedeemRewardWithFly(item, dic_cmd_opt[selected_cmd].transform.position, () => { callback?.Invoke(); });
        }
        // Hides the popup right after the redeem starts; the callback runs only through the lambda
        // handed to RedeemRewardWithFly.
        Hide(true);
    }
    
}
