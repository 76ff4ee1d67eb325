/*
 * Hero-list window that calls hero_complex.Show(false) each time the window is shown.
 */
using UnityEngine;

public class UI_MAIN_HeroList : UI_WINDOW
{
    public UI_HERO_COMPLEX          hero_complex;

    public override void Show(bool instant = false)
    {
        base.Show(instant);
        this.hero_complex.Show(false);
    }
}
