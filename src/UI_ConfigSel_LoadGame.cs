/*
 * Right-hand panel for the load-save option. Show fills in the text and the player id with a short
 * scale pop, and the buttons start the existing save, delete it, or copy the id.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_ConfigSel_LoadGame : MonoBehaviour
{
    public TextMeshProUGUI txt_title;
    public TextMeshProUGUI txt_des;
    public Toggle toggle_debug;
    public TextMeshProUGUI txt_current_id;

    internal void Show(string display_name, string des)
    {
        gameObject.SetActive(true);

        transform.DOScale(1.1f, 0);
        transform.DOScale(1f, 0.2f);

        txt_title.text = display_name;
        txt_des.text = des;
        string id = SingletonCMN<GlobalObject>.self.main.fake_id;
        // An empty or missing fake_id falls back to the device id.
        if (string.IsNullOrEmpty(id)) id = SingletonCMN<TAManager>.self.GetDeviceID();
        txt_current_id.text = id;
    }

    public void OnBtn_LoadGame()
    {
        CONFIG_SEL.self.loading.SetActive(true);
        GameStartConfig conf = new GameStartConfig();
        conf.mode = GameStartConfig.StartMode.LOAD;
        conf.allow_debug = toggle_debug.isOn;
        conf.channel = CONFIG_SEL.self.target_channel;
        SingletonCMN<GlobalObject>.self.StartWithConfig(conf);
        SceneManager.LoadScene("MAIN");
    }

    public void OnBtn_ClearSaveGame()
    {
        SingletonCMN<GlobalObject>.self.RemoveFile("SAVE_MAIN");
        SingletonCMN<GlobalObject>.self.RemoveCPFile();
        SingletonCMN<GlobalObject>.self.main_save_file_found = false;
        // Reloading the selection scene reruns CONFIG_SEL.Start, which calls LoadMain again and
        // rebuilds the button list.
        SceneManager.LoadScene("CONFIG_SEL");
    }

    public void CopyID()
    {
        GUIUtility.systemCopyBuffer = txt_current_id.text;
    }
}
