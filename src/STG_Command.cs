/*
 * Commands the player's group of units and keeps them in a list. It can send damaged units back to
 * friendly ground, split off half as a stationed squad, and arrange the group in a grid formation
 * around a command point. Formation calls set cur_cmd_pos and cur_dir and then go through
 * DoFormation. DoFormation re-sorts the units, builds rows about the square root of the count
 * wide, centres each row and issues move orders. CheckNull runs before most list walks to drop
 * destroyed units, and the hero unit is never sent to retreat or split off.
 */
using System.Collections.Generic;
using UnityEngine;

public class STG_Command : MonoBehaviour
{
    /// <summary>
    /// One formation row; wd counts the units placed in it.
    /// </summary>
    public class CmdRow
    {
        public List<STG_Unit> list = new List<STG_Unit>();
        public float wd = 0;

        /// <summary>
        /// Reorders the row so that units spread outward from the centre. With an odd count, the
        /// last unit goes first and ends up in the middle, and the rest, taken from the end,
        /// alternate between front and back. Example: [a, b, c] becomes [b, c, a].
        /// </summary>
        public void Rearrange()
        {
            List<STG_Unit> newlist = new List<STG_Unit>();
            float c = 0;
            float d = 0;
            if (list.Count % 2 == 1)
            {
                newlist.Add(list[list.Count-1]);
                list.RemoveAt(list.Count - 1);
            }
            for (int i = list.Count-1; i >= 0; i--)
            {
                if (c <= d)
                {
                    newlist.Insert(0, list[i]);
                    c += 1;
                }
                else
                {
                    newlist.Add(list[i]);
                    d += 1;
                }
            }
            list = newlist;
        }
    }

    /// <summary>
    /// RegUnit keeps this list in ascending sd.row order until AdditionalSort reorders it by
    /// sorting_value.
    /// </summary>
    public List<STG_Unit> units = new List<STG_Unit>();
    public bool advanced_control = false;

    public bool dirty = false;

    //撤退
    private float retreate_hp_standard = 0.45f;


    //群組心
    public Vector3 avg_pos;
    public bool lock_formation_dir = false;

    //上個令指示點
    public Vector3 cur_cmd_pos;
    public Vector3 last_cmd_pos;
    public Vector3 cur_dir;

    List<CmdRow> rows = new List<CmdRow>();

    /// <summary>
    /// Step vector across a row, perpendicular to v. It is kept between calls so that
    /// lock_formation_dir can reuse it.
    /// </summary>
    private Vector3 u;
    /// <summary>
    /// Step vector between rows: 0.9 units pointing opposite the facing direction.
    /// </summary>
    private Vector3 v;

    //生成一個攻擊時新加入的發射點位置
    public Vector3 GetNewUnitLocation()
    {
        CheckNull();
        if (units.Count > 0)
        {
            // Random offset within radius 2 of a random member, or of the player base when the
            // group is empty.
            return units[Random.Range(0, units.Count)].transform.position + (Vector3)Random.insideUnitCircle * 2;

        }
        else
        {
            return STG.level_data.player_base.transform.position + (Vector3)Random.insideUnitCircle * 2;
        }
    }

    public void CheckNull()
    {
        // Destroyed Unity objects compare equal to null, so this drops units destroyed since the
        // last call. Walking backwards keeps the indices valid.
        for (int i = units.Count - 1; i >= 0; i--)
        {
            if (units[i] == null)
            {
                units.RemoveAt(i);
            }
        }
    }

    public void DamagedRetreat()
    {
        CheckNull();
        for (int i = units.Count - 1; i >= 0; i--)
        {
            if (units[i] != STG.self.hero_unit)
            {
                // Below 45% hp, a non-hero unit heads for the nearest player-owned resource node
                // core, or the player base if there is none. It lands within radius 3 of that
                // point and is marked stationed with 5.
                if (units[i].cur_hp_percent < retreate_hp_standard)
                {
                    STG_Unit sb = null;
                    float dis = float.MaxValue;
                    foreach (var n in STG.level_data.nodes)
                    {
                        if (n is Node_Resource)
                        {
                            Node_Resource rb = ((Node_Resource)n);
                            if (rb.owned_by_fraciton == Fraction.PLAYER)
                            {
                                var dvec = rb.core_unit.transform.position - units[i].transform.position;
                                if (dvec.magnitude < dis)
                                {
                                    dis =dvec.magnitude;
                                    sb = rb.core_unit;
                                }
                            }
                        }
                    }
                    if (sb == null)
                    {
                        sb = STG.level_data.player_base;
                    }

                    var movec= sb.transform.position + (Vector3)Random.insideUnitCircle *3;
                    units[i].unit_ai.OnCmdMove(movec, true);
                    units[i].SetAsStationed(5);

                }
            }
        }
    }

