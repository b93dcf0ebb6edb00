// Stand-in for Plugin.Permissions (no registry serves it): the phone's permission prompt. A
// permission is not granted until it is requested; the request is answered yes, as a user would.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// Permission only has Unknown, Camera, Microphone and Storage in this stub, while
    /// Plugin.Permissions defines many more, such as Location, Contacts and Calendar.
    /// </summary>
    public enum Permission { Unknown, Camera, Microphone, Storage }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }
}

namespace Plugin.Permissions
{
    public abstract class BasePermission
    {
        protected BasePermission(Permission permission) { Permission = permission; }
        public Permission Permission { get; }
    }

    public class StoragePermission : BasePermission { public StoragePermission() : base(Permission.Storage) { } }
    public class CameraPermission : BasePermission { public CameraPermission() : base(Permission.Camera) { } }
    public class MicrophonePermission : BasePermission { public MicrophonePermission() : base(Permission.Microphone) { } }

    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        readonly HashSet<Permission> granted = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
        {
            lock (granted)
                return Task.FromResult(granted.Contains(new T().Permission) ? PermissionStatus.Granted : PermissionStatus.Unknown);
        }

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            lock (granted)
                granted.Add(new T().Permission);
            return Task.FromResult(PermissionStatus.Granted);
        }

        /// <summary>
        /// Always false in this stub, whereas Plugin.Permissions on Android asks the system whether
        /// a rationale should be shown.
        /// </summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);
    }
}
