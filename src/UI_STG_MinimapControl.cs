/*
 * Renders the minimap camera by hand once every 0.06 game-seconds and skips it while paused;
 * leftover time carries over.
 */
using UnityEngine;

public class UI_STG_MinimapControl : MonoBehaviour
{
    public Camera cam_mini;

    float timer;

    void Update () {
        if (STG.self.paused) { return; }

        timer += STG.game_delta_time;
        if (timer >= 0.06f)
        {
            timer -= 0.06f;
            cam_mini.Render();
        }
    }
}
