/*
 * Shows icons for the level's global effects. Update refreshes them at least once per second of
 * game time, or at once when the effect host is flagged dirty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_STG_GLOBAL_EFFECT : MonoBehaviour
{
	public GameObject tp_icon;

	public List<UI_STG_EFFECT_ICON> icons = new List<UI_STG_EFFECT_ICON>();

	private float timer;

	private void Update()
	{
		timer += STG.game_delta_time;
		if (!(timer < 1f) || STG.level_data.cpscript.effect_host.dirty)
		{
			timer = 0f;
			UpdateEffect();
		}
	}

	private void UpdateEffect()
	{
		// Clears the flag first, so each change causes one refresh.
		STG.level_data.cpscript.effect_host.dirty = false;
		foreach (UI_STG_EFFECT_ICON icon in icons)
		{
			icon.gameObject.SetActive(value: false);
		}
		// Icon objects are pooled: all are hidden, then one per effect is shown and rendered, and
		// new ones are created only when the list is short. With 5 icons and 3 effects, icons 0–2
		// show and 3–4 stay hidden.
		for (int i = 0; i < STG.level_data.cpscript.effect_host.effects_with_icons.Count; i++)
		{
			if (icons.Count <= i)
			{
				UI_STG_EFFECT_ICON component = UnityEngine.Object.Instantiate(tp_icon, base.transform).GetComponent<UI_STG_EFFECT_ICON>();
				icons.Add(component);
			}
			icons[i].gameObject.SetActive(value: true);
			icons[i].Render(STG.level_data.cpscript.effect_host.effects_with_icons[i]);
		}
	}
}
