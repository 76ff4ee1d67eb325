using UnityEngine;

// Token: 0x0200024F RID: 591
public class EqSepLocationMark : MonoBehaviour
{
	// Token: 0x06001D90 RID: 7568 RVA: 0x0001F03A File Offset: 0x0001D23A
	public void SetEq(EqCmd cmd)
	{
		// Shows the icon picked by the command's icon index from its data.
		this.sr_icon.sprite = cmd.sd.GetIconSp(cmd.icon_index);
	}

	// Token: 0x0400142E RID: 5166
	public SpriteRenderer sr_icon;
}
