// Stand-in for the device's side of Xamarin.Essentials (Android or iOS): no device runs here, so
// the values come from DeviceStandIn, which the phone host fills, and what the app asks of the
// device (browser, launcher, maps, dialer, e-mail) is handed on through DeviceStandIn.Request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>What the phone host sets for the device.</summary>
    public static class DeviceStandIn
    {
        public static string DataFolder { get; set; } = ".";
        public static string PackageName { get; set; } = "com.calverix.garvania";
        public static DevicePlatform Platform { get; set; } = DevicePlatform.Android;
        public static Location Position { get; set; }

        /// <summary>One line for every Browser/Launcher/Map/PhoneDialer/Email call.</summary>
        public static event Action<string> Request;

        internal static Task Raise(string description)
        {
            Request?.Invoke(description);
            return Task.CompletedTask;
        }
    }

    public static class AppInfo
    {
        public static string PackageName => DeviceStandIn.PackageName;
    }

    public enum DeviceType { Virtual = 2 }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Create(string devicePlatform) => new DevicePlatform(devicePlatform);
        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name.GetHashCode();
        public override string ToString() => name;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;
        DeviceIdiom(string name) => this.name = name;
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Fixed values in this stub; Xamarin.Essentials reads the model, manufacturer, name and OS
        /// version from the running device.
        /// </summary>
        public static string Model => "PhoneHost";
        public static string Manufacturer => "Stand-in";
        public static string Name => "phone";
        public static string VersionString => "1.0";
        public static DevicePlatform Platform => DeviceStandIn.Platform;
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public enum DisplayOrientation { Portrait = 1 }

    public enum DisplayRotation { Rotation0 = 1 }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
        public DisplayRotation Rotation { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>A phone of 360×640 units at density 3 (1080×1920 pixels).</summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920, 3, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    }

    public enum NetworkAccess { Internet = 4 }

    public enum ConnectionProfile { WiFi = 4 }

    public static class Connectivity
    {
        /// <summary>
        /// Always Internet over Wi-Fi in this stub, whereas Xamarin.Essentials reports the device's
        /// current network access and connection profiles.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
    }

    /// <summary>Kept in the file securestorage.txt of the data folder: one "key value" line each, both base64.</summary>
    public static class SecureStorage
    {
        static readonly object gate = new object();
        /// <summary>
        /// Values sit only base64-encoded in a plain file here, unlike Xamarin.Essentials, which
        /// protects them with the Android KeyStore or the iOS Keychain.
        /// </summary>
        static string FilePath => Path.Combine(DeviceStandIn.DataFolder, "securestorage.txt");

        static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split(' ');
                    if (parts.Length == 2)
                        values[Decode(parts[0])] = Decode(parts[1]);
                }
            return values;
        }

        static void Write(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(DeviceStandIn.DataFolder);
            File.WriteAllLines(FilePath, values.Select(v => Encode(v.Key) + " " + Encode(v.Value)));
        }

        static string Encode(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        static string Decode(string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s));

        public static Task<string> GetAsync(string key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (gate)
            {
                var values = Read();
                values[key] = value;
                Write(values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (gate)
            {
                var values = Read();
                if (!values.Remove(key))
                    return false;
                Write(values);
                return true;
            }
        }
    }

    public enum BrowserLaunchMode { SystemPreferred = 0 }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode) => DeviceStandIn.Raise($"browser {launchMode} {uri.AbsoluteUri}");
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri) => DeviceStandIn.Raise($"launcher {uri.AbsoluteUri}");
    }

    public enum NavigationMode { None = 0 }

    public class MapLaunchOptions
    {
        public NavigationMode NavigationMode { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
            => DeviceStandIn.Raise($"map {location} navigation={options?.NavigationMode ?? NavigationMode.None}");
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            DeviceStandIn.Raise($"dialer {number}");
        }
    }

    public enum EmailBodyFormat { Html = 1 }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public EmailBodyFormat BodyFormat { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
            => DeviceStandIn.Raise($"email to={string.Join(";", message?.To ?? new List<string>())} subject={message?.Subject} format={message?.BodyFormat} body={message?.Body?.Replace("\r", "").Replace("\n", " ")}");
    }

    public enum DistanceUnits { Kilometers = 0 }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>Great-circle (haversine) distance in kilometres on a sphere of the Earth's mean radius.</summary>
        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            double Rad(double degrees) => degrees * Math.PI / 180;
            double dLat = Rad(locationEnd.Latitude - locationStart.Latitude);
            double dLon = Rad(locationEnd.Longitude - locationStart.Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(Rad(locationStart.Latitude)) * Math.Cos(Rad(locationEnd.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        public override string ToString()
            => FormattableString.Invariant($"Latitude: {Latitude}, Longitude: {Longitude}");
    }

    public enum GeolocationAccuracy { Medium = 3 }

    /// <summary>The host's position needs no accuracy or time-out.</summary>
    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { }
    }

    public static class Geolocation
    {
        static Location Position => DeviceStandIn.Position == null ? null
            : new Location(DeviceStandIn.Position.Latitude, DeviceStandIn.Position.Longitude);

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Position);
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Position);
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
