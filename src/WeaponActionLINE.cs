/*
 * Launches a line object for this action. It either reuses a line cached per attacker, target and
 * gun combination, or takes a fresh pooled resource and attaches a component of the class named by
 * class. The parsed settings are copied onto the line, which is given this action and launched.
 */
using System;
using UnityEngine;

public class WeaponActionLINE : WeaponAction
{
    public LineBase line;
    string path;
    float rd_offset;
    bool circle_cast;
    float cast_distance;
    /// <summary>
    /// Trim it to fit the actual distance between attacker & target
    /// </summary>
    bool trim_for_fixed_len;
    float probability;
    int jump_num;

    float jump_range;

    bool uni_asset;
    bool fixed_pos;
    string class_name;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);

        // The resource path comes from the object's own value, not from a keyed field.
        this.path = parseObj.ObjValueAsString();
        this.rd_offset = parseObj.GetAsFloat("rd_offset", 0);
        this.circle_cast = parseObj.GetAsBool("circle_cast", false);
        this.cast_distance = parseObj.GetAsFloat("cast_distance", 8);
        this.trim_for_fixed_len = parseObj.GetAsBool("trim", false);
        this.uni_asset = parseObj.GetAsBool("uni_asset", true);
        this.fixed_pos = parseObj.GetAsBool("fixed_pos", false);
        this.probability = parseObj.GetAsFloat("probability", 1f);
        this.jump_num = parseObj.GetAsInt("jump_num", 0);
        this.jump_range = parseObj.GetAsFloat("jump_range", 3.0f);
        class_name = parseObj.GetAsString("class", "");
    }

    public override void Call()
    {
        this.line = null;
        //The trail line may need to continusely link to the unit while they are moving.
        if (uni_asset)
        {
            // The cache key joins the names of whichever of attacker, target and gun transform are
            // present. For example, names A, B and G give key ABG, and a missing or destroyed
            // object adds nothing.
            string unit_string = "";
            if (attacker)
            {
                unit_string = unit_string + attacker.name;
            }
            if (target)
            {
                unit_string = unit_string + target.name;
            }
            if (gun_tf)
            {
                unit_string = unit_string + gun_tf.name;
            }
            // The first use of a key builds and stores the line. Later calls reuse that line and
            // only overwrite its settings below.
            if (!LineBase.line_asset_by_unit.ContainsKey(unit_string))
            {
                Line_RES r = (Line_RES)STG.self.pool.GetPoolItem(path);
                Type t = System.Type.GetType(class_name);
                var r2 = (LineBase)r.gameObject.AddComponent(t);
                r2.id = unit_string;
                LineBase.line_asset_by_unit.Add(unit_string, r2);
                r2.res = r;
                r2.InitAsLine();
            }
            this.line = LineBase.line_asset_by_unit[unit_string];
        }
        else
        {
            //otherwise new line from pool
            Line_RES r = (Line_RES)STG.self.pool.GetPoolItem(path);
            Type t = System.Type.GetType(class_name);
            this.line = (LineBase)r.gameObject.AddComponent(t);
            this.line.res = r;
            this.line.InitAsLine();
        }
        // Settings are copied on every call, so a reused line takes the latest action's values.
        // The offset is a fresh random point within rd_offset.
        this.line.fixed_pos = fixed_pos;
        this.line.offset = UnityEngine.Random.insideUnitCircle * rd_offset;

        this.line.circle_cast = this.circle_cast;
        this.line.trim_for_fixed_len = trim_for_fixed_len;
        this.line.cast_distance = cast_distance;
        this.line.jump_num = this.jump_num;
        this.line.jump_range = this.jump_range;
        this.line.probability = probability;
        // The line keeps a reference back to this action, which is set before Launch.
        this.line.action = this;
        this.line.Launch();
    }
}
