/*
 * Plays a glitch-in reveal on this camera, aimed at a world point or following a unit, and hides
 * it afterwards. Show places the camera and fades the AnalogGlitch strengths and the material's
 * _Blend from full to zero over about a second. It then holds for three seconds and runs the hide
 * sequence. Every public entry stops running coroutines first, so a new request cancels any fade
 * or hold already in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Kino;

public class STG_EventCamera : MonoBehaviour
{
    public Camera cam;
    public AnalogGlitch glitch;
    public Material mat;

    void Start()
    {
        // _Blend starts at 0, so the blend effect stays off until a show or hide drives it.
        mat.SetFloat("_Blend", 0f);
    }

    public bool is_showing()
    {
        return cam.enabled;
    }
    
    public void Show(Vector3 wpos)
    {
        // Only x and y come from the target; z is pinned to -10.
        wpos.z = -10;
        cam.enabled = true;
        transform.position = wpos;
        StopAllCoroutines();
        StartCoroutine(proc_Show());
    }

    public void Show(STG_Unit unit)
    {
        cam.enabled = true;
        Vector3 wpos = unit.transform.position;
        wpos.z = -10;
        transform.position = wpos;
        StopAllCoroutines();
        StartCoroutine(proc_Show_Unit(unit));
    }

    public void Hide()
    {
        StopAllCoroutines();
        StartCoroutine(proc_Hide());
    }

    IEnumerator proc_Show()
    {
        float v = 1;
        while (v > 0)
        {
            v -= Time.deltaTime;
            v = Mathf.Clamp01(v);

            glitch.verticalJump = 0.5f * v;
            glitch.colorDrift = 0.8f * v;
            glitch.scanLineJitter = 0.7f * v;
            glitch.horizontalShake = 0.7f * v;
            mat.SetFloat("_Blend", v);

            yield return null;
        }

        yield return new WaitForSeconds(3);
        StartCoroutine(proc_Hide());
    }

    /// <summary>
    /// Runs the same fade as proc_Show, but re-centres on the unit every frame through the fade and
    /// through a three-second hold counted in deltaTime. Once the unit is destroyed, Unity's null
    /// check fails and the camera stays where it last was.
    /// </summary>
    IEnumerator proc_Show_Unit(STG_Unit u)
    {
        float v = 1;
        while (v > 0)
        {
            v -= Time.deltaTime;
            v = Mathf.Clamp01(v);

            glitch.verticalJump = 0.5f * v;
            glitch.colorDrift = 0.8f * v;
            glitch.scanLineJitter = 0.7f * v;
            glitch.horizontalShake = 0.7f * v;
            mat.SetFloat("_Blend", v);

            if (u != null)
            {
                Vector3 wpos = u.transform.position;
                wpos.z = -10;
                transform.position = wpos;
            }

            yield return null;
        }

        v = 3;
        while (v > 0)
        {
            v -= Time.deltaTime;

            if (u != null)
            {
                Vector3 wpos = u.transform.position;
                wpos.z = -10;
                transform.position = wpos;
            }

            yield return null;
        }

        StartCoroutine(proc_Hide());
    }

    /// <summary>
    /// Drives _Blend up to 1 in about 1/8 s, switches the camera off while fully blended, then
    /// eases _Blend back to 0 over another 1/8 s.
    /// </summary>
    IEnumerator proc_Hide()
    {
        float v = 0;
        while (v < 1)
        {
            v += Time.deltaTime * 8;
            v = Mathf.Clamp01(v);
            mat.SetFloat("_Blend", v);
            yield return null;
        }
        this.cam.enabled = false;

        v = 1;
        while (v > 0)
        {
            v -= Time.deltaTime * 8;
            v = Mathf.Clamp01(v);
            mat.SetFloat("_Blend", v);
            yield return null;
        }
        mat.SetFloat("_Blend", 0f);
    }
}
