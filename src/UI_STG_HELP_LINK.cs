/*
 * Shows a flashing help-link button and keeps a stack of links that arrived while another was
 * showing. Each click opens the current link's help popup, then shows the most recently stacked
 * link, or hides the button when none remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UI_STG_HELP_LINK : MonoBehaviour
{
    public Image img;
    public TextMeshProUGUI txt_name;
    public Image flash;
    public List<string> stacked_list = new List<string>();

    // cur help_name
    private string cur_link_name = "";
    public void Show (string _link_name) {
        // An empty name means nothing is showing, so a first link is not pushed onto the stack.
        if (cur_link_name != "")
        {
            stacked_list.Add(cur_link_name);
        }

        cur_link_name = _link_name;

        string txt = UI_POP_HELP.GetHelpDisplayName(cur_link_name);
        txt_name.text = txt;

        Sprite sp = UI_POP_HELP.GetHelpIcon(cur_link_name);
        img.sprite = sp;

        gameObject.SetActive(true);
        flash.gameObject.SetActive(true);
        // Kills the running yoyo fade first, so repeated Show calls don't pile up tweens.
        flash.DOKill();
        flash.color = Color.white;
        flash.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
        SFX.self.Play(SFX.lib.ac_help_link);
    }

    public void OnClick () {
        SFX.self.Play(SFX.lib.ac_menu_click);

        UI_Manager.self.popup_pop_help_tut.Show(cur_link_name);
        
        flash.gameObject.SetActive(false);
        // Clearing the name before calling Show keeps Show from pushing the link that was just
        // opened back onto the stack.
        cur_link_name = "";
        if (stacked_list.Count > 0)
        {
            // Last in, first out: the newest link that was waiting is shown first, then removed
            // from the list.
            Show(stacked_list[stacked_list.Count-1]);
            stacked_list.RemoveAt(stacked_list.Count-1);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
