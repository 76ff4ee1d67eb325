/*
 * Drives one ordered action list from an SD_Level_Action. Init starts action 0 and subscribes to
 * node-cleared events. Each action is created by type name "BB_" plus its name, prepared and added
 * to bb_list. OnGameUpdate updates live steps and then drops those marked for removal. Steps
 * advance through StartNextBB, which is called when a step ends or, for instant_next, when it is
 * prepared. OnLevelEnd unsubscribes, removes the effects listed in list_effects and ends every
 * step without chaining.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class LevelLogic
{
    public static int BOSS_IND = 0;

    public LevelData level;
    public STG_Unit unit; //if logic do not bind with unit(e.g. core, boss unit)

    /// <summary>
    /// Index of the most recently started action. BB_Repeat moves it back to jump in the list.
    /// </summary>
    public int bb_ind; //ind of SD_Level_Action.actions

    public SD_Level_Action sd_level_action;

    public List<LevelBehaviour> bb_list = new List<LevelBehaviour>();
    public bool end_logic_when_boss_unit_die = true; //if unit is bind, default case: if the bond unit die means the logic is over

    public List<Effect> list_effects = new List<Effect>();


    public virtual void Init(SD_Level_Action _sda)
    {
        this.sd_level_action = _sda;
        this.bb_ind = 0;
        // An empty list returns before subscribing, so OnNodeEnd is never hooked up for it.
        if (this.sd_level_action.actions.Count == 0)
        {
            return;
        }
        if (this.sd_level_action.actions[0] != null)
        {
            this.StartBehaviour(this.sd_level_action.actions[this.bb_ind]); //start first behaviour
            
        }
        // Subscribed here and removed again in OnLevelEnd.
        SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED += this.OnNodeEnd;
    }

    public virtual void OnGameUpdate()
    {
        //*update behaviours
        for (int i = 0; i < this.bb_list.Count; i++)
        {
            LevelBehaviour bb = this.bb_list[i];
            if (bb.tobedel) //should be deleted
            {
                continue; //go on checking
            }
            bb.Update();
        }

        //***delete bahaviours
        for (int i = this.bb_list.Count - 1; i >= 0; i--)
        {
            LevelBehaviour bb = this.bb_list[i];
            if (bb.tobedel)
            {
                this.bb_list.RemoveAt(i);
                continue;
            }
        }
    }


    private void OnNodeEnd(MapNode n)
    {
        // Clearing a target node ends every step that uses it as its source, and each End starts
        // the following action.
        if(n.is_target_node)
        {
            for (int i = 0; i < this.bb_list.Count; i++)
            {
                if (this.bb_list[i].attack_source_node == n)
                {
                    this.bb_list[i].End();
                }
            }
        }
    }

    public void OnLevelEnd()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED -= this.OnNodeEnd;
        foreach (var item in this.list_effects)
        {
            item.host.RemoveEffect(item);
        }

        foreach (var item in this.bb_list)
        {
            // Ends with start_next false so that level teardown does not start further actions.
            item.End(false);
        }
    }

    public LevelBehaviour StartNextBB()
    {
        this.bb_ind += 1;
        // Past the last action nothing starts and null is returned, and the logic stays idle.
        if (this.bb_ind < this.sd_level_action.actions.Count)
        {
            Debug.Log("start bahaviour " + this.bb_ind.ToString());
            return this.StartBehaviour(this.sd_level_action.actions[this.bb_ind]);
        }
        return null;
    }

    private LevelBehaviour StartBehaviour(ParsableObject po)
    {
        //start next
        if (po == null)
        {
            return null;
        }

        string tmp_comp_script_name = "BB_" + po.name;
        Debug.Log("start: " + tmp_comp_script_name);
        // A missing type is logged and the action is skipped, so no step runs and the list stops
        // advancing from this point.
        LevelBehaviour curLevelAction = (LevelBehaviour)ConstData.GenObjectWithType(tmp_comp_script_name);

        if(curLevelAction == null)
        {            
            Debug.LogError("Can not find BB_" + po.name);
            return null;
        }


        //***** id *****
        string id = po.GetAsString("id", "");
        if (id != "")
        {
            // The level is told about the id before the step is prepared.
            level.OnBBStartWithId(id);
        }

        curLevelAction.po = po;
        curLevelAction.host = this;
        // Prepare runs before the step is added. If Prepare ends it or starts the following
        // action, that action lands in bb_list first, and this ended step is still added and then
        // removed on the next update.
        curLevelAction.Prepare();
        
        this.bb_list.Add(curLevelAction);
        
        return curLevelAction;
    }

    /// <summary>
    /// Counts the non-null actions other than Wait and Repeat. Those with instant_next are skipped
    /// unless ignore_instant is set. For [AttackWave, Wait, AttackWave with instant_next, Repeat],
    /// it returns 1, or 2 with ignore_instant.
    /// </summary>
    public int GetTotalActNum(bool ignore_instant=false)
    {
        int value = 0;
        foreach (var item in this.sd_level_action.actions)
        {
            if (item == null)
            {
                continue;
            }
            if (item.name == "Wait" || item.name=="Repeat")
            {
                continue;
            }

            if (!ignore_instant && item.GetAsBool("instant_next", false))
            {
                continue;
            }

            value += 1;
        }
        return value;
    }

    public LevelBehaviour GetLevelBehaviour(string bb_name)
    {
        foreach (var item in this.bb_list)
        {
            // Matches against the config name, which lacks the "BB_" prefix of the type name.
            if (item.po.name == bb_name)
            {
                return item;
            }
        }
        return null;
    }
    public T GetLevelBehaviour<T>() where T : LevelBehaviour
    {
        foreach (var item in this.bb_list)
        {
            if (item is T)
            {
                return (item as T);
            }
        }
        return null ;
    }
}
