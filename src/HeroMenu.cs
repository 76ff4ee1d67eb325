/*
 * Builds the list of buyable items for a map node's hero menu from static data looked up by the
 * node's hero_menu id, and reacts when one of them is bought. The constructor reads "count" and
 * "render_as_btn" and then calls GenMenuItem. For the SHOP_AB type it draws a fixed number of
 * items from each of two weighted pools split by group. For other types a count of -1 takes every
 * item in order, and any other count draws that many items by weight without replacement.
 * OnItemBuy then changes the list, may close the node's detector, refreshes the open window and
 * raises EVENT_ITEM_BUY.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class HeroMenu
{

    public SD_Hero_Menu sd;
    public MapNode node;
    public List<HeroMenuItem> items = new List<HeroMenuItem>();
    public Action<HeroMenuItem> EVENT_ITEM_BUY;

    public int item_limit;
    public bool render_as_btn;

    public HeroMenu(MapNode parent_node)
    {
        node = parent_node;
        sd = SDBase<SD_Hero_Menu>.dic[parent_node.sd_node.hero_menu];
        // Set to -1 when "count" is absent, and GenItem_Normal reads -1 as "take every item".
        item_limit = sd.main.GetAsInt("count", -1);
        render_as_btn = sd.main.GetAsBool("render_as_btn", false);

        // Runs inside the constructor, after sd and item_limit are set, so an override of
        // GenMenuItem sees both.
        GenMenuItem(item_limit);
    }

    public virtual void GenMenuItem(int item_limit)
    {
        if (sd.type == "SHOP_AB")
        {
            int item_a = sd.main.GetAsInt("a", 0);
            int item_b = sd.main.GetAsInt("b", 0);
            GenItem_Normal_AB(item_a, item_b);
            return;
        }

        GenItem_Normal(item_limit);
    }

    void GenItem_Normal(int item_limit)
    {
        if (item_limit == -1)
        {
            foreach (var item in sd.GetItems())
            {
                items.Add(item.CreateItem(this));
            }
        }
        else
        {
            WeightedList<SD_Hero_Menu_Item> weight = new WeightedList<SD_Hero_Menu_Item>();
            foreach (var item in sd.GetItems())
            {
                weight.Add(item, item.weight);
            }

            // Each GetRemove takes its pick out of the pool, so no item repeats; for example, a
            // count of 3 from a pool of 5 gives 3 distinct items.
            for (int a = 0; a < item_limit; a += 1)
            {
                items.Add(weight.GetRemove().CreateItem(this));
            }


        }


    }
    void GenItem_Normal_AB(int item_a, int item_b)
    {
        WeightedList<SD_Hero_Menu_Item> weight_a = new WeightedList<SD_Hero_Menu_Item>();
        WeightedList<SD_Hero_Menu_Item> weight_b = new WeightedList<SD_Hero_Menu_Item>();
        foreach (var item in sd.GetItems())
        {
            // Any item not tagged group "A", including one with no tag, goes to pool B.
            if (item.main.GetAsString("group", "") == "A")
                weight_a.Add(item, item.weight);
            else
                weight_b.Add(item, item.weight);
        }

        for (int a = 0; a < item_a; a += 1)
        {
            items.Add(weight_a.GetRemove().CreateItem(this));
        }

        for (int a = 0; a < item_b; a += 1)
        {
            items.Add(weight_b.GetRemove().CreateItem(this));
        }
    }
    public void OnItemBuy(HeroMenuItem item)
    {
        if (item.show_next)
        {
            // This reveal runs before the removal below, so the index still points at the item
            // right after the bought one.
            int ind = items.IndexOf(item) + 1;
            if (ind < items.Count)
            {
                items[ind].is_show = true;
            }
        }
        if (item.remove)
        {
            items.Remove(item);
            if (items.Count == 0)
            {
                (node as INode_HeroMenu).CloseDetector();
            }
            // The open window is rendered again only when the list has changed through a removal.
            STG.self.ui.heromenu_manager.Refresh(this);
        }

        if (item.close)
        {
            (node as INode_HeroMenu).CloseDetector();
        }

        // Raised last, after the list and the UI already show the purchase.
        EVENT_ITEM_BUY?.Invoke(item);

    }
}
