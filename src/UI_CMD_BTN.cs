/*
 * Binds the CMD_BTN on this object to the named command definition at Awake, and makes selecting
 * it open the command info popup; an empty or unknown name leaves the button untouched.
 */
using UnityEngine;

[RequireComponent(typeof(CMD_BTN))]
public class UI_CMD_BTN : MonoBehaviour
{
    public string sd_name;

    private void Awake()
    {
        var btn = GetComponent<CMD_BTN>();
        if (!string.IsNullOrEmpty(sd_name) && SDBase<SD_Cmd>.Has(sd_name))
        {
            btn.SetData(SDBase<SD_Cmd>.dic[sd_name]);
            btn.Render();

            btn.Event_Select = (CMN_BTN clicked) => {
                SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(clicked.data_sdcmd);
            };
        }

    }
}
