/*
 * Category button: it shows the enum name, switches the panel to its category when clicked, and
 * each frame shows the highlighted sprite while that category is current.
 */
using UnityEngine;

public class UI_UnitDebug_CateBtn : MonoBehaviour
{
   public TMPro.TextMeshProUGUI txt_name;
   UI_Panel_UnitDebug.Cate cate;
   public UI_Panel_UnitDebug unit_debug;
   public MulSp msp_bg;

   public void SetUp(UI_Panel_UnitDebug.Cate cate_)
   {
      cate = cate_;
      txt_name.text = cate.ToString();
   }

   public void OnBtnClick()
   {
      unit_debug.SetCate(cate);
   }
   void Update()
   {
      if (unit_debug.cur_cate == cate)
      {
         msp_bg.setSprite(1, false);
      }
      else
      {
         msp_bg.setSprite(0, false);
      }
   }
}
