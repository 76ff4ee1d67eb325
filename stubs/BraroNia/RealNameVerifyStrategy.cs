// Stand-in for the studio's BraroNia real-name SDK ID check (BraroNia.RealName.RealNameVerifyStrategy): a local check of
// the form of a mainland ID number (18 chars, ISO 7064 mod 11-2 check digit, real birth date).
using System;
using System.Globalization;

namespace BraroNia.RealName
{
    public class RealNameVerifyStrategy
    {
        [Flags]
        public enum IdentifyType { None = 0, CN_IdentityCard = 1, GAT_IdentityCard = 2, Oversea = 4 }

        internal static bool TryParseCNId(string id, DateTime today, out DateTime birth)
        {
            birth = default;
            if (id == null || id.Length != 18) return false;
            id = id.ToUpperInvariant();
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                if (id[i] < '0' || id[i] > '9') return false;
                sum += (id[i] - '0') * ((1 << (17 - i)) % 11);
            }
            int check = (12 - sum % 11) % 11;
            if (id[17] != (check == 10 ? 'X' : (char)('0' + check))) return false;
            return DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth)
                && birth.Year >= 1900 && birth.Date <= today.Date;
        }
    }
}
