// Stand-in for Plugin.DeviceInfo: CrossDeviceInfo.Current with Platform (Android), Version (the OS
// version), Id (stable, derived from the machine name) and GenerateAppId.
using System;
using System.Security.Cryptography;
using System.Text;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform { Android, iOS }
}

namespace Plugin.DeviceInfo
{
    public class DeviceInfo
    {
        public Platform Platform => Platform.Android;

        public string Version => Environment.OSVersion.Version.ToString();

        /// <summary>Same on every run on one machine: SHA-256 of the machine name, 16 hex digits.</summary>
        public string Id { get; } = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).Substring(0, 16).ToLowerInvariant();

        /// <summary>prefix + (the device Id, or a new GUID) + suffix.</summary>
        public string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null) =>
            prefix + (usingPhoneId ? Id : Guid.NewGuid().ToString()) + suffix;
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfo Current { get; } = new DeviceInfo();
    }
}
