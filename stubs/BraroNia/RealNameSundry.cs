// Stand-in for the studio's BraroNia real-name SDK clock and counters (BraroNia.RealName.Sundry): Now is the clock the
// real-name rules use (DateTime.MaxValue = the system clock).
using System;

namespace BraroNia.RealName.Sundry
{
    public static class RealNameSundry
    {
        static DateTime now = DateTime.MaxValue;
        public static DateTime Now { get => now == DateTime.MaxValue ? DateTime.Now : now; set => now = value; }

        // Re-verifications of an already verified player (one is allowed).
        public static int LocalCheckChangedCount
        {
            get => BraroNia.RealName.PlayerData.PlayerBirthNameData.Data.ChangedCount;
            set { BraroNia.RealName.PlayerData.PlayerBirthNameData.Data.ChangedCount = value; BraroNia.RealName.PlayerData.PlayerBirthNameData.Save(); }
        }

        public static string AccountId { get; set; } = "guest";
    }
}
