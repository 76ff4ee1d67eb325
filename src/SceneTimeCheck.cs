/*
 * Startup gate that shows a loading message, starts a network time check and loads nextScene only
 * when the check reports 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class SceneTimeCheck : MonoBehaviour
{
    public string nextScene = "CONFIG_SEL";
    public NetTime netTime;
    public TextMeshProUGUI txt;

    // Use this for initialization
    void Start()
    {
        txt.text = "加载中...";
        // Results -1 and -2 replace the text with a message and stay on this scene. Any other
        // nonzero result leaves the loading text in place.
        netTime.callback = (result) =>
        {
            if (result == -1)
            {
                txt.text = "无法获得网络时间, 请检查网络";
            }
            else if (result == -2)
            {
                txt.text = "本演示版已过期";
            }
            else if (result == 0)
            {
                SceneManager.LoadScene(nextScene);
            }
        };

        netTime.StartCheck();
    }
}
