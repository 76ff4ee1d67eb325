/*
 * Locked-hero popup whose purchase button plays a click, hides the window, then runs the callback
 * passed to Show.
 */
using System;

public class UI_POP_HERO_LOCKED : UI_WINDOW
{
    private Action callback;

    public void Show(Action callback)
    {
        base.Show(true);
        this.callback = callback;
    }

    public void OnBtn_Purchase()
    {
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI);
        this.Hide(false);
        this.callback?.Invoke();
    }
}
