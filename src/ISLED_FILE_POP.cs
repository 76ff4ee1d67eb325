/*
 * Modal file picker for the map editor. Show rebuilds a FileNodeSimple tree from the given path
 * list, fills the name field with MapEd's current file name and lists the root. Clicking a folder
 * item relists through ShowFolder, and clicking a file copies its full path into the field. Either
 * confirm button stores the field text in file_name, hides the popup and then runs its own stored
 * callback, so a callback can read file_name after it is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ISLED_FILE_POP : MonoBehaviour
{
    public Text txt_title;
    public InputField input_file_name;
    public Action cb_pov;
    public Action cb_pas;

    public Transform con_items;
    public GameObject temp_file;
    public GameObject temp_folder;

    public string file_name;

    List<GameObject> items = new List<GameObject>();
    FileNodeSimple simple_tree;

    public void Show(string title, string[] list, Action a1, Action a2)
    {
        gameObject.SetActive(true);
        txt_title.text = title;
        // Placeholder until a confirm button overwrites it with the field text.
        file_name = "---";
        cb_pov = a1;
        cb_pas = a2;

        simple_tree = new FileNodeSimple();
        simple_tree.short_name = "HOME";
        foreach (var item in list)
        {
            // For example, "a/b.map" gives segments a and b.map, making a a folder under HOME and
            // b.map its leaf.
            string[] paths = item.Split('/');
            simple_tree.CreateSubChild(paths, item);
        }
        input_file_name.text = MapEd.self.cur_file_name;
        ShowFolder(simple_tree);
    }

    public void OnItemClick(FileNodeSimple item)
    {
        if (item.Is_Folder())
        {
            ShowFolder(item);
            return;
        }
        input_file_name.text = item.full_name;
    }

    public void ShowFolder(FileNodeSimple folder)
    {
        // Every item spawned for the previous listing is destroyed before the new one is built, so
        // items holds only the current view.
        foreach (var item in items)
        {
            Destroy(item);
        }
        items.Clear();

        // The root has no parent, so only sub-folders get an up-one-level entry, drawn with the
        // folder template.
        if (folder.parent != null)
        {
            MapEd_FileItem new_item = CreateFileItem(true);
            new_item.file_node = folder.parent;
            new_item.txt.text = "上一级:" + folder.parent.short_name;

        }
        //文件夹
        foreach (var item in folder.children)
        {
            if (item.Is_Folder())
            {
                MapEd_FileItem new_item = CreateFileItem(item.Is_Folder());
                new_item.file_node = item;
                new_item.txt.text = item.short_name;
            }
        }
        //文件
        foreach (var item in folder.children)
        {
            if (!item.Is_Folder())
            {
                MapEd_FileItem new_item = CreateFileItem(item.Is_Folder());
                new_item.file_node = item;
                new_item.txt.text = item.short_name;
            }
        }
    }

    /// <summary>
    /// 生成一个预制的文件
    /// </summary>
    /// <returns></returns>
    private MapEd_FileItem CreateFileItem(bool is_folder)
    {
        GameObject new_item;
        if (is_folder)
        {
            new_item = GameObject.Instantiate(temp_folder, con_items);
        }
        else
        {
            new_item = GameObject.Instantiate(temp_file, con_items);
        }
        MapEd_FileItem mapEd_File = new_item.GetComponent<MapEd_FileItem>();
        items.Add(new_item);
        return mapEd_File;
    }

    public void OnClk_Pov()
    {
        file_name = input_file_name.text;
        gameObject.SetActive(false);
        if (cb_pov != null)
        {
            cb_pov();
        }
    }

    public void OnClk_Pas()
    {
        file_name = input_file_name.text;
        gameObject.SetActive(false);
        if (cb_pas != null)
        {
            cb_pas();
        }
    }
}
