/*
 * Raises damage dealt by player units to non-player units in proportion to STG.self.eng times add.
 * It does this by changing the by-ref damage of the global damage event.
 */
using UnityEngine;

//渗透作战（Eng），Eng对伤害贡献+2%。“我以精神作战，你们亦如是，让这封闭事态见证整个人类最新壁垒的新标志！”
public class Effect_PS_DOCTOR_ENG_TO_DAM : CmdEffect
{
	float @add;


	public override void OnStart()
	{
		base.OnStart();
		@add = sd.main.GetAsFloat("add");

		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DAMAGE += OnDamage;
	}

	public override void OnEnd()
	{
		base.OnEnd();
		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DAMAGE -= OnDamage;
	}

	private void OnDamage(ref STG_Unit attacker, ref STG_Unit vitim, ref float damage)
	{
		if (attacker == null || vitim == null)
		{
			return;
		}

		//修改为了eng
		if (attacker.fraction == Fraction.PLAYER && vitim.fraction != Fraction.PLAYER)
		{
			// With damage 10, eng 5 and add 0.02, the result is 10 + 10*5*0.02 = 11.
			damage = damage + damage * STG.self.eng * add;
		}
	}
}
