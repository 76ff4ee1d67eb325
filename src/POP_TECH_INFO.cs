/*
 * Fills a popup describing one tech: its name, its description, its button, a localized summary
 * line chosen by its function type, and up to two command buttons. For a command change the
 * buttons show the target command and its replacement. For an upgrade only the target command is
 * shown, and for PS techs neither is. Each command is looked up first in the current hero's owned
 * commands and then in the shared SD_Cmd table. The hero comes from the stage's campaign script
 * when a stage exists, otherwise from the campaign menu's script. Clicking a command button opens
 * the command info popup for that command.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class POP_TECH_INFO : UI_WINDOW
{
    [Header("TECH_INFO")]
    public TextMeshProUGUI      txt_tech_name;
    public TextMeshProUGUI      txt_tech_des;
    public UI_TECH_BTN              tech_btn;
    public CMD_BTN                  target_cmd_btn;
    public TextMeshProUGUI      txt_des;
    public CMD_BTN                  new_cmd_btn;



    /// <summary>
    /// The tech passed to the latest Show call.
    /// </summary>
    private SD_Tech sd_tech;


    public void Show(SD_Tech tech)
    {
        Show();
        sd_tech = tech;

        txt_tech_name.text = tech.GetLocalizedName();
        txt_tech_des.text = tech.GetLocalizedDes();

        // Stays null when neither a stage nor the campaign menu exists; the render helpers then
        // read only the shared SD_Cmd table.
        CPScript cp_script = null;
        if( STG.self != null )
        {
            cp_script = STG.level_data.cpscript;
        }
        else if( CPMENU.self != null )
        {
            cp_script = CPMENU.cpscript;
        }

        tech_btn.SetData(tech);
        tech_btn.Render();

        // A function type outside these three cases leaves txt_des and both command buttons as the
        // previous Show left them.
        switch( tech.function_type )
        {
            case SD_Tech.FunctionType.CMD_CHANGE:
                txt_des.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_tech_cmd_change");

                RenderOldCmd( cp_script, tech.target_cmd );

                RenderNewCmd( cp_script, tech.new_cmd );
                break;
            case SD_Tech.FunctionType.CMD_UP:
                txt_des.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_tech_cmd_upgrade");

                RenderOldCmd( cp_script, tech.target_cmd );

                // An upgrade has no separate result command, so passing null hides the new-command
                // button.
                RenderNewCmd( cp_script, null );
                break;
            case SD_Tech.FunctionType.PS:
                txt_des.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_tech_cmd_get");

                RenderOldCmd( cp_script, null );

                RenderNewCmd( cp_script, null );
                break;
        }
        
    }

    
    /// <summary>
    /// A null or empty key hides the target button. Otherwise the hero's own entry is preferred
    /// over the shared SD_Cmd table, so the button can show the hero's copy of the command.
    /// </summary>
    void RenderOldCmd( CPScript cp, string target_cmd_str )
    {
        if ( !string.IsNullOrEmpty( target_cmd_str ) )
        {
            target_cmd_btn.gameObject.SetActive(true);
            if( cp != null && cp.heroData.dic_cmd.ContainsKey(target_cmd_str) )
            {
                var target_cmd = cp.heroData.dic_cmd[target_cmd_str];
                target_cmd_btn.SetData( target_cmd );
                target_cmd_btn.Render();
                // Event_Select is assigned rather than added to, so showing the popup again
                // replaces the old handler instead of stacking it. The lambda captures the command
                // that was looked up here.
                target_cmd_btn.Event_Select = (btn) => 
                {
                    SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info", false).Show(target_cmd);
                };
            }
            else
            {
                var target_cmd = SDBase<SD_Cmd>.dic[target_cmd_str];
                target_cmd_btn.SetData( target_cmd );
                target_cmd_btn.Render();
                target_cmd_btn.Event_Select = (btn) => 
                {
                    SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info", false).Show(target_cmd);
                };
            }
        }
        else
        {
            target_cmd_btn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Works the same way as RenderOldCmd, but drives new_cmd_btn with the replacement command's
    /// key.
    /// </summary>
    void RenderNewCmd( CPScript cp, string new_cmd_str )
    {
        if ( !string.IsNullOrEmpty( new_cmd_str ) )
        {
            new_cmd_btn.gameObject.SetActive(true);
            if( cp != null && cp.heroData.dic_cmd.ContainsKey(new_cmd_str) )
            {   
                var new_cmd = cp.heroData.dic_cmd[new_cmd_str];
                new_cmd_btn.SetData( new_cmd );
                new_cmd_btn.Render();
                new_cmd_btn.Event_Select = (btn) => 
                {
                    SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info", false).Show(new_cmd);
                };
            }
            else
            {
                var new_cmd = SDBase<SD_Cmd>.dic[new_cmd_str];
                new_cmd_btn.SetData( new_cmd );
                new_cmd_btn.Render();
                new_cmd_btn.Event_Select = (btn) => 
                {
                    SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info", false).Show(new_cmd);
                };
            }
        }
        else
        {
            new_cmd_btn.gameObject.SetActive(false);
        }
    }
}
