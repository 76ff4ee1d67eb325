/*
 * Skill command. Init looks up the linked skill, creates its skill object and binds it back to
 * this command. Once the button is selected and usable it enters position selection. Casting
 * triggers the skill at the chosen point, spends population, raises the cast events and leaves
 * selection. While dragging, it shows an area ring sized by the skill's mark size unless a
 * from_hero, to_tower or to_bd flag is on.
 */
using UnityEngine;

public class EqCmd_SKILL : EqCmd {

	private SD_Skill sd_skill;

	public override void Init()
	{
		base.Init ();

		if ( !SD_Skill.Has( sd.linked_skill ) ) {
			// Without a linked skill, sd_skill and skill stay unset.
			return;
		}

		this.sd_skill = SD_Skill.dic[sd.linked_skill];

		this.skill = sd_skill.GetSkillObject();

		if ( this.skill != null ) {
			this.skill.sd_skill = this.sd_skill;
			this.skill.cmd = this;
		}
	}

	public override void OnGameStart ()
	{
		base.OnGameStart ();		

		if ( this.skill != null ) {
			this.skill.OnLevelStart();
		}
	}

	private bool entered_selection = false;

	public override void Update ()
	{
		base.Update();
		
		if ( STG.self.selected_button != null && STG.self.selected_button.data_cmd == (EqCmd)this  ) {				
			if ( !this.entered_selection ) {

				if ( this.IsCMDUsable() == EqCmd.CMDUsableResult.OK ) {
					this.entered_selection = true;
					//点中
					STG.self.EnterSelecting( OnPosSelected, false, this );
				} 
			}
		}
	}

	public override void OnButtonSelect ()
	{
		base.OnButtonSelect ();
		
		this.entered_selection = false;
	}

	public override void DoCastCMD( Vector2 wpos )
	{
		base.DoCastCMD( wpos );

		SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_CAST?.Invoke( this, wpos );

		this.skill.Trigger( wpos );
				
		//消耗人口
		if ( pop_cost.value > 0 ) {
			STG.self.unit_manager.temp_unit_pop -= (int)pop_cost.value;
			STG.self.unit_manager.pop_dirty = true;
		}

		this.EVENT_SKILL_CAST?.Invoke( wpos );
		
		STG.self.ExitSelecting();
		STG.self.SelectButton(null);
	}

	public override void OnDragMove( Vector3? wpos = null )
	{
		base.OnDragMove(null);

		Vector3 mwp = wpos ?? STG.getMouseWP();
		
		// size is always 0 at this point, so the skill's mark_size is used.
		float size = 0;
		if ( size == 0 ) size = sd_skill.mark_size;

		// Any one of the three flags set to true turns the ring off.
		bool use_area = true;
		//关闭配置中的
		if ( this.HasValue("from_hero") ) {
			if ( this.Get<bool>("from_hero").value ) {
				use_area = false;
			}
		}
		//关闭配置中的
		if ( this.HasValue("to_tower") ) {
			if ( this.Get<bool>("to_tower").value ) {
				use_area = false;
			}
		}
		//关闭配置中的
		if ( this.HasValue("to_bd") ) {
			if ( this.Get<bool>("to_bd").value ) {
				use_area = false;
			}
		}
		if ( use_area ) {
			STG.self.SetDragAreaRing( mwp, size, this );
		}
	}
}
