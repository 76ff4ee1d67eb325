/*
 * Init loads a resource bar prefab named after the level's hero, falls back to the DEFAULT prefab,
 * creates it under con_hero_data and keeps its component.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class STGUI_TOP : MonoBehaviour
{
	public UI_STG_DEBUG_INFO debug_info;
	public GameObject con_hero_data;
	public UI_STG_TOP_RES_GENERAL res_bar;

	public void Init()
	{
		GameObject res_bar_tp = Resources.Load<GameObject>("top_res_" + STG.level_data.cpscript.heroData.sd_hero.name);
		if (res_bar_tp == null)
		{
			res_bar_tp = Resources.Load<GameObject>("top_res_DEFAULT");
		}
		GameObject go = GameObject.Instantiate(res_bar_tp, con_hero_data.transform);
		res_bar = go.GetComponent<UI_STG_TOP_RES_GENERAL>();
	}
}
