/*
 * Strike from above: on Launch the projectile is placed max_height over a randomly spread landing
 * point with its body hidden. It waits, tracking a live target unless it is aimed at the ground,
 * then drops straight down at move_speed and hits once it has fallen max_height.
 */
using UnityEngine;

public class PJT_Fall : PJTBase
{
    [Header("基础等待时间")]
    public float    base_wait_time = 0.5f;
    [Header("高度")]
    public float    max_height = 7.0f;
    [Header("对地")]
    public bool     to_ground = false;
    [Header("散布")]
    public float    rd_range = 1.0f;

    public GameObject body;

    private float   timer;
    private float   wait_time;
    private float   cur_height;
    private Vector3 speed;
    private Vector3 rd_offset;

    public override void Start()
    {
        body    = gameObject.transform.GetChild(0).gameObject;
    }

    public override void Launch()
    {
        timer = 0;
        // The spread point lies within rd_range of to_pos, and the same offset is kept while a
        // unit is tracked.
        rd_offset = Random.insideUnitCircle * rd_range;
        Vector2 dir = to_pos + rd_offset - from_pos;
        // Longer shots wait longer: base 0.5, distance 6 and speed 3 give 0.5 + 2 = 2.5 seconds
        // before the drop.
        wait_time = base_wait_time + dir.magnitude / move_speed;
        Debug.Log($"wait_time: {wait_time}");
        cur_height = 0;
        transform.position = to_pos + rd_offset + new Vector3(0, max_height, 0);
        speed = new Vector3(0, -move_speed, 0);

        transform.up = speed;

        body?.SetActive(false);
        
        base.Launch();
    }

    public override void SetAsPO(ParsableObject parseObj)
    {
        base.SetAsPO(parseObj);
        to_ground = parseObj.GetAsBool("to_ground", false);
        base_wait_time = parseObj.GetAsFloat("base_wait_time", 0);
        max_height = parseObj.GetAsFloat("max_height", 0);
        rd_range = parseObj.GetAsFloat("rd_range", 0);
    }

    protected override void Update()
    {
        // If the base check released the projectile, state is no longer FIRED and the block below
        // is skipped.
        base.Update();
        if (STG.self.paused)
            return;
        if (state == PJT_STATE.FIRED)
        {
            timer += STG.game_delta_time;
            if (timer < wait_time)
            {
                if (!to_ground)
                {
                    if (unit_target && !unit_target.dead)
                    {
                        to_pos = (Vector3)unit_target.GetBodyCenter() + rd_offset;
                        transform.position = to_pos + new Vector3(0, max_height);
                    }
                    else if (tf_target)
                    {
                        to_pos = tf_target.position;
                    }
                }
            }
            else
            {
                body?.SetActive(true);
                cur_height += move_speed * STG.game_delta_time;
                transform.position += speed * STG.game_delta_time;
                // The fall takes max_height / move_speed seconds after the wait, for example 7 /
                // 3.5 = 2.
                if (cur_height >= max_height)
                {
                    if (!to_ground)
                    {
                        Hit(unit_target);
                    }
                    else
                    {
                        Hit(null);
                    }
                }
            }
        }
    }

    public override void Hit(STG_Unit bto)
    {
        base.Hit(bto);
        // Releasing right after the hit sets state to INVALID, so the next Update does not hit
        // again.
        StartRelease();
    }
}
