/*
 * Camera pan and zoom, plus tap, double-tap and long-tap detection, for the battle map. Update
 * stops while the component is inactive or STG.self is paused. Otherwise it sends mouse input
 * through UpdateForDebug (editor, Windows player or force_pc_mode) or touches through
 * UpdateForDevice, and always runs UpdateTapInput afterwards. Both paths end in OnDragChange and
 * OnPinchChange, which keep the orthographic camera inside bounds that UpdateBound derives from
 * the map bounds and current zoom. Init must run before the first Update to cache the camera, and
 * SetMapBound should be called before panning, since the map bounds are zero until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

/// <summary>
/// Tracks one finger from its Began phase: its starting screen position and time, plus the latest
/// Touch copy, refreshed each frame it moves.
/// </summary>
public class ComplexTouch
{
    public int fingerID;
    public Touch touch;
    public Vector3 tp_pos;
    public float tp_time;
}

public class STG_Input : MonoBehaviour
{
    #region process complex touch input (pinch and drag)

    public bool active = true;
    public bool force_pc_mode = true;

    /// <summary>
    /// cts and fids must change together; fids keeps the order in which fingers went down, so pinch
    /// and drag always use the earliest tracked fingers.
    /// </summary>
    private Dictionary<int, ComplexTouch> cts = new Dictionary<int, ComplexTouch>();
    private List<int> fids = new List<int>();

    /// <summary>
    /// Limits for the camera's orthographic size, which is half the visible height in world units.
    /// </summary>
    public float cam_size_min = 6;
    public float cam_size_max = 8;

    private Vector3 debug_last_spos = Vector3.zero;

    private Vector3 debug_tp_spos = Vector3.zero;

    /// <summary>
    /// The mouse wheel axis is multiplied by this before OnPinchChange, so an axis value of 0.1
    /// becomes a delta of -5.
    /// </summary>
    private float scroll_scale = 50;

    private Camera cam;

    public void Init()
    {
        cam = Camera.main;
    }

    public void Update()
    {
        if (!active)
            return;

        if (STG.self.paused)
            return;

        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || force_pc_mode)
        {
            UpdateForDebug();
        }
        else
        {
            UpdateForDevice();
        }

        UpdateTapInput();
    }

    private Vector2 map_bound_min;
    private Vector2 map_bound_max;
    private Vector2 cam_bound_min;
    private Vector2 cam_bound_max;
    public Transform mini_frame;
    public Transform world_edge;

    /// <summary>
    /// Stores the playable rectangle and recomputes the camera limits at once, so the next pan is
    /// clamped against the new map.
    /// </summary>
    public void SetMapBound(Vector2 _bound_min, Vector2 _bound_max)
    {
        map_bound_min = _bound_min;
        map_bound_max = _bound_max;
        UpdateBound();
    }

    /// <summary>
    /// The size change is proportional to the current size: with size 7 and delta -5, the size
    /// drops by 5 * 7 * 0.008 = 0.28 to 6.72. Zooming out shrinks the allowed camera rectangle, so
    /// the bounds are recomputed and a zero drag re-clamps the position.
    /// </summary>
    void OnPinchChange(float delta)
    {
        cam.orthographicSize += delta * cam.orthographicSize * 0.008f;
        cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, cam_size_min, cam_size_max);
        UpdateBound();
        OnDragChange(Vector2.zero);
    }

    public void OnDragChange(Vector2 delta)
    {
        // Subtracting the delta moves the camera opposite to the pointer, so the map follows the
        // finger or mouse. Min is applied last, so if the map is smaller than the view and min
        // exceeds max, the camera ends at cam_bound_max.
        Vector3 newCameraPosition = cam.transform.position - (Vector3)delta;
        newCameraPosition.x = Mathf.Max(cam_bound_min.x, newCameraPosition.x);
        newCameraPosition.y = Mathf.Max(cam_bound_min.y, newCameraPosition.y);
        newCameraPosition.x = Mathf.Min(cam_bound_max.x, newCameraPosition.x);
        newCameraPosition.y = Mathf.Min(cam_bound_max.y, newCameraPosition.y);
        cam.transform.position = newCameraPosition;
    }

    public void UpdateBound()
    {
        // These are the view's half extents: orthographicSize is half the height, and multiplying
        // by the aspect gives half the width. At size 7 on 1920x1080 that is (12.44, 7), so map
        // bounds (0,0)-(40,30) give camera bounds (12.44,7)-(27.56,23).
        Vector2 camSize = new Vector2(cam.orthographicSize * Screen.width / Screen.height, cam.orthographicSize);
        cam_bound_min = map_bound_min + camSize;
        cam_bound_max = map_bound_max - camSize;
        // The minimap frame spans the full view height on both axes, while world_edge is scaled to
        // 9/4 of the size and widened by the aspect.
        mini_frame.localScale = new Vector3(cam.orthographicSize * 2, cam.orthographicSize * 2, 0);
        world_edge.localScale = new Vector3((cam.orthographicSize * 9 / 4) * Screen.width / Screen.height,
            cam.orthographicSize * 9 / 4);
    }

    private void UpdateForDebug()
    {
        // A press over UI never starts a camera drag, and a press on an equipment location enters
        // troop dragging instead. Otherwise the start point and time are recorded for the drag,
        // tap and long-press checks.
        if (Input.GetMouseButtonDown(0))
        {
            if (IsPointerOverUI(Input.mousePosition))
            {
                debug_dragging = false;
            }
            else
            {
                var el = IsPointerOverEqLocation(Input.mousePosition);
                if (el != null)
                {
                    STG.self.EnterDragging(CmdBaseType.TROOP);
                    debug_drag_location = el;
                    debug_dragging = false;
                }
                else
                {
                    debug_dragging = true;
                    debug_last_spos = Input.mousePosition;
                    debug_tp_spos = Input.mousePosition;
                    debug_tp_time = Time.time;
                    debug_long_moved = false;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (debug_dragging)
            {
                var deltaTime = Time.time - debug_tp_time;
                var deltaDis = debug_tp_spos - Input.mousePosition;
                var delta2 = deltaDis.magnitude;
                var moveThreshold = Screen.height * 0.1f;
                if (delta2 < moveThreshold && deltaTime <= 0.2f)
                {
                    Vector3 mp = Input.mousePosition;
                    mp.z = Camera.main.transform.position.z * -1;
                }
                else if (debug_long)
                {
                    Vector3 mp = Input.mousePosition;
                    mp.z = Camera.main.transform.position.z * -1;
                    debug_long = false;
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (debug_dragging)
            {
                Vector3 currentSpos = Input.mousePosition;
                // Both positions are converted to world space before subtracting, so the pan
                // matches the pointer exactly at any zoom level.
                Vector3 deltaRevPos = GetWPosFromSPos(currentSpos) - GetWPosFromSPos(debug_last_spos);
                OnDragChange(deltaRevPos);
                debug_last_spos = Input.mousePosition;

                var deltaDis = debug_tp_spos - Input.mousePosition;
                // Moving more than 10% of the screen height from the press point (108 px on a
                // 1080-pixel-high screen) marks the press as moved, which blocks long-press for
                // the rest of the hold.
                if (deltaDis.magnitude / Screen.height > 0.1f)
                {
                    debug_long_moved = true;
                    debug_long = false;
                }

                if (!debug_long_moved)
                {
                    var deltaTime = Time.time - debug_tp_time;
                    deltaDis = debug_tp_spos - Input.mousePosition;
                    var delta2 = deltaDis.magnitude;
                    var moveThreshold = Screen.height * 0.1f;
                    // Holding for over 0.3 s without leaving the threshold sets debug_long.
                    if (deltaTime > 0.3f && delta2 < moveThreshold)
                    {
                        debug_long = true;
                        Vector3 mp = Input.mousePosition;
                        mp.z = Camera.main.transform.position.z * -1;
                    }
                }
            }

            if (debug_drag_location != null)
            {
                debug_drag_location.transform.position = GetWPosFromSPos(Input.mousePosition);
            }
        }

        // Runs every frame even with no wheel input, because a zero delta still refreshes the
        // bounds and re-clamps the camera.
        OnPinchChange(-Input.GetAxis("Mouse ScrollWheel") * scroll_scale);

        if (use_edge_pan)
            UpdateEdgePan();

        if (use_keyboard_pan)
            UpdateKeyboardPan();
    }

    #region edgepan

    public bool use_edge_pan;
    public bool use_keyboard_pan;
    public float edgeBorder = 10f;
    public float edgePanSpeed = 10f;
    public float keyboardPanSpeed = 10f;
    private Vector3 panMovement;

    /// <summary>
    /// When the mouse is within edgeBorder pixels of an edge, the camera pans at edgePanSpeed world
    /// units per second; at a corner two directions add up to a diagonal pan. The vector is negated
    /// because OnDragChange subtracts its argument.
    /// </summary>
    private void UpdateEdgePan()
    {
        panMovement = Vector3.zero;
        if (Input.mousePosition.y >= Screen.height - edgeBorder)
        {
            panMovement += Vector3.up * edgePanSpeed * Time.deltaTime;
        }

        if (Input.mousePosition.y <= edgeBorder)
        {
            panMovement += Vector3.down * edgePanSpeed * Time.deltaTime;
        }

        if (Input.mousePosition.x <= edgeBorder)
        {
            panMovement += Vector3.left * edgePanSpeed * Time.deltaTime;
        }

        if (Input.mousePosition.x >= Screen.width - edgeBorder)
        {
            panMovement += Vector3.right * edgePanSpeed * Time.deltaTime;
        }

        OnDragChange(-panMovement);
    }

    /// <summary>
    /// Uses the same scheme as edge panning, driven by the held arrow keys.
    /// </summary>
    private void UpdateKeyboardPan()
    {
        panMovement = Vector3.zero;
        if (Input.GetKey(KeyCode.UpArrow))
        {
            panMovement += Vector3.up * keyboardPanSpeed * Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            panMovement += Vector3.down * keyboardPanSpeed * Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            panMovement += Vector3.left * keyboardPanSpeed * Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            panMovement += Vector3.right * keyboardPanSpeed * Time.deltaTime;
        }

        OnDragChange(-panMovement);
    }

    #endregion

    private void UpdateForDevice()
    {
        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Began)
            {
                // Touches that begin over UI are never tracked, so their later phases are ignored.
                // A repeated Began for a known fingerId replaces its record without adding a
                // second entry to fids.
                if (!IsPointerOverUI(t.position))
                {
                    var ct = new ComplexTouch();
                    ct.touch = t;
                    ct.tp_pos = t.position;
                    ct.fingerID = t.fingerId;
                    ct.tp_time = Time.time;
                    if (!cts.ContainsKey(t.fingerId))
                    {
                        cts.Add(t.fingerId, ct);
                        fids.Add(t.fingerId);
                    }
                    else
                    {
                        cts[t.fingerId] = ct;
                    }
                }
            }
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                // Ended and cancelled touches are dropped from both collections, so a lifted
                // finger never drives pinch or drag.
                if (cts.ContainsKey(t.fingerId))
                {
                    var ct = cts[t.fingerId];
                    var deltaDis = ((Vector2)ct.tp_pos - t.position).magnitude;
                    var deltaTime = (Time.time - ct.tp_time);
                    var moveThreshold = Screen.height * 0.1f;
                    if (deltaDis <= moveThreshold && deltaTime <= 0.15f)
                    {
                        Vector3 mp = t.position;
                        mp.z = Camera.main.transform.position.z * -1;
                    }

                    cts.Remove(t.fingerId);
                    fids.Remove(t.fingerId);
                }
            }
            else
            {
                if (cts.ContainsKey(t.fingerId))
                {
                    cts[t.fingerId].touch = t;
                }
            }
        }

        // Exactly two tracked fingers pinch and skip dragging, exactly one drags, and three or
        // more do nothing.
        if (cts.Count == 2)
        {
            UpdatePinch();
            return;
        }

        if (cts.Count == 1)
        {
            UpdateDrag();
        }
    }

    #region pinch zoom

    void UpdatePinch()
    {
        Touch tA = cts[fids[0]].touch;
        Touch tB = cts[fids[1]].touch;

        Vector2 camAOld = tA.position - tA.deltaPosition;
        Vector2 camBOld = tB.position - tB.deltaPosition;
        float distanceOld = (camAOld - camBOld).magnitude;
        float distanceCurrent = (tA.position - tB.position).magnitude;

        // The previous finger distance minus the current one: spreading the fingers gives a
        // negative delta and zooms in. Going from 200 to 250 px gives a delta of -50, which
        // shrinks size 8 by 8 * 0.4 = 3.2; the clamp then lifts the result to cam_size_min.
        float delta = distanceOld - distanceCurrent;

        OnPinchChange(delta);
    }

    void UpdateDrag()
    {
        Touch t = cts[fids[0]].touch;
        Vector3 touchPos = t.position;
        touchPos.z = Camera.main.transform.position.z * -1;
        Vector3 posCurrent = Camera.main.ScreenToWorldPoint(touchPos);

        // The previous position is rebuilt from deltaPosition, so the pan uses only this frame's
        // movement.
        Vector3 oldTouch = t.position - t.deltaPosition;
        oldTouch.z = Camera.main.transform.position.z * -1;
        Vector3 posOld = Camera.main.ScreenToWorldPoint(oldTouch);

        Vector3 deltaRevPos = posCurrent - posOld;
        OnDragChange(deltaRevPos);
    }

    #endregion

    #endregion

    #region general input

    public List<GraphicRaycaster> grs = new List<GraphicRaycaster>();
    List<RaycastResult> results = new List<RaycastResult>();
    Vector3 screen_pos_tap;
    float time_tap;
    float time_last_tap;
    Vector3 pos_last_tap;
    bool md_on_ground = false;

    void UpdateTapInput()
    {
        // md_on_ground marks that the press began on the map rather than on UI or an equipment
        // location; long taps require it.
        if (Input.GetMouseButtonDown(0))
        {
            if (!IsPointerOverUI(Input.mousePosition) && IsPointerOverEqLocation(Input.mousePosition) == null)
            {
                md_on_ground = true;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (!IsPointerOverUI(Input.mousePosition))
            {
                var elapseTime = Time.time - time_tap;

                float delta = (screen_pos_tap - Input.mousePosition).magnitude;
                var moveThreshold = Screen.height * 0.1f;

                // A release within 10% of the screen height and at most 0.2 s is a tap. Within the
                // same distance and held at least 0.4 s, it is a long tap. Releases between 0.2
                // and 0.4 s, or farther away, do nothing.
                if (delta < moveThreshold && elapseTime <= 0.2f)
                {
                    STG.self.ui.heromenu_manager.DeSelectButton();
                    var wp = STG.getMouseWP();
                    // In selecting mode the tap goes only to callback_selector, if one is set, and
                    // no tap or double-tap event fires.
                    if (STG.self.selecting)
                    {
                        if (STG.self.callback_selector != null)
                        {
                            STG.self.callback_selector(wp);
                        }
                    }
                    else
                    {
                        if (IsPointerOverEqLocation(Input.mousePosition) == null)
                        {
                            STG.self.SelectButton(null);
                            // A double tap needs the previous tap or long tap to be under 0.3 s
                            // ago and within a squared world distance of 0.2, about 0.45 units.
                            if ((Time.time - time_last_tap < 0.3f) &&
                                (wp - pos_last_tap).sqrMagnitude < 0.2f)
                                STG.self.OnDoubleTap(wp);
                            else
                                STG.self.OnTap(wp);
                            pos_last_tap = wp;
                            time_last_tap = Time.time;
                            SingletonCMN<SFX>.self.Play(SFX.lib.ac_stg_cmd, SoundChannel.UI);
                        }
                    }
                }
                else if (delta < moveThreshold && elapseTime >= 0.4f && !STG.self.selecting &&
                         IsPointerOverEqLocation(Input.mousePosition) == null && md_on_ground)
                {
                    var wp = STG.getMouseWP();
                    STG.self.OnLongTap(wp);
                    pos_last_tap = wp;
                    time_last_tap = Time.time;
                    SingletonCMN<SFX>.self.Play(SFX.lib.ac_stg_cmd, SoundChannel.UI);
                }

                md_on_ground = false;
            }
        }

        // The press point and time are recorded here, after the release check, and only for
        // presses off UI and equipment locations.
        if (Input.GetMouseButtonDown(0))
        {
            if (!IsPointerOverUI(Input.mousePosition) && IsPointerOverEqLocation(Input.mousePosition) == null)
            {
                screen_pos_tap = Input.mousePosition;
                time_tap = Time.time;
            }
        }
    }

    public Vector3 GetWPosFromSPos(Vector3 spos)
    {
        // Puts the point at the camera's distance from the z=0 plane, so for a camera at z -10
        // facing +z the screen point maps onto z 0.
        spos.z = Camera.main.transform.position.z * -1;
        return Camera.main.ScreenToWorldPoint(spos);
    }

    public bool IsPointerOverUI(Vector2 screen_pos)
    {
        // Positions outside the screen count as not over UI. Each raycaster in grs is tried in
        // turn and the first hit ends the search; the shared results list avoids a new allocation
        // on each call.
        if (screen_pos.x < 0 || screen_pos.y < 0 || screen_pos.x > Screen.width || screen_pos.y > Screen.height)
        {
            return false;
        }

        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = screen_pos;
        results.Clear();
        foreach (var gr in grs)
        {
            gr.Raycast(ped, results);
            if (results.Count > 0)
            {
                return true;
            }
        }

        return false;
    }

    public GameObject IsPointerOverEqLocation(Vector2 screen_pos)
    {
        return null;
    }

    /// <summary>
    /// State of the mouse path in UpdateForDebug: whether a camera drag is active, when it started,
    /// the long-press flags, and the object being dragged.
    /// </summary>
    private bool debug_dragging = false;
    private float debug_tp_time;
    private bool debug_long = false;
    private bool debug_long_moved = false;
    private GameObject debug_drag_location;

    #endregion
}
