/*
 * Draws range rings and arcs on the pooled line renderer held in res, and can fade them by alpha.
 * Points lie in the XY plane with angle 0 on +Y and angles growing clockwise. Degrees are
 * converted with the pi/180 constant.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleRing : MonoBehaviour
{
    public Line_RES res;
    
    Gradient lr_color_override = new Gradient();
    GradientColorKey[] color_key_override = new GradientColorKey[1]
    {
        new GradientColorKey(Color.white, 0.0f)
    };
    GradientAlphaKey[] alpha_key_override = new GradientAlphaKey[1]
    {
        new GradientAlphaKey(1f, 0.0f)
    };
    public void OnStartAttack()
    {
    }

    /// <summary>
    /// Rewrites the single shared alpha key and reassigns the gradient, so the whole line turns
    /// white at the given alpha.
    /// </summary>
    public void SetFade(float value)
    {
        if (res.lr != null)
        {
            alpha_key_override[0].alpha = value;
            lr_color_override.SetKeys(color_key_override, alpha_key_override);
            res.lr.colorGradient = lr_color_override;
        }
    }

    public void GenPathRing(float range, int num = 30)
    {
        var list = new List<Vector3>();
        var a = 360f / num;
        for (var i = 0; i < num; i++)
        {
            list.Add(new Vector3(Mathf.Sin(a * i * 0.017453292f) * range, Mathf.Cos(a * i * 0.017453292f) * range,
                0.0f));
        }

        res.lr.positionCount = list.Count;
        res.lr.SetPositions(list.ToArray());
    }

    /// <summary>
    /// Spans angle degrees centered on -start_angle using num+1 points, so both ends are included;
    /// start_angle 0, angle 90 and num 30 give 31 points from -45 to 45 degrees, 3 apart.
    /// </summary>
    public void GenPathRing(float start_angle, float range, float angle, int num = 30)
    {
        var list = new List<Vector3>();
        var a = angle / num;
        for (var i = 0; i <= num; i++)
        {
            float angle1 = (a * i - start_angle - angle / 2) * 0.017453292f;
            list.Add(new Vector3(Mathf.Sin(angle1) * range, Mathf.Cos(angle1) * range,
                0.0f));
        }

        res.lr.positionCount = list.Count;
        res.lr.SetPositions(list.ToArray());
    }

    public void Release()
    {
        res.Release();

        Destroy(this);
    }
}
