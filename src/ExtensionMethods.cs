/*
 * Extension methods that copy Firebase sign-in and token-refresh results into the shared Settings
 * store, and lenient helpers that turn null, blank or unparseable input into defaults instead of
 * throwing. Most conversion helpers first ask IsNotNull, so a whitespace-only string typed as
 * string is treated like null in every helper built on it. PrettyDate renders a past local time as
 * relative text, and the ForEach overloads run an action over each element of a sequence.
 */
using System;
using Firebase.Xamarin.Auth;
using TORDARIX.Helpers;
using TORDARIX.Model;
using System.Collections.Generic;

namespace TORDARIX
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Copies the tokens, expiry and user profile fields into Settings, marks the user logged
        /// in and stamps LastLogin with local time.
        /// </summary>
        public static void AddToSettings(this FirebaseAuthLink authLink)
        {
            Settings.FirebaseToken = authLink.FirebaseToken;
            Settings.RefreshToken = authLink.RefreshToken;
            Settings.ExpiresIn = authLink.ExpiresIn;
            Settings.DisplayName = authLink.User.DisplayName;
            Settings.FirstName = authLink.User.FirstName;
            Settings.LastName = authLink.User.LastName;
            Settings.PhotoUrl = authLink.User.PhotoUrl;
            Settings.UserId = authLink.User.LocalId;
            Settings.IsLoggedIn = true;
            Settings.LastLogin = DateTime.Now;
        }
        /// <summary>
        /// Updates only the token fields, user id and LastLogin; the profile names, photo and
        /// IsLoggedIn keep whatever AddToSettings stored.
        /// </summary>
        public static void RefreshSettings(this RefreshTokenResponse response)
        {
            Settings.RefreshToken = response.refresh_token;
            Settings.ExpiresIn = response.expires_in;
            Settings.FirebaseToken = response.access_token;
            Settings.UserId = response.user_id;
            Settings.LastLogin = DateTime.Now;
        }
        /// <summary>
        /// Thin wrapper over string.Format, e.g. "{0}-{1}".Formatted(1, 2) gives "1-2".
        /// </summary>
        public static string Formatted(this string input, params object[] args)
        {
            return string.Format(input, args);
        }
        #region Type cast/check extensions

        //THE IsNull METHODS CHECK FOR NULL VALUES, BUT ALSO FOR UNINITIALISED
        //STRINGS TO AID IN RETURNING INDICATIVE FOR FUNCTIONS - BE AWARE OF THIS

        //Check if null and return boolean
        public static bool IsNull<T>(this T tocheck)
        {
            bool isNull = false;

            // The blank-string test uses the static type T, so "  " passed as string is null here,
            // but the same text passed as object is not.
            switch (tocheck == null)
            {
                case true:
                    isNull = true;
                    break;

                default:
                    if (typeof(T) != typeof(string))
                    {
                        return isNull;
                    }
                    else
                    {
                        isNull = string.IsNullOrWhiteSpace(tocheck.ToString());
                        break;
                    }
            }

            return isNull;
        }

        public static bool IsNotNull<T>(this T tocheck)
        {
            bool isNotNull = !IsNull(tocheck);

            return isNotNull;
        }
        /// <summary>
        /// True only when the value's text parses as a non-zero int, so "abc", "1.5" and blank
        /// input all give false and make IsZero true.
        /// </summary>
        public static bool IsNotZero<T>(this T tocheck)
        {
            if (tocheck.IsNotNull()) {
                var result = 0;
                if (int.TryParse(tocheck.ToString(), out result))
                {
                    return (result != 0);
                }
            }
            return false;
        }

        public static bool IsZero<T>(this T tocheck)
        {
            return (!tocheck.IsNotZero());
        }

        public static bool IsTrue(this bool? boolValue)
        {
            // A null bool? gives false rather than throwing.
            if(boolValue.IsNotNull())
                return boolValue == true && boolValue.HasValue;
            else
            {
                return false;
            }
        }

        public static bool IsNumeric<T>(this T o)
        { 
            decimal d;
            // Parses with decimal.TryParse, which uses the current culture, so "1.5" may or may
            // not count as numeric depending on the decimal separator.
            return o != null && decimal.TryParse(Convert.ToString(o), out d); 
        }

        public static bool IsGUID<T>(this T tocheck)
        {
            var isGuid = false;

            Guid wasGuid = new Guid();

            // Null or blank input skips parsing and stays false.
            switch (tocheck.IsNotNull())
            {
                case true:
                    isGuid = Guid.TryParse(tocheck.ToString(), out wasGuid);
                    break;
            }

            return isGuid;
        }

        //Extension to check range of value
        public static bool IsBetween<T>(this T value, T low, T high) where T : IComparable<T>
        {
            // Inclusive at both ends: 5.IsBetween(1, 5) is true; when low is greater than high the
            // result is false.
            return value.CompareTo(low) >= 0 && value.CompareTo(high) <= 0;
        }

        //Straight conversion methods regardless
        public static string ToCString<T>(this T obj)
        {
            var result = string.Empty;
            // Null and blank strings both come back as an empty string, never null.
            if (obj.IsNotNull())
            {
                result = (obj.ToString());
            }
            return result;
        }

        public static int ToInt<T>(this T obj)
        {
            var result = 0;
            if (obj.IsNotNull())
            {
                // Any failed parse yields 0, e.g. "12" gives 12 but "12.5" gives 0.
                result = (Int32.TryParse(obj.ToString(), out result)) ? result : 0;
                return result;
            }

            return result;
        }

        public static DateTime ToDateTime<T>(this T obj)
        {
            var result = new DateTime();
            if (obj.IsNotNull())
            {
                // A failed parse yields new DateTime(), which is DateTime.MinValue.
                result = (DateTime.TryParse(obj.ToString(), out result)) ? result : new DateTime();
                return result;
            }
            return result;
        }

        public static string TFtoYN<T>(this T obj)
        {
            var response = "";

            // Matching is case-insensitive, so "TRUE" gives "Yes"; any other text gives an empty
            // string.
            if (obj.ToCString().ToLower() == "true")
                response = "Yes";
            else if (obj.ToCString().ToLower() == "false")
                response = "No";

            return response;
        }

        public static bool YNtoTF<T>(this T obj)
        {
            var response = false;

            var lowered = obj.ToLString();
            // Any text starting with y after lowercasing counts as true, e.g. "Yes" or "yep"; null
            // from ToLString gives false.
            if(lowered != null && lowered.StartsWith("y"))
            {
                response = true;
            }

            return response;
        }

        public static T IfNull<T>(this T tocheck, T substitute)
        {
            // Only a real null is replaced; unlike IsNull, a blank string is returned as it is.
            if (tocheck == null)
                return substitute;
            else
                return tocheck;
        }

        public static string ToLString<T>(this T obj)
        {
            // Returns null for null or blank input, unlike ToCString which returns an empty
            // string.
            if (obj.IsNotNull())
            {
                return obj.ToString().ToLower();
            }
            return null;
        }

        public static string ToNString(this string obj)
        {
            // Blank input becomes null; other text is returned untrimmed, whereas ToNTrim trims
            // it.
            return string.IsNullOrEmpty(obj) || string.IsNullOrWhiteSpace(obj) ? null : obj;
        }

        public static string ToNTrim(this string obj)
        {
            return string.IsNullOrEmpty(obj) || string.IsNullOrWhiteSpace(obj) ? null : obj.Trim();
        }

        public static int? ToNullableInt<T>(this T obj)
        {
            var result = 0;
            if (obj.IsNotNull())
            {
                // Null appears only for null or blank input; text that fails to parse still yields
                // 0.
                result = (Int32.TryParse(obj.ToString(), out result)) ? result : 0;
                return result;
            }
            else
                return null;
        }

        public static DateTime? ToNDateTime<T>(this T obj)
        {
            var result = new DateTime();
            if (obj.IsNotNull())
            {
                // As with ToNullableInt, only null or blank input gives null; unparseable text
                // gives DateTime.MinValue.
                result = DateTime.TryParse(obj.ToString(), out result) ? result : new DateTime();
                return result;
            }
            else
                return null;
        }

        //Converts date to form '5 mins ago', '2 hours ago and '3 days ago'
        public static string PrettyDate(this DateTime d)
        {
            // 1.
            // Get time span elapsed since the date.
            TimeSpan s = DateTime.Now.Subtract(d);

            // 2.
            // Get total number of days elapsed.
            int dayDiff = (int)s.TotalDays;

            // 3.
            // Get total number of seconds elapsed.
            int secDiff = (int)s.TotalSeconds;

            // 4.
            // Don't allow out of range values.
            if (dayDiff < 0 || dayDiff >= 31)
            {
                // Future times give a negative span and times 31 or more whole days back give
                // null, so callers must handle a null result.
                return null;
            }

            // 5.
            // Handle same-day times.
            if (dayDiff == 0)
            {
                // A.
                // Less than one minute ago.
                if (secDiff < 60)
                {
                    return "just now";
                }
                // B.
                // Less than 2 minutes ago.
                if (secDiff < 120)
                {
                    return "1 minute ago";
                }
                // C.
                // Less than one hour ago.
                if (secDiff < 3600)
                {
                    // 3000 seconds floors to 50, giving "50 minutes ago".
                    return string.Format("{0} minutes ago",
                        Math.Floor((double)secDiff / 60));
                }
                // D.
                // Less than 2 hours ago.
                if (secDiff < 7200)
                {
                    return "1 hour ago";
                }
                // E.
                // Less than one day ago.
                if (secDiff < 86400)
                {
                    // 5 hours is 18000 seconds, giving "5 hours ago"; every span under a full day
                    // returns inside this same-day block.
                    return string.Format("{0} hours ago",
                        Math.Floor((double)secDiff / 3600));
                }
            }
            // 6.
            // Handle previous days.
            if (dayDiff == 1)
            {
                // Days are truncated, so 30 hours gives dayDiff 1 and prints "yesterday".
                return "yesterday";
            }
            if (dayDiff < 7)
            {
                return string.Format("{0} days ago",
                dayDiff);
            }
            if (dayDiff < 31)
            {
                // Weeks round up, so 10 days gives ceil(10 / 7) = 2 and prints "2 weeks ago";
                // exactly 7 days prints "1 weeks ago".
                return string.Format("{0} weeks ago",
                Math.Ceiling((double)dayDiff / 7));
            }

            // Default return value.
            return null;
        }

        public static bool ToBool<T>(this T obj)
        {
            var result = false;
            if (obj.IsNotNull())
            {
                // bool.TryParse is case-insensitive, so "TRUE" gives true, while "1" or "yes" give
                // false.
                result = (bool.TryParse(obj.ToString(), out result)) ? result : false;
                return result;
            }
            return result;
        }

        public static bool? ToNullableBool<T>(this T obj)
        {
            var result = false;
            if (obj.IsNotNull())
            {
                result = (bool.TryParse(obj.ToString(), out result)) ? result : false;
                // Null comes back only for null or blank input; unparseable text gives false.
                return result;
            }
            else
                return null;
        }

        public static int ToBinaryTypeNumber(this bool boolean)
        {
            // Maps true to 1 and false to 0.
            return (boolean != false ? 1 : 0);
        }

        #endregion

        /// <summary>
        /// On a List&lt;T&gt; a ForEach call binds to the list's own instance method, not to this
        /// extension; other IList&lt;T&gt; types such as arrays use this one.
        /// </summary>
        public static void ForEach<T>(this IList<T> list, Action<T> function)
        {
            foreach (T item in list)
            {
                function(item);
            }
        }

        /// <summary>
        /// The action runs once per element in enumeration order, so a lazy sequence is evaluated
        /// as it is walked.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> list, Action<T> function)
        {
            foreach (T item in list)
            {
                function(item);
            }
        }

    }
}
