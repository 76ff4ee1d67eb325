/*
 * Movement variant whose rush and MoveTo do nothing. It switches an attached NavMeshObstacle on
 * and off with the collider flag, and it warps by setting the transform directly. It also keeps
 * the unit's grid registration with the unit manager in step with its position.
 */
using UnityEngine;
using UnityEngine.AI;

public class MOVE_BD : Unit_Move
{

    NavMeshObstacle obstacle;

    public override void Init(STG_Unit unit_)
    {
        base.Init(unit_);
    }
    public override void SetCollider(bool is_on)
    {
        base.SetCollider(is_on);
        // The obstacle is looked up once, on first use; an object without one only records the
        // collider flag.
        if(obstacle == null)
        {
            obstacle = GetComponent<NavMeshObstacle>();
        }
        if(obstacle == null)
        {
            return;
        }
        if (is_on)
        {
            obstacle.enabled = true;
        }
        else
        {
            obstacle.enabled = false;
        }
    }

    public virtual void UpdateRegPos()
    {
        var grid = STG.toGrid(unit.transform.position);
        // Registration is redone only when the grid cell changes. The unit is unregistered before
        // bd_pos changes so the manager removes it under its old cell.
        if (unit.bd_pos != grid)
        {
            STG.self.unit_manager.UnRegBD(unit);
            unit.bd_pos = grid;
            STG.self.unit_manager.RegBD(unit);
        }
    }

    public override void WarpTo(Vector3 target_position)
    {
        // While inactive the warp is ignored entirely, including the base destination update and
        // EVENT_WARP.
        if (!active)
        {
            return;
        }
        base.WarpTo(target_position);
        this.unit.transform.position = target_position;
        UpdateRegPos();
    }

    public override void RushTo(Vector3 target_pos, float rush_speed, Fraction target_fraction, float aoe_size, System.Action<STG_Unit> cal_back_hit)
    {
        return;
    }



    public override void MoveTo(Vector2 target_position)
    {

    }

}
