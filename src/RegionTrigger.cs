/*
 * Tutorial region that reports once to the level data when a player troop enters its radius. SetUp
 * names it and hides the marker; ShowUp or SetActiveWithoutShowingUp arm it. Update then checks
 * once per game second until it fires, after which the marker fades out and the object is
 * destroyed.
 */
using UnityEngine;

public class RegionTrigger : MonoBehaviour
{
    private float radius = 2f;

    public Actor_TutMarkerRegion marker;

    bool active;
    bool triggered;
    string trigger_name;


    protected Collider2D[] cols = new Collider2D[40];
    public void SetUp(string _trigger_name, float rad)
    {
        trigger_name = _trigger_name;
        radius = rad;

        triggered = false;

        marker.gameObject.SetActive(false);
    }


    public void ShowUp()
    {
        marker.gameObject.SetActive(true);
        marker.FadeIn();

        active = true;
    }

    public void SetActiveWithoutShowingUp()
    {
        active = true;
    }

    float timer = 0;
    public void Update()
    {
        if (triggered) return;
        timer += STG.game_delta_time;

        if (timer > 1f)
        {
            timer -= 1;
            Check();
        }
    }

    public void Check()
    {
        if (!active) return;
        var num = Physics2D.OverlapCircleNonAlloc(transform.position, radius, cols);
        // Scans the whole 40-slot buffer and skips empty slots.
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i] == null) continue;
            STG_Unit su = cols[i].GetComponent<STG_Unit>();
            if (su == null) continue;
            // Only player-side troop units fire the trigger.
            if (su.fraction == Fraction.PLAYER && su.sd.unit_type == UNIT_TYPE.TROOP)
            {
                STG.level_data.OnRegionTrigger(trigger_name);
                triggered = true;

                active = false;
                Debug.Log("region trigger:" + trigger_name);
                marker.FadeOut();
                Destroy(gameObject, 1);
                return;
            }
        }
    }



}
