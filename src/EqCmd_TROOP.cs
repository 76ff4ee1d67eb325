/*
 * Troop command. A cast either creates a unit at once or, when bd_time is positive, queues a job
 * on a Worker whose completion creates one at a natural drop point. CreateMainUnit chooses between
 * a drop pod at the chosen point and a base spawn, by pod or by walking out, based on level and
 * command settings. Both creation paths register the unit, set its lifetime and population, raise
 * training events and can bind it to the hero as a drone.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System;
using System.Collections.Generic;

public class EqCmd_TROOP : EqCmd
{
	/// <summary>
	/// Null until set. It is true during OnPosSelected and OnRemoteRelease and false during
	/// OnButtonConfirm, and CreateMainUnit treats null as not stationed.
	/// </summary>
	private bool? use_station = null;
	/// <summary>
	/// 投放单位至基地而非指定位置
	/// </summary>
	private bool spawn_at_base = false;

	private bool entered_selection;

	public override void Init()
	{
		base.Init ();
		
		if ( sd.main.Has("spawn_at_base") ) {
			spawn_at_base = sd.main.GetAsBool("spawn_at_base");
		}

		if ( this.bd_time != null && bd_time.value > 0 )  {
				// Only a positive bd_time gives a worker; without one, casts create units at once.
				this.worker = new Worker( OnWorkerJobDone );
				this.worker.time_max = bd_time;
		}
	}

	public override void Update ()
	{
		base.Update ();
		
		if ( this.worker != null ) 
			this.worker.Update( STG.game_delta_time * (1+STG.self.factories.value) );

		// With continuous click enabled, selecting the button does not enter position selection.
		if ( !SingletonCMN<GlobalObject>.self.settings.stg_troop_btn_use_continous_click ) {
			if ( STG.self.selected_button != null && STG.self.selected_button.data_cmd == (EqCmd)this  ) {
				
				if ( !entered_selection ) {
					if ( this.IsCMDUsable() == EqCmd.CMDUsableResult.OK ) {
						entered_selection = true;
						//点中
						STG.self.EnterSelecting( OnPosSelected, false, this );
					}
				}
			}
		}
	}

	public override void OnButtonSelect ()
	{
		base.OnButtonSelect ();
		this.entered_selection = false;
	}

	public void OnWorkerJobDone() 
	{
		// Units finished by the worker go to a natural drop point, not to the cast position.
		CreateMainUnit( GetNatureTroopDropPos() );
	}

	public override void DoCastCMD( Vector2 wpos )
	{
		base.DoCastCMD( wpos );

		// With a worker the cast only queues a job, and wpos is not used.
		if( this.worker != null ) {
			this.worker.AddJob();
			return;
		}

		CreateMainUnit(wpos);
	}

	public override void OnPosSelected (Vector3 wpos)
	{
		use_station = true;
		base.OnPosSelected (wpos);
		use_station = false;
	}

	public override void OnRemoteRelease (Vector3 wp, Vector2 screen_p, bool bottom, bool max_use = false)
	{
		use_station = true;
		base.OnRemoteRelease (wp, screen_p, bottom, max_use);
		use_station = null;
	}

	public override void OnGameStart ()
	{
		base.OnGameStart ();

		var wp = STG.self.player_base_pos;

		//基础部署
		if ( this.freeDrop.value > 0 ) {
			// Population for all free units is reserved up front, and each creation path subtracts
			// pop_cost again; for example, 3 free drops at pop_cost 2 add 6.
			STG.self.unit_manager.temp_unit_pop += (int)freeDrop.value * (int)pop_cost.value;

			for( int i = 0; i < freeDrop.value; i++ )  {
				CreateMainUnit( wp );
			}
		}
	}
	
	public virtual void CreateMainUnit( Vector3 wpos ) 
	{
		bool use_stationed = false;
		if ( use_station != null ) {
			use_stationed = use_station.Value;
		}

		//设计团队 - 从链接到登场需要滑行的过程
		if ( STG.level_data.cpscript.cp_data.new_troop_at_base.value )  {
			if ( sd.main.Has("drop_fx") )  {
				CreateUnitFromEquip_DropPod( STG.self.player_base_pos + new Vector2(0,-2), true );
			} else {
				CreateUnitFromEquip_WalkOut(  STG.self.player_base_pos + new Vector2(0,-1), true );
			}
		}
		//真实直接部署到指示区
		else {
			if ( spawn_at_base ) {
				if ( sd.main.Has("drop_fx") )  {
					CreateUnitFromEquip_DropPod( STG.self.player_base_pos + new Vector2(0,-2), true );
				} else {
					CreateUnitFromEquip_WalkOut(  STG.self.player_base_pos + new Vector2(0,-1), true );
				}
			} else {
				CreateUnitFromEquip_DropPod( wpos, use_stationed );
			}
		}
	}

	public override void OnButtonConfirm ()
	{
		base.OnButtonConfirm ();
		use_station = false;
		CastCMD( GetNatureTroopDropPos(), false, true );
		use_station = null;
	}

	public Vector2 GetNatureTroopDropPos() 
	{
		// With no command units the point lies within one unit of the base. Otherwise it comes
		// from the command, is counted in playdata_create and is snapped to the nav mesh within 3
		// units when a point is found.
		Vector2 wpos = STG.self.player_base_pos + UnityEngine.Random.insideUnitCircle;
		
		if ( STG.self.command.units.Count > 0 ) {

			wpos = STG.self.command.GetNewUnitLocation();	

			STG.self.playdata_create++;

			if ( NavMesh.SamplePosition( wpos, out NavMeshHit hit, 3f, NavMesh.AllAreas ) )
			{
				wpos = hit.position;
			}
		}

		return wpos;
	}

	/// <summary>
	/// Unlike the drop pod, the unit exists immediately, so pending_unit_num is not counted.
	/// </summary>
	public virtual void CreateUnitFromEquip_WalkOut( Vector3 wpos, bool station, System.Action<STG_Unit> callback = null ) 
	{
		//使用自动走出
		Vector2 drop_pos = wpos;
		// The nav mesh snap is tried only when the command already has units.
		if( STG.self.command.units.Count > 0 ) {
			
			if ( NavMesh.SamplePosition( drop_pos, out var hit, 3f, NavMesh.AllAreas ) )
			{
				drop_pos = hit.position;
			}
		}
		
		var u = STG_Unit.CreateUnitWithCMD( this, Fraction.PLAYER, drop_pos );
		
		//设置单位型号
		STG.level_data.OnUnitCreated(u);

		//非基地，且没有堡垒时，就可以生成到前线中
		if ( station ) {
			u.SetAsStationed();
		} else {
			STG.self.command.RegUnit( u );
		}

		reg_units.Add(u);

		//设置生命
		if ( unit_life.value > 0 ) {
			u.max_life_time = unit_life.value;
			u.life_time = u.max_life_time;
		}

		// Releases one unit's population, balancing what was reserved before creation.
		STG.self.unit_manager.temp_unit_pop -= (int)pop_cost.value;
		STG.self.unit_manager.pop_dirty = true;

		//为了给资源计数提供方便
		u.unit_cost_metal = GetFinalPrice_Metal();

		u.EVENT_Die += OnUnitDie;
		// The guard point is two units below the spawn point plus a random offset of up to two
		// units.
		u.unit_ai.guard_pos = drop_pos + new Vector2(0,-2) + UnityEngine.Random.insideUnitCircle * 2;

		u.move?.MoveTo( u.unit_ai.guard_pos );

		callback?.Invoke( u );

		SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ?.Invoke( u, (EqCmd)this );

		//语音 训练 - 部队训练完成，等待指示
		SingletonCMN<SFX>.self.Play( SFX.lib.voice_training_end, SoundChannel.VOICE );
		
		//需要绑定
		if ( sd.main.GetAsBool("attach_to_hero",false) ) {
			//有英雄才行 没有就销毁
			if ( STG.self.hero_unit != null && !STG.self.hero_unit.dead ) {
				IDrone dr = u.move as IDrone;
				dr.SetDroneTarget( STG.self.hero_unit );
			} else {
				u.Die(true);
			}
		}
		SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_TRAIN?.Invoke( this, drop_pos );
	}

	public virtual void CreateUnitFromEquip_DropPod( Vector3 wpos, bool station, System.Action<STG_Unit> callback = null ) 
	{
		//在周围生成一个位置
		Vector2 drop_pos = wpos + (Vector3)UnityEngine.Random.insideUnitCircle;
		if ( STG.self.command.units.Count > 0 ) {
			
			if ( NavMesh.SamplePosition( drop_pos, out var hit, 3f, NavMesh.AllAreas ) )
			{
				drop_pos = hit.position;
			}
		}
		
		//使用配置中的特效
		string drop_fx_prefab = sd.main.GetAsString("drop_fx","U_DROPPOD_S");
		float drop_fx_time = sd.main.GetAsFloat("fx_delay",1f);

		// Counts pods in flight; the effect callback decrements it before creating the unit.
		this.pending_unit_num++;

		STG.self.DoUnitCreateFX( drop_pos,
			(Vector2 drop_wpos) => {
				this.pending_unit_num--;
				var u = STG_Unit.CreateUnitWithCMD( this, Fraction.PLAYER, drop_wpos );
				
				//设置单位型号
				STG.level_data.OnUnitCreated(u);

				//非基地，且没有堡垒时，就可以生成到前线中
				if ( station ) {
					u.SetAsStationed();
				} else {
					STG.self.command.RegUnit( u );
				}

				reg_units.Add(u);

				//设置生命
				if ( unit_life.value > 0 ) {
					u.max_life_time = unit_life.value;
					u.life_time = u.max_life_time;
				}

				STG.self.unit_manager.temp_unit_pop -= (int)pop_cost.value;
				STG.self.unit_manager.pop_dirty = true;

				//为了给资源计数提供方便
				u.unit_cost_metal = GetFinalPrice_Metal();

				u.EVENT_Die += OnUnitDie;

				callback?.Invoke( u );
				

				SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ?.Invoke( u, (EqCmd)this );

				//语音 训练 - 部队训练完成，等待指示
				SingletonCMN<SFX>.self.Play( SFX.lib.voice_training_end, SoundChannel.VOICE );
				

				//需要绑定
				if ( sd.main.GetAsBool("attach_to_hero",false) ) {
					//有英雄才行 没有就销毁
					if ( STG.self.hero_unit != null && !STG.self.hero_unit.dead ) {
						IDrone dr = u.move as IDrone;
						dr.SetDroneTarget( STG.self.hero_unit );
					} else {
						u.Die(true);
					}
				}
			},
			drop_fx_prefab,
			drop_fx_time,0
		);
		// The train event fires when the pod is launched, before the unit exists.
		SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_TRAIN?.Invoke( this, drop_pos );
	}

	IEnumerator Proc_DropPodHit( Vector2 center, float radius, float delay ) 
	{
		yield return new WaitForSeconds(delay);

		Collider2D[] cols = Physics2D.OverlapCircleAll( center, radius );
		
		foreach( var col in cols ) {
			var u = col.GetComponent<STG_Unit>();
			if ( u == null ) continue;
		}
	}
}
