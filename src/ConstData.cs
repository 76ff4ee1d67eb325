/*
 * Static helpers shared across the game: parsing and matching Fraction values, reading chapter
 * progress from achievements, scaling numbers for difficulty and experience, weighted random picks
 * of stages, levels, techs and reward items, and building rich-text color and sprite strings. The
 * map helpers work as a chain: GetBDPosBySize gives the tile offsets a building covers,
 * CanBuildCallback checks that footprint against tile state in STG.self's map, and
 * GetNearbyBuildableSlot searches outward with CanBuildCallback until a spot passes. Reachable
 * uses the static temp_path for every navigation query.
 */
using System.Collections.Generic;
using UnityEngine;
using static ConstData;

public class ConstData
{
    public enum MAIN_MISSION_TYPE
    {
        ASSAULT,
        DEF,
        EGG,
        ESCORT,
        ROCKET,
        RES
    }

    /// <summary>
    /// Rich-text sprite tags; ToStrColor and ToAmmoColor put them in front of amounts.
    /// </summary>
    public static string ICON_GHP = "<sprite name=ghp>";
    public static string ICON_METAL = "<sprite name=metal>";
    public static string ICON_POP = "<sprite name=pop>";
    public static string ICON_TECH = "<sprite name=tech>";

    public static string ICON_FAC_HARDCORE = "<sprite name=fac_hardcore>";
    public static string ICON_BUILDER_HARDCORE = "<sprite name=builder_hardcore>";

    public static string ICON_FAC_BATTALION = "<sprite name=fac_battalion>";
    public static string ICON_AMMO_BATTALION = "<sprite name=ammo_battalion>";
    public static string ICON_HOSPITAL_BATTALION = "<sprite name=hospital_battalion>";
    public static string ICON_MEDAL_BATTALION = "<sprite name=medal_battalion>";

    public static string ICON_FAC_CHRNO = "<sprite name=fac_chrno>";

    public static string ICON_CHARGE_CHRNO = "<sprite name=charge_chrno>";
    public static string ICON_RADAR_CHRNO = "<sprite name=radar_chrno>";
    public static string ICON_ENG_DOCTOR = "<sprite name=eng_doctor>";
    public static string ICON_BALL_DOCTOR = "<sprite name=ball_doctor>";

    public static string ICON_DIFF1 = "<sprite name=diff1>";
    public static string ICON_DIFF2 = "<sprite name=diff2>";
    public static string ICON_DIFF3 = "<sprite name=diff3>";

    /// <summary>
    /// Every Reachable call reuses this path instead of allocating one, so its contents reflect
    /// only the most recent query.
    /// </summary>
    static UnityEngine.AI.NavMeshPath temp_path = new UnityEngine.AI.NavMeshPath();

