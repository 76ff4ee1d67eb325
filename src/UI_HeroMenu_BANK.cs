/*
 * A button-style hero menu that also shows the shared bank balance. It reads the global
 * "BANK_BALANCE" key every frame after the base update, and it opens a localized help popup from
 * the EVENT table.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_HeroMenu_BANK : UI_HeroMenu_BTN
{
    public TextMeshProUGUI txt_balance;

    public override void Render(HeroMenu render_menu)
    {
        base.Render(render_menu);
    }

    protected override void Update()
    {
        base.Update();
        txt_balance.text = SingletonCMN<GlobalObject>.self.main.open_dic.GetKey_Int("BANK_BALANCE", 0).ToString();
    }

    public void OnClk_Help()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show(
            SingletonCMN<GlobalLocalization>.self.GetLocalizedString("EVENT", "title_bank", true),
            SingletonCMN<GlobalLocalization>.self.GetLocalizedString("EVENT", "des_bank", true),
            false);
    }
}
