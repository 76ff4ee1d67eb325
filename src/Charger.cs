/*
 * Builds up cooldown toward charges. Each Update adds delta times the cd_rate value, floored at
 * zero, to cur_cd, and every 100 points of cur_cd becomes one charge until max_charges is reached.
 * cd_rate must be assigned before Update or the time queries run.
 */
using UnityEngine;

/// <summary>
/// 充能器
/// </summary>
public class Charger {

	public float cur_cd;
	public float charges;
	public float max_charges;

	public SuperValue<float> cd_rate;

	public Charger( int _init_charge, int max_charges_ ) 
	{
		cur_cd = 0;
		charges = _init_charge;
		this.max_charges = max_charges_;
	}

	public void Reset(int _init_charge, int max_charges_) {
		cur_cd = 0;
		charges = _init_charge;
		this.max_charges = max_charges_;
		
	}
	
	public void Update( float delta ) 
	{
		if ( charges < max_charges ) {
			
			float cd = cd_rate.value;
			if ( cd < 0 ) cd = 0;
			cur_cd += delta * cd;

			// At most one charge is gained per call and the extra carries over; for example,
			// cur_cd 95 plus 10 gives one charge and leaves 5.
			if ( cur_cd >= 100 ) {
				cur_cd -= 100;
				charges++;
			}
		}
	}

	public float GetLeftTime() {
		return (100 - cur_cd) / cd_rate.value;
	}

	public float GetSingleChargeTime() {
		return 100 / cd_rate.value;
	}

	public void Use( float use_value = 1 ) {
		charges -= use_value;
	}

	public void AddCharge( bool exceed = false ) {
		charges++;
		if ( charges >= max_charges ) {
			charges = max_charges;
			cur_cd = 0;
		}
	}
}
