/*
 * Generic click, drag and box selection over scene objects of type T. OnMouseDown either grabs an
 * object under the cursor and enters DRAGGING, or starts a SEL_BOX. OnUpdate then moves every
 * selected object by the mouse offset or resizes the box, and OnMouseUp turns the box into a
 * selection and resets to NONE. Subclasses narrow the candidates through ObjectFilter and
 * total_objs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;


public class TOOL_ObjSelect<T> : ISLED_Tool where T : ISLED_Obj
{
	public enum SELECT_TOOL_STATE
	{
		NONE, DRAGGING, SEL_BOX
	}

	protected SELECT_TOOL_STATE tool_state;
	protected Vector3 mp_startDrag;

	protected List<T> m_total_objs = new List<T>();
	public virtual List<T> total_objs {
		get
		{
			return m_total_objs;
		}
		set
		{
			m_total_objs = value;
		}
	}
	public override void OnMouseDown()
	{
		base.OnMouseDown();
		var mp = GetObjUnderMouse(MapEd.self.ed_state);
		if (mp) //点到物体，进入拖拽状态
		{
			// Shift adds the hit object; without Shift a click on an unselected object replaces
			// the selection, while a click on one already selected keeps the whole selection so it
			// can be dragged together.
			if (Input.GetKey(KeyCode.LeftShift))
			{
				OnBeforeSelected(mp, true);
				MapEd.self.SelectObj(mp, true);
			}
			else if (!MapEd.self.selected_obj.Contains(mp))
			{
				OnBeforeSelected(mp);
				MapEd.self.SelectObj(mp);
			}

			tool_state = SELECT_TOOL_STATE.DRAGGING;
			mp_startDrag = MouseWP();

			// Start positions are stored so each frame applies the total offset from mp_startDrag
			// rather than summing small moves.
			foreach (var item in MapEd.self.selected_obj)
			{
				item.tempPos = item.transform.position;
			}
		}
		else
		{
			tool_state = SELECT_TOOL_STATE.SEL_BOX;
			mp_startDrag = MouseWP();
			MapEd.self.sel_box.gameObject.SetActive(true);
		}
	}

	protected virtual void OnBeforeSelected(T obj, bool add = false)
	{

	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		// Nothing moves or resizes while the pointer is over UI.
		if (Input.GetMouseButton(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
		{
			var mp = (Vector3)MouseWP();
			if (tool_state == SELECT_TOOL_STATE.DRAGGING)
			{
				foreach (var item in MapEd.self.selected_obj)
				{
					item.transform.position = item.tempPos + mp - mp_startDrag;

					item.OnRepos();
				}
			}
			else if (tool_state == SELECT_TOOL_STATE.SEL_BOX)
			{
				Vector3 mp_mid = (mp_startDrag + mp) * 0.5f;
				Vector3 size = mp - mp_startDrag;
				MapEd.self.sel_box.size = size;
				MapEd.self.sel_box.transform.position = mp_mid;
			}
		}
	}

	public override void OnMouseUp()
	{
		base.OnMouseUp();

		bool combo_keyshift = Input.GetKey(KeyCode.LeftShift);

		if (tool_state == SELECT_TOOL_STATE.SEL_BOX)
		{
			var mp = (Vector3)MouseWP();
			Vector3 size = mp - mp_startDrag;
			// Absolute sizes keep the bounds non-negative whichever way the box was dragged, and
			// the huge z makes depth irrelevant to the test.
			size.x = Mathf.Abs(size.x);
			size.y = Mathf.Abs(size.y);
			size.z = float.MaxValue;
			var bd = new Bounds();
			bd.center = (mp_startDrag + mp) * 0.5f;
			bd.size = size;

			List<ISLED_Obj> temp = new List<ISLED_Obj>();
			var cur_item = new Bounds();
			// Each candidate whose bound_size box, centred on its position, touches the drag box
			// is taken; Shift adds these to the current selection.
			foreach (var item in total_objs)
			{
				var array_item = item as ISLED_Obj;
				cur_item.center = array_item.transform.position;
				cur_item.size = array_item.bound_size;

				if (bd.Intersects(cur_item))
				{
					temp.Add(array_item);
				}
			}

			MapEd.self.SelectObj(temp, combo_keyshift);

			MapEd.self.sel_box.gameObject.SetActive(false);
		}

		tool_state = SELECT_TOOL_STATE.NONE;
	}

	protected virtual T GetObjUnderMouse(MapEd.ED_STATE edState)
	{
		var wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// A zero direction makes RaycastAll a point test at the cursor; the first hit with a T
		// component in the current editor state that passes ObjectFilter is returned.
		var point_mp_rayhit = Physics2D.RaycastAll(wp, Vector2.zero);
		foreach (var item in point_mp_rayhit)
		{
			if (item.collider != null)
			{
				var temp_obj = item.collider.GetComponent<T>();
				if (temp_obj != null && temp_obj.map_state == edState && ObjectFilter(temp_obj))
				{
					return temp_obj;
				}
			}
		}
		return null;
	}

	protected virtual bool ObjectFilter(T obj)
	{
		return true;
	}
}
