/*
 * Holds one CmdUpgrade and shows that upgrade's description as the item's label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_CP_MOD_ITEM : MonoBehaviour
{
    public TextMeshProUGUI txt_name;

    public CmdUpgrade data;

    public bool recommanded;
    public int ind;

    public void RenderMod(CmdUpgrade upgrade, bool is_sub = false)
    {
        data = upgrade;
        txt_name.text = upgrade.sd_upgrade.des;
    }

    public void OnClk()
    {

    }
}
