/*
 * Scripts a tutorial level with staged objectives. PrepareLevel sets the starting economy, builds
 * the map nodes, one region trigger and the gates. StartLevel launches a chain of coroutines and
 * command-event handlers, each reporting a (step, substep) pair to TAManager.TutProgress. Building
 * two population units unlocks the factory prompt, and the factory unlocks the tech prompt.
 * Clearing resource node 1 opens GATE_1; entering GATE_ZONE reveals the target, starts an assault
 * wave and later points to resource node 2. The level is won once the target node list is empty,
 * and every cutscene disables input before restoring it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelData_Tutorial_Third:LevelData_Tutorial_Base
{
	public override void PrepareLevel()
	{
		base.PrepareLevel();

		tut_ind=2;

		// Starting economy: 1000 metal, an energy cap of 0, a population cap of 5 and 3 builders.
		// InitCmnValues is called only after all four are assigned.
		STG.self.metal=1000;
		STG.self.max_eng=new SuperValue<float>(0);
		STG.self.max_pop=new SuperValue<float>(5);
		STG.self.builders=new SuperValue<float>(3);
		STG.self.InitCmnValues();

		// The node lists are reset before the Do* builders append to them, so nodes from an
		// earlier preparation are not carried over.
		nodes=new List<MapNode>();
		target_nodes.Clear();
		

		DoBaseNode();
		DoTargetNode();
		// The target node's enemy_force_mul is held at 0 while the resource, enemy and shop nodes
		// are built, and is set to 0.6 only afterward. Anything reading it during those builders
		// therefore sees 0.
		target_nodes[0].enemy_force_mul=0;
		DoResNodes();
		DoEnemyNodes();
		DoShopNode();
		target_nodes[0].enemy_force_mul=0.6f;


		CreateBox();
		CreateDrop_Tut(GetNodeByType(MapEdPointType.DROP));



		//区域触发器
		var rt_prefeb=Resources.Load<GameObject>("RegionTrigger");
		// Only the first REGION point gets a trigger, because the break stops the loop after one.
		// gate_trigger keeps it for Proc_StartWave and stays null if the design has no REGION
		// point.
		foreach (var p in map_design.points)
		{
			if(p.type==MapEdPointType.REGION)
			{
				var go=GameObject.Instantiate(rt_prefeb);
				go.transform.position=p.pos;
				var rt=go.GetComponent<RegionTrigger>();
				rt.SetUp(p.name,p.radius);
				gate_trigger=rt;
				break;
			}
		}



		// Hero registration, gate setup and marker hiding come last, after all nodes and the
		// trigger exist.
		STG.self.AddCmdHeroUnit(temp_hero.cmd_hero_unit);
		SetupGate("GATE_1");
		SetupGate("GATE_START_DOOR");
		HideActor("MARK_POP");
		HideActor("MARK_FACTORY");
	}
	public override void StartLevel()
	{
		base.StartLevel();
		StartCoroutine(Proc_Wait(),null,true);
		// Step 0, substep 0 marks the level start; steps 0 to 3 are reported as the objectives
		// advance.
		SingletonCMN<TAManager>.self.TutProgress(this,0,0,GetStepTime(0,true));
	}
	public override void OnRegionTrigger(string name)
	{
		base.OnRegionTrigger(name);
		if(name=="GATE_ZONE")
		{
			StartCoroutine(Proc_OnEnterGateZone(),null,true);
		}
	}
	RegionTrigger gate_trigger;

	MapNode node_res_1;
	MapNode node_res_2;
	public void DoResNodes()
	{
		// GetPosByName returns a nullable position, so .Value throws InvalidOperationException if
		// "RES_1" or "RES_2" is missing from the map design.
		node_res_1=new Node_Resource(){pos=STG.toGrid(GetPosByName("RES_1").Value),sd_node=SDBase<SD_Node>.dic["RES_NODE_NO_ENEMY_STANDARD"],leveldata=this};
		nodes.Add(node_res_1);
		node_res_1.OnPrepare();
		node_res_1.core_unit.EVENT_Die+=(u)=>{};
		// The cleared flags are reset here so that OnNodeCleard runs each resource node's handler
		// at most once.
		node_res_1_cleared=false;

		node_res_2=new Node_Resource(){pos=STG.toGrid(GetPosByName("RES_2").Value),sd_node=SDBase<SD_Node>.dic["RES_NODE_NO_ENEMY_STANDARD"],leveldata=this};
		nodes.Add(node_res_2);
		node_res_2.OnPrepare();
		node_res_2.core_unit.EVENT_Die+=(u)=>{};
		node_res_2_cleared=false;
	}
	public void DoShopNode()
	{
		// The shop is placed at the first X_EVENT point, and its dialogue is shown on the
		// detector's first entry.
		var sp=CreateNode("SP_NODE_SHOP",GetNodeByType(MapEdPointType.X_EVENT)[0],nodes) as Node_SP_HeroMenu;
		sp.OnPrepare();

		sp.hero_menu_detector.EVENT_FIRST_IN+=()=>
		{
			STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_shop"));
		};
	}
	public void DoEnemyNodes()
	{
		// all_pos is cleared before it is filled, so only NODE_ENEMY points get a
		// MONSTER_NODE_NO_ENEMY node.
		all_pos.Clear();
		AddNodeTypeToPool(MapEdPointType.NODE_ENEMY);
		foreach (var p in all_pos)
		{
			CreateNode("MONSTER_NODE_NO_ENEMY",p,null);
		}
	}
	public override void OnNodeCleard(MapNode node)
	{
		base.OnNodeCleard(node);

		// Target nodes are removed from the shared list as they are cleared. With the single
		// target created here, the first clear leaves Count at 0 and starts Proc_Level_Win(4).
		if(node.is_target_node)
		{
			STG.level_data.target_nodes.Remove(node);
			if(STG.level_data.target_nodes.Count==0)
			{
				StartCoroutine(Proc_Level_Win(4),null,false);
			}
		}

		// The flags stop a repeated clear callback for the same node from re-running its tutorial
		// step.
		if(node==node_res_1&&!node_res_1_cleared)
		{
			node_res_1_cleared=true;OnNodeClear_Res_1();
		}
		if(node==node_res_2&&!node_res_2_cleared)
		{
			node_res_2_cleared=true;OnNodeClear_Res_2();
		}
	}
	/// <summary>
	/// Opening sequence: the camera is framed on the base, and after 1f the wait dialogue appears
	/// and the hurt-return hint starts in parallel. After another 4f the player is asked to build
	/// population units.
	/// </summary>
	IEnumerator Proc_Wait()
	{
		STG.self.cam.SetOrth(3,0);
		STG.self.ui.SetCommonElements(true);
		STG.self.cam.LookAt(STG.self.player_base_pos);
		yield return 1f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_wait"));
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_wait"));

		StartCoroutine(Proc_HintHurtReturn(),null,false);

		yield return 4f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_build_pop"));

		// Both handlers are attached before the command is rung. OnUsePOP fires on use and
		// OnBD_POP fires per created unit.
		cmd_pop=STG.self.dic_cmd["B_HARDCORE_POP"];
		cmd_pop.EVENT_UNIT_CREATE+=OnBD_POP;
		cmd_pop.EVENT_CMD_USE+=OnUsePOP;
		RingCMD(cmd_pop);

		// The counter restarts at 0 and the objective text is formatted with 0 to match it.
		bd_pop_num=0;
		STG.self.ui.boss_text.SetSubMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_build_pop"),0),0);
	}
	EqCmd cmd_pop;
	/// <summary>
	/// The handler unsubscribes itself, so only the first use reports step 1, substep 0 and starts
	/// proc_FindEnemy.
	/// </summary>
	void OnUsePOP(EqCmd pop)
	{
		cmd_pop.EVENT_CMD_USE-=OnUsePOP;

		SingletonCMN<TAManager>.self.TutProgress(this,1,0,GetStepTime(1,true));
		StopRingCMD(pop);
		StartCoroutine(proc_FindEnemy(),null,true);
	}
	//待发现敌人
	IEnumerator proc_FindEnemy()
	{
		yield return 5f;

		// Unlike DoResNodes, this falls back to Vector2.zero when RES_1 is missing instead of
		// throwing.
		Vector2 n1_pos=GetPosByName("RES_1")??Vector2.zero;
		// The camera position is saved so the pan can return to it.
		Vector2 last_pos=STG.self.cam.transform.position;

		STG.self.input.enabled=false;
		STG.self.ui.SetMovieState(true);
		STG.self.cam.LookAt(n1_pos,1,null);
		STG.self.fow.AddPermenentRevealer(n1_pos,2.5f);
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_find_res"));
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_occupy_res"));
		yield return 4f;
		STG.self.cam.LookAt(last_pos,1,null);
		yield return 1f;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_get_ready"));
		// The mark is stored on the node so that OnNodeClear_Res_1 can end it.
		node_res_1.vfx_mark=VEffect.CreateAtPos("MARK_ENE_SMALL",STG.toWP(node_res_1.pos));
		SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint);
		STG.self.ui.SetMovieState(false);
		STG.self.input.enabled=true;
		// The start door opens only after input is re-enabled, ending the cutscene.
		OpenGate("GATE_START_DOOR");
	}

	IEnumerator Proc_HintHurtReturn()
	{
		SingletonCMN<TAManager>.self.TutProgress(this,2,0,GetStepTime(2,true));

		cmd_hurt=STG.self.dic_cmd["S_HARDCORE_HURT_RETURN"];
		// Polls once per yield until the hurt-return command has capacity left. It then shows the
		// hint, rings the command and listens for a cast.
		while(true)
		{
			if(cmd_hurt.capacity.value_left>0)
			{
				STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_hint_hurt_return"));
				RingCMD(cmd_hurt);
				cmd_hurt.EVENT_SKILL_CAST+=OnCmd_HurtReturn;
				break;
			}
			yield return 0f;
		}

		// After 10f the handler is called directly, so the hint is closed even if the skill was
		// never cast.
		yield return 10f;
		OnCmd_HurtReturn(Vector2.zero);
	}
	EqCmd cmd_hurt;
	private void OnCmd_HurtReturn(Vector2 pos)
	{
		cmd_hurt.EVENT_SKILL_CAST-=OnCmd_HurtReturn;
		StopRingCMD(cmd_hurt);
		SingletonCMN<TAManager>.self.TutProgress(this,2,1,GetStepTime(2,true));
	}
	int bd_pop_num;
	/// <summary>
	/// Each created population unit counts up and reports substeps 1 and 2. On the second unit
	/// (bd_pop_num=2) the handler detaches and the factory prompt is chained.
	/// </summary>
	public void OnBD_POP(STG_Unit unit)
	{
		bd_pop_num++;
		SingletonCMN<TAManager>.self.TutProgress(this,1,bd_pop_num,GetStepTime(1,true));
		STG.self.ui.boss_text.SetSubMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_build_pop"),bd_pop_num),0);

		
		if(bd_pop_num>=2)
		{
			cmd_pop.EVENT_UNIT_CREATE-=OnBD_POP;
			STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_build_factory"));

			cmd_factory=STG.self.dic_cmd["B_HARDCORE_FACTORY"];
			cmd_factory.EVENT_UNIT_CREATE+=OnBD_Factory;

			STG.self.ui.boss_text.SetSubMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_build_factory"),0);
		}
	}
	EqCmd cmd_factory;
	/// <summary>
	/// The factory reports substep 3 and hands off to the tech prompt, which reports substep 4;
	/// each handler detaches itself after its first unit.
	/// </summary>
	public void OnBD_Factory(STG_Unit unit)
	{
		SingletonCMN<TAManager>.self.TutProgress(this,1,3,GetStepTime(1,true));
		cmd_factory.EVENT_UNIT_CREATE-=OnBD_Factory;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_build_tech"));

		cmd_tech=STG.self.dic_cmd["B_HARDCORE_TECH"];
		cmd_tech.EVENT_UNIT_CREATE+=OnBD_Tech;
		STG.self.ui.boss_text.SetSubMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_build_tech"),0);
	}
	EqCmd cmd_tech;
	public void OnBD_Tech(STG_Unit u)
	{
		SingletonCMN<TAManager>.self.TutProgress(this,1,4,GetStepTime(1,true));
		// The tech objective is redisplayed with the localized "complete" suffix rather than
		// cleared.
		STG.self.ui.boss_text.SetSubMSNText(string.Format("{0}({1})",SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_build_tech"),SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN","complete")),0);
		cmd_tech.EVENT_UNIT_CREATE-=OnBD_Tech;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_hint_tech_unlock"));
	}

	/// <summary>
	/// Reports step 0, substep 1 and removes the RES_1 mark before the gate cutscene.
	/// </summary>
	void OnNodeClear_Res_1()
	{
		SingletonCMN<TAManager>.self.TutProgress(this,0,1,GetStepTime(0,true));
		node_res_1.vfx_mark?.End();
		StartCoroutine(Proc_StartWave(),null,true);
	}
	/// <summary>
	/// The cutscene pans to gate_trigger, so it needs the REGION trigger made in PrepareLevel.
	/// After opening GATE_1 it returns the camera at 0.5 and restores input. The trigger is shown
	/// and step 0, substep 2 is reported only after that.
	/// </summary>
	IEnumerator Proc_StartWave()
	{
		STG.self.input.enabled=false;
		STG.self.ui.SetMovieState(true);
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_occupy_res_suc"));
		
		Vector2 last_cam_pos=STG.self.cam.transform.position;
		
		yield return 5f;
		STG.self.cam.LookAt(gate_trigger.transform.position,1,null);
		yield return 1f;
		OpenGate("GATE_1");

		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_check_way"));

		yield return 5f;
		STG.self.ui.SetMovieState(false);
		STG.self.cam.LookAt(last_cam_pos,0.5f,null);
		STG.self.input.enabled=true;
		yield return 0.5f;

		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_check_way"));

		SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint);
		gate_trigger.ShowUp();
		SingletonCMN<TAManager>.self.TutProgress(this,0,2,GetStepTime(0,true));
	}
	/// <summary>
	/// Entering the gate zone reports step 0, substep 3. It reveals and focuses the first target
	/// node and pre-generates its units.
	/// </summary>
	IEnumerator Proc_OnEnterGateZone()
	{
		SingletonCMN<TAManager>.self.TutProgress(this,0,3,GetStepTime(0,true));

		Vector2 last_cam_pos=STG.self.cam.transform.position;

		STG.self.input.enabled=false;
		STG.self.ui.SetMovieState(true);

		yield return 1f;
		


		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_find_target"));

		STG.self.fow.AddPermenentRevealer(STG.toWP(target_nodes[0].pos),2.5f);
		STG.self.cam.LookAt(STG.toWP(target_nodes[0].pos));
		
		target_nodes[0].PreGenerateUnit();

		yield return 5f;

		STG.self.ui.SetMovieState(false);
		STG.self.cam.LookAt(last_cam_pos);
		STG.self.input.enabled=true;

		yield return 1f;
		STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_kill_target"));

		target_nodes[0].vfx_mark=VEffect.CreateAtPos("MARK_ENE_BIG",STG.toWP(target_nodes[0].pos));
		SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint);
		yield return 5f;

		// The assault wave starts 5f after the kill objective appears. The resource node 2 hint
		// follows 15f later in its own coroutine.
		StartWave("TUTORIAL_ASSAULT_1");

		StartCoroutine(Proc_DetecthResNode_2(),null,false);
	}
	IEnumerator Proc_DetecthResNode_2()
	{
		yield return 15f;

		SingletonCMN<TAManager>.self.TutProgress(this,3,0,GetStepTime(3,true));
		

		Vector2 n2_pos=GetPosByName("RES_2").Value;
		STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","dialogue_find_new_res"));
		STG.self.fow.AddPermenentRevealer(n2_pos,2.5f);
		// event_cam shows the spot without disabling input or moving the main camera.
		STG.self.event_cam.Show(n2_pos);
		STG.self.ui.boss_text.SetSubMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_occupy_new_res"),1);
		node_res_2.vfx_mark=VEffect.CreateAtPos("MARK_ALLY_SMALL",STG.toWP(node_res_2.pos));
		SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint);
	}
	void OnNodeClear_Res_2()
	{
		// Step 3, substep 1 is reported, and the objective in sub-text slot 1 is marked complete.
		SingletonCMN<TAManager>.self.TutProgress(this,3,1,GetStepTime(3,true));
		node_res_2.vfx_mark?.End();
		STG.self.ui.boss_text.SetSubMSNText(string.Format("{0}({1})",SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_3","text_occupy_new_res"),SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN","complete")),1);
	}

	bool node_res_1_cleared;
	bool node_res_2_cleared;

	public override void LevelWin(Vector3? event_pos=null)
	{
		base.LevelWin(event_pos);
		// The final tutorial substep, step 0 substep 4, is reported after the base win handling.
		SingletonCMN<TAManager>.self.TutProgress(this,0,4,GetStepTime(0,true));
	}
}
