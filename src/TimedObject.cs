/*
 * Runs callbacks after a delay using a clock that only advances when the owner calls Update with a
 * time step. Each event stores an absolute due time, and Update fires and removes every due event
 * in the order added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimedObject
{
    private List<Tuple<float, string, Action>> dic_action = new List<Tuple<float, string, Action>>();
    private float timer = 0;//计时器
    public void AddEvent(float later, Action act)
    {
        Debug.Log("AddEvent: " + (later + timer).ToString());
        // Due time is absolute: at timer 3, a delay of 2 fires once timer reaches 5.
        dic_action.Add(new Tuple<float, string, Action>(later + timer, "EVENT", act));
    }
    public void AddEvent(float later, string name, Action act)
    {
        Debug.Log("AddEvent: " + name + " " + (later + timer).ToString());
        dic_action.Add(new Tuple<float, string, Action>(later + timer, name, act));
    }
    public virtual void Update(float delta)
    {
        timer += delta;
        for (int i = 0; i < dic_action.Count; i++)
        {
            if (timer >= dic_action[i].First)
            {
                Debug.Log("ExeEvent: " + dic_action[i].Second + "@" + dic_action[i].First.ToString() + " @" + timer.ToString());
                dic_action[i].Third();
                // Stepping i back after removal keeps the next event from being skipped.
                dic_action.RemoveAt(i);
                i--;
            }
        }
    }
}
