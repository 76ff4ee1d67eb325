/*
 * Base for teleport skills: Teleport raises a static event, shared by all instances, carrying the
 * destination.
 */
using System;
using UnityEngine;

public class SK_TELEPORT_BASE : Skill
{
    public static Action<Vector2> EVENT_TELEPORT_TO;

    public virtual void Teleport(Vector2 wpos)
    {
        EVENT_TELEPORT_TO?.Invoke(wpos);
    }
}
