/*
 * Base for one step in a weapon's action chain. Parse reads its settings, the caller fills in
 * attacker, target and positions, and Call runs the step. End flags the step for removal through
 * to_be_del.
 */
using UnityEngine;

public class WeaponAction {
    /// <summary> 连结配置表 </summary>
    public SD_Weapon sd;
    public int act_cell;
    public ParsableObject po;
    public bool use_update;
    public bool to_be_del = false;

    /// <summary> 武器数据 仅限武器专属模式调用 </summary>
    public WeaponData wp_data;
    public STG_Unit attacker;
    public STG_Unit target;
    public Vector3 from_pos;
    public Transform gun_tf;
    public Vector3 tar_pos;
    public float base_damage;

    public virtual void Parse(ParsableObject parseObj) {
        this.po = parseObj;
        use_update = po.GetAsBool("use_update", false);
    }

    public virtual void Call() {
    }

    public virtual void Update() {
    }

    public virtual void End() {
        to_be_del = true; ;
    }
}
