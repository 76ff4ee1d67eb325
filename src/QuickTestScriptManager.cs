/*
 * Owns the test scripts of one level. RegisterScript builds a script, runs OnStart at once, and
 * keeps the script only if it asked for updates. Update ticks the kept scripts and removes those
 * whose use_update became false. OnDestroy ends all remaining scripts and clears the static self
 * reference that Start sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuickTestScriptManager : MonoBehaviour
{
    public static QuickTestScriptManager self;

    private void Start()
    {
        self = this;
    }

    public List<QuickTestScript> scripts = new List<QuickTestScript>();

    public void RegisterScript(ParsableObject script_po)
    {
        var qt = QuickTestScript.Create(script_po);
        qt.OnStart();
        if (qt.use_update)
            scripts.Add(qt);
    }


    private void Update()
    {
        // Walks backwards so that RemoveAt does not skip the next entry.
        for (int i = scripts.Count - 1; i >= 0; i--)
        {
            if (scripts[i].use_update)
            {
                scripts[i].OnUpdate();
            }
            else
            {
                scripts.RemoveAt(i);
            }
        }
    }

    private void OnDestroy()
    {
        foreach (var script in scripts)
        {
            script.OnEnd();
        }
        self = null;
    }

    /// <summary>
    /// Reports whether a kept script of type T exists; scripts that did not ask for updates are
    /// never in this list.
    /// </summary>
    public bool Has<T>()
    {
        foreach (QuickTestScript s in scripts)
        {
            if (s is T)
                return true;
        }

        return false;
    }
}
