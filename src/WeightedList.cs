/*
 * Picks random items with chances proportional to their weights. Parallel lists pair items[i] with
 * weights[i]; Add, Remove and GetRemove change both together. Get and TryGet draw and keep the
 * item; GetRemove draws and removes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeightedList<T>
{
    /// <summary>
    /// Both lists are public and must stay the same length; editing one alone breaks the pairing.
    /// </summary>
    public List<float> weights;
    public List<T> items;

    public WeightedList()
    {
        weights = new List<float>();
        items = new List<T>();
    }
    /// <summary>
    /// Appends entries, so an item in both lists appears twice and gets its two weights' combined
    /// chance.
    /// </summary>
    public void MergeWith(WeightedList<T> other)
    {
        this.weights.AddRange(other.weights);
        this.items.AddRange(other.items);
    }
    public void Clear()
    {
        weights.Clear();
        items.Clear();
    }
    public WeightedList<T> Clone()
    {
        var new_obj = new WeightedList<T>();
        new_obj.weights.AddRange(weights);
        new_obj.items.AddRange(items);
        return new_obj;
    }

    public void Add(T item, float weight)
    {
        weights.Add(weight);
        items.Add(item);
    }
    public void SetWeight(T item, float weight)
    {
        // IndexOf finds only the first matching entry; a missing item changes nothing.
        int i = items.IndexOf(item);
        if (i != -1)
        {
            weights[i] = weight;
        }
    }
    public void MulWeight(T item, float mul)
    {
        int i = items.IndexOf(item);
        if (i != -1)
        {
            weights[i] *= mul;
        }
    }
    public void Remove(T item)
    {
        int i = items.IndexOf(item);
        if (i != -1)
        {
            items.RemoveAt(i);
            weights.RemoveAt(i);
        }
    }
    /// <summary>
    /// 权重不变,没有权重的物体永远也不会被取到
    /// </summary>
    /// <returns></returns>
    public T Get()
    {
        if (items.Count <= 0)//集合为空
        {
            return default(T);
        }
        float sum = 0;
        foreach (float f in weights)
        {
            sum += f;
        }

        // Roulette pick over the running total. With weights [1,3], sum 4 and ran 2.5: 2.5 > 1
        // leaves 1.5, and 1.5 <= 3 selects the second item. A weight-0 entry wins only when ran
        // has fallen exactly to 0.
        float ran = UnityEngine.Random.Range(0f, 1f) * sum;
        for (int i = 0; i < weights.Count; ++i)
        {
            if (ran <= weights[i])
            {
                return items[i];
            }
            else
            {
                ran -= weights[i];
            }
        }
        // Reached when no entry claims ran, e.g. float rounding past the last weight.
        return default(T);
    }
    /// <summary>
    /// 返回权重对象并在生成器中删除,如果集合为空,返回default_value
    /// </summary>
    /// <returns></returns>
    public T default_value = default(T);//集合为空时获取的默认值
    public T GetRemove()
    {
        if (items.Count <= 0)//集合为空
        {
            // The empty-set fallback is default_value; reference types left null still give null.
            if (default_value != null) return default_value;
            return default(T);
        }
        float sum = 0;
        foreach (float f in weights)
        {
            sum += f;
        }

        float ran = UnityEngine.Random.Range(0f, 1f) * sum;
        for (int i = 0; i < weights.Count; ++i)
        {
            if (ran <= weights[i])
            {
                T t = items[i];

                // Item and weight go at the same index, so the item is excluded from later draws.
                items.RemoveAt(i);
                weights.RemoveAt(i);

                return t;
            }
            else
            {
                ran -= weights[i];
            }
        }
        return default(T);
    }
    /// <summary>
    /// 权重不变,返回权重对象,如果集合为空,返回null
    /// </summary>
    /// <returns></returns>
    public T TryGet(out bool success)
    {
        // success stays false on an empty set or a fall-through, so callers can tell a real
        // default item from no pick.
        success = false;
        if (items.Count <= 0)//集合为空
        {
            return default(T);
        }
        float sum = 0;
        foreach (float f in weights)
        {
            sum += f;
        }

        float ran = UnityEngine.Random.Range(0f, 1f) * sum;
        for (int i = 0; i < weights.Count; ++i)
        {
            if (ran <= weights[i])
            {
                success = true;
                return items[i];
            }
            else
            {
                ran -= weights[i];
            }
        }
        return default(T);
    }
}
