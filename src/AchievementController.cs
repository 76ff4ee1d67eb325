/*
 * Builds one achievement object for each SD_Ach definition, initialises it and stores it under
 * that definition's key.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementController
{
    public Dictionary<string, Achievement> achievements;

    public void Init()
    {
        achievements = new Dictionary<string, Achievement>();
        foreach (var p in SDBase<SD_Ach>.dic)
        {
            var ach = p.Value.GetAchObj();
            ach.Init();
            this.achievements.Add(p.Key, ach);
        }
    }
}