    /// <summary>
    /// Counts the units DamagedRetreat would send back, using the same hero and hp checks.
    /// </summary>
    public int GetRetreatable()
    {
        CheckNull();
        int c = 0;
        for (int i = units.Count - 1; i >= 0; i--)
        {
            if (units[i] != STG.self.hero_unit)
            {

                if (units[i].cur_hp_percent < retreate_hp_standard)
                {                
                    c++;
                }
            }
        }
        return c;

    }

    public void LeaveHalf()
    {
        CheckNull();
        if (units.Count <= 1)
        {
            return;
        }
        int all = 0;
        for (int i = units.Count - 1; i >= 0; i--)
        {
            if (units[i] != STG.self.hero_unit)
            {
                 all++;
            }
        }
        // Half the non-hero units, rounded down: 5 gives 2, and 1 gives 0.
        all = Mathf.FloorToInt(((float)all) / 2);
        int removed = 0;
        var t = 100;
        // A pick can land on a unit chosen earlier. Each picked non-hero unit is ordered to hold
        // its current spot and is marked stationed.
        while (removed < all && t > 0)
        {
            int rand = Random.Range(0, units.Count);
            if (units[rand] != STG.self.hero_unit)
            {
                units[rand].unit_ai.OnCmdMove(units[rand].transform.position, true);
                units[rand].SetAsStationed(5);
                removed++;
                t--;
            }
        }
    }

    public void RegUnit(STG_Unit bo)
    {
        bool add = false;
        // Inserts before the first unit with a larger sd.row, which keeps the list sorted by row
        // with equal rows in arrival order.
        for (int i = 0; i < units.Count; i++)
        {
            if (bo.sd.row < units[i].sd.row)
            {
                units.Insert(i, bo);
                add = true;
                break;
            }
        }
        if (!add)
        {
            units.Add(bo);
        }
        

        // Only player troops that follow commands get a selection marker.
        if (bo.fraction == Fraction.PLAYER)
        {
            if (bo.sd.unit_type == UNIT_TYPE.TROOP)
            {
                if (!bo.ignore_command)
                {
                    bo.ShowSelector();
                }
            }
        }


    }

    public void UnRegUnit(STG_Unit bo)
    {
        units.Remove(bo);
        bo.HideSelector();
    }

    public void AdditionalSort()
    {
        CheckNull();

        // Refreshes every unit's sorting_value before the comparisons below.
        for (int i = 0; i < units.Count; i++)
        {
            units[i].UpdateSorintValue();
        }
        // Swap sort that leaves the list in descending sorting_value order, replacing the row
        // order set by RegUnit.
        for (int i = 0; i < units.Count; i++)
        {
            for (int j = i; j < units.Count; j++)
            {
                if (units[j].sorting_value > units[i].sorting_value)
                {
                    var temp = units[i];
                    units[i] = units[j];
                    units[j] = temp;
                }
            }
        }
    }

    public void UpdateAvePos()
    {
        // With no units, the centre falls back to the last command point.
        avg_pos = last_cmd_pos;
        if (units.Count > 0)
        {
            avg_pos = Vector3.zero;
            foreach (var up in units)
            {
                if (up != null)
                {
                    avg_pos += up.transform.position;
                }
            }
            avg_pos /= units.Count;

        }     
    }

    public Vector3 CalcDir(Vector3 target)
    {
        UpdateAvePos();

        // Flattened to the XY plane so that z never tilts the formation.
        Vector3 d = (target - avg_pos);
        d.z = 0;
        return d;
    }

    /// <summary>
    /// Sets both command points to new_pos and faces the formation up (+Y).
    /// </summary>
    public void FormationInitPos( Vector3 new_pos)
    {
        last_cmd_pos = new_pos;
        cur_cmd_pos = new_pos;
        cur_dir = new Vector3(0,1,0);
    }
    /// <summary>
    /// 執行移動
    /// </summary>
    public void FormationToNewFaceDir(Vector3 new_pos, bool force_move = false)
    {
        FormationToNewFaceDir(units, new_pos, force_move);
    }

