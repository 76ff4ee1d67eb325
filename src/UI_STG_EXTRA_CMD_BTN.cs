/*
 * Binds one command to a single draggable button and adds that command to the stage's eq_hide
 * list, only if it is not already there.
 */
using System;
using UnityEngine;

public class UI_STG_EXTRA_CMD_BTN : MonoBehaviour
{
    public STG_CMD_BTN btn;
    [HideInInspector]
    public EqCmd cmd;

    public void SetData(EqCmd eq)
    {
        btn.SetData(eq);
        btn.use_drag = true;
        btn.dragger_con = transform;
        cmd = eq;
        if (!STG.self.eq_hide.Contains(eq))
        {
            STG.self.eq_hide.Add(eq);
        }
    }
}
