// Stand-in for Plugin.Permissions (not served by any registry here): the device's permission prompt,
// with only the members the app calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Microphone, Storage }

    public enum PermissionStatus { Unknown, Denied, Granted }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static Permissions Current { get; } = new Permissions();
    }

    public class Permissions
    {
        readonly Dictionary<Permission, PermissionStatus> statuses = new Dictionary<Permission, PermissionStatus>();

        /// <summary> What the stand-in's user answers to a prompt; a test may set Denied. </summary>
        public PermissionStatus Answer { get; set; } = PermissionStatus.Granted;

        /// <summary> How many times the app's settings were opened. </summary>
        public int SettingsOpened { get; private set; }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            statuses.TryGetValue(permission, out var status);
            return Task.FromResult(status);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                Console.WriteLine($"[permission] {permission}? {Answer}");
                results[permission] = statuses[permission] = Answer;
            }
            return Task.FromResult(results);
        }

        /// <summary> As on a fresh install: nothing asked yet, and the user would grant. </summary>
        public void Reset()
        {
            statuses.Clear();
            Answer = PermissionStatus.Granted;
            SettingsOpened = 0;
        }

        public bool OpenAppSettings()
        {
            SettingsOpened++;
            Console.WriteLine("[settings] the app's settings opened");
            return true;
        }
    }
}
