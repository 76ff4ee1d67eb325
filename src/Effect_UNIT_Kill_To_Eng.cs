/*
 * Flies an energy icon from each victim the target kills and adds add_eng to global energy in the
 * callback handed to the icon flight.
 */
using UnityEngine;

//击杀能量兑换
public class Effect_UNIT_Kill_To_Eng : UnitEffect
{
    private float add_eng;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Kill += OnKill;
        add_eng = sd.main.GetAsFloat("add_eng", 0f);
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Kill -= OnKill;
    }

    public void OnKill(STG_Unit vitim)
    {
        if (vitim != null)
        {
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.ENG), vitim.transform.position,
                () =>
            {
                STG.self.eng += add_eng;
            });
        }
    }
}
