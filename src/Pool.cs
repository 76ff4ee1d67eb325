/*
 * Keeps reusable PoolItem objects in a free list and creates new ones only when the list is empty.
 * GetItem takes an item out and calls ReInit; items come back through ReleaseItem, which
 * PoolItem.Release calls. An Init overload must run first because it creates the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class Pool
{
    protected List<PoolItem> free_items;
    protected GameObject template;
    protected Transform container;

    protected PoolItem temp_item;
    protected GameObject temp_newGo;

    public void Init()
    {
        free_items = new List<PoolItem>();
    }

    public void Init(GameObject template_, Transform container_)
    {
        this.template = template_;
        this.container = container_;

        free_items = new List<PoolItem>();
    }

    public PoolItem GetItem()
    {
        if (free_items.Count <= 0)
            AddItem();

        // Items are taken from the front of the free list.
        temp_item = free_items[0];
        temp_item.ReInit();
        free_items.RemoveAt(0);
        return temp_item;
    }

    public void ReleaseItem(PoolItem t)
    {
        free_items.Add(t);
    }

    protected virtual void AddItem()
    {
        // Each new item gets its pool reference and FirstInit once; ReInit then runs on every
        // GetItem.
        temp_newGo = GameObject.Instantiate(template, container);
        temp_item = temp_newGo.GetComponent<PoolItem>();
        temp_item.pool = this;
        temp_item.FirstInit();
        free_items.Add(temp_item);
    }
}

public class UnitAniPool : Pool
{
    public UnitRes res;

    protected override void AddItem()
    {
        // Items come from res.GenAni rather than from a template, so template and container are
        // not used on this path.
        temp_item = res.GenAni();
        temp_item.pool = this;
        temp_item.FirstInit();
        free_items.Add(temp_item);
    }
}
