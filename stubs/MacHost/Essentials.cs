// Stands in for Xamarin.Essentials.DeviceInfo on the macOS host (reports this machine's own values)
// and for FFImageLoading's macOS renderer set-up (nothing renders here, so its calls do nothing).
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public enum DeviceType { Unknown, Physical, Virtual }
    public enum DeviceIdiom { Unknown, Desktop }
    public enum DevicePlatform { Unknown, macOS }

    public static class DeviceInfo
    {
        public static DeviceType DeviceType => DeviceType.Physical;
        public static DeviceIdiom Idiom => DeviceIdiom.Desktop;
        public static DevicePlatform Platform => DevicePlatform.macOS;
        public static string Manufacturer => Dmi("sys_vendor");
        public static string Model => Dmi("product_name");
        public static string Name => Environment.MachineName;
        public static string VersionString => Environment.OSVersion.Version.ToString();

        static string Dmi(string field)
        {
            try { return File.ReadAllText("/sys/class/dmi/id/" + field).Trim(); }
            catch (Exception) { return "unknown"; }
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init() { }
        public static void InitImageSourceHandler() { }
    }
}
