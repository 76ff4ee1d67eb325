/*
 * Plays command effects (projectiles, beams and effects anchored on command buttons) between
 * buttons, units and world positions, and recycles their objects. Each public method takes an
 * effect from a pool for its kind, or creates one; that also registers it in vfx_list. It then
 * calls SetData with the resource name, target, source and duration. Update ticks every registered
 * effect each frame, and once an effect sets tobedel it ends it and returns it to the pool for its
 * type. Methods that take an EqCmd look the button up in the bottom command bar and do nothing, or
 * return null, when no button comes back.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class STG_BtnAction : MonoBehaviour
{
	/// <summary>
	/// Default projectile resource. The parameter defaults below repeat this literal, so changing
	/// the constant alone does not change them.
	/// </summary>
	public const string PJT = "BULLET_H_HARDCORE";

	/// <summary>
	/// Default beam resource, likewise repeated as a literal in the LINE_* defaults.
	/// </summary>
	public const string LINE = "BEAM_B_LASER";

	/// <summary>
	/// Every effect that is playing. The Get_* methods add to it and Update removes from it.
	/// </summary>
	protected List<UI_CMD_VFX> vfx_list = new List<UI_CMD_VFX>();

	/// <summary>
	/// Finished projectiles waiting for reuse; Get_PJT takes from the front.
	/// </summary>
	protected List<UI_CMD_VFX_PJT> pjt_pool = new List<UI_CMD_VFX_PJT>();

	/// <summary>
	/// Finished beams, refilled by Release_VFX and drained by Get_LINE.
	/// </summary>
	protected List<UI_CMD_VFX_LINE> line_pool = new List<UI_CMD_VFX_LINE>();

	/// <summary>
	/// Finished button-anchored effects, refilled by Release_VFX and drained by Get_VEFFECT.
	/// </summary>
	protected List<UI_CMD_VFX_VEFFECT> vef_pool = new List<UI_CMD_VFX_VEFFECT>();

	/// <summary>
	/// Empties only the three pools. Effects still in vfx_list keep playing and go back into the
	/// pools when they finish.
	/// </summary>
	public void Init()
	{
		this.pjt_pool.Clear();
		this.line_pool.Clear();
		this.vef_pool.Clear();
	}

	public void Update()
	{
		// Walks backwards so RemoveAt(i) does not shift entries not yet visited. An effect is
		// ticked before its tobedel check, so it is ended and pooled in the same frame it flags
		// itself.
		for (int i = this.vfx_list.Count - 1; i >= 0; i--)
		{
			UI_CMD_VFX vfx = this.vfx_list[i];
			vfx.OnUpdate();
			if (vfx.tobedel)
			{
				vfx.End();
				Release_VFX(vfx);
				this.vfx_list.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Files a finished effect by its runtime type. An object of any other type goes to no pool,
	/// though Update still removes it from vfx_list.
	/// </summary>
	protected void Release_VFX(UI_CMD_VFX vfx)
	{
		if (vfx is UI_CMD_VFX_PJT)
		{
			this.pjt_pool.Add(vfx as UI_CMD_VFX_PJT);
		}
		else if (vfx is UI_CMD_VFX_LINE)
		{
			this.line_pool.Add(vfx as UI_CMD_VFX_LINE);
		}
		else if (vfx is UI_CMD_VFX_VEFFECT)
		{
			this.vef_pool.Add(vfx as UI_CMD_VFX_VEFFECT);
		}
	}

	public Transform GetBtnTransform(EqCmd eq)
	{
		return STG.self.ui.bottom_cmds.GetCMDBTN(eq);
	}

	/// <summary>
	/// Looks up the button for a command and pulses it, skipping silently when there is no button.
	/// </summary>
	public void DanceScale(EqCmd eq)
	{
		Transform btnTransform = this.GetBtnTransform(eq);
		if (!(btnTransform == null))
		{
			this.DanceScale(btnTransform);
		}
	}

	/// <summary>
	/// Pulses the button relative to the scale it has when called. It grows to 1.03x over 0.03s,
	/// then returns over 0.1s after a 0.03s delay. For example, 1 → 1.03 → 1 in 0.13s in total.
	/// </summary>
	public void DanceScale(Transform btn)
	{
		if (!(btn == null))
		{
			Vector3 localScale = btn.transform.localScale;
			btn.DOScale(localScale * 1.03f, 0.03f);
			btn.DOScale(localScale * 1f, 0.1f).SetDelay(0.03f);
		}
	}

	/// <summary>
	/// Fires a projectile from the button to the unit and pulses the button at launch; SetData
	/// takes the target before the source. Get_PJT only hands out UI_CMD_VFX_PJT objects, so the
	/// cast that attaches callBack succeeds.
	/// </summary>
	public void PJT_UI_TO_UNIT(EqCmd eq, STG_Unit unit, Action callBack = null, string vfx = "BULLET_H_HARDCORE", float time = 0.4f)
	{
		Transform btnTransform = this.GetBtnTransform(eq);
		if (!(btnTransform == null))
		{
			this.DanceScale(btnTransform);
			UI_CMD_VFX item = this.Get_PJT();
			item.SetData(vfx, unit, btnTransform, time);
			(item as UI_CMD_VFX_PJT).call_back += callBack;
		}
	}

	/// <summary>
	/// Same as PJT_UI_TO_UNIT, but aimed at a world position.
	/// </summary>
	public void PJT_UI_TO_WPOS(EqCmd eq, Vector3 wpos, Action callBack = null, string vfx = "BULLET_H_HARDCORE", float time = 0.4f)
	{
		Transform btnTransform = this.GetBtnTransform(eq);
		if (!(btnTransform == null))
		{
			this.DanceScale(btnTransform);
			UI_CMD_VFX item = this.Get_PJT();
			item.SetData(vfx, wpos, btnTransform, time);
			(item as UI_CMD_VFX_PJT).call_back += callBack;
		}
	}

	/// <summary>
	/// Fires a projectile from the unit to the button. The pulse is chained onto callBack, so the
	/// button reacts when the projectile's call_back runs rather than at launch.
	/// </summary>
	public void PJT_UNIT_TO_UI(EqCmd eq, STG_Unit unit, Action callBack = null, string vfx = "BULLET_H_HARDCORE", float time = 0.4f)
	{
		Transform btn = this.GetBtnTransform(eq);
		if (!(btn == null))
		{
			callBack += delegate
			{
				this.DanceScale(btn);
			};
			UI_CMD_VFX item = this.Get_PJT();
			item.SetData(vfx, btn, unit, time);
			(item as UI_CMD_VFX_PJT).call_back += callBack;
		}
	}

	/// <summary>
	/// Variants without a button never bail out early and never pulse anything.
	/// </summary>
	public void PJT_UNIT_TO_UNIT(STG_Unit target, STG_Unit source, Action callBack = null, string vfx = "BULLET_H_HARDCORE", float time = 0.4f)
	{
		UI_CMD_VFX item = this.Get_PJT();
		item.SetData(vfx, target, source, time);
		(item as UI_CMD_VFX_PJT).call_back += callBack;
	}

	public void PJT_UNIT_TO_WPOS(Vector3 target, STG_Unit source, Action callBack = null, string vfx = "BULLET_H_HARDCORE", float time = 0.4f)
	{
		UI_CMD_VFX item = this.Get_PJT();
		item.SetData(vfx, target, source, time);
		(item as UI_CMD_VFX_PJT).call_back += callBack;
	}

	public void PJT_WPOS_TO_UNIT(STG_Unit target, Vector3 source, Action callBack = null, string vfx = "BULLET_H_HARDCORE", float time = 0.4f)
	{
		UI_CMD_VFX item = this.Get_PJT();
		item.SetData(vfx, target, source, time);
		(item as UI_CMD_VFX_PJT).call_back += callBack;
	}

	public void PJT_WPOS_TO_WPOS(Vector3 target, Vector3 source, Action callBack = null, string vfx = "BULLET_H_HARDCORE", float time = 0.4f)
	{
		UI_CMD_VFX item = this.Get_PJT();
		item.SetData(vfx, target, source, time);
		(item as UI_CMD_VFX_PJT).call_back += callBack;
	}

	/// <summary>
	/// Like PJT_UNIT_TO_UI, but starting from a world position.
	/// </summary>
	public void PJT_WPOS_TO_UI(EqCmd eq, Vector3 wpos, Action callBack = null, string vfx = "BULLET_H_HARDCORE", float time = 0.4f)
	{
		Transform btn = this.GetBtnTransform(eq);
		if (!(btn == null))
		{
			callBack += delegate
			{
				this.DanceScale(btn);
			};
			UI_CMD_VFX item = this.Get_PJT();
			item.SetData(vfx, btn, wpos, time);
			(item as UI_CMD_VFX_PJT).call_back += callBack;
		}
	}

	/// <summary>
	/// Returns the beam so the caller keeps a handle on it; null means the button was missing and
	/// nothing was created.
	/// </summary>
	public UI_CMD_VFX LINE_UI_TO_UNIT(EqCmd eq, STG_Unit unit, string line_res = "BEAM_B_LASER", float time = 0.4f)
	{
		Transform btnTransform = this.GetBtnTransform(eq);
		if (btnTransform == null)
		{
			return null;
		}
		this.DanceScale(btnTransform);
		UI_CMD_VFX vfx = this.Get_LINE();
		vfx.SetData(line_res, unit, btnTransform, time);
		return vfx;
	}

	public UI_CMD_VFX LINE_UNIT_TO_UI(EqCmd eq, STG_Unit unit, string line_res = "BEAM_B_LASER", float time = 0.4f)
	{
		Transform btnTransform = this.GetBtnTransform(eq);
		if (btnTransform == null)
		{
			return null;
		}
		this.DanceScale(btnTransform);
		UI_CMD_VFX vfx = this.Get_LINE();
		vfx.SetData(line_res, btnTransform, unit, time);
		return vfx;
	}

	/// <summary>
	/// Both buttons must resolve or no beam is made, and neither button pulses.
	/// </summary>
	public UI_CMD_VFX LINE_UI_TO_UI(EqCmd eq1, EqCmd eq2, string line_res = "BEAM_B_LASER", float time = 0.4f)
	{
		Transform btnTransform = this.GetBtnTransform(eq1);
		Transform btnTransform2 = this.GetBtnTransform(eq2);
		if (btnTransform == null || btnTransform2 == null)
		{
			return null;
		}
		UI_CMD_VFX vfx = this.Get_LINE();
		vfx.SetData(line_res, btnTransform, btnTransform2, time);
		return vfx;
	}

	public UI_CMD_VFX LINE_UNIT_TO_UNIT(STG_Unit target, STG_Unit source, string line_res = "BEAM_B_LASER", float time = 0.4f)
	{
		UI_CMD_VFX vfx = this.Get_LINE();
		vfx.SetData(line_res, target, source, time);
		return vfx;
	}

	/// <summary>
	/// Places an effect on the button with no second endpoint; time is passed through to SetData
	/// unchanged.
	/// </summary>
	public UI_CMD_VFX VEFFECT_ON_UI(EqCmd eq, string vfx, float time = -1f)
	{
		Transform btnTransform = this.GetBtnTransform(eq);
		if (btnTransform == null)
		{
			return null;
		}
		UI_CMD_VFX effect = this.Get_VEFFECT();
		effect.SetData(vfx, btnTransform, null, time);
		return effect;
	}

	/// <summary>
	/// Reuses the oldest pooled projectile or creates one. Either way it is registered in vfx_list,
	/// so Update ticks it.
	/// </summary>
	protected UI_CMD_VFX Get_PJT()
	{
		UI_CMD_VFX vfx;
		if (this.pjt_pool.Count <= 0)
		{
			vfx = new UI_CMD_VFX_PJT();
		}
		else
		{
			vfx = this.pjt_pool[0];
			this.pjt_pool.RemoveAt(0);
		}
		this.vfx_list.Add(vfx);
		return vfx;
	}

	/// <summary>
	/// Same pooling as Get_PJT, for beams.
	/// </summary>
	protected UI_CMD_VFX Get_LINE()
	{
		UI_CMD_VFX vfx;
		if (this.line_pool.Count <= 0)
		{
			vfx = new UI_CMD_VFX_LINE();
		}
		else
		{
			vfx = this.line_pool[0];
			this.line_pool.RemoveAt(0);
		}
		this.vfx_list.Add(vfx);
		return vfx;
	}

	/// <summary>
	/// Same pooling as Get_PJT, for button-anchored effects.
	/// </summary>
	protected UI_CMD_VFX Get_VEFFECT()
	{
		UI_CMD_VFX vfx;
		if (this.vef_pool.Count <= 0)
		{
			vfx = new UI_CMD_VFX_VEFFECT();
		}
		else
		{
			vfx = this.vef_pool[0];
			this.vef_pool.RemoveAt(0);
		}
		this.vfx_list.Add(vfx);
		return vfx;
	}
}
