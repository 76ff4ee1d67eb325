/*
 * Picks a halo tower's icon sprite and beam color from the definition's "halo_type". The type's
 * position in types (dam 0, trigger 1, shd 2, def 3) is the index passed to both child components.
 * An unknown type, or a missing child, leaves that visual unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class B_Halo_Tower_Ani : MonoBehaviour
{
    string[] types = new string[] { "dam", "trigger", "shd", "def" };

    public void OnSetAnimation(SD_UNIT sd)
    {
        var s_type = sd.main.GetAsString("halo_type");

        var list = new List<string>();
        list.AddRange(types);
        var ind = list.IndexOf(s_type);

        if (ind != -1)
        {
            var tr_icon = transform.Find("animation/ICON/icon");
            var tr_beam = transform.Find("animation/MAIN/light_beam");

            if (tr_icon != null)
            {
                tr_icon.GetComponent<MulSp>().setSprite(ind, true);
            }

            if (tr_beam != null)
            {
                tr_beam.GetComponent<MulColor>().setColor(ind);
            }
        }
    }
}
