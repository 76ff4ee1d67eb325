/*
 * Keeps one hero unit alive. It spawns the hero below the player base at game start. When the hero
 * dies, a one-slot Charger with rate 10 refills over 100 points, which takes 10 seconds of game
 * delta time, and then respawns it. The hero is created either directly at sp_create_pos or
 * through a drop-pod effect. In both cases it is registered with the command, stored as
 * STG.self.hero_unit and hooked to OnHeroDie.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

public class EqCmd_HERO : EqCmd_TROOP {

	public bool state_has_hero = true;
	public bool sp_dont_use_drop_fx = false;
	public Vector3 sp_create_pos;

	public override void Init ()
	{
		base.Init ();

		charger = new Charger(0,1);
		charger.cd_rate = new SuperValue<float>(10);
	}

	public void OnHeroDie( STG_Unit u ) {
		// Clearing both charges and progress starts a full respawn countdown.
		charger.charges = 0;
		charger.cur_cd = 0;

		this.state_has_hero = false;
	}
	
	public override void Update ()
	{
		// Only the respawn countdown runs here; base.Update is not called.
		if ( !state_has_hero ) {
			charger.Update( STG.game_delta_time );

			if ( charger.charges >= 1 ) {
				charger.Use();
				state_has_hero = true;
				SingletonCMN<SFX>.self.Play( SFX.lib.voice_training_end, SoundChannel.VOICE );
				
				CreateMainUnit( STG.self.player_base_pos + new Vector2(0,-2) );
			}
		}
	}

	public override void OnGameStart ()
	{
		if ( charger != null ) charger.Reset(0,1);

		CreateMainUnit( STG.self.player_base_pos + new Vector2(0,-2) );
		state_has_hero = true;
	}
	
	public override void CreateMainUnit( Vector3 wpos ) 
	{
		// The drop point starts within one unit of the given point. If the command already has
		// units, it comes from GetNewUnitLocation instead and is snapped to the nav mesh within 3
		// units when a point is found.
		Vector2 drop_pos = wpos + (Vector3)UnityEngine.Random.insideUnitCircle;

		if ( STG.self.command.units.Count > 0 ) {
			drop_pos = STG.self.command.GetNewUnitLocation();

			STG.self.playdata_create++;

			if ( NavMesh.SamplePosition( drop_pos, out var hit, 3f, NavMesh.AllAreas ) ) {
				drop_pos = hit.position;
			}
		}
		
		//不使用DROPFX时直接创建到指定区域
		if ( sp_dont_use_drop_fx ) {
			STG_Unit u = STG_Unit.CreateUnitWithCMD( this, Fraction.PLAYER, sp_create_pos );

			STG.level_data.OnUnitCreated(u);

			STG.self.command.RegUnit( u );

			reg_units.Add(u);

			SingletonCMN<GlobalEvent>.self.EVENT_HERO_UNIT_SPAWN?.Invoke( u );
			STG.self.hero_unit = u;
			
			SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ?.Invoke( u, (EqCmd)this );
			u.EVENT_Die += OnHeroDie;
		} else {
			
			STG.self.DoUnitCreateFX( drop_pos,
				(Vector2 drop_wpos) => {

					STG_Unit u = STG_Unit.CreateUnitWithCMD( this, Fraction.PLAYER, drop_wpos );

					STG.level_data.OnUnitCreated(u);

					STG.self.command.RegUnit( u );

					reg_units.Add(u);

					SingletonCMN<GlobalEvent>.self.EVENT_HERO_UNIT_SPAWN?.Invoke( u );
					STG.self.hero_unit = u;
					
					SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ?.Invoke( u, (EqCmd)this );
					u.EVENT_Die += OnHeroDie;
				},
				"U_DROPPOD_S",
				1f,0
			);			
		}
		// The train event fires at once with drop_pos, even when the unit is created later by the
		// effect or at sp_create_pos.
		SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_TRAIN?.Invoke( this, drop_pos );
	}
	public override void OnButtonSelect ()
	{
		base.OnButtonSelect ();
	}
	public override void OnPosSelected (Vector3 wpos)
	{
	}
	
	public override void OnWorkJobDone ()
	{
	}
}
