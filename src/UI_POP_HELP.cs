/*
 * Help window that turns link keys into display names and into sprites loaded from Resources under
 * "Help/". On first show it builds one button per key in pages. Showing pauses STG under
 * "POP_HELP" and hiding releases that pause. ShowPage swaps the image and moves the highlight to
 * the matching button.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_POP_HELP : UI_WINDOW
{
	public List<string>pages;
	/// <summary>
	/// Unknown keys return an empty string, which leaves that button's label blank.
	/// </summary>
	public static string GetHelpDisplayName(string link_name){
		switch(link_name)
		{
			case "CAM": return "镜头控制";
			case "RES_TYPE": return "资源类型";
			case "COMMAND_ARMY": return "指挥部队";
			case "MONSTER_BASE": return "怪物基地";
			case "RES_NODES": return "资源节点";
			case "RES_BIG": return "资源塔";
			case "GHP": return "基地与能量护盾";
			case "CMD_TROOP": return "训练部队";
			case "CMD_BD": return "建造建筑";
			case "CMD_SKILL": return "释放技能";
			case "STATION": return "单位驻守";
			case "SOUL": return "残骸";
			case "POP": return "人口 电力 工程点";
			case "HERO": return "英雄";
			case "HERO_LEVELUP": return "英雄升级";
			case "ATTACK_WAVE": return "攻击波次";
			case "RECOVER": return "生命值 护盾 防御值";
			case "CHEST": return "资源宝箱";
			case "TELEPORT": return "传送";
			case "SHD_UNIT": return "单位护盾";
			case "BIG_BOX": return "时空宝箱";
			case "UNIT_ENG": return "单位能量";
		}
		return "";
	}

	public static Sprite GetHelpIcon(string link_name){
		return Resources.Load<Sprite>("Help/ICON_" + link_name);
	}
	/// <summary>
	/// For example "CAM" loads "Help/CAM". A missing sprite yields null.
	/// </summary>
	public static Sprite GetHelpSp(string link_name){
		return Resources.Load<Sprite>("Help/" + link_name);
	}

	public GameObject tp_btn;
	public Transform con_btns;
	private List<GameObject> btns;
	public Image img;

	private MulSp last_msp;
	private MulColor last_mc;
	/// <summary>
	/// The inited guard builds the buttons only once. Each button is named after its key so that
	/// ShowPage can find it.
	/// </summary>
	private void Init(){
		if(inited)
			return;
		inited = true;
		btns = new List<GameObject>();
		foreach(var name in pages){
			var btn = Instantiate(tp_btn, con_btns);
			btn.SetActive(true);
			btn.GetComponentInChildren<TextMeshProUGUI>().text = GetHelpDisplayName(name);
			btn.name = name;
			// The foreach variable is fresh on each iteration, so each button opens its own page.
			btn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=>{
				ShowPage(name);
				SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI, true);
			});
			btns.Add(btn);
		}
	}
	private bool inited = false;
	public override void Show(bool sfx = true){
		base.Show(sfx);
		Init();
		if(STG.self != null)
			STG.self.Pause("POP_HELP");
		// Requires pages to hold at least one key.
		ShowPage(pages[0]);
	}

	/// <summary>
	/// The key need not appear in pages; then no button is highlighted, though the previous
	/// highlight is still cleared.
	/// </summary>
	public void Show(string link_name){
		base.Show(true);
		Init();
		if(STG.self != null)
			STG.self.Pause("POP_HELP");
		ShowPage(link_name);
	}

	private void ShowPage(string link_name){
		img.sprite = GetHelpSp(link_name);
		// Index 0 is used here as the plain state and index 1 as the highlight.
		if(last_msp != null)last_msp.setSprite(0, false);
		if(last_mc != null)last_mc.setColor(0);
		foreach(var btn in btns)
		{
			if(btn.name == link_name){
				var msp = btn.GetComponentInChildren<MulSp>();
				// Each page button must contain a MulSp and a MulColor.
				msp.setSprite(1, false);
				last_msp = msp;
				var mc = btn.GetComponentInChildren<MulColor>();
				mc.setColor(1);
				last_mc = mc;
				break;
			}
		}
	}

	/// <summary>
	/// Releases the pause requested under the same key in Show.
	/// </summary>
	public override void Hide(bool sfx = true){
		base.Hide(sfx);
		if(STG.self != null)
			STG.self.UnPause("POP_HELP");
	}
}
