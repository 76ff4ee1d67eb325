/*
 * Simple laser that draws a two-point LineRenderer between the base class's from and to points on
 * every render.
 */
using UnityEngine;
//普通激光
public class Beam: LineBase
{
    LineRenderer beam_lr;
    protected override void RenderLine()
    {
        base.RenderLine();
        // The renderer is looked up on first render and cached.
        if (beam_lr == null)
        {
            beam_lr = this.GetComponent<LineRenderer>();
        }
        beam_lr?.SetPosition(0, from);
        beam_lr?.SetPosition(1, to);
    }
}
