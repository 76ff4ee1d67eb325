using System.Linq;
using RTSTools;
using UnityEngine;

// Token: 0x02000185 RID: 389
public class Effect_SW_RES_CHANGER : CmdEffect
{
	// Token: 0x060017B4 RID: 6068 RVA: 0x00012488 File Offset: 0x00010688
	public override void OnStart()
	{
		base.OnStart();
		this.from = this.sd.main.GetAsString("from", "");
		this.to = this.sd.main.GetAsString("to", "");
		this.from_num = this.sd.main.GetAsFloat("from_num", 0f);
		this.to_num = this.sd.main.GetAsFloat("to_num", 0f);
	}

	// Token: 0x060017B5 RID: 6069 RVA: 0x00095870 File Offset: 0x00093A70
	public override void OnUpdate()
	{
		base.OnUpdate();
		if (this.cmd.activated)
		{
			this.timer += STG.game_delta_time;
			// Converts once per second; the leftover time is dropped rather than carried over.
			if (this.timer > 1f)
			{
				this.timer = 0f;
				string res = this.from;
				if (!(res == "METAL"))
				{
					if (res == "ENG")
					{
						// The cost must be strictly greater than the stock; equal stock switches
						// the effect off instead of spending it.
						if (STG.self.eng > this.from_num)
						{
							STG.self.eng -= this.from_num;
						}
						else
						{
							(this.cmd as EqCmd_SW).SwitchOff();
						}
					}
				}
				else if (STG.self.metal > this.from_num)
				{
					STG.self.metal -= this.from_num;
				}
				else
				{
					(this.cmd as EqCmd_SW).SwitchOff();
				}
				// The output is still added on the tick the source ran short, after SwitchOff.
				STG.self.ui.btnAction.DanceScale(this.cmd);
				res = this.to;
				if (!(res == "METAL"))
				{
					if (!(res == "ENG"))
					{
						return;
					}
					STG.self.eng += this.to_num;
					// Energy may overshoot max_eng by up to to_num before the effect switches off;
					// metal has no cap here.
					if (STG.self.eng >= STG.self.max_eng.value)
					{
						(this.cmd as EqCmd_SW).SwitchOff();
						return;
					}
				}
				else
				{
					STG.self.metal += this.to_num;
				}
			}
		}
	}

	// Token: 0x04000EA9 RID: 3753
	private string from;

	// Token: 0x04000EAA RID: 3754
	private string to;

	// Token: 0x04000EAB RID: 3755
	private float from_num;

	// Token: 0x04000EAC RID: 3756
	private float to_num;

	// Token: 0x04000EAD RID: 3757
	private float timer;
}