    /// <summary>
    /// Exact, case-sensitive match; "CORPSE" maps to CORPSE_BOTH, and any other text, null
    /// included, falls through to NONE.
    /// </summary>
    public static Fraction ParseFraction(string str_field)
    {
        if (str_field == "ENEMY")
        {
            return Fraction.ENEMY;
        }
        else if (str_field == "ALLY")
        {
            return Fraction.ALLY;
        }
        else if (str_field == "PLAYER")
        {
            return Fraction.PLAYER;
        }
        else if (str_field == "MONSTER")
        {
            return Fraction.MONSTER;
        }
        else if (str_field == "BOTH")
        {
            return Fraction.BOTH;
        }
        else if (str_field == "CORPSE")
        {
            return Fraction.CORPSE_BOTH;
        }
        else if (str_field == "CORPSE_P")
        {
            return Fraction.CORPSE_P;
        }
        else if (str_field == "CORPSE_M")
        {
            return Fraction.CORPSE_M;
        }

        return Fraction.NONE;
    }
    /// <summary>
    /// BOTH accepts only MONSTER or PLAYER targets; every other req needs an exact match, so
    /// FitFraction(BOTH, BOTH) is false.
    /// </summary>
    public static bool FitFraction(Fraction req, Fraction target)
    {
        if (req == Fraction.BOTH)
        {
            if (target == Fraction.MONSTER || target == Fraction.PLAYER)
            {
                return true;
            }
        }
        else
        {
            if (target == req)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Only MONSTER maps to PLAYER; every other input, including NONE or BOTH, returns MONSTER.
    /// </summary>
    public static Fraction ReverseFraction(Fraction target)
    {
        if (target == Fraction.MONSTER)
        {
            return Fraction.PLAYER;
        }
        return Fraction.MONSTER;
    }

    /// <summary>
    /// Valid ind is 0 to 2; any other index returns an empty string rather than throwing.
    /// </summary>
    public static string GetDiffString(int ind)
    {
        switch (ind)
        {
            case 0:
                return GlobalLocalization.self.GetLocalizedString("CMN", "diff_0", true);
            case 1:
                return GlobalLocalization.self.GetLocalizedString("CMN", "diff_1", true);
            case 2:
                return GlobalLocalization.self.GetLocalizedString("CMN", "diff_2", true);
        }
        return "";
    }

    /// <summary>
    /// Same index range as GetDiffString, using the description keys.
    /// </summary>
    public static string GetDiffDes(int ind)
    {
        switch (ind)
        {
            case 0:
                return GlobalLocalization.self.GetLocalizedString("CMN", "diff_0_des", true);
            case 1:
                return GlobalLocalization.self.GetLocalizedString("CMN", "diff_1_des", true);
            case 2:
                return GlobalLocalization.self.GetLocalizedString("CMN", "diff_2_des", true);
        }
        return "";
    }

    /// <summary>
    /// Last level completed 1-0-1 hard ==> 1
    /// Never complete any level ==> -1
    /// Have not complete this chapter, only see 2-1 ==> 0
    /// </summary>
    /// <param name="chapter"></param>
    /// <returns></returns>
    public static int GetChapterProgress(string hero, string chapter)
    {
        // Scans every achievement of this hero and group: the first match lifts res from -1 to 0,
        // and each passing Check raises it to that achievement's ind. Example: inds 1, 2 and 3
        // where only 1 and 2 pass gives 2.
        int res = -1;
        foreach (var item in GlobalObject.self.ach_controller.achievements.Values)
        {
            if (item.sd.hero == hero && item.sd.group == chapter)
            {
                res = Mathf.Max(res, 0);
                if (item.Check())
                {
                    res = Mathf.Max(res, item.sd.ind);
                }
            }
        }
        return res;
    }
    /// <summary>
    /// Same scan without the hero filter; TUT is decided by tut_completed_levels instead, giving 4
    /// once two or more are done and -1 otherwise.
    /// </summary>
    public static int GetChapterProgress(string chapter)
    {
        if (chapter == "TUT")
        {
            if (GlobalObject.self.main.tut_completed_levels >= 2)
                return 4;
            else
                return -1;
        }
        int res = -1;
        foreach (var item in GlobalObject.self.ach_controller.achievements.Values)
        {
            if (item.sd.group == chapter)
            {
                res = Mathf.Max(res, 0);
                if (item.Check())
                {
                    res = Mathf.Max(res, item.sd.ind);
                }
            }
        }
        return res;
    }
    /// <summary>
    /// Multiplies a progress factor by a difficulty factor; level_completed must be 0 to 12 and
    /// diff_ind 0 to 2, or the array index throws. Example: 4 levels on difficulty 2 gives 2 * 1.65
    /// = 3.3.
    /// </summary>
    public static float GetMonsterForceMultipiler(int level_completed, int diff_ind)
    {
        float[] dic_base = new float[] { 1, 1.25f, 1.5f, 1.75f, 2, 2.25f, 2.5f, 2.75f, 3, 3.25f, 3.5f, 3.75f, 4 };
        float[] dic_diff = new float[] { 1, 1.25f, 1.65f };
        return dic_base[level_completed] * dic_diff[diff_ind];
    }


    /// <summary>
    /// Draws a stage by weight; the previous stage stays in the pool at a tenth of its weight, so
    /// 10 becomes 1 and immediate repeats are rarer. Other stages with zero weight are left out.
    /// </summary>
    public static SD_Stage GetRandomStage(SD_Stage last_stage = null)
    {
        WeightedList<SD_Stage> list = new WeightedList<SD_Stage>();
        foreach (var item in SDBase<SD_Stage>.dic.Values)
        {
            if (last_stage == item)
            {
                list.Add(item, item.weight * 0.1f);
            }
            else
            {
                if (item.weight > 0f)
                {
                    list.Add(item, item.weight);
                }
            }
        }
        return list.Get();
    }

    /// <summary>
    /// System.Type.GetType only finds types outside the calling assembly and core library by
    /// assembly-qualified name, and returns null when nothing matches; Activator.CreateInstance
    /// needs a public parameterless constructor.
    /// </summary>
    public static object GenObjectWithType(string class_name)
    {
        var t = System.Type.GetType(class_name);
        if (t == null)
            return null;
        var obj = System.Activator.CreateInstance(t);

        if (obj == null)
            return null;
        return obj;
    }
    /// <summary>
    /// 在价格里只要刷一个道具
    /// </summary>
    /// <returns></returns>
    public static SD_Cmd GenCmdItemCmd()
    {
        // Picks one entry from the ITEM_COMMON_LV1 group and returns null when its value_cmd names
        // no SD_Cmd.
        var common = SDBase<SD_Common>.dic["ITEM_COMMON_LV1"].GenGroupRandomSimple();
        if (SDBase<SD_Cmd>.Has(common.value_cmd))
            return SDBase<SD_Cmd>.dic[common.value_cmd];
        return null;
    }

    /// <summary>
    /// 玩家的回报界面显示的
    /// </summary>
    /// <param name="item_num"></param>
    /// <returns></returns>
    public static List<SD_Cmd> GenCmdItemsAsReward(int item_num)
    {
        var cmds = new List<SD_Cmd>();
        // Entries whose value_cmd has no SD_Cmd are skipped, so the list can be shorter than
        // item_num.
        var commons = SDBase<SD_Common>.dic["ITEM_COMMON_LV2"].GenGroupRandomWeightedMult(item_num);
        for (int i = 0; i < commons.Count; i++)
        {
            var com = commons[i];
            if (SDBase<SD_Cmd>.Has(com.value_cmd))
            {
                cmds.Add(SDBase<SD_Cmd>.dic[com.value_cmd]);
            }
        }
        return cmds;
    }
    /// <summary>
    /// 只从一级科技树中选取, 如果有二级，补足
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static List<SD_Tech> GenTech(int num, CPScript gen_base, int level = 1)
    {
        var hero = GlobalObject.self.AcquireData_Hero(gen_base.heroData.sd_hero.name);

        List<SD_Tech> sds = new List<SD_Tech>();

        WeightedList<SD_Tech> weighted_list = new WeightedList<SD_Tech>();

        foreach (var item in SDBase<SD_Tech>.dic.Values)
        {
            // A candidate must be at the requested level, unlocked at the hero's level, and give
            // CheckTech 0 on gen_base. Every candidate gets the same weight 2, so the draw is
            // uniform.
            if (item.level == level && item.unlock_level <= hero.hero_level && gen_base.CheckTech(item) == 0)
            {
                weighted_list.Add(item, 2);
            }
        }

        // GetRemove takes each pick out of the pool, so no tech repeats, and the loop stops early
        // once the pool is empty.
        for (int i = 0; i < num; i++)
        {
            if (weighted_list.items.Count > 0)
            {
                sds.Add(weighted_list.GetRemove());
            }
            else//不够了
            {
                break;
            }
        }

        // A level 2 shortfall is filled from level 1 by one recursive call, which never recurses
        // again. Example: num 3 with one level 2 candidate returns that tech plus up to two level
        // 1 techs.
        if (level == 2 && sds.Count < num)
        {
            var res = GenTech(num - sds.Count, gen_base, 1);
            sds.AddRange(res);
        }

        return sds;
    }
    /// <summary>
    /// Quadratic growth: level 3 needs (9 + 1) * 10 = 100.
    /// </summary>
    public static float GetHeroExpCap(int curLevel)
    {
        return (curLevel * curLevel + 1) * 10;
    }

    /// <summary>
    /// Grows with the square root of force: force 0 gives 1, and force 600 gives 1 + sqrt(3.6),
    /// about 2.9.
    /// </summary>
    public static float GetUnitGenRad(float force)
    {
        return 1 + Mathf.Sqrt(0.006f * force);
    }

    /// <summary>
    /// Rises quickly and then flattens toward 1: v 0 gives 0, v 1 gives 0.12 and v 10 about 0.72.
    /// </summary>
    public static float GetSmoothRate(float v)
    {
        return 1- Mathf.Pow(0.88f,v);
    }

    /// <summary>
    /// Valid star is 0 to 4 and each step roughly doubles, so star 3 gives 7; other values throw.
    /// </summary>
    public static float GetExpByStar(int star)
    {
        return new float[]
        {
            0,
            1,
            3,
            7,
            15
        }[star];
    }
    /// <summary>
    /// Valid cur_level is 0 to 2; other values throw.
    /// </summary>
    public static float GetUnitExpReq(int cur_level)
    {
        return new float[]
        {
            1,
            2,
            4,
        }[cur_level];
    }
    /// <summary>
    /// The Wrap_ helpers surround text with a Unity rich-text color tag; Wrap_SubColor also sets
    /// size 36.
    /// </summary>
    public static string Wrap_Diamond(string str)
    {
        return "<color=#B8E2EEFF>" + str + "</color>";
    }
    public static string Wrap_GoldCoin(string str)
    {
        return "<color=#FF9100FF>" + str + "</color>";
    }
    public static string Wrap_Red(string str)
    {
        return "<color=#C91B1BFF>" + str + "</color>";
    }
    public static string Wrap_OrangeLight(string str)
    {
        return "<color=#ffe070FF>" + str + "</color>";
    }
    public static string Wrap_Metal(string str)
    {
        return "<color=#F99223FF>" + str + "</color>";
    }
    public static string Wrap_Ammo(string str)
    {
        return "<color=#CDFF06FF>" + str + "</color>";
    }
    public static string Wrap_Oil(string str)
    {
        return "<color=#CDFF06FF>" + str + "</color>";
    }
    public static string Wrap_Eng(string str)
    {
        return "<color=#66F2CAFF>" + str + "</color>";
    }
    public static string Wrap_HL(string str)
    {
        return "<color=#F29B35>" + str + "</color>";
    }
    public static string Wrap_SubColor(string str)
    {
        return "<size=36><color=#78C2FFFF>" + str + "</color></size>";
    }
    /// <summary>
    /// The "0" format rounds m to a whole number before the marker.
    /// </summary>
    public static string ToStrColor_Crit(float m)
    {
        return "<color=#FF0000FF>" + m.ToString("0") + " !</color>";
    }
    public static string ToAmmoColor(float ammo)
    {
        return "<color=#F99223FF>" + ICON_AMMO_BATTALION + ammo.ToString() + "</color>";
    }

    /// <summary>
    /// Writes the metal amount, and only when it is nonzero.
    /// </summary>
    public static string ToStrColor(float m, float o)
    {
        string str = "";

        if (m != 0)
        {
            str += "<color=#F99223FF>" + ICON_METAL + m.ToString() + "</color>";
        }

        return str;
    }

    /// <summary>
    /// Each nonzero amount adds a colored icon and value, and zero amounts are left out, so all
    /// zeros give an empty string. Output order is metal, eng, ele_ball, then ammo, regardless of
    /// parameter order.
    /// </summary>
    public static string ToStrColor(float metal = 0, float ammo = 0, float eng = 0, float ele_ball = 0)
    {
        string str = "";
        if (metal != 0)
        {
            str += "<color=#F99223FF>" + ICON_METAL + metal.ToString() + "</color>";
        }
        if (eng != 0)
        {
            str += " <color=#66F2CAFF>" + ICON_ENG_DOCTOR + eng.ToString() + "</color>";
        }
        if (ele_ball != 0)
        {
            str += " <color=#66F2CAFF>" + ICON_BALL_DOCTOR + ele_ball.ToString() + "</color>";
        }

        if (ammo != 0)
        {
            str += "<color=#F99223FF>" + ICON_AMMO_BATTALION + ammo.ToString() + "</color>";
        }

        return str;
    }
    public static string GetAffordablePrice(float price)
    {
        return Wrap_Red(price + "");
    }

    /// <summary>
    /// Floors to whole minutes and seconds, both padded to two digits: 125.7 gives 02:05. Minutes
    /// above 99 print in full.
    /// </summary>
    public static string GetTimeString(float seconds)
    {
        int minutes = Mathf.FloorToInt(seconds / 60);
        int seconds_remain = Mathf.FloorToInt((seconds - minutes * 60));
        string s = minutes.ToString("00") + ":" + seconds_remain.ToString("00");
        return s;
    }
    /// <summary>
    /// Highlights the value only when value_change is nonzero.
    /// </summary>
    public static string warp_value(float value, float value_change)
    {
        if (value_change == 0)
            return value + "";
        return Wrap_HL(value + "");
    }
    /// <summary>
    /// Fills the caller's list instead of allocating one, clearing it first. A unit counts when its
    /// distance minus its size is at most radius, so large units touching the circle count.
    /// Example: distance 5, size 1, radius 4 gives 4, which is not greater than 4, so the unit is
    /// included.
    /// </summary>
    public static void GetNearUnitsNoAlloc(List<STG_Unit> list, Vector2 center, float radius, Fraction fraction)
    {
        list.Clear();

        foreach (var item in STG.self.unit_manager.all.Keys)
        {
            if (!item.no_collider)
            {
                if (ConstData.FitFraction(fraction, item.fraction))
                {
                    if (Vector2.Distance(center, item.transform.position) - item.sd.size > radius)
                    {

                    }
                    else
                    {
                        list.Add(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each item draws its type independently from relative weights 1:10:5 for GHP, hero tech and
    /// command item, so repeats can occur.
    /// </summary>
    public static List<Item> GenRewardNodeItem(int count = 1)
    {
        List<Item.ResType> res_types = new List<Item.ResType>();
        WeightedList<Item.ResType> weighted = new WeightedList<Item.ResType>();

        weighted.Add(Item.ResType.GHP, 0.05f);
        weighted.Add(Item.ResType.RD_HERO_TECH, 0.5f);
        weighted.Add(Item.ResType.RD_CMD_ITEM, 0.25f);

        List<Item> rewards = new List<Item>();
        for (int i = 0; i < count; i++)
        {
            var item = new Item(weighted.Get());
            item.SetAsDefaultNumber();
            item.source = Item.SourceType.REWARD_NODE;
            rewards.Add(item);
        }
        return rewards;
    }


    /// <summary>
    /// EASY picks metal or GHP, NORMAL picks hero tech or a command item, and HARD always gives
    /// HERO_TECH2.
    /// </summary>
    public static Item GenLevelRewardItem(LevelRelDiff red_diff)
    {
        WeightedList<Item.ResType> weighted = new WeightedList<Item.ResType>();
        switch (red_diff)
        {
            case LevelRelDiff.EASY:
                weighted.Add(Item.ResType.METAL_CMD_REWARD, 1);
                weighted.Add(Item.ResType.GHP, 1);
                break;
            case LevelRelDiff.NORMAL:
                weighted.Add(Item.ResType.HERO_TECH, 1);
                weighted.Add(Item.ResType.CMD_ITEM, 1);
                break;
            case LevelRelDiff.HARD:
                weighted.Add(Item.ResType.HERO_TECH2, 1);
                break;
            default:
                break;
        }


        var item = new Item(weighted.Get());
        item.SetAsDefaultNumber();
        item.source = Item.SourceType.FIXED_LEVEL_REWARD;
        return item;
    }

    /// <summary>
    /// Generate evenly distributed points around wp
    /// </summary>
    /// <param name="wp"></param>
    /// <param name="num"></param>
    /// <param name="range"></param>
    /// <returns></returns>
    public static List<Vector2> GenerateEvenlyPoints(Vector2 wp, int num, float range, float min_distance = 1f)
    {
        // Uses EvenSpacedPointGen's default four repulsion passes; size stays zero, so points are
        // not clamped and can drift beyond range.
        return new EvenSpacedPointGen(wp, range, num, min_distance).points;
    }

    /// <summary>
    /// Transform relative team to ABS team
    /// </summary>
    /// <param name="unit_fraction"></param>
    /// <param name="wp_fraction"></param>
    /// <returns></returns>
    public static Fraction GetTargetFraction(Fraction unit_fraction, Fraction wp_fraction)
    {
        // ALLY resolves to the unit's own fraction, and ENEMY to the fraction whose integer value
        // is the negation of unit_fraction's. Absolute fractions pass through unchanged.
        switch (wp_fraction)
        {
            case Fraction.ALLY:
                wp_fraction = unit_fraction;
                break;
            case Fraction.ENEMY:
                wp_fraction = (Fraction)(-1 * (int)unit_fraction);
                break;
            default:
                break;
        }
        return wp_fraction;
    }
    /// <summary>
    /// Maps a fraction to physics layers by name; CORPSE_BOTH covers both corpse layers, and any
    /// fraction not listed, such as NONE, falls back to MONSTER.
    /// </summary>
    public static int GetLayerMask(Fraction target_fraction)
    {
        if (target_fraction == Fraction.PLAYER)
        {
            return LayerMask.GetMask("PLAYER");
        }
        else if (target_fraction == Fraction.MONSTER)
        {
            return LayerMask.GetMask("MONSTER");
        }
        else if (target_fraction == Fraction.BOTH)
        {
            return LayerMask.GetMask("PLAYER", "MONSTER");
        }
        else if (target_fraction == Fraction.CORPSE_BOTH)
        {
            return LayerMask.GetMask("CORPSE_P", "CORPSE_M");
        }
        else if (target_fraction == Fraction.CORPSE_P)
        {
            return LayerMask.GetMask("CORPSE_P");
        }
        else if (target_fraction == Fraction.CORPSE_M)
        {
            return LayerMask.GetMask("CORPSE_M");
        }

        return LayerMask.GetMask("MONSTER");
    }
    /// <summary>
    /// Returns size*size tile offsets for a square footprint around an anchor. Odd sizes are
    /// centered, so size 3 runs from -1 to 1. Even sizes lean positive, so size 2 runs 0 to 1 and
    /// size 4 runs -1 to 2. Sizes below 1 become 1, giving only (0,0).
    /// </summary>
    public static Inctor2[] GetBDPosBySize(int size)
    {
        size = Mathf.Max(1, size);
        var posDIR = new Inctor2[size * size];
        int span = size / 2;

        int i = 0;
        for (int x = (size - 1) % 2 - span; x <= span; x++)
        {
            for (int y = (size - 1) % 2 - span; y <= span; y++)
            {
                posDIR[i] = new Inctor2(x, y);
                i++;
            }
        }
        return posDIR;
    }
    /// <summary>
    /// Snaps the start onto the NavMesh within 1000 units on area mask 1, keeping the original
    /// point if sampling fails. A path counts only if its last corner ends within 0.5 of the
    /// target, which rejects partial paths that stop short.
    /// </summary>
    public static bool Reachable (Vector2 start_pos, Vector2 target_pos)
    {
        if (UnityEngine.AI.NavMesh.SamplePosition(start_pos, out UnityEngine.AI.NavMeshHit hit, 1000, 1))
        {
            start_pos = hit.position;
        }

        if (!UnityEngine.AI.NavMesh.CalculatePath(start_pos, target_pos, 1, temp_path))
        {
            return false;
        }
        else
        {
            if (Vector2.Distance(temp_path.corners[temp_path.corners.Length - 1], target_pos) > 0.5f)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns -1 when the spot fails, 1 when it is free, and 2 only for a size 1 building over an
    /// existing PLAYER building that is not important. The anchor tile is checked first; larger
    /// sizes then check every footprint tile, where any existing building fails.
    /// </summary>
    public static int CanBuildCallback(Inctor2 inc, int bd_size, bool drop_bd, bool check_fog, bool check_enemy = true, bool req_power_zone = false)
    {
        //检查FOG
        if (check_fog && !STG.self.fow.QuerryPosVisible(STG.toWP(inc)))
        {
            return -1;
        }

        // This check must come before the dictionary lookup below, which throws for an unknown
        // tile.
        if (!STG.self.map_manager.dic_tiles.ContainsKey(inc))
        {
            return -1;
        }

        StgTile target_tile = null;
        target_tile = STG.self.map_manager.dic_tiles[inc];

        if (target_tile.effect == TILE_EFFECT.INFECTED) return -1;

        if (!target_tile.reachable)
        {
            return -1;
        }

        //不可建造
        if (check_enemy && !target_tile.unlocked_by_unit)
        {
            return -1;
        }

        if (req_power_zone && !target_tile.power_zone)
        {
            return -1;
        }

        if (target_tile.strong_deco)
        {
            return -1;
        }

        if (target_tile.terrain_eva != MapDesignTileEva.GROUND)
        {
            return -1;
        }

        //如果有临时占格
        if (target_tile.temp_occupied)
        {
            return -1;
        }

        // Larger footprints recheck the anchor, because GetBDPosBySize always includes offset
        // (0,0).
        if (bd_size == 1)
        {
            if (target_tile.bd != null)
            {
                if (target_tile.bd.fraction == Fraction.PLAYER && !target_tile.bd.important)
                {
                    return 2;
                }
                return -1;
            }
        }
        else
        {
            var dIR = GetBDPosBySize(bd_size);
            foreach (var item in dIR)
            {
                var inc_temp = item + inc;

                if (!STG.self.map_manager.dic_tiles.ContainsKey(inc_temp))
                {
                    return -1;
                }

                StgTile target_tile_temp = STG.self.map_manager.dic_tiles[inc_temp];
                if (target_tile_temp.effect == TILE_EFFECT.INFECTED || !target_tile_temp.reachable || target_tile_temp.strong_deco)
                {
                    return -1;
                }
                //不可建造
                if (check_enemy && !target_tile_temp.unlocked_by_unit)
                {
                    return -1;
                }
                if (target_tile_temp.terrain_eva != MapDesignTileEva.GROUND)
                {
                    return -1;
                }
                if (target_tile_temp.bd != null)
                {
                    return -1;
                }
                //不可建造
                if (check_enemy && !target_tile_temp.unlocked_by_unit)
                {
                    return -1;
                }

                if (req_power_zone && !target_tile_temp.power_zone)
                {
                    return -1;
                }
                //如果有临时占格
                if (target_tile_temp.temp_occupied)
                {
                    return -1;
                }
            }
        }

        return 1;
    }
    /// <summary>
    /// Breadth-first search outward from inc for the nearest anchor where CanBuildCallback returns
    /// exactly 1, with fog, unlock and power-zone checks off; a result of 2 counts as a miss. Only
    /// existing GROUND tiles expand to their Inctor2.DIRS neighbors, so the search stays inside the
    /// ground region connected to the start. It returns null if that region has no fit.
    /// </summary>
    public static Inctor2? GetNearbyBuildableSlot(int bd_size, Inctor2 inc, bool drop = false)
    {
        string str2 = "GetNearbyBuildableSlot: ";
        var _inc = inc;
        Debug.Log(str2 + _inc.ToString());
        Inctor2? target_inctor2 = null;

        List<Inctor2> open = new List<Inctor2>();

        Dictionary<Inctor2, bool> closed = new Dictionary<Inctor2, bool>();

        open.Add(inc);
        while (open.Count > 0)
        {
            var current_inc = open[0];

            if (STG.self.map_manager.dic_tiles.ContainsKey(current_inc) && STG.self.map_manager.dic_tiles[current_inc].terrain_eva == MapDesignTileEva.GROUND)
            {
                var can_build = CanBuildCallback(current_inc, bd_size, drop, false, false, false);
                string str3 = "CanBuildCallback: ";
                _inc = current_inc;
                Debug.Log(str3 + _inc.ToString() + " = " + can_build);

                if (can_build == 1)
                {
                    target_inctor2 = current_inc;
                    break;
                }
                else
                {
                    foreach (var item in Inctor2.DIRS)
                    {
                        // Skips cells that are already queued or visited, so each is examined
                        // once; open.Contains scans the whole list.
                        if (!open.Contains(current_inc + item) && !closed.ContainsKey(current_inc + item))
                        {
                            open.Add(current_inc + item);
                        }
                    }
                }
            }

            // open[0] is still current_inc here, and it is closed whether or not it was ground.
            closed.Add(open[0], true);
            open.RemoveAt(0);
        }
        return target_inctor2;
    }

    /// <summary>
    /// Linear: a score of 1000 gives 65 experience.
    /// </summary>
    public static float ScoreToExp(float score)
    {
        return score * 0.065f;
    }

    /// <summary>
    /// Picks by weight among boss or non-boss levels only; zero-weight levels never appear.
    /// </summary>
    public static SD_Level GetRDLevel(bool is_boss)
    {
        WeightedList<SD_Level> m_WeightLevel = new WeightedList<SD_Level>();

        foreach (var item in SDBase<SD_Level>.dic.Values)
        {
            if (item.is_boss == is_boss)
            {
                if (item.weight > 0f)
                {
                    m_WeightLevel.Add(item, item.weight);
                }
            }
        }

        return m_WeightLevel.Get();
    }
    /// <summary>
    /// Unlike GetRandomStage, this applies no penalty to a previous stage.
    /// </summary>
    public static SD_Stage GetRDStage()
    {
        WeightedList<SD_Stage> m_WeightedList = new WeightedList<SD_Stage>();

        foreach (var item in SDBase<SD_Stage>.dic.Values)
        {
            if (item.weight > 0f)
            {
                m_WeightedList.Add(item, item.weight);
            }
        }
        return m_WeightedList.Get();
    }

    /// <summary>
    /// Truncates toward zero: 0.256 gives 25% and -0.019 gives -1%.
    /// </summary>
    public static string ToPercentageString(float value)
    {
        return (int)(value * 100) + "%";
    }
    /// <summary>
    /// The marker is created and initialised while inactive; the caller enables it when it should
    /// show.
    /// </summary>
    public static AttackMarker CreateCircleMarker(float radius)
    {
        var marker = STG.self.CreateRes<AttackMarker>("AttackMarker");
        marker.rel_size = radius;
        marker.gameObject.SetActive(false);
        marker.Init();
        return marker;
    }
    public static AttackMaker_Line CreateLineMarker(float len = 0)
    {
        var marker = STG.self.CreateRes<AttackMaker_Line>("AttackMarker_Line");
        marker.len = len;
        marker.gameObject.SetActive(false);
        marker.Init();
        return marker;
    }

    /// <summary>
    /// Any value other than the six listed returns null.
    /// </summary>
    public static Sprite GetMainMsnIcon(MAIN_MISSION_TYPE type)
    {

        switch (type)
        {
            case MAIN_MISSION_TYPE.ASSAULT:
                return IconDic.self.Get("system", "NODE_DEFAULT_2");
            case MAIN_MISSION_TYPE.DEF:
                return IconDic.self.Get("system", "NODE_GHP_2");
            case MAIN_MISSION_TYPE.ROCKET:
                return IconDic.self.Get("system", "NODE_ROCKET_1");
            case MAIN_MISSION_TYPE.EGG:
                return IconDic.self.Get("system", "MINIICON_EGG");
            case MAIN_MISSION_TYPE.ESCORT:
                return IconDic.self.Get("system", "MINIMAP_PACKAGE");
            case MAIN_MISSION_TYPE.RES:
                return IconDic.self.Get("system", "NODE_DOUBLE_METAL_1");
        }
        return null;
    }
}
