// Stand-in for the studio's BraroNia real-name SDK player records (BraroNia.RealName.PlayerData): the verified name and
// birth date, and the day's play time and the month's spending, kept in files beside the game's saves.
using System;
using System.IO;
using BraroNia.RealName.Config;
using BraroNia.RealName.Sundry;
using BraroNia.Utils;
using UnityEngine;

namespace BraroNia.RealName.PlayerData
{
    static class FileDir
    {
        internal static void Ensure(string file)
        {
            var dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        }
    }

    public class BirthNameData
    {
        public string Name = "";
        public long BirthUnix;
        public (bool, long, string) PendingData;
        public int MaxCacheAge;
        public int ChangedCount;
    }

    public class PlayerBirthNameData
    {
        protected PlayerBirthNameData() { }
        static BirthNameData data;

        public static string AllDataPath => Path.Combine(Application.persistentDataPath, "realname_birth.txt");

        public static BirthNameData Data
        {
            get
            {
                if (data != null) return data;
                data = new BirthNameData();
                if (!File.Exists(AllDataPath)) return data;
                var l = File.ReadAllLines(AllDataPath);
                if (l.Length < 7) return data;
                data.Name = l[0];
                long.TryParse(l[1], out data.BirthUnix);
                long.TryParse(l[3], out var p2);
                data.PendingData = (l[2] == "1", p2, l[4]);
                int.TryParse(l[5], out data.MaxCacheAge);
                int.TryParse(l[6], out data.ChangedCount);
                return data;
            }
        }

        public static bool IsVerified => Data.BirthUnix != 0 && Data.BirthUnix != long.MaxValue;
        public static bool IsPending => Data.PendingData.Item1;
        public static bool IsAdult => IsVerified && Age >= RealNameConfig.Config.AgeOfAdult;
        public static bool CanChangeRealName => !IsVerified || Data.ChangedCount < 1;

        public static int Age
        {
            get
            {
                if (!IsVerified) return 0;
                var birth = TimeUtil.FromUnix(Data.BirthUnix).Date;
                var today = RealNameSundry.Now.Date;
                int age = today.Year - birth.Year;
                if (today < birth.AddYears(age)) age--;
                return Math.Max(0, age);
            }
        }

        public static int MaxCacheAge { get => Data.MaxCacheAge; set => Data.MaxCacheAge = value; }

        public static void Save()
        {
            var d = Data;
            FileDir.Ensure(AllDataPath);
            File.WriteAllLines(AllDataPath, new[] { d.Name ?? "", d.BirthUnix.ToString(), d.PendingData.Item1 ? "1" : "0",
                d.PendingData.Item2.ToString(), d.PendingData.Item3 ?? "", d.MaxCacheAge.ToString(), d.ChangedCount.ToString() });
        }

        public static void Clear()
        {
            data = new BirthNameData();
            if (File.Exists(AllDataPath)) File.Delete(AllDataPath);
        }
    }

    public class PlayTimePurchaseData
    {
        protected PlayTimePurchaseData() { }
        static long playSeconds;
        static DateTime playDay;
        static float monthPay;
        static DateTime payMonth;
        static bool loaded;

        public static string AllDataPath => Path.Combine(Application.persistentDataPath, "realname_playtime.txt");

        static void Load()
        {
            if (loaded) return;
            loaded = true;
            if (!File.Exists(AllDataPath)) return;
            var l = File.ReadAllLines(AllDataPath);
            if (l.Length < 4) return;
            long.TryParse(l[0], out playSeconds);
            playDay = new DateTime(long.TryParse(l[1], out var d) ? d : 0);
            float.TryParse(l[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out monthPay);
            payMonth = new DateTime(long.TryParse(l[3], out var m) ? m : 0);
        }

        static void Save()
        {
            FileDir.Ensure(AllDataPath);
            File.WriteAllLines(AllDataPath, new[] { playSeconds.ToString(), playDay.Ticks.ToString(),
                monthPay.ToString(System.Globalization.CultureInfo.InvariantCulture), payMonth.Ticks.ToString() });
        }

        public static long GetDailyPlayTime()
        {
            Load();
            return playDay == RealNameSundry.Now.Date ? playSeconds : 0;
        }

        public static void SetPlayTime(long seconds)
        {
            Load();
            playDay = RealNameSundry.Now.Date;
            playSeconds = seconds;
            Save();
        }

        public static float GetMonthPay()
        {
            Load();
            var now = RealNameSundry.Now;
            return payMonth.Year == now.Year && payMonth.Month == now.Month ? monthPay : 0f;
        }

        public static void AddPay(float amount)
        {
            var pay = GetMonthPay() + amount;
            var now = RealNameSundry.Now;
            payMonth = new DateTime(now.Year, now.Month, 1);
            monthPay = pay;
            Save();
        }

        public static void Clear()
        {
            loaded = true;
            playSeconds = 0; monthPay = 0;
            playDay = payMonth = default;
            if (File.Exists(AllDataPath)) File.Delete(AllDataPath);
        }
    }
}
