/*
 * Drives a building command. Once its button is selected and the command is usable, it enters
 * position selection with a build check. The first pick of a cell only marks it as a preview, and
 * picking the same cell again casts. CastCMD rejects cells that fail the build check, and
 * DoCastCMD clears the target tile before dropping the building through a create effect or
 * starting a timed or architect build. OnBDCreate finishes each building, and at game start
 * freeDrop buildings are placed on random free cells found around the player base.
 */
using UnityEngine;
using System.Collections.Generic;

public class EqCmd_BD : EqCmd {

	/// <summary>
	/// CastCMD sets this so the first DoCastCMD after it keeps the chosen cell; later DoCastCMD
	/// calls before the next CastCMD are moved to a nearby buildable slot.
	/// </summary>
	private bool multi_building_first = true;

	/// <summary>
	/// Set once selection mode is entered, so Update does not re-enter it every frame while the
	/// button stays selected; OnButtonSelect clears it.
	/// </summary>
	private bool enter_selection = false;

	public override void Init()
	{
		base.Init ();
	}

	public override void OnGameStart ()
	{
		base.OnGameStart ();

		//强制自动截起始获取建筑 
		if ( this.freeDrop.value > 0 ) {
			Inctor2 wi = STG.toGrid( STG.self.player_base_pos );

			List<Inctor2> place_positions;
			if ( STG.level_data.wave_nodes.Count == 0 ) {
				place_positions = STG.self.map_manager.BreathSimple( wi, 8, 3 );
			} else {
				place_positions = STG.self.map_manager.BreathByWave( wi, STG.level_data.wave_nodes[0].pos, 8, 3 );
			}

			//去掉已有建筑或已被占用的位置
			for( int i = place_positions.Count - 1; i >= 0; i-- ) {
				var t = STG.self.map_manager.dic_tiles[place_positions[i]];
				if ( t.bd != null || t.temp_occupied ) {
					place_positions.RemoveAt(i);
				}
			}

			// Each free building takes a random remaining cell, and that cell is then removed so
			// no two share it; for example, freeDrop 5 with 3 free cells builds 3 and stops.
			for( int i = 0; i < freeDrop.value; i++ )  {
				if ( place_positions.Count <= 0 ) break;

				Inctor2 ip = place_positions[Random.Range( 0, place_positions.Count )];
				var u = STG.self.BuildBD( unit_main.sd.name, ip ,Fraction.PLAYER, this);

				OnBDCreate(u);

				place_positions.Remove(ip);
			}
		}
	}

	public override void Update ()
	{
		base.Update();
		
		if ( STG.self.selected_button != null && STG.self.selected_button.data_cmd == (EqCmd)this  ) {
				
			// Selection is entered only when no upgrade is in use or the upgrader has finished.
			if ( !this.use_upgrade || upgrader.IsDone() ) {  
				if ( !enter_selection ) {
					if ( this.IsCMDUsable() == EqCmd.CMDUsableResult.OK ) {
						enter_selection = true;
						//点中
						STG.self.callback_canbuild = ConstData.CanBuildCallback;
						STG.self.EnterSelecting( OnPosSelected, true, this );
						STG.self.temp_bd_sel_pos = null;
					}
				}
			} 
		}
	}

	public override void OnButtonSelect ()
	{
		base.OnButtonSelect ();
		
		this.enter_selection = false;
	}

	public override void OnPosSelected (Vector3 wpos)
	{
		Inctor2 logic_pos;
		// For size-2 buildings the world point is shifted by (-0.5,-0.5) before snapping to the
		// grid, the same shift CastCMD, DoCastCMD and OnDragMove use, so all four agree on the
		// cell.
		if ( this.unit_main.sd.bd_size == 2 ) {
			logic_pos = STG.toGrid( (Vector2)wpos - new Vector2(0.5f,0.5f) );
		} else {
			logic_pos =  STG.toGrid( wpos );
		}

		//相同就建造
		if ( STG.self.temp_bd_sel_pos == logic_pos ) {
			this.CastCMD( wpos, false, true );
			STG.self.temp_bd_sel_pos = null;
			STG.self.SelectButton(null);
		} else {
			SingletonCMN<SFX>.self.Play( SFX.lib.ac_menu_click, SoundChannel.UI_HIGH );
			STG.self.temp_bd_sel_pos = logic_pos;
			STG.self.temp_bd_sel_size = this.unit_main.sd.bd_size;
		}
	}

	public override void OnRemoteRelease (Vector3 wp, Vector2 screen_p, bool bottom, bool max_use = false)
	{
		base.OnRemoteRelease (wp, screen_p, bottom, max_use);
		// A release clears the preview cell so no stale highlight remains.
		STG.self.temp_bd_sel_pos = null;
	}

