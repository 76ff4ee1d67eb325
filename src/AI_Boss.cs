/*
 * Keeps the list of active attack waves and the pool of wave entrance points. Each frame it
 * updates every live wave, and it removes a wave whose unit group is empty or that is flagged
 * tobedel, calling OnEnd first. Once per accumulated game second it also calls UpdateSecond on
 * each wave. AddEntrace creates two hidden direction icons for an entrance and reshuffles the
 * pool; GetRandomEntrance then pops entrances one at a time, so none is handed out twice.
 * ShowEntrance reveals only the icons of entries already placed in cur_entrances.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawn point for a wave: its world position plus its full-UI and minimap icons.
/// </summary>
public class WaveEntrace
{
    public Vector3 wpos;
    public GameObject icon_fui;
    public GameObject icon_mini;
}

public class STG_BossManager : MonoBehaviour
{
    public List<AttackWave> waves = new List<AttackWave>();
    public List<WaveEntrace> all_entrances = new List<WaveEntrace>();
    public List<WaveEntrace> cur_entrances = new List<WaveEntrace>();

    private float timer_second = 0;

    private void Update()
    {
        UpdateWaves();
    }

    public AttackWave StartWave(float str, Vector3 pos)
    {
        SingletonCMN<SFX>.self.Play(SFX.lib.voice_enemy_detected, SoundChannel.VOICE);
        AttackWave w = new AttackWave();
        w.Create(str, pos,1);
        waves.Add(w);
        return w;
    }

    public void AddWave(AttackWave w,bool play_sfx=true)
    {
        if (play_sfx)
        {
            SingletonCMN<SFX>.self.Play(SFX.lib.voice_enemy_detected, SoundChannel.VOICE);
        }
        waves.Add(w);
    }

    private void UpdateWaves()
    {
        // Walks backwards so that RemoveAt does not skip the wave after the one removed.
        for(int i = waves.Count-1; i >= 0; i--)
        {
            if (waves[i].unit_group.units.Count > 0 && !waves[i].tobedel)
            {
                waves[i].Update();
            }
            else
            {
                AttackWave remove_w= waves[i];
                remove_w.OnEnd();
                waves.RemoveAt(i);
            }
        }

        // Subtracting 1 instead of zeroing keeps the leftover fraction. At most one second tick
        // fires per frame, even when the delta exceeds one second.
        timer_second += STG.game_delta_time;
        if (timer_second > 1)
        {
            timer_second -= 1;
            for (int i = waves.Count - 1; i >= 0; i--)
            {
                waves[i].UpdateSecond();
            }
        }
    }



    public void AddEntrace(Vector3 pos)
    {
        WaveEntrace ent = new WaveEntrace();
        ent.wpos= pos;

        int r = 0;
        //判斷方位
        if (Mathf.Abs(pos.x) > Mathf.Abs(pos.y))
        {
            if (pos.x > 0)
            {
                r = 2;
            }
            else
            {
                r = 0;
            }
        }
        else
        {
            if (pos.y > 0)
            {
                r = 1;
            }
            else
            {
                r = 3;
            }
        }

        GameObject icon=STG.self.CreateRes("FUI_ENTRANCE");
        icon.transform.position = pos;
        icon.transform.rotation = Quaternion.Euler(0, 0, -90 * r);
        ent.icon_fui = icon;
        // Icons start hidden; ShowEntrance turns them on.
        icon.SetActive(false);

        GameObject icon_mini = STG.self.CreateRes("MINI_ENTRANCE");
        icon_mini.transform.position = pos;
        icon_mini.transform.rotation = Quaternion.Euler(0, 0, -90 * r);
        ent.icon_mini = icon_mini;
        icon_mini.SetActive(false);

        all_entrances.Add(ent);
        // Reshuffling after every add makes the front of the list a random pick for
        // GetRandomEntrance.
        ShuffleFunction.Shuffle(all_entrances);
    }

    public WaveEntrace GetRandomEntrance()
    {
        // Takes and removes the first entrance; an empty pool throws ArgumentOutOfRangeException.
        WaveEntrace ret = all_entrances[0];
        all_entrances.RemoveAt(0);
        return ret;
    }

    public void ShowEntrance()
    {
        foreach(var c in cur_entrances)
        {
            c.icon_fui.gameObject.SetActive(true);
            c.icon_mini.gameObject.SetActive(true);
        }
    }

    private void OnDrawGizmos()
    {
        foreach(var w in waves)
        {
            Gizmos.color = Color.white;
            // Starting at the first node makes the first segment zero-length instead of drawing it
            // from the origin.
            Vector2 newpos= w.node_path.Count>0 ? STG.level_data.GetNodePosById(w.node_path[0]) :Vector2.zero ;
            foreach (var node in w.node_path)
            {
                var lastpos = newpos;
                newpos = STG.level_data.GetNodePosById(node);
                Gizmos.DrawWireSphere(newpos, 0.5f);
                Debug.DrawLine(lastpos, newpos);
            }

            Gizmos.color = Color.yellow;
            // Yellow circle around the leader position with radius DIS_CHANGE_NODE.
            Gizmos.DrawWireSphere(w.leader_pos, w.DIS_CHANGE_NODE);

        }
    }
}
