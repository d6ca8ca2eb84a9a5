/*
 * Wraps the platform preference store as typed static properties, each reading and writing one
 * entry keyed by its own property name. Getters ask CrossSettings.Current each time and setters
 * hand the value straight to it, so this class holds no copy. A key that was never written reads
 * back as its fixed default: an empty string, 0, false or DateTime.MinValue.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace TORDARIX.Helpers
{
    /// <summary>
    /// The signed-in user's session and this device's push registration, kept in the phone's
    /// preferences through Plugin.Settings so they last from one start to the next.
    /// </summary>
    public static class Settings
    {
        static ISettings AppSettings => CrossSettings.Current;

        public static string FirebaseToken
        {
            // Key names come from nameof, so renaming a property changes its key and strands any
            // value stored under the old name.
            get => AppSettings.GetValueOrDefault(nameof(FirebaseToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(FirebaseToken), value);
        }

        public static string RefreshToken
        {
            get => AppSettings.GetValueOrDefault(nameof(RefreshToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(RefreshToken), value);
        }

        public static int ExpiresIn
        {
            get => AppSettings.GetValueOrDefault(nameof(ExpiresIn), 0);
            set => AppSettings.AddOrUpdateValue(nameof(ExpiresIn), value);
        }

        public static string DisplayName
        {
            get => AppSettings.GetValueOrDefault(nameof(DisplayName), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(DisplayName), value);
        }

        public static string FirstName
        {
            get => AppSettings.GetValueOrDefault(nameof(FirstName), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(FirstName), value);
        }

        public static string LastName
        {
            get => AppSettings.GetValueOrDefault(nameof(LastName), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(LastName), value);
        }

        public static string PhotoUrl
        {
            get => AppSettings.GetValueOrDefault(nameof(PhotoUrl), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(PhotoUrl), value);
        }

        public static string UserId
        {
            get => AppSettings.GetValueOrDefault(nameof(UserId), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(UserId), value);
        }

        /// <summary>
        /// IsLoggedIn is stored on its own rather than derived from the token entries, so it and
        /// RefreshToken only agree if callers write both.
        /// </summary>
        public static bool IsLoggedIn
        {
            get => AppSettings.GetValueOrDefault(nameof(IsLoggedIn), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsLoggedIn), value);
        }

        public static DateTime LastLogin
        {
            // DateTime.MinValue marks a device that has never recorded a login.
            get => AppSettings.GetValueOrDefault(nameof(LastLogin), DateTime.MinValue);
            set => AppSettings.AddOrUpdateValue(nameof(LastLogin), value);
        }

        /// <summary>This device's push token, set by the platform when it registers.</summary>
        public static string DeviceToken
        {
            get => AppSettings.GetValueOrDefault(nameof(DeviceToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(DeviceToken), value);
        }

        /// <summary>The token this device had before its last one, so its user entry can be found.</summary>
        public static string OldDeviceToken
        {
            get => AppSettings.GetValueOrDefault(nameof(OldDeviceToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(OldDeviceToken), value);
        }

        public static string OS
        {
            get => AppSettings.GetValueOrDefault(nameof(OS), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(OS), value);
        }
    }
}
