/*
 * Generic unit that swaps its sprite for the command icon matching its data name, when such an
 * icon exists.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DefaultUnit : STG_Unit
{
    public SpriteRenderer sr;
    public override void InitData()
    {
        base.InitData();
        if (IconDic.self.Has("cmd",sd.name))
        {
            sr.sprite=IconDic.self.Get("cmd",sd.name);   
        }
    }
}
