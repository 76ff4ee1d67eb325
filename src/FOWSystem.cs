using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The revealers of the current battle; a point is visible when an active revealer covers it.
/// </summary>
public class FOWSystem
{
    public static FOWSystem self;

    public List<FOWRevealer> revealers = new List<FOWRevealer>();

    public FOWSystem()
    {
        self = this;
    }

    public void Add(FOWRevealer revealer)
    {
        revealers.Add(revealer);
    }

    public bool IsVisibleSp(Vector2 p)
    {
        for (int i = revealers.Count - 1; i >= 0; i--)
        {
            if (!revealers[i].alive)
            {
                revealers.RemoveAt(i);
                continue;
            }
            if (revealers[i].Covers(p))
            {
                return true;
            }
        }
        return false;
    }

    public bool ReportVisibleSp(Vector2 p)
    {
        return IsVisibleSp(p);
    }
}
