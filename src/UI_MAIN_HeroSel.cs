/*
 * Hero-picking window. Show opens the hero complex preset to a default hero. A confirm there
 * reports the hero through on_cb_selection and disables the canvas group's input until the next
 * Show.
 */
using UnityEngine;
using System;

public class UI_MAIN_HeroSel : UI_WINDOW
{
    public UI_HERO_COMPLEX  hero_complex;

    public Action<SD_Hero>  on_cb_selection;
    private SD_Hero         default_sd;

    public void Show(SD_Hero default_sd_)
    {
        base.Show(true);
        this.default_sd = default_sd_;
        this.cg.interactable = true;

        hero_complex.Show(true, default_sd);
        hero_complex.EventConfirm = this.OnHeroComplexConfirm;
        
    }

    public void OnHeroComplexConfirm(SD_Hero sdf)
    {
        this.on_cb_selection?.Invoke(sdf);
        this.cg.interactable = false;
    }
}
