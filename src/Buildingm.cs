/*
 * Almost empty STG_Unit subclasses for distinct unit kinds; NBD_BUFF also turns off its
 * fow_revealer after base initialisation.
 */
using UnityEngine;


public class NBD_BIG_UNIT : STG_Unit
{




}



public class NBD_RES_DOUBLE : STG_Unit
{

}



public class NBD_Turret : STG_Unit
{
    
}



public class NBD_BUFF : STG_Unit
{
    public bool activated;

    public override void InitData()
    {
        base.InitData();
        fow_revealer.active = false;
    }
}



public class MSN_BOMB_NEST : STG_Unit
{
}
