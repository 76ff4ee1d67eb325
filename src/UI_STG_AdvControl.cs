/*
 * Mirrors the command state in two labels each frame and routes button clicks to STG.self.command.
 * The formation label shows the lock state, and the retreat label appends the retreatable count
 * only when it is positive; 3 gives "(3)" after the label.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_STG_AdvControl : MonoBehaviour
{
	public TextMeshProUGUI txt_formation;

	public TextMeshProUGUI txt_retreat;

	public void Update()
	{
		txt_formation.text = "阵型:" + (STG.self.command.lock_formation_dir ? "锁定" : "未锁定");
		int retreatable = STG.self.command.GetRetreatable();
		if (retreatable > 0)
		{
			txt_retreat.text = "伤员撤退(" + retreatable + ")";
		}
		else
		{
			txt_retreat.text = "伤员撤退";
		}
	}

	public void OnClk_SwitchFormation()
	{
		// Flips the lock flag; Update picks up the new text on the next frame.
		STG.self.command.lock_formation_dir = !STG.self.command.lock_formation_dir;
	}

	public void OnClk_DamagedRetreat()
	{
		STG.self.command.DamagedRetreat();
	}

	public void OnClk_HalfStation()
	{
		STG.self.command.LeaveHalf();
	}
}
