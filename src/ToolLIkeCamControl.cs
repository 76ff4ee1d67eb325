/*
 * Editor-style control for the main camera. Holding the right mouse button pans it so the world
 * point under the cursor follows the mouse. The scroll wheel zooms its orthographic size within
 * cam_size_min and cam_size_max, except while the pointer is over UI hit by gr.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolLIkeCamControl : MonoBehaviour {

    public float cam_size_min = 6;
    public float cam_size_max = 8;
    bool dragging = true;
    Vector3 debug_last_spos;

    public Texture2D tex_cursor_drag;

    public GraphicRaycaster gr;

    List<RaycastResult> results = new List<RaycastResult>();

    void Update(){
        if (Input.GetMouseButtonDown(1)){
            dragging = true;
            debug_last_spos = Input.mousePosition;
        }
        if (Input.GetMouseButton(1) && dragging){
            // Both screen positions are projected with the camera's current position, so their
            // world difference is this frame's pan.
            var wpos1 = GetWPosFromSPos(Input.mousePosition);
            var wpos0 = GetWPosFromSPos(debug_last_spos);
            OnDragChange(wpos1 - wpos0);
            debug_last_spos = Input.mousePosition;

        }
        if (Input.GetMouseButtonUp(1)){
            dragging = false;
        }
        if (!IsPointerOverUI(Input.mousePosition)){
            if (Input.GetAxis("Mouse ScrollWheel") < 0) OnPinchChange(0.7f);
            if (Input.GetAxis("Mouse ScrollWheel") > 0) OnPinchChange(-0.7f);
        }

    }

    // ============================================================

    public bool IsPointerOverUI(Vector2 screen_pos) {
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = screen_pos;
        // The shared list is cleared so that hits from an earlier call are not counted.
        results.Clear();
        gr.Raycast(ped, results);
        return results.Count > 0;
    }
    

    // ============================================================
    Vector3 GetWPosFromSPos(Vector3 spos){
        // For a camera facing +z, a depth of minus the camera's z puts the converted point on the
        // world z=0 plane.
        spos.z = Camera.main.transform.position.z * -1;
        return Camera.main.ScreenToWorldPoint(spos);
    }

    // ============================================================
    void OnDragChange(Vector2 diff){
        Camera.main.transform.position -= (Vector3)(diff);
    }

    void OnPinchChange(float delta){
        // Zoom is relative, about 7% per step. For example, scrolling up at size 8 gives 8 - 0.56
        // = 7.44, and the result is then clamped to the range.
        Camera.main.orthographicSize += delta * Camera.main.orthographicSize * 0.1f;
        Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, cam_size_min, cam_size_max);
    }
}
