/*
 * Runs one cell of the tool palette: it shows its tool as a sprite, a raw texture or text, pulses
 * a selection marker, shows the tool's name as a tooltip on hover, and selects the tool on click.
 * The tool list sets data and calls one of the Set methods right after cloning the cell.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


public class ISL_ToolButton : MonoBehaviour,IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject go_sel; //被选中
    public ISLED_Tool data;
    public Image img;
    public RawImage raw;
    public TMPro.TextMeshProUGUI txt;

    private void Start()
    {
        // The selection marker scales to 1.1 and back, taking one second each way, with no end.
        go_sel.transform.DOScale(1.1f, 1f).SetLoops(-1,DG.Tweening.LoopType.Yoyo);
    }

    public void SetImg(Sprite tex)
    {
        img.sprite = tex;
        // Fits the sprite into a 54-unit square while keeping its aspect ratio. For example, a
        // 108×54 sprite gives rate 2 and a 54×27 rect, and a 54×108 sprite gives rate 0.5 and a
        // 27×54 rect.
        float rate = tex.rect.width / tex.rect.height;
        if (tex.rect.width > tex.rect.height)
        {
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(54, 54 / rate);
        }
        else
        {
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(54*rate, 54);
        }
        raw.enabled = false;
        img.enabled = true;
        txt.enabled = false;
    }
    public void SetRaw(Texture2D tex)
    {
        raw.texture = tex;
        img.enabled = false;
        raw.enabled = true;
        txt.enabled = false;
    }
    public void SetText(string text)
    {
        // Only enables the text; img and raw keep whatever enabled state they had.
        txt.text = text;
        txt.enabled = true;

    }
    public void SetSelect(bool b)
    {
        go_sel.SetActive(b);
    }

    public void OnClick()
    {
        // Holding Left Alt opens the tool's source for editing instead of selecting the tool.
        if (Input.GetKey(KeyCode.LeftAlt))
        {
            //编辑
            data.SelectSource();
        }
        else
        {
            MapEd.self.SelectTool(data);
            // The marker is shown only if the tool is now the current one.
            go_sel.SetActive(data == MapEd.self.cur_tool);
        }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        MapEd.self.ui.ShowToolTip(data.display_name);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MapEd.self.ui.HideTooltip();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        switch (eventData.button)
        {
            case PointerEventData.InputButton.Left:
                break;
            case PointerEventData.InputButton.Right:
                break;
            default:
                break;
        }
    }

}
