/*
 * Builds a browsable tree from flat slash-separated paths. CreateSubChild walks the segments
 * through AcquireChild, which reuses an existing child with the same short name, so shared
 * prefixes share nodes; only the final node gets the full path.
 */
using System.Collections.Generic;

public class FileNodeSimple
{
    public FileNodeSimple parent;
    public string short_name;
    public string full_name;

    public List<FileNodeSimple> children = new List<FileNodeSimple>();

    public bool Is_Folder()
    {
        // Folder status is derived, not stored: a node reached by a full path becomes a folder
        // once any longer path passes through it.
        return children.Count > 0;
    }

    /// <summary>
    /// 路径形式是有层级的
    /// </summary>
    public FileNodeSimple CreateSubChild(string[] paths, string full_name)
    {
        if (paths.Length == 0)
        {
            return this;
        }
        FileNodeSimple now_child = this;
        foreach (var item in paths)
        {
            now_child = now_child.AcquireChild(item);
        }
        now_child.full_name = full_name; //最后一层就是全路径
        return now_child;
    }

    /// <summary>
    /// 添加孩子结点，如果返回存在，那就返回这个结点
    /// </summary>
    public FileNodeSimple AcquireChild(string child)
    {
        foreach (var item in children)
        {
            if (item.short_name == child)
            {
                return item;
            }
        }
        FileNodeSimple new_child = new FileNodeSimple();
        new_child.short_name = child;
        new_child.parent = this;
        children.Add(new_child);
        return new_child;
    }
}
