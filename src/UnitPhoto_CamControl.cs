/*
 * Camera control for the unit photo scene. Holding the left mouse button pans the main camera so
 * the world point under the cursor follows the mouse. The scroll wheel zooms cam1 and cam2
 * together, unclamped, while the pointer is not over UI hit by gr.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UnitPhoto_CamControl : MonoBehaviour
{
    bool dragging = true;
    Vector3 debug_last_spos;

    public Texture2D tex_cursor_drag;

    public GraphicRaycaster gr;
    public Camera cam1, cam2;

    List<RaycastResult> results = new List<RaycastResult>();

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            dragging = true;
            debug_last_spos = Input.mousePosition;
        }
        if (Input.GetMouseButton(0) && dragging)
        {
            // Both points are projected from the same camera position, so their difference is how
            // far to shift the camera this frame.
            var wpos1 = GetWPosFromSPos(Input.mousePosition);
            var wpos0 = GetWPosFromSPos(debug_last_spos);
            OnDragChange(wpos1 - wpos0);
            debug_last_spos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            dragging = false;
        }
        if (!IsPointerOverUI(Input.mousePosition))
        {
            if (Input.GetAxis("Mouse ScrollWheel") < 0) OnPinchChange(0.7f);
            if (Input.GetAxis("Mouse ScrollWheel") > 0) OnPinchChange(-0.7f);
        }

    }

    // ============================================================

    public bool IsPointerOverUI(Vector2 screen_pos)
    {
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = screen_pos;
        results.Clear();
        gr.Raycast(ped, results);
        return results.Count > 0;
    }


    // ============================================================
    Vector3 GetWPosFromSPos(Vector3 spos)
    {
        // For a camera facing +z, a depth of minus the camera's z puts the point on the world z=0
        // plane.
        spos.z = Camera.main.transform.position.z * -1;
        return Camera.main.ScreenToWorldPoint(spos);
    }

    // ============================================================
    void OnDragChange(Vector2 diff)
    {
        Camera.main.transform.position -= (Vector3)(diff);
    }

    void OnPinchChange(float delta)
    {
        Debug.Log("OnPinchChange" + delta);
        // Each camera zooms relative to its own size. A wheel step down multiplies the size by
        // 1.07, and a step up multiplies it by 0.93.
        cam1.orthographicSize += delta * cam1.orthographicSize * 0.1f;
        cam2.orthographicSize += delta * cam2.orthographicSize * 0.1f;
    }
}
