/*
 * Supplies the Unity-side values that the CommonWrapper base asks for: a device id, that id
 * prefixed with the channel name, an empty language code and network reachability. DeviceId first
 * asks GetUUID, which returns the default marker, so it falls back to an MD5 Base64 hash of
 * SystemInfo.deviceUniqueIdentifier.
 */
using System;
using BraroNia;
using BraroNia.Common;
using BraroNia.Utils;
using UnityEngine;

namespace UnityCommon.Config
{
    /// <summary>
    /// Unity输出接口
    /// </summary>
    public class UnityCommonWrapper : CommonWrapper
    {
        private const String DEFAULTUUID = "default_device_id";
        private static string _deviceId;

        public override string DeviceId
        {
            get
            {
                string deviceId;
                deviceId = GetUUID();
                if (deviceId == DEFAULTUUID)
                {
                    deviceId = GetDeviceUniqueIdentifier();
                }

                return deviceId;
            }
        }

        /// <summary>
        /// For example, channel "abc" gives "abc_" followed by the hashed device id.
        /// </summary>
        public override string ChannelName_DeviceId => CommonConfig.Config.ChannelName + "_" + DeviceId;

        public override string LanguageCode => "";
        
        public override bool IsNetworkReachability => Application.internetReachability != NetworkReachability.NotReachable;

        private static string GetDeviceUniqueIdentifier()
        {
            // The hash is computed on the first call and kept in a static field, so every instance
            // shares one value.
            if (string.IsNullOrEmpty(_deviceId))
            {
                _deviceId = MD5.GetBase64HashFromString(SystemInfo.deviceUniqueIdentifier);
            }

            return _deviceId;
        }

        private static string GetUUID() => DEFAULTUUID;
        
        public static string GetAndroidID() => DEFAULTUUID;
        
        public static string GetIOS_UUID() => DEFAULTUUID;
    }
}
