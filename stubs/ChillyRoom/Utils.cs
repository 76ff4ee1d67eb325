// Stand-in for the studio's ChillyRoom SDK utilities (ChillyRoom.Utils): time text (as BraroNia.Utils) and a tap
// frequency check.
using System;
using System.Collections.Generic;

namespace ChillyRoom.Utils
{
    public static class TimeUtil
    {
        public static string ToReadableString(this TimeSpan span) => BraroNia.Utils.TimeUtil.ToReadableString(span);
    }

    // Per tag: the times of recent checks; a check passes once `count` checks fall inside the window.
    public static class FrequentCheckUtil
    {
        static readonly Dictionary<string, List<DateTime>> caches = new Dictionary<string, List<DateTime>>();
        static readonly Dictionary<string, (int count, int windowMs)> rules = new Dictionary<string, (int, int)>();

        public static void FreshFreezeTime(string tag, int count, float minInterval, int windowMs, int freezeCount, int freezeSeconds)
        {
            rules[tag] = (count, windowMs);
        }

        public static List<DateTime> GetDateCache(string tag)
        {
            if (!caches.TryGetValue(tag, out var list)) caches[tag] = list = new List<DateTime>();
            return list;
        }

        public static (bool, int) CheckFrequent(string tag)
        {
            var list = GetDateCache(tag);
            var rule = rules.TryGetValue(tag, out var r) ? r : (count: 1, windowMs: 1000);
            var now = DateTime.Now;
            list.RemoveAll(t => (now - t).TotalMilliseconds > rule.windowMs);
            list.Add(now);
            return (list.Count >= rule.count, list.Count);
        }
    }
}
