/*
 * Acts as a building delegate carried by a walking unit: SetUp records what to build and where,
 * registers the effect in the global building_units list, reserves the footprint tiles and shows a
 * BuildingMark. Each update walks the target toward its guard position; on arrival DoBuild
 * releases the reservation and starts the real construction, and the carrier dies. A carrier stuck
 * in one spot for longer than max_wait_timer dies unbuilt, and OnEnd frees the reservation unless
 * DoBuild ran.
 */
using UnityEngine;

public class Effect_UNIT_ArchitectDelegate : UnitEffect, IBuildingDelegate
{
    private SD_UNIT sd_unit; //被建造的单位的配置
    private EqCmd cmd; //命令不为空时会生成
    private Inctor2 wpos; //建造的网格坐标
    private System.Action<STG_Unit> callback; //建造完成后执行的回调
    private float bd_bw; //所需时间
    /// <summary>
    /// Seconds the carrier may stay on exactly the same position before it is removed without
    /// building.
    /// </summary>
    private float max_wait_timer = 10f;
    private BuildingMark bp;
    private bool is_build; //true 已经建造成功，无需执行下方UNPLACE操作
    private float wait_timer;
    private Vector2 last_pos;

    public void SetUp(SD_UNIT sd_, Inctor2 wpos_, EqCmd cmd_ = null, System.Action<STG_Unit> callback_ = null)
    {
        is_build = false;
        cmd = cmd_;
        wpos = wpos_;

        if (cmd != null)
        {
            // With a command, the unit config comes from the command and sd_ is ignored.
            sd_unit = cmd.unit_main.sd;
        }
        else
        {
            sd_unit = sd_;
        }
        callback = callback_;
        // The builder bandwidth comes from the command, or is 0 without one.
        bd_bw = cmd != null ? cmd.bd_bw.value : 0f;

        STG.self.building_units.Add(this);
        //占领当前格子
        if (sd_unit.bd_size != 0)
        {
            Inctor2 bwpos = wpos;
            // Size 1 or 2 gives an offset of 0 and size 3 gives 1, so a size 3 square covers
            // wpos-1 to wpos+1 and a size 2 square covers wpos to wpos+1 on each axis.
            int tile_shape = (sd_unit.bd_size - 1) / 2; //大小为1-3，占几格正方形
            for (int tb_x = 0; tb_x < sd_unit.bd_size; tb_x++)
            {
                for (int tb_z = 0; tb_z < sd_unit.bd_size; tb_z++)
                {
                    Inctor2 v2i = new Inctor2(bwpos.x - tile_shape + tb_x, bwpos.y - tile_shape + tb_z);
                    if (STG.self.map_manager.dic_tiles.ContainsKey(v2i))
                    {
                        STG.self.map_manager.dic_tiles[v2i].temp_occupied = true;
                    }
                }
            }
        }

        //buildingmark制造
        UnitRes res = SingletonCMN<UnitResManager>.self.AcquireAniRes(sd_unit.model);
        bp = STG.self.CreateRes<BuildingMark>("BuildingMark", null);

        Vector2 pos;
        // The centre of a 2x2 footprint sits half a tile from wpos, matching the tiles reserved
        // above.
        if (sd_unit.bd_size == 2)
        {
            pos = STG.toWP(wpos.toVector() + new Vector2(.5f, .5f));
        }
        else
        {
            pos = STG.toWP(wpos.toVector());
        }
        bp.transform.position = pos;
        bp.DoMark(res);
    }

    /// <summary>
    /// 行走，如果在指定位置，自毁并建造，如果卡住无法通行，则删除
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (target.dead)
        {
            return;
        }

        // Reissues the move order whenever the carrier has stopped, so an interrupted walk
        // resumes.
        if (target.move != null && target.move.moving == false)
            target.move.MoveTo(target.unit_ai.guard_pos);
            
        if(target.unit_ai.GetDisToGuard(target.transform.position) < 0.05f)
        {
            DoBuild();
            //删除delegate列表
            target.Die();
            STG.self.building_units.Remove(this);
        }
        else
        {
            // Any movement resets the stall timer; only updates at the exact same position count
            // toward it.
            if(last_pos != (Vector2)target.transform.position)
            {
                last_pos = target.transform.position;
                wait_timer = 0;
            }
            else
            {
                wait_timer += STG.game_delta_time;
                if(wait_timer > max_wait_timer)
                {
                    target.Die();
                    STG.self.building_units.Remove(this);
                }
            }
        }
    }

    public void DoBuild()
    {
        UnPlace();
        // Set so the later OnEnd skips its own UnPlace.
        is_build = true;
        STG.self.BuildBDWithProcess(sd_unit.name, wpos, target.fraction, cmd, callback);
    }

    public override void OnEnd()
    {
        base.OnEnd();

        if (is_build == false)
        {
            UnPlace();
        }

        bp?.Kill();

        STG.self.building_units.Remove(this);
    }

    public float GetBD_BW()
    {
        return bd_bw;
    }

    /// <summary>
    /// 撤销放置,删除掉格子上的临时占位标记
    /// </summary>
    public void UnPlace()
    {
        // Returns early when SetUp never ran or the game instance is gone, since there is then no
        // footprint or map to clear.
        if (sd_unit == null)
            return;
        if (STG.self == null)
            return;
        //清理格子
        if (sd_unit.bd_size != 0)
        {
            Inctor2 bwpos = wpos;
            int tile_shape = (sd_unit.bd_size - 1) / 2; //大小为1-3，占几格正方形
            for (int tb_x = 0; tb_x < sd_unit.bd_size; tb_x++)
            {
                for (int tb_z = 0; tb_z < sd_unit.bd_size; tb_z++)
                {
                    Inctor2 v2i = new Inctor2(bwpos.x - tile_shape + tb_x, bwpos.y - tile_shape + tb_z);
                    if (STG.self.map_manager.dic_tiles.ContainsKey(v2i))
                    {
                        STG.self.map_manager.dic_tiles[v2i].temp_occupied = false;
                    }
                }
            }
        }
    }
}
