using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the map editor's file list; its button's OnClick opens the folder or picks the file.
/// </summary>
public class MapEd_FileItem : MonoBehaviour
{
    public FileNodeSimple file_node;
    public Text txt;

    public void OnClick()
    {
        GetComponentInParent<ISLED_FILE_POP>().OnItemClick(file_node);
    }
}
