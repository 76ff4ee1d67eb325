/*
 * Alert popup: Show activates it with the given text, and Confirm hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class STGUI_Pop_Alert : MonoBehaviour
{
    public Text txt_content;

   public void Show(string content)
   {
      gameObject.SetActive(true);
      txt_content.text = content;
   }
   public void OnBtn_Confirm()
   {
      gameObject.SetActive(false);
   }
}
