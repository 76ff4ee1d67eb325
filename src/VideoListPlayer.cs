/*
 * Plays a list of video clips in random order through a camera rendering into a half-resolution
 * texture shown by a RawImage. Start hooks the end-of-clip event, sets up the texture, flashes a
 * white overlay and starts a clip. Each clip end picks the next one, and every clip change pulses
 * a glitch effect through GetGlitch and SetGlitch.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Kino;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoListPlayer : MonoBehaviour
{
    public List<VideoClip> videos;
    public Image img_white;
    public VideoPlayer vp;
    public AnalogGlitch glitch;
    public Camera cam_video;
    public RenderTexture rt;
    public RawImage raw_video;

    int cur_index;

    float glitch_value;

    void Start()
    {
        vp.loopPointReached += EndReached;
        
        try
        {
            rt = new RenderTexture(Screen.width / 2, Screen.height / 2, 24);
        }
        catch(System.Exception)
        {
            rt = null;
            raw_video.color = new Color(0, 0, 0, 0);
        }

        cam_video.targetTexture = rt;
        raw_video.texture = rt;
        PlayWhite();
        PlayerRandom();
    }

    public void PlayerRandom()
    {
        // Random.Range excludes its integer upper bound, so the offset runs from 1 to Count minus
        // 2 and never picks the current clip. For example, with 4 clips at index 3, an offset of 2
        // gives 5, which wraps to 1.
        int offset = UnityEngine.Random.Range(1, videos.Count - 1);
        cur_index += offset;
        if (cur_index >= videos.Count)
        {
            cur_index -= videos.Count;
        }
        PlayVideo(videos[cur_index]);
    }

    public void PlayVideo(VideoClip vc)
    {
        // A zero-length tween sets the glitch to full at once, and the second tween fades it to
        // zero over one second.
        DOTween.To(GetGlitch, SetGlitch, 1, 0);
        DOTween.To(GetGlitch, SetGlitch, 0, 1);
        
        vp.clip = vc;
        vp.Play();

    }

    void EndReached(VideoPlayer vp)
    {
        PlayerRandom();
    }

    void PlayWhite()
    {
        img_white.DOFade(0.6f, 0);
        img_white.DOFade(0, 1.5f);
    }

    

    public float GetGlitch()
    {
        return glitch_value;
    }

    /// <summary>
    /// Every glitch parameter scales linearly with v, so v of 0 switches the effect off.
    /// </summary>
    public void SetGlitch(float v)
    {
        glitch_value = v;
        glitch.verticalJump = 0.2f * v;
        glitch.colorDrift = 0.5f * v;
        glitch.scanLineJitter = 0.3f * v;
        glitch.horizontalShake = 0.3f * v;
    }
}
