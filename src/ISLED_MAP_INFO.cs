/*
 * Edits the current map design through a panel of input fields. Show copies the design's values
 * into the fields as text and opens the panel. Set writes the fields back and has MapEd apply the
 * new size. Confirm applies the edits and then hides the panel, while Close hides it and discards
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class ISLED_MAP_INFO : MonoBehaviour
{
    public TMP_InputField txt_map_size_x;
    public TMP_InputField txt_map_size_y;
    public TMP_InputField txt_cam_size_x;
    public TMP_InputField txt_cam_size_y;
    public TMP_InputField txt_map_stage;
    public TMP_InputField txt_map_type;
    public void Show()
    {
        txt_map_size_x.text = MapEd.self.cur_mapDesign.map_size_x + ""; 
        txt_map_size_y.text = MapEd.self.cur_mapDesign.map_size_y + "";
        txt_cam_size_x.text = MapEd.self.cur_mapDesign.cam_size_x + "";
        txt_cam_size_y.text = MapEd.self.cur_mapDesign.cam_size_y + "";
        txt_map_stage.text = MapEd.self.cur_mapDesign.map_stage + "";
        txt_map_type.text = MapEd.self.cur_mapDesign.map_type + "";
        gameObject.SetActive(true);
    }

    public void Set()
    {
        // float.Parse uses the current culture and throws on empty or non-numeric text, so a bad
        // entry stops Set before UpdateMapSize and leaves earlier fields already written.
        MapEd.self.cur_mapDesign.map_size_x = float.Parse(txt_map_size_x.text);
        MapEd.self.cur_mapDesign.map_size_y = float.Parse(txt_map_size_y.text);
        MapEd.self.cur_mapDesign.cam_size_x = float.Parse(txt_cam_size_x.text);
        MapEd.self.cur_mapDesign.cam_size_y = float.Parse(txt_cam_size_y.text);
        MapEd.self.cur_mapDesign.map_stage = txt_map_stage.text;
        MapEd.self.cur_mapDesign.map_type = txt_map_type.text;
        MapEd.self.UpdateMapSize();
    }

    public void OnBtnConfirm()
    {
        Set();
        gameObject.SetActive(false);
    }

    public void OnBtnClose()
    {
        gameObject.SetActive(false);
    }
}
