/*
 * Runs a tutorial level as a chain of staged steps. PrepareLevel sets up gates, region triggers, a
 * resource node and a hero cage, and locks the bottom command categories. StartLevel swaps in a
 * tutorial heal skill, spawns drop pods and plays the intro. Each later step starts from an event:
 * a region entered, a unit group wiped out, a node cleared, a unit unstationed or a skill cast.
 * Its handler reports TutProgress steps 0 through 10 and usually runs a coroutine that freezes
 * input, pans the camera, shows localized dialogue, then opens the next gate or shows the next
 * region trigger. Losing every command unit loses the level, and killing the boss group wins it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelData_Tutorial_First : LevelData_Tutorial_Base
{
	public override void PrepareLevel()
	{
		base.PrepareLevel();
		this.tut_ind = 0;
		// Runs on every unit death, including enemies. The dying unit may still be in the command
		// list, so it is subtracted first. Example: one command unit left and it dies, so the
		// count is 1, the unit is contained, num becomes 0 and the level is lost.
		STG.self.unit_manager.EVENT_UNIT_DIE += delegate(STG_Unit u)
		{
			int num = STG.self.command.units.Count;
			if (STG.self.command.units.Contains(u))
			{
				num--;
			}
			if (num == 0)
			{
				this.LevelLose(null);
			}
		};
		STG.self.ui.minimap.btn_base.gameObject.SetActive(false);
		// Gates open one per step: GATE1 after MOVE_TO, GATE2 after the resource node is cleared,
		// GATE3 after the first unstation, GATE4 after the grenade cast, GATE5 when GROUP2 dies,
		// and GATE6 after the heal cast.
		this.SetupGate("GATE1");
		this.SetupGate("GATE2");
		this.SetupGate("GATE3");
		this.SetupGate("GATE4");
		this.SetupGate("GATE5");
		this.SetupGate("GATE6");
		this.HideActor("MARK_HERO_SKILL");
		// Must be created before Init_Res_1, which adds to this list.
		this.nodes = new List<MapNode>();
		this.dic_region_trigger = new Dictionary<string, RegionTrigger>();
		// The prefab is loaded once and cloned for each REGION point. Dictionary.Add throws on a
		// duplicate point name. Later steps index this dictionary by fixed names, so the map
		// design must contain MOVE_TO, ATK_DROP, RESCUSE_HERO, HERO_SKILL, HEAL and NEAR_BOSS.
		GameObject original = Resources.Load<GameObject>("RegionTrigger");
		foreach (MapDesignPos mapDesignPos in this.map_design.points)
		{
			if (mapDesignPos.type == MapEdPointType.REGION)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
				gameObject.transform.position = mapDesignPos.pos;
				RegionTrigger component = gameObject.GetComponent<RegionTrigger>();
				component.SetUp(mapDesignPos.name, mapDesignPos.radius);
				this.dic_region_trigger.Add(mapDesignPos.name, component);
			}
		}
		this.Init_Res_1();
		this.Init_Hero_Cage();
		base.GetUnitGroup("GROUP1").EVENT_ALL_DIE += this.OnUnitGroupDie_1;
		this.GetUnitGroup("GROUP2").EVENT_ALL_DIE += this.OnUnitGroupDie_2;
		this.GetUnitGroup("GROUP_BOSS").EVENT_ALL_DIE += this.OnUnitGroupDie_BOSS;
		// Applies a SET modifier of 0 to the freeDrop value of each of the hero's commands.
		foreach (EqCmd eqCmd in this.temp_hero.dic_cmd.Values)
		{
			eqCmd.freeDrop.CreateMod(ModAction.SET, 0f, null);
		}
		// All four categories start locked; only SKILL is unlocked later, when the HERO_SKILL zone
		// is entered.
		STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.TROOP);
		STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.BD);
		STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.SKILL);
		STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.ITEM);
	}

	public override void StartLevel()
	{
		base.StartLevel();
		// hero_skill_2 holds this tutorial variant until Proc_HEAL reassigns it from ShowCmd.
		this.hero_skill_2 = EqCmd.CreateFromString("S_HARDCORE_HEAL_TUT", CmdPurpose.HERO_MAIN);
		this.temp_hero.ReplaceCMD(this.temp_hero.dic_cmd["S_HARDCORE_HEAL"], this.hero_skill_2);
		// Everything is hidden here; individual commands are revealed later through ShowCmd.
		this.HideAllCmd();
		// Every pod spawns units when it dies, but only the first pod in the list advances the
		// tutorial. The list must not be empty, or list[0] throws.
		List<STG_Unit> list = this.CreateDrop_Tut(this.GetNodeByType(MapEdPointType.DROP), true);
		foreach (STG_Unit stg_Unit in list)
		{
			stg_Unit.EVENT_Die += this.On_DropPod_Die_GenUnit;
		}
		list[0].EVENT_Die += this.On_DropPod_Die_Event;
		this.OnLevelInit();
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 0, base.GetStepTime(0, true));
	}

	/// <summary>
	/// Names not matched below are ignored after the base call runs.
	/// </summary>
	public override void OnRegionTrigger(string name)
	{
		base.OnRegionTrigger(name);
		if (!(name == "MOVE_TO"))
		{
			if (!(name == "ATK_DROP"))
			{
				if (name == "RESCUSE_HERO")
				{
					this.OnEnterZone_RESCUSE_HERO();
					return;
				}
				if (name == "HERO_SKILL")
				{
					this.OnEnterZone_HERO_SKILL();
					return;
				}
				if (name == "HEAL")
				{
					this.OnEnterZone_HEAL();
					return;
				}
				if (!(name == "NEAR_BOSS"))
				{
					return;
				}
				this.OnEnterZone_NEAR_BOSS();
				return;
			}
		}
		else
		{
			this.OnEnterZone_MOVE_TO();
			return;
		}
		// Reached only when name is "ATK_DROP", because that branch falls out of the nested
		// checks.
		this.OnEnterZone_ATK_DROP();
	}

	public void Init_Res_1()
	{
		// GetPosByName returns a nullable, so .Value throws if the map has no RES_1 point. The
		// position is snapped to the grid, and enemy_force_mul is set to 0.
		Node_Resource node_Resource = new Node_Resource
		{
			pos = STG.toGrid(this.GetPosByName("RES_1").Value),
			sd_node = (SDBase<SD_Node>.dic["RES_NODE_NO_ENEMY_STANDARD"] as SD_Node),
			tag = "RES_METAL",
			leveldata = this,
			enemy_force_mul = 0f
		};
		// The node is registered in nodes before OnPrepare runs.
		this.nodes.Add(node_Resource);
		node_Resource.OnPrepare();
	}

	public void Init_Hero_Cage()
	{
		// Spawns the cage as a MONSTER unit at the HERO point. The hero is released only when its
		// death fully ends (EVENT_DieEnd).
		STG_Unit stg_Unit = STG_Unit.CreateUnit(SDBase<SD_UNIT>.dic["HERO_CAGE"], Fraction.MONSTER, this.GetPosByName("HERO").Value);
		stg_Unit.EVENT_DieEnd += this.OnHeroCageDie;
	}

	public void OnLevelInit()
	{
		// Every PLAYER_INIT unit is unstationed before the intro coroutine starts.
		foreach (STG_Unit stg_Unit in this.GetUnitGroup("PLAYER_INIT").units)
		{
			stg_Unit.UnStation();
		}
		base.StartCoroutine(this.Proc_Start(), null, true);
	}

	/// <summary>
	/// Intro: movie mode and camera on START, then after the 2f pause it shows the MOVE_TO trigger,
	/// the first goal the player must reach.
	/// </summary>
	private IEnumerator Proc_Start()
	{
		STG.self.ui.SetMovieState(true, true);
		STG.self.cam.LookAt(this.GetPosByName("START").Value);
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_support", true), -1f);
		yield return 2f;
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_go", true), null);
		this.dic_region_trigger["MOVE_TO"].ShowUp();
		STG.self.ui.SetMovieState(false, true);
		yield break;
	}

	private void OnEnterZone_MOVE_TO()
	{
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 1, base.GetStepTime(0, true));
		base.StartCoroutine(this.Proc_MOVE_END(), null, true);
	}

	/// <summary>
	/// Input stays off from the start of the sequence until after the camera has returned. The
	/// revealer at BATTLE_1 permanently clears fog in a 2.5 radius.
	/// </summary>
	private IEnumerator Proc_MOVE_END()
	{
		STG.self.ui.SetMovieState(true, true);
		STG.self.input.enabled = false;
		Vector2 original_cam_pos = STG.self.cam.transform.position;
		Vector2 pos = this.GetPosByName("BATTLE_1").Value;
		STG.self.cam.LookAt(pos, 0.5f, null);
		STG.self.fow.AddPermenentRevealer(pos, 2.5f);
		yield return 0.5f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_kill_enemy", true), -1f);
		yield return 3f;
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_kill_enemy", true), null);
		STG.self.cam.LookAt(original_cam_pos, 0.5f, null);
		this.OpenGate("GATE1");
		yield return 0.5f;
		STG.self.input.enabled = true;
		STG.self.ui.SetMovieState(false, true);
		yield break;
	}

	private void OnUnitGroupDie_1(STG_Unit u)
	{
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 2, base.GetStepTime(0, true));
	}

	public override void OnNodeCleard(MapNode node)
	{
		base.OnNodeCleard(node);
		// The only resource node this level creates is RES_1, so clearing it is what drives the
		// Battle 1 ending.
		if (node is Node_Resource)
		{
			base.StartCoroutine(this.Proc_Battle_1_End(), null, true);
		}
	}

	/// <summary>
	/// After control returns to the player, a further 4f pause passes before GATE2 opens, the
	/// ATK_DROP trigger appears and step 3 is reported.
	/// </summary>
	private IEnumerator Proc_Battle_1_End()
	{
		STG.self.ui.SetMovieState(true, true);
		STG.self.input.enabled = false;
		Vector2 original_cam_pos = STG.self.cam.transform.position;
		yield return 1f;
		STG.self.fow.AddPermenentRevealer(this.GetPosByName("RES_1").Value, 2.5f);
		STG.self.cam.LookAt(this.GetPosByName("RES_1").Value, 0.5f, null);
		yield return 0.5f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_res_bd", true), -1f);
		yield return 3f;
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_res_bd", true), null);
		STG.self.cam.LookAt(original_cam_pos, 0.5f, null);
		yield return 0.5f;
		STG.self.input.enabled = true;
		STG.self.ui.SetMovieState(false, true);
		yield return 4f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_recover", true), -1f);
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_go", true), null);
		this.OpenGate("GATE2");
		this.dic_region_trigger["ATK_DROP"].ShowUp();
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 3, base.GetStepTime(0, true));
		yield break;
	}

	private void OnEnterZone_ATK_DROP()
	{
		base.StartCoroutine(this.Proc_OnEnterZone_ATK_DROP(), null, true);
	}

	private IEnumerator Proc_OnEnterZone_ATK_DROP()
	{
		// The camera position is captured before the pan so it can be restored afterwards.
		Vector2 original_cam_pos = STG.self.cam.transform.position;
		STG.self.ui.SetMovieState(true, true);
		STG.self.input.enabled = false;
		STG.self.cam.LookAt(this.GetPosByName("DROP1").Value, 0.5f, null);
		STG.self.fow.AddPermenentRevealer(this.GetPosByName("DROP1").Value, 2.5f);
		yield return 0.5f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_atk_drop", true), -1f);
		yield return 3f;
		STG.self.cam.LookAt(original_cam_pos, 0.3f, null);
		yield return 0.3f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_kill_drop", true), -1f);
		STG.self.ui.SetMovieState(false, true);
		STG.self.input.enabled = true;
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_kill_drop", true), null);
		yield break;
	}

	private void On_DropPod_Die_Event(STG_Unit obj)
	{
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 4, base.GetStepTime(0, true));
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_take_unit", true), -1f);
		// Step 5 waits until any unit is unstationed, reported through the global event.
		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_UNSTATION += this.OnUnitUnstation_DropPod1;
	}

	private void OnUnitUnstation_DropPod1(STG_Unit obj)
	{
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 5, base.GetStepTime(0, true));
		// Unsubscribes at once, so step 5 and GATE3 happen only for the first unstation.
		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_UNSTATION -= this.OnUnitUnstation_DropPod1;
		base.StartCoroutine(this.proc_OnUnitUnstation_DropPod1(), null, true);
	}

	private IEnumerator proc_OnUnitUnstation_DropPod1()
	{
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_go", true), null);
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_continue_go", true), -1f);
		yield return 1f;
		this.OpenGate("GATE3");
		this.dic_region_trigger["RESCUSE_HERO"].ShowUp();
		yield break;
	}

	private void OnEnterZone_RESCUSE_HERO()
	{
		base.StartCoroutine(this.Proc_Rescuse_Hero(), null, true);
	}

	/// <summary>
	/// Only explains the rescue; progress happens when the cage dies, in OnHeroCageDie.
	/// </summary>
	private IEnumerator Proc_Rescuse_Hero()
	{
		STG.self.ui.SetMovieState(true, true);
		STG.self.input.enabled = false;
		Vector2 original_cam_pos = STG.self.cam.transform.position;
		STG.self.cam.LookAt(this.GetPosByName("HERO").Value, 1f, null);
		STG.self.fow.AddPermenentRevealer(this.GetPosByName("HERO").Value, 2.5f);
		yield return 1f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_rescue_hero", true), -1f);
		yield return 3f;
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_rescue_herro", true), null);
		STG.self.cam.LookAt(original_cam_pos, 1f, null);
		STG.self.input.enabled = true;
		STG.self.ui.SetMovieState(false, true);
		yield return 1f;
		yield break;
	}

	/// <summary>
	/// The hero spawns at the cage's position without the drop effect. The flag is set before
	/// AddCmdHeroUnit and cleared right after, so later hero spawns use the effect again. The casts
	/// assume cmd_hero_unit is an EqCmd_HERO.
	/// </summary>
	public void OnHeroCageDie(STG_Unit u)
	{
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 6, base.GetStepTime(0, true));
		(this.temp_hero.cmd_hero_unit as EqCmd_HERO).sp_dont_use_drop_fx = true;
		(this.temp_hero.cmd_hero_unit as EqCmd_HERO).sp_create_pos = u.transform.position;
		STG.self.AddCmdHeroUnit(this.temp_hero.cmd_hero_unit);
		(this.temp_hero.cmd_hero_unit as EqCmd_HERO).sp_dont_use_drop_fx = false;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_rescue_suc", true), -1f);
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_go", true), null);
		this.dic_region_trigger["HERO_SKILL"].ShowUp();
	}

	/// <summary>
	/// Shows the grenade command and makes sure it has at least one full charge. If the command is
	/// absent, GATE4 opens at once, so the level does not wait for a cast that cannot happen.
	/// </summary>
	private void OnEnterZone_HERO_SKILL()
	{
		this.original_cam_pos_hero_skill = STG.self.cam.transform.position;
		STG.self.cam.LookAt(this.GetPosByName("BATTLE_3").Value, 0.3f, null);
		STG.self.fow.AddPermenentRevealer(this.GetPosByName("BATTLE_3").Value, 2.5f);
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_use_skill", true), -1f);
		this.hero_skill_1 = this.ShowCmd("S_HARDCORE_GRENADE_A");
		this.ShowActor("MARK_HERO_SKILL");
		// Example: with charges at 0.4, one AddCharge is applied; at 1 or more, nothing is added.
		if (this.hero_skill_1 != null && this.hero_skill_1.charger.charges < 1f)
		{
			this.hero_skill_1.charger.AddCharge(false);
		}
		if (this.hero_skill_1 != null)
		{
			this.hero_skill_1.EVENT_SKILL_CAST += this.OnHeroSkillCast_1;
		}
		else
		{
			this.OpenGate("GATE4");
		}
		STG.self.ui.bottom_cmds.UnLockCate(UI_STG_BOTTOM.SHOW_MODE.SKILL);
		STG.self.ui.bottom_cmds.ChangeMode(UI_STG_BOTTOM.SHOW_MODE.SKILL);
		this.RingCMD(this.hero_skill_1);
	}

	public void OnHeroSkillCast_1(Vector2 pos)
	{
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 7, base.GetStepTime(0, true));
		// Unsubscribing makes step 7 and its coroutine run only for the first cast.
		this.hero_skill_1.EVENT_SKILL_CAST -= this.OnHeroSkillCast_1;
		this.StopRingCMD(this.hero_skill_1);
		base.StartCoroutine(this.Proc_OnHeroSkillCast(pos), null, true);
	}

	/// <summary>
	/// The camera goes to the hero, then to the cast point over 4f, before GATE4 opens and the
	/// marker is hidden.
	/// </summary>
	private IEnumerator Proc_OnHeroSkillCast(Vector2 skill_cast_pos)
	{
		STG.self.ui.SetMovieState(true, true);
		STG.self.input.enabled = false;
		STG.self.cam.LookAt(STG.self.hero_unit.GetBodyCenter(), 0.3f, null);
		yield return 1f;
		STG.self.cam.LookAt(skill_cast_pos, 4f, null);
		yield return 2f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_kill_remain_enemy", true), -1f);
		this.OpenGate("GATE4");
		this.HideActor("MARK_HERO_SKILL");
		STG.self.ui.SetMovieState(false, true);
		STG.self.input.enabled = true;
		yield break;
	}

	/// <summary>
	/// GROUP2 wiped out: GATE5 opens and the HEAL trigger appears.
	/// </summary>
	private void OnUnitGroupDie_2(STG_Unit obj)
	{
		this.OpenGate("GATE5");
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 8, base.GetStepTime(0, true));
		this.dic_region_trigger["HEAL"].ShowUp();
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_clean_enemy", true), -1f);
	}

	private void OnEnterZone_HEAL()
	{
		base.StartCoroutine(this.Proc_HEAL(), null, true);
	}

	private IEnumerator Proc_HEAL()
	{
		STG.self.ui.SetMovieState(true, true);
		STG.self.input.enabled = false;
		Vector2 reinforce_start = this.GetPosByName("REINFORCE_START").Value;
		Vector2 pos_HEAL = this.GetPosByName("HEAL").Value;
		// Spawns three damaged player fortress units within radius 2 of REINFORCE_START. Each is
		// stationed and sent to its own guard point within radius 2 of HEAL.
		for (int i = 0; i < 3; i++)
		{
			STG_Unit stg_Unit = STG.self.CreateUnitFromSD("T_HARDCORE_FORTRESS", reinforce_start + UnityEngine.Random.insideUnitCircle * 2f, Fraction.PLAYER);
			// Example: max_hp of 100 with a roll of 0.5 gives reduced_hp 50; the roll always lies
			// between 0.2 and 0.7 of max hp.
			stg_Unit.reduced_hp = stg_Unit.unit_data.max_hp.value * UnityEngine.Random.Range(0.2f, 0.7f);
			stg_Unit.SetAsStationed(0f);
			stg_Unit.unit_ai.guard_pos = pos_HEAL + UnityEngine.Random.insideUnitCircle * 2f;
			stg_Unit.move.MoveTo(stg_Unit.unit_ai.guard_pos);
		}
		STG.self.cam.LookAt(reinforce_start, 2f, null);
		yield return 2f;
		STG.self.cam.LookAt(pos_HEAL, 3f, null);
		yield return 3f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_find_troop", true), -1f);
		yield return 2f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_get_heal", true), -1f);
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_heal", true), null);
		// No null check follows, so ShowCmd must return the heal command here.
		this.hero_skill_2 = this.ShowCmd("S_HARDCORE_HEAL");
		this.hero_skill_2.EVENT_SKILL_CAST += this.OnHeroSkillCast_2;
		if (this.hero_skill_2.charger.charges < 1f)
		{
			this.hero_skill_2.charger.AddCharge(false);
		}
		this.RingCMD(this.hero_skill_2);
		STG.self.input.enabled = true;
		STG.self.ui.SetMovieState(false, true);
		yield break;
	}

	public void OnHeroSkillCast_2(Vector2 pos)
	{
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 9, base.GetStepTime(0, true));
		// Unsubscribing makes step 9 and the GATE6 sequence run only once.
		this.hero_skill_2.EVENT_SKILL_CAST -= this.OnHeroSkillCast_2;
		this.StopRingCMD(this.hero_skill_2);
		base.StartCoroutine(this.Proc_OnSkillCast_2(), null, true);
	}

	private IEnumerator Proc_OnSkillCast_2()
	{
		STG.self.ui.SetMovieState(true, true);
		STG.self.input.enabled = false;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_heal", true), -1f);
		yield return 0.5f;
		Vector2 gate = this.GetPosByName("GATE6").Value;
		STG.self.cam.LookAt(gate, 2f, null);
		yield return 2f;
		this.OpenGate("GATE6");
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_continue_go", true), -1f);
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_go", true), null);
		// The NEAR_BOSS trigger is made active but not shown, so the boss approach is detected
		// without a visible marker.
		this.dic_region_trigger["NEAR_BOSS"].SetActiveWithoutShowingUp();
		STG.self.ui.SetMovieState(false, true);
		STG.self.input.enabled = true;
		yield break;
	}

	private void OnEnterZone_NEAR_BOSS()
	{
		base.StartCoroutine(this.Proc_OnEnterZone_NEAR_BOSS(), null, true);
	}

	/// <summary>
	/// Input is disabled before movie mode starts. The camera returns after the boss reveal.
	/// </summary>
	private IEnumerator Proc_OnEnterZone_NEAR_BOSS()
	{
		STG.self.input.enabled = false;
		STG.self.ui.SetMovieState(true, true);
		Vector2 original_cam_pos = STG.self.cam.transform.position;
		STG.self.cam.LookAt(this.GetPosByName("BOSS").Value, 1f, null);
		STG.self.fow.AddPermenentRevealer(this.GetPosByName("BOSS").Value, 2.5f);
		yield return 1f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_find_enemy", true), -1f);
		yield return 4f;
		STG.self.cam.LookAt(original_cam_pos, 0.5f, null);
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "text_kill_enemy", true), null);
		yield return 0.3f;
		// Tops up both hero skills before the boss fight. hero_skill_1 stays null if the hero
		// has no grenade command.
		if (this.hero_skill_1 != null && this.hero_skill_1.charger.charges < 1f)
		{
			this.hero_skill_1.charger.AddCharge(false);
		}
		if (this.hero_skill_2.charger.charges < 1f)
		{
			this.hero_skill_2.charger.AddCharge(false);
		}
		STG.self.input.enabled = true;
		STG.self.ui.SetMovieState(false, true);
		yield break;
	}

	/// <summary>
	/// Reports step 10 immediately; the win itself comes after two 3f pauses in Proc_Level_Win_1.
	/// </summary>
	private void OnUnitGroupDie_BOSS(STG_Unit obj)
	{
		base.StartCoroutine(this.Proc_Level_Win_1(), null, false);
		SingletonCMN<TAManager>.self.TutProgress(this, 0, 10, base.GetStepTime(0, true));
	}

	protected IEnumerator Proc_Level_Win_1()
	{
		yield return 3f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_1", "dialogue_win", true), -1f);
		yield return 3f;
		this.LevelWin(null);
		yield break;
	}

	/// <summary>
	/// Keyed by REGION point name and filled once in PrepareLevel.
	/// </summary>
	public Dictionary<string, RegionTrigger> dic_region_trigger;

	/// <summary>
	/// Set when the HERO_SKILL zone is entered; it stays null if the hero has no
	/// S_HARDCORE_GRENADE_A command.
	/// </summary>
	private EqCmd hero_skill_1;

	/// <summary>
	/// First the tutorial heal from StartLevel, then the command returned by ShowCmd in Proc_HEAL.
	/// </summary>
	private EqCmd hero_skill_2;

	/// <summary>
	/// Written when the HERO_SKILL zone is entered.
	/// </summary>
	private Vector2 original_cam_pos_hero_skill;
}
