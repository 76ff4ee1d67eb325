using UnityEngine;

/// <summary>
/// STG's fog of war: revealers around the player's units and fixed spots. With the fog's object
/// turned off (STG_Debug.use_fow false) every point is visible.
/// </summary>
public class HyperFOG : MonoBehaviour
{
    public FOWSystem fow_system;
    public FOWRender fow_render;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (fow_system == null)
        {
            fow_system = new FOWSystem();
        }
        FOWSystem.self = fow_system;
        if (fow_render == null)
        {
            fow_render = new FOWRender();
        }
    }

    public void AddPermenentRevealer(Vector2 pos, float radius)
    {
        Init();
        var revealer = new FOWRevealer();
        revealer.permanent = true;
        revealer.pos = pos;
        revealer.radius = radius;
        fow_system.Add(revealer);
    }

    public FOWRevealer AddRevealer(GameObject target, float radius)
    {
        Init();
        var revealer = new FOWRevealer();
        revealer.target = target;
        revealer.radius = radius;
        fow_system.Add(revealer);
        return revealer;
    }

    public bool QuerryPosVisible(Vector2 pos)
    {
        Init();
        if (!gameObject.activeInHierarchy)
        {
            return true;
        }
        return fow_system.IsVisibleSp(pos);
    }
}
