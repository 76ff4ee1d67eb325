/*
 * Plays a visual effect at tar_pos, after vfx_delay, as one step of a weapon's action chain.
 */
using UnityEngine;

public class WeaponActionVEffect : WeaponAction {
    protected string vfx;
    protected float vfx_delay;
    protected float vfx_size;
    public override void Parse(ParsableObject parseObj) {
        base.Parse(parseObj);
        vfx = parseObj.GetAsString("vfx", "");
        vfx_delay = parseObj.GetAsFloat("delay", 0);
        // A size of -1 means none was configured, and it is passed on as null.
        vfx_size = parseObj.GetAsFloat("size", -1);
    }

    public override void Call() {
        // An empty or missing vfx name plays nothing.
        if (vfx != null && vfx != "") {
            var ve = VEffect.CreateAtPos(vfx, tar_pos, vfx_size == -1 ? null : (float?)vfx_size, delay: vfx_delay);
        }
    }
}
