/*
 * Right-hand panel for the new-game options. Show keeps the GameStartConfig it is given, and the
 * start button copies the toggle and input values into that config, takes the channel from
 * CONFIG_SEL, starts GlobalObject with it and loads MAIN.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_ConfigSel_NewGame : MonoBehaviour
{
    public TextMeshProUGUI txt_title;
    public TextMeshProUGUI txt_des;
    public Toggle toggle_debug;
    public Toggle toggle_purchased;
    public Toggle toggle_realname;
    public Toggle toggle_server;
    public TextMeshProUGUI txt_current_id;
    public Toggle toggle_useFakeId;
    public TMP_InputField input_newFakeId;

    GameStartConfig config;

    public void Show(GameStartConfig _config,string display_name,string des)
    {
        config = _config;
        gameObject.SetActive(true);

        // Snaps to 110% scale, then shrinks to 100% over 0.2 s as an opening pop.
        transform.DOScale(1.1f, 0);
        transform.DOScale(1f, 0.2f);

        txt_title.text = display_name;
        txt_des.text = des;
        txt_current_id.text = SingletonCMN<TAManager>.self.GetDeviceID();
    }

    public void OnBtn_StartGame()
    {
        CONFIG_SEL.self.loading.SetActive(true);
        config.channel = CONFIG_SEL.self.target_channel;
        config.allow_debug = toggle_debug.isOn;
        config.purchased = toggle_purchased.isOn;
        config.use_new_fake_id = toggle_useFakeId.isOn;
        config.allow_realname = toggle_realname.isOn;
        // The fake id text is copied even when its toggle is off; use_new_fake_id carries that
        // choice.
        config.new_fake_id = input_newFakeId.text;
        config.allow_server = toggle_server.isOn;

        SingletonCMN<GlobalObject>.self.StartWithConfig(config);
        SceneManager.LoadScene("MAIN");
    }

    public void CopyID()
    {
        GUIUtility.systemCopyBuffer = txt_current_id.text;
    }

    /// <summary>
    /// Casts a dropdown index directly to TARGET_CHANNEL and presets the purchased and real-name
    /// toggles to that channel's defaults. It changes no config field itself.
    /// </summary>
    public void OnChannelChanged(int channel_ind)
    {
        GameStartConfig conf;
        conf = GameStartConfig.GenWithChannel((TARGET_CHANNEL)channel_ind);
        toggle_purchased.isOn = conf.purchased;
        toggle_realname.isOn = conf.allow_realname;
    }
}
