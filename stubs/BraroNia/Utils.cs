// Stand-in for the studio's BraroNia SDK utilities (BraroNia.Utils): MD5 text hash, time and address helpers.
using System;
using System.Text;

namespace BraroNia.Utils
{
    public static class MD5
    {
        public static string GetBase64HashFromString(string text) =>
            Convert.ToBase64String(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? "")));
    }

    public static class TimeUtil
    {
        public static string ToReadableString(this TimeSpan span) =>
            $"{(int)span.TotalHours:00}:{span.Minutes:00}:{span.Seconds:00}";

        public static long Unix(this DateTime time) => new DateTimeOffset(time).ToUnixTimeSeconds();

        public static DateTime FromUnix(long seconds) => DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
    }

    public static class StringUtil
    {
        // "host:port" -> (host, port); a missing or bad port gives 0.
        public static (string ip, int port) ParseToIP_Port(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return default;
            var parts = text.Trim().Split(':');
            int.TryParse(parts.Length > 1 ? parts[1] : "", out var port);
            return (parts[0], port);
        }
    }
}