	protected override void CastCMD( Vector2 wpos, bool max_use, bool auto_offset = true ) 
	{
		Inctor2 logic_pos;
		if ( this.unit_main.sd.bd_size == 2 ) {
			logic_pos = STG.toGrid( wpos - new Vector2(0.5f,0.5f) );
		} else {
			logic_pos =  STG.toGrid( wpos );
		}

		// A result of -1 from the build check plays the error sound and returns before
		// base.CastCMD runs.
		if ( ConstData.CanBuildCallback( logic_pos, unit_main.sd.bd_size, is_drop_bd.value, true,true, unit_main.req_power_zone.value ) == -1 ) {
			SingletonCMN<SFX>.self.Play( SFX.lib.ac_menu_click_error, SoundChannel.UI );
			return;
		}

		multi_building_first = true;
		// auto_offset is always passed on as false, whatever the caller gave.
		base.CastCMD( wpos, max_use, false );
	}

	public override void DoCastCMD( Vector2 wpos )
	{
		Inctor2 logic_pos;
		if ( this.unit_main.sd.bd_size == 2 ) {
			logic_pos = STG.toGrid( wpos - new Vector2(0.5f,0.5f) );
		} else {
			logic_pos =  STG.toGrid( wpos );
		}

		if ( !multi_building_first ) {
			// A batch entry with no nearby buildable slot is skipped.
			var slot = ConstData.GetNearbyBuildableSlot(this.unit_main.sd.bd_size,logic_pos);
			if ( slot == null ) return;
			logic_pos = slot.Value;
		} else {
			multi_building_first = false;
		}

		base.DoCastCMD( wpos );

		SingletonCMN<SFX>.self.Play( SFX.lib.ac_menu_click, SoundChannel.UI_HIGH );
		{
			//先销毁目标上面的建筑
			var t = STG.self.map_manager.dic_tiles[logic_pos];
			if ( t.bd != null ) {
				t.bd.Die(true);
			}

			if ( this.is_drop_bd.value ) {
				//使用配置中的特效
				string drop_fx_prefab = this.sd.main.GetAsString("drop_fx","U_DROPPOD_S");
				float drop_fx_time = this.sd.main.GetAsFloat("fx_delay",1f);

				// Counted here and decremented in OnBDCreate once the building actually exists.
				this.pending_unit_num++;

				// The effect is centred on the footprint: size 2 shifts it by (0.5,0.5), and size
				// 1 by zero.
				STG.self.DoUnitCreateFX( STG.toWP(logic_pos) + Vector2.one/2f * (this.unit_main.sd.bd_size - 1),
					(Vector2 drop_wpos) => {
						// With no train time the unit is created at the drop point at once and the
						// screen shakes; otherwise a timed build starts on the cell.
						if ( this.unit_main.sd.bd_train_time <= 0 ) {
							STG_Unit u = STG_Unit.CreateUnitWithCMD(this,Fraction.PLAYER,drop_wpos);

							OnBDCreate(u);

							STG.self.ShakeScreen( wpos, 1, 0.1f );
						} else {
							STG.self.BuildBDWithProcess( sd.linked_unit, logic_pos,Fraction.PLAYER, this, OnBDCreate );
						}
					},
					drop_fx_prefab,
					drop_fx_time
				);

				//锁定住 否则会建造到这里
				STG.self.map_manager.dic_tiles[logic_pos].temp_occupied = true;
			} else {
				// OnBDCreate runs as the completion callback and balances this increment.
				this.pending_unit_num++;
				if ( !architect.value ) {
					STG.self.BuildBDWithProcess( sd.linked_unit, logic_pos,Fraction.PLAYER, this, OnBDCreate );
				} else {
					STG.self.BuildBDWithArchitect( sd.linked_unit, logic_pos, Fraction.PLAYER, this, OnBDCreate );
				}

				SingletonCMN<SFX>.self.PlayAt( SFX.lib.building_start, STG.toWP(logic_pos) );
			}
			// The formal build event fires for both the drop and the direct build paths, at cast
			// time.
			SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_BUILD?.Invoke( this, logic_pos );
		}
	}

	void OnBDCreate( STG_Unit u ) 
	{
		this.pending_unit_num--;

		//设置生命
		if ( unit_life.value > 0 ) {
			u.max_life_time = unit_life.value;
			u.life_time = u.max_life_time;
		}

		if ( pop_cost.value > 0 ) {
			STG.self.unit_manager.temp_unit_pop -= (int)pop_cost.value;
		}
		
		u.EVENT_Die += OnUnitDie;
		reg_units.Add(u);
		STG.level_data.OnUnitCreated(u);
		//为了给资源计数提供方便
		u.unit_cost_metal = GetFinalPrice_Metal();
	}

	public override void OnDragMove( Vector3? wpos = null )
	{
		// The base call gets null; the mouse world position is used when no point is passed, and
		// the hovered cell becomes the build preview.
		base.OnDragMove(null);

		Vector3 mwp = wpos ?? STG.getMouseWP();

		Inctor2 ilogic;
		if ( this.unit_main.sd.bd_size == 2 ) {
			ilogic = STG.toGrid( mwp - new Vector3(0.5f,0.5f) );
		} else {
			ilogic =  STG.toGrid( mwp );
		}

		STG.self.temp_bd_sel_pos = ilogic;
		STG.self.temp_bd_sel_size = this.unit_main.sd.bd_size;
	}
}
