/*
 * Base facility data: Init stores the given object, and the save and load hooks are empty.
 */
using UnityEngine;

public class FacilityData
{
    public ParsableObject fac_po;

    public virtual void Init(ParsableObject po)
    {
        fac_po = po;
    }

    //保存前的处理
    public virtual void PreSave()
    {

    }

    //存档读档后的处理(比如添加一些指令)
    public virtual void AfterLoad()
    {

    }
}
