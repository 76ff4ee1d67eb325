/*
 * Launches a nuke from a random remaining target node at the player base once the countdown runs
 * out. Clearing any target node first aborts the launch. Prepare subscribes to node-clear events
 * and End unsubscribes, refreshing the bar state from the target count each time.
 */
using UnityEngine;

public class BB_Nuke : LevelBehaviour
{
    private UI_LEVEL_SP_3_5 bar_nuke;
    public override void Prepare()
    {
        base.Prepare();
        SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED += OnNodeClear;
        
        bar_nuke = host.level.sp_ui as UI_LEVEL_SP_3_5;
        // The state is 5 minus the remaining targets, so 2 targets left gives state 3.
        bar_nuke.SetState(5-host.level.target_nodes.Count);
    }

    public override void Update()
    {
        base.Update();
        
        if (timer > 0)
        {
            STG.self.ui.boss_text.SetWarningText(this,SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_NUKE", "hint_nuke"),timer,time_prepare,attack_source_node);
            bar_nuke.SetTimerText(ConstData.GetTimeString(timer));
        }
    }

    public override void Warn()
    {
        base.Warn();
        STG.self.ui.imp_note.Show("",SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_NUKE", "text_warn_nuke"));
    }

    public override void PreDo()
    {
        base.PreDo();
        
        // With no target nodes left there is nothing to launch from, so the behaviour ends here.
        if(host.level.target_nodes.Count<=0){
            End();
            return;
        }
        // The launch site is picked at PreDo, not in Prepare, so it is drawn from the targets that
        // still exist.
        attack_source_node = host.level.target_nodes[Random.Range(0,host.level.target_nodes.Count)];
        STG.self.event_cam.Show(attack_source_node.pos.toVector3());

        bar_nuke.DoLaunch(3f);
    }

    public override void Do()
    {
        base.Do();
        
        STG.self.ui.imp_note.Show("",SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_NUKE", "text_do_nuke"));
        // Fires the special attack of the chosen node's core unit against the level's player base.
        attack_source_node.core_unit.unit_ai.SpeicalAttack(host.level.player_base);
        End();
    }

    public void OnNodeClear(MapNode node)
    {
        // Any target node being cleared cancels the launch, not only the chosen one.
        if (node.is_target_node)
        {
            STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_NUKE", "text_destroy_nuke") ,-1);
            bar_nuke.DoReset();
            End();
        }
    }

    public override void End(bool start_next = true)
    {
        base.End(start_next);

        SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED -= OnNodeClear;
        // Recomputes the bar state after the handler is detached, so the remaining targets are
        // counted again.
        bar_nuke.SetState(5-host.level.target_nodes.Count);
    }
}