    /// <summary>
    /// Turns the formation toward new_pos as seen from the current group centre, then moves it
    /// there.
    /// </summary>
    public void FormationToNewFaceDir(List<STG_Unit> units,Vector3 new_pos, bool force_move = false)
    {
        cur_dir = CalcDir(new_pos);
        cur_cmd_pos = new_pos;

        DoFormation(cur_cmd_pos, cur_dir, force_move);
    }

    /// <summary>
    /// Moves to new_pos while keeping the previous facing.
    /// </summary>
    public void FormationToNewMaintainDir(Vector3 new_pos)
    {
        cur_cmd_pos = new_pos;

        DoFormation(cur_cmd_pos, cur_dir, false);
    }
    /// <summary>
    /// 執行調整方向
    /// </summary>
    public void FormationNewDir(Vector3 new_pos)
    {
        cur_dir = CalcDir(new_pos);

        DoFormation(cur_cmd_pos, cur_dir);
    }

    /// <summary>
    /// 執行移動用計算位置
    /// </summary>
    void DoFormation(Vector3 wpos, Vector3 dir, bool force_move = false)
    {
        DoFormation(units, wpos, dir, force_move);
    }

    /// <summary>
    /// Lays out the formation around wpos. Rows are filled one unit at a time, each unit inserted
    /// at the middle of its row, and a new row starts once a row holds maxwd + 1 units. The
    /// earliest units after AdditionalSort end up in row 0, which stands furthest forward because v
    /// points backward.
    /// </summary>
    public void DoFormation(List<STG_Unit> bos, Vector3 wpos, Vector3 dir, bool force_move = false)
    {
        AdditionalSort();

        // While lock_formation_dir is set, u and v from the previous call are reused and dir is
        // ignored.
        if (!lock_formation_dir)
        {
            v = -dir.normalized * 0.9f;
            v.z = 0;
            u = new Vector3(v.y, -v.x);
        }

        int maxcount = 0;

        foreach (var up in units)
        {
            maxcount++;
        }
        if (maxcount == 0)
        {
            return;
        }

        // Row limit: 1 for up to 3 units, otherwise the rounded square root. Example: 9 units give
        // maxwd 3, so the rows hold 4, 4 and 1.
        int maxwd = 1;
        if (maxcount == 3)
            maxwd = 1;
        else if (maxcount > 3)
            maxwd = Mathf.RoundToInt(Mathf.Sqrt(maxcount));


        rows.Clear();
        CmdRow cr = new CmdRow();
        rows.Add(cr);

        //左右交錯分配
        foreach (var b in bos)
        {
            cr.list.Insert(Mathf.FloorToInt(cr.list.Count / 2f), b);
            cr.wd++;
            if (cr.wd > maxwd)
            {
                cr = new CmdRow();
                rows.Add(cr);
            }
        }

        for (int i = 0; i < rows.Count; i++)
        {
            rows[i].Rearrange();

            var l = rows[i].list;
            for (int j = 0; j < l.Count; j++)
            {
                var b = l[j];
                // Centres each row on wpos along u, and the rows along v. Example: in a row of 4,
                // j = 0 sits at -1.5 u and j = 3 at +1.5 u; with 3 rows, row 0 sits at -1 v, which
                // is 0.9 units ahead along dir.
                Vector3 formationpos = wpos + (j + 0.5f - 0.5f * l.Count) * u + (i + 0.5f - 0.5f * rows.Count) * v;
                // Units without an AI are moved directly; units with an AI get a command move only
                // if they are troops.
                if (b.unit_ai == null)
                {
                    b.move.MoveTo((Vector2)formationpos);
                }
                else
                {
                    if (b.sd.unit_type== UNIT_TYPE.TROOP)
                    {
                        b.unit_ai.OnCmdMove(formationpos, force_move);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prefers the hero's position, then the last computed group centre, then the player base.
    /// </summary>
    public Vector2 GetPlayerPos()
    {
        if (STG.self.hero_unit != null)
        {
            return STG.self.hero_unit.transform.position;
        }
        if (units.Count > 0)
        {
            return avg_pos;
        }
        return STG.self.player_base_pos;
    }
}
