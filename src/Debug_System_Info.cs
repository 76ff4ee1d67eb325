/*
 * Shows a frame-rate overlay. Update sums unscaled frame time and, once 61 frames have counted,
 * sets fps to 60 divided by that window's time and adds the window to running totals. OnGUI draws
 * fps with its frame time in ms, the average rate and the total time.
 */
using UnityEngine;

public class Debug_System_Info : MonoBehaviour
{
    float last_time;

    int frame_counter = 0;
    int frame_max = 60;
    float delta_time = 0;
    float fps = 0;
    float whole_time = 0;
    float whole_fps = 0;

    // Update is called once per frame
    void Update()
    {
        frame_counter += 1;
        delta_time += Time.unscaledDeltaTime;
        if (frame_counter > frame_max)
        {
            fps = frame_max / delta_time;
            whole_time += delta_time;
            whole_fps += frame_counter;
            frame_counter = 0;
            delta_time = 0;
        }


    }

    private void OnGUI()
    {

        GUILayout.BeginVertical("BOX");
        // Before the first window completes, fps and whole_time are 0, so these labels divide by
        // zero.
        GUILayout.Label(string.Format("{0:0.00}({1:0.00}ms)", fps, 1000f / fps));
        GUILayout.Label("平均帧率：" + (whole_fps/whole_time).ToString("0.00"));
        GUILayout.Label("总计时间：" + whole_time.ToString("0.00"));

        GUILayout.EndVertical();
    }
}
