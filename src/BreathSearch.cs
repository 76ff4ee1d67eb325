/*
 * Step-limited flood fill over grid cells. A search starts from one cell or from a region with a
 * step budget. DoLoop takes cells from the front of open, spends one step per move in each
 * Inctor2.DIRS direction, and asks the caller's callback about each new cell; PASS cells join open
 * and results, and all others are closed as rejected. Each cell keeps the largest budget seen for
 * it. Fields are not cleared between calls, so each search needs a fresh BreathSearch.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreathSearch
{
    CLIENT_CALLBACK client_check;
    /// <summary>
    /// 搜索最大范围
    /// </summary>
    public Dictionary<Inctor2, int> dic_step = new Dictionary<Inctor2, int>();
    public List<Inctor2> closed = new List<Inctor2>();
    public List<Inctor2> open = new List<Inctor2>();
    public List<Inctor2> results = new List<Inctor2>();
    HashSet<Inctor2> rejected = new HashSet<Inctor2>();

    public List<Inctor2> DoSearch(Inctor2 start, int step, CLIENT_CALLBACK _client_check)
    {
        dic_step.Add(start, step);
        open.Add(start);
        results.Add(start);
        client_check = _client_check;

        DoLoop();

        return results;
    }

    /// <summary>
    /// Region cells are closed up front and left out of results, while the single-cell overload
    /// adds its start cell to results. A cell repeated in the region makes dic_step.Add throw.
    /// </summary>
    public List<Inctor2> DoSearch(List<Inctor2> start_region, int step, CLIENT_CALLBACK _client_check)
    {
        foreach (var p in start_region)
        {
            dic_step.Add(p, step);
            closed.Add(p);
        }
        open.AddRange(start_region);
        client_check = _client_check;

        DoLoop();

        return results;
    }

    void DoLoop()
    {
        while (open.Count > 0)
        {
            var point = open[0];
            var my_step = dic_step[point];
            // Cells with zero budget are closed without expanding. Example: start step 2 gives
            // neighbours 1 and cells two moves away 0, so if every check passes the results form a
            // diamond of radius 2.
            if (my_step > 0)
            {
                foreach (var dir in Inctor2.DIRS)
                {
                    var np = point + dir;
                    var next_step = my_step - 1;
                    // A closed cell reached with more steps than before is reopened (unless the callback
                    // rejected it), so its area is searched again with the larger budget.
                    var val_updated = UpdateIfLarger(np, next_step);
                    if (closed.Contains(np))
                    {
                        if (val_updated && !rejected.Contains(np))
                        {
                            closed.Remove(np);
                            open.Add(np);
                        }
                    }
                    else if (!open.Contains(np))
                    {
                        var res = client_check(np);
                        if (res.stg == ClientResStrategy.PASS)
                        {
                            // set_step can only raise the budget: with next_step 1, set_step 5
                            // lets the cell continue with 5, while set_step 0 keeps 1.
                            if (res.set_step > 0)
                            {
                                UpdateIfLarger(np, res.set_step);
                            }
                            open.Add(np);
                            results.Add(np);
                        }
                        else
                        {
                            closed.Add(np);
                            rejected.Add(np);
                        }
                    }
                }
            }
            // The point is closed after it is expanded; a neighbour reopened above waits at the
            // back of open.
            open.RemoveAt(0);
            closed.Add(point);
        }
    }

    /// <summary>
    /// Returns true only when an existing entry grows. A first insertion returns false.
    /// </summary>
    bool UpdateIfLarger(Inctor2 p, int value)
    {
        if (!dic_step.ContainsKey(p))
        {
            dic_step.Add(p, value);
        }
        else if (dic_step[p] < value)
        {
            dic_step[p] = value;
            return true;
        }
        return false;
    }

    /// <summary>
    /// DoLoop tests only for PASS, so WALL and PASS_EXCLUDE are both treated as rejected.
    /// </summary>
    public enum ClientResStrategy
    {
        WALL,
        PASS,
        PASS_EXCLUDE,
    }
    public delegate ClientRes CLIENT_CALLBACK(Inctor2 p);
    public class ClientRes
    {
        public ClientResStrategy stg;
        public int set_step;
    }
}
