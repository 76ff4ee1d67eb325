// Stand-in for the ThinkingAnalytics SDK (ThinkingAnalyticsAPI): nothing is sent; each event and user-property call
// is kept in the static Records list (tests read it) and logged with Debug.Log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ThinkingAnalytics
{
    public enum TA_TRACK_STATUS { PAUSE, STOP, SAVE_ONLY, NORMAL }

    [Flags]
    public enum AUTO_TRACK_EVENTS { NONE = 0, APP_START = 1, APP_END = 2, APP_CRASH = 16, APP_INSTALL = 32, ALL = APP_START | APP_END | APP_CRASH | APP_INSTALL }

    public class TARecord
    {
        public string Kind;
        public string Name;
        public Dictionary<string, object> Properties;
        public override string ToString() => Kind + " " + Name + (Properties == null ? "" : " {" + string.Join(", ", Properties) + "}");
    }

    public class ThinkingAnalyticsEvent
    {
        public string EventName { get; }
        public Dictionary<string, object> Properties { get; }
        public ThinkingAnalyticsEvent(string eventName, Dictionary<string, object> properties) { EventName = eventName; Properties = properties; }
    }

    public class TDFirstEvent : ThinkingAnalyticsEvent
    {
        public string FirstCheckId { get; private set; }
        public TDFirstEvent(string eventName, Dictionary<string, object> properties) : base(eventName, properties) { }
        public void SetFirstCheckId(string firstCheckId) { FirstCheckId = firstCheckId; }
    }

    public class ThinkingAnalyticsAPI : MonoBehaviour
    {
        public enum TAMode { NORMAL, DEBUG, DEBUG_ONLY }
        public enum TATimeZone { Local, UTC, Asia_Shanghai }

        public class Token
        {
            public string appid, serverUrl, instanceName;
            public TAMode mode;
            public TATimeZone timeZone;
            public Token(string appId, string serverUrl, TAMode mode = TAMode.NORMAL, TATimeZone timeZone = TATimeZone.Local, string instanceName = null)
            {
                appid = appId; this.serverUrl = serverUrl; this.mode = mode; this.timeZone = timeZone; this.instanceName = instanceName;
            }
        }

        public static readonly List<TARecord> Records = new List<TARecord>();

        static void Record(string kind, string name, Dictionary<string, object> properties = null)
        {
            var r = new TARecord { Kind = kind, Name = name, Properties = properties == null ? null : new Dictionary<string, object>(properties) };
            Records.Add(r);
            Debug.Log("[ThinkingAnalytics] " + r);
        }

        public static void StartThinkingAnalytics(Token token) => Record("start", token.appid);
        /// <summary>
        /// Only the call is recorded and later events are still recorded after PAUSE or STOP,
        /// whereas the ThinkingAnalytics SDK stops reporting events under those statuses.
        /// </summary>
        public static void SetTrackStatus(TA_TRACK_STATUS status) => Record("track_status", status.ToString());
        public static string GetDeviceId() => SystemInfo.deviceUniqueIdentifier;
        public static void Identify(string distinctId) => Record("identify", distinctId);
        public static void SetSuperProperties(Dictionary<string, object> properties) => Record("super_properties", null, properties);
        public static void EnableAutoTrack(AUTO_TRACK_EVENTS events) => Record("auto_track", events.ToString());
        public static void Track(string eventName, Dictionary<string, object> properties = null) => Record("track", eventName, properties);
        /// <summary>
        /// The FirstCheckId of a TDFirstEvent is dropped here, unlike the ThinkingAnalytics SDK,
        /// which sends it with the event.
        /// </summary>
        public static void Track(ThinkingAnalyticsEvent analyticsEvent) => Record("track", analyticsEvent.EventName, analyticsEvent.Properties);
        public static void UserSet(Dictionary<string, object> properties) => Record("user_set", null, properties);
        public static void UserSetOnce(Dictionary<string, object> properties) => Record("user_set_once", null, properties);
        public static void UserAdd(string property, object value) => Record("user_add", property, new Dictionary<string, object> { { property, value } });
        public static void UserUnset(string property) => Record("user_unset", property);
    }
}
