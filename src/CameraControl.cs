/*
 * Moves the main camera and tweens its orthographic size with DOTween. The zoom methods call
 * STG.self.input.UpdateBound on every tween update, so the input bounds keep up with the visible
 * area while it changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 카메라와 카메라 타겟을 설정한다
/// </summary>
public class CameraControl : MonoBehaviour
{
    public void DoIniOrtht()
    {
        // A zero-duration tween snaps the size to 9 first, so the 2-second zoom down to 5.5 always
        // starts from the same size.
        Camera.main.DOOrthoSize(9.0f, 0);
        Camera.main.DOOrthoSize(5.5f, 2.0f).onUpdate = delegate () { STG.self.input.UpdateBound(); };
    }
    public void LookAt(Vector3 wpos)
    {
        // z is pinned to -10 whatever the caller passes.
        wpos.z = -10;
        Camera.main.transform.localPosition = wpos;
    }
    public void SetOrth(float value, float time = 0)
    {
        Camera.main.DOOrthoSize(value, time).onUpdate = delegate () { STG.self.input.UpdateBound(); };
        STG.self.input.UpdateBound();
    }
    public void LookAt(Vector3 wpos, float time, Action callback = null)
    {
        wpos.z = -10;
        // DOKill(true) completes any running tween on the camera transform before the new move
        // starts.
        Camera.main.transform.DOKill(true);
        Camera.main.transform.DOLocalMove(wpos, time);
        // The callback runs after the same delay as the move, by a separate timer rather than by
        // tween completion.
        StartCoroutine(proc_End(time, callback));
    }
    IEnumerator proc_End(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback?.Invoke();
    }
}
