/*
 * Shows a mutation's description and picks the background sprite and colour from its type.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UI_CP_LV_MUTATION : MonoBehaviour
{
    public MulSp msp;
    public MulSp msp_bg;
    public MulColor mc;
    public TextMeshProUGUI txt_des;

    public void RenderMutation(MutationTerm mt)
    {
        txt_des.text = mt.sd_mutation.des;
        // Index 0 is for GOOD, 1 for FIXED and 2 for any other type, so msp_bg and mc must hold
        // entries in that order.
        if(mt.sd_mutation.type == MUTATION_TYPE.GOOD)
        {
            msp_bg.setSprite(0);
            mc.setColor(0);
        }
        else if (mt.sd_mutation.type == MUTATION_TYPE.FIXED)
        {
            msp_bg.setSprite(1);
            mc.setColor(1);
        }
        else
        {
            msp_bg.setSprite(2);
            mc.setColor(2);
        }
    }
}
