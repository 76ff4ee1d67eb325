/*
 * One tech entry. SetData fills the tech button, the description and up to two command buttons,
 * one for the target command and one for the new command, and labels them by function type. SetBtn
 * uses the hero's own command when heroData.dic_cmd has it, and the static command table
 * otherwise. RenderSelect pushes selection onto the sprites, text colours and all three buttons,
 * and OnClick reports sd_tech.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UI_TECH_SEL_OPTION : MonoBehaviour
{
    public Transform content;

    public MulSp[] mul_bg;
    public UI_TECH_BTN btn_tech;
    public CMD_BTN btn_cmd_new;
    public CMD_BTN btn_cmd_target;

    public Button btn_sel;
    public TextMeshProUGUI txt_des;
    public TextMeshProUGUI txt_cmd_des;

    public SD_Tech sd_tech;
    public System.Action<SD_Tech> callback;

    public Color col_txt_normal;
    public Color col_txt_select;

    public void SetData(SD_Tech tech)
    {
        sd_tech = tech;
        btn_tech.SetData(tech);
        btn_tech.Render();
        // The tech icon gets its own click handler, apart from btn_sel, which is the one that
        // selects the option.
        btn_tech.EVNET_CLICK = UI_TECH_BTN.ShowInfo;

        txt_des.text = sd_tech.GetLocalizedDes();
        btn_sel.onClick.RemoveAllListeners();
        btn_sel.onClick.AddListener(this.OnClick);

        // Each command button is shown only when its command id is not empty.
        if (!string.IsNullOrEmpty(tech.target_cmd))
        {
            btn_cmd_target.gameObject.SetActive(true);
            SetBtn(btn_cmd_target, tech.target_cmd);
        }
        else
        {
            btn_cmd_target.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(tech.new_cmd))
        {
            btn_cmd_new.gameObject.SetActive(true);
            SetBtn(btn_cmd_new, tech.new_cmd);
        }
        else
        {
            btn_cmd_new.gameObject.SetActive(false);
        }

        // For PS the new-command button is hidden even when new_cmd is set; any other function
        // type leaves txt_cmd_des with its previous text.
        switch(tech.function_type)
        {
            case SD_Tech.FunctionType.CMD_CHANGE:
                txt_cmd_des.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_tech_cmd_change");                
                break;
            case SD_Tech.FunctionType.CMD_UP:
                txt_cmd_des.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_tech_cmd_upgrade");
                break;
            case SD_Tech.FunctionType.PS:
                txt_cmd_des.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_tech_cmd_get");
                btn_cmd_new.gameObject.SetActive(false);
                break;
        }
    }


    protected void SetBtn(CMD_BTN cmd_btn, string cmd)
    {
        // A command the hero has is shown as its EqCmd, and the popup uses that captured object.
        // Otherwise the static SD_Cmd entry is used, and an unknown id makes the dictionary lookup
        // throw.
        if (CPMENU.cpscript.heroData.dic_cmd.ContainsKey(cmd))
        {
            EqCmd tartCmd = CPMENU.cpscript.heroData.dic_cmd[cmd];
            cmd_btn.SetData(tartCmd, null);
            cmd_btn.Render();
            cmd_btn.Event_Select = (CMN_BTN btn) =>
            {
                SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(tartCmd);
            };
        }
        else
        {
            SD_Cmd tartCmd = SDBase<SD_Cmd>.dic[cmd];
            cmd_btn.SetData(tartCmd, null);
            cmd_btn.Render();
            cmd_btn.Event_Select = (CMN_BTN btn) =>
            {
                SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(btn.data_sdcmd);
            };
        }
        
    }


    public void RenderSelect(bool selected)
    {
        foreach (MulSp mul in mul_bg)
            mul.setSprite(selected ? 1 : 0);
        if (selected)
        {
            txt_des.color = col_txt_normal;
            txt_cmd_des.color = col_txt_normal;
            // Selection is pushed to both command buttons even when SetData has hidden them.
            btn_cmd_new.Select();
            btn_cmd_target.Select();
            btn_tech.Select();
            UI_Tool_Libiary.DanceScale(content, 1.03f,0.1f);
        }
        else
        {            
            txt_des.color = col_txt_select;
            txt_cmd_des.color = col_txt_select;
            btn_cmd_new.DeSelect();
            btn_cmd_target.DeSelect();
            btn_tech.DeSelect();
        }
    }

    public void OnClick()
    {
        callback?.Invoke(sd_tech);
    }
}
