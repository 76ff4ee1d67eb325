/*
 * Each frame fills the chapter button with the current chapter's name, the difficulty text for the
 * campaign's difficulty index, and the planet icon keyed by the chapter's stage.
 */
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class UI_ChapterBtn : MonoBehaviour
{
    public TextMeshProUGUI txt_title;
    public TextMeshProUGUI txt_diff;
    public Image img_icon;
    void Update()
    {
        Render();
    }
    public void Render()
    {
        if (CPMENU.cpscript==null)
        {
            return;
        }
        var chapter=CPMENU.cpscript.cp_logic.sd_chapter;
        txt_title.text=chapter.dis_name;
        txt_diff.text=ConstData.GetDiffString(CPMENU.cpscript.diff_ind);
        img_icon.sprite=IconDic.self.Get("planet",chapter.stage);
    }
}
