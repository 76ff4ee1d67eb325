/*
 * Every frame this counts frames and unscaled time. Once the time passes 1/updateRateSeconds
 * seconds (0.25 s at the default 4), it computes fps, ms per frame and the Unit_AI searches per
 * second, then resets the counters. The result is written to the text each frame.
 */
using UnityEngine;

public class UI_STG_DEBUG_INFO : MonoBehaviour
{
    public TMPro.TextMeshProUGUI txt;

    public float updateRateSeconds = 4.0F;

    int frameCount = 0;
    float dt = 0.0F;
    float fps = 0.0F;
    float msec = 0.0F;
    /// <summary>
    /// 每秒搜寻次数
    /// </summary>
    float serach_per_second = 0.0F;

    public void Update()
    {
        UpdateFPS2();
        txt.text = string.Format("{0}{1:0.0}Sr", GetFPS(), serach_per_second);
    }

    void UpdateFPS2()
    {
      frameCount++;
      dt += Time.unscaledDeltaTime;
      if (dt > 1f / updateRateSeconds)
      {
         fps = frameCount / dt;
         msec = 1000f / fps;
         // Sr
         serach_per_second = Unit_AI.SearchCount / (1f / updateRateSeconds);
         Unit_AI.SearchCount = 0;
         frameCount = 0;

         // The window length is subtracted instead of resetting dt to zero, so time beyond the
         // window carries over into the next one.
         dt -= 1f / updateRateSeconds;
      }
   }

   string GetFPS()
   {
      return string.Format("{0:0.0} ms {1:0.} fps ", msec, fps);
   }

   string GetSearchCount()
   {
      return Screen.width.ToString() + "/" + Screen.height.ToString();
   }
}
