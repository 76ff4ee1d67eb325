/*
 * Unit effect that marks its target with a mini box icon and drops a reward when the target dies.
 * With is_metal set it drops a small or big instant metal pack; otherwise it drops a random
 * pickable and announces it through the global box-drop event.
 */
using UnityEngine;

public class Effect_UNIT_BOX_Reward : UnitEffect
{
    public bool is_big;
    public bool is_metal;
    public GameObject mini_icon;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Die += OnUnitDie;
        mini_icon=STG.self.CreateRes("MINI_BOX",target.transform);
        mini_icon.transform.position=target.transform.position;
        is_metal=sd.main.GetAsBool("is_metal",false);
    }
    public override void OnEnd()
    {
        base.OnEnd();
        // Unsubscribing here means a death after the effect has ended drops no reward.
        target.EVENT_Die -= OnUnitDie;
        GameObject.Destroy(mini_icon);
    }

    void OnUnitDie(STG_Unit u)
    {
        GenReward();
    }
    public void GenReward() {
        Pickable p=null;
        if (is_metal)
        {
            var sd=is_big?SDBase<SD_Cmd>.dic["S_METAL_PACK_BIG_INSTANT"]:SDBase<SD_Cmd>.dic["S_METAL_PACK_INSTANT"];
            p=Pickable.GenPickable(target.transform.position,sd,true);
            p.Render();
            return;
        }
        p=Pickable.GenPickable(target.transform.position,
            is_big,Pickable.PickableType.BOTH);
        if (p!=null)
        {
            SingletonCMN<GlobalEvent>.self. EVENT_BOX_DROP_PICKABLE?.Invoke(p);
        }
    }
}
