/*
 * Sets up a sandbox level with very large resource pools and caps and hides the top bar and
 * minimap. It then starts the game straight away on a cloned hero. The hero is attached later
 * through SetUpHero, and CleanUpLevel clears the current campaign.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelData_Empty : LevelData {
  public bool show_fps = false;

  public override void PrepareLevel () {
    STG.self.InitCmnValues ();
    // The caps and pools are set before base.PrepareLevel, so it runs with these values in place.
    STG.self.max_eng = new SuperValue<float> (999);
    STG.self.max_pop = new SuperValue<float> (999).SetMax (999);
    STG.self.builders = new SuperValue<float> (5);
    STG.self.ammo_max = new SuperValue<float> (999);
    STG.self.build_charge_max = new SuperValue<float> (999);
    STG.self.eng = 999;
    STG.self.metal = 99999;
    STG.self.ammo = 999;
    STG.self.build_charge = 999;
    base.PrepareLevel ();

    STG.self.ui.SetCommonElements (true);
    STG.self.ui.top.gameObject.SetActive (false);
    STG.self.ui.minimap.gameObject.SetActive (false);

    if (show_fps) {
      STG.self.ui.top.debug_info.gameObject.SetActive (true);
    }

    temp_hero = new CP_HeroData ();
    temp_hero.CloneFrom (cpscript.heroData, true);
    STG.self.StartGame ();
  }

  public override void CleanUpLevel () {
    base.CleanUpLevel ();
    SingletonCMN<GlobalObject>.self.cur_compaign = null;
  }

  /// <summary>
  /// Registers the hero command first. Every other command then gets OnGameStart; the hero's own
  /// command is skipped. Marking the UI dirty makes it redraw.
  /// </summary>
  public void SetUpHero () {
    STG.self.AddCmdHeroUnit (temp_hero.cmd_hero_unit);
    temp_hero.RefCMDToSTG ();
    foreach (EqCmd cmd in STG.self.all_cmds) {
      if (cmd != temp_hero.cmd_hero_unit) {
        cmd.OnGameStart ();
      }
    }
    STG.self.ui.dirty = true;
  }
}
