// Stand-ins for the device plug-ins that no registry serves here (Plugin.Permissions,
// Plugin.Geolocator, Plugin.Media, Plugin.Connectivity, Plugin.Messaging,
// Plugin.FirebasePushNotification, ModernHttpClient): called members only, answered from the
// device stand-in's state (Travel.Stubs.DeviceState).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Travel.Stubs;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Location, Storage, Camera }
    public enum PermissionStatus { Unknown, Denied, Granted }
}

namespace Plugin.Permissions
{
    using Plugin.Permissions.Abstractions;

    /// <summary>The device grants every permission the app asks for.</summary>
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            // Always Granted here, whatever is asked; the plugin returns the status the device
            // actually holds for that permission.
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.ToDictionary(p => p, p => PermissionStatus.Granted));
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public class CrossGeolocator
    {
        public static CrossGeolocator Current { get; } = new CrossGeolocator();
        public double DesiredAccuracy { get; set; }

        /// <summary>The device's GPS fix; with location switched off there is none.</summary>
        public Task<Position> GetPositionAsync(int timeoutMilliseconds = Timeout.Infinite, CancellationToken? token = null, bool includeHeading = false)
        {
            if (!DeviceState.GpsEnabled)
                throw new InvalidOperationException("Location services are switched off.");
            return Task.FromResult(new Position { Latitude = DeviceState.Latitude, Longitude = DeviceState.Longitude });
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    /// <summary>Gallery and camera both hand back the picture the device user chose (DeviceState.PhotoPath).</summary>
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();
        public bool IsPickPhotoSupported => true;
        /// <summary>
        /// Fixed true here, where the plugin reports whether the device has a camera at all.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            return Task.FromResult(DeviceState.PhotoPath == null ? null : new MediaFile(DeviceState.PhotoPath));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            // The options are ignored and no camera opens: the plugin takes a new photo and saves
            // it as the options say, while this stub hands back the chosen picture.
            return PickPhotoAsync();
        }
    }
}

namespace Plugin.Connectivity
{
    public class CrossConnectivity
    {
        public static CrossConnectivity Current { get; } = new CrossConnectivity();
        public bool IsConnected => DeviceState.IsConnected;
    }
}

namespace Plugin.Messaging
{
    public class PhoneDialer
    {
        public bool CanMakePhoneCall => true;

        public void MakePhoneCall(string number, string name = null)
        {
            DeviceState.Raise("call " + number);
        }
    }

    public class CrossMessaging
    {
        public static CrossMessaging Current { get; } = new CrossMessaging();
        public PhoneDialer PhoneDialer { get; } = new PhoneDialer();
    }
}

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public string Token { get; set; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public IDictionary<string, object> Data { get; set; } = new Dictionary<string, object>();
    }

    public class FirebasePushNotificationResponseEventArgs : FirebasePushNotificationDataEventArgs
    {
        public string Identifier { get; set; }
    }

    /// <summary>
    /// Push messages need the push service, which is not rebuilt here: the stand-in keeps the
    /// topics the app subscribes to and the handlers it attaches, and no message ever arrives.
    /// </summary>
    public class CrossFirebasePushNotification
    {
        public static CrossFirebasePushNotification Current { get; } = new CrossFirebasePushNotification();
        public List<string> Topics { get; } = new List<string>();
        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationDeleted;

        public void Subscribe(string topic)
        {
            if (!Topics.Contains(topic))
                Topics.Add(topic);
        }
    }
}

namespace ModernHttpClient
{
    /// <summary>Hands on to .NET's own HttpClientHandler.</summary>
    public class NativeMessageHandler : System.Net.Http.HttpClientHandler { }
}
