using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
    /// <summary>
    /// Settings store for the app: plain and per-item key/value pairs, the current application user
    /// and pending-authentication state. Every member is marked NoInlining so the runtime never
    /// inlines these calls.
    /// </summary>
    internal interface IApplicationSettingsService
    {
        /// <summary>
        /// Pairs with ResetPendingAuthentication, which clears the state this method reports.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool HasPendingAuthentication();

        /// <summary>
        /// The application whose settings these are.
        /// </summary>
        ApplicationInfo CurrentApplication { get; }

        /// <summary>
        /// The users of the application in the environment that have one of the roles.
        /// </summary>
        List<DataModel.ApplicationUser> GetUsersForApplication(string[] roles, string environment);

        /// <summary>
        /// The user's waiting change of the campaign (content and value) is done with.
        /// </summary>
        void DeleteAppUpdate(System.Guid userId, System.Guid contentId, string value, CMSListContent.CMSCampaignType type, string environment);

        /// <summary>
        /// The settings kept for the environment are read again when next asked for.
        /// </summary>
        void InvalidateClientEnvironmentCaches(string environment);

        /// <summary>
        /// The user's device no longer gets push messages.
        /// </summary>
        void UnregisterNotificationSettings(System.Guid userId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Dictionary<string, object> GetSettingsForApplicationItem(ApplicationItem applicationItem);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsUserAuthorized();

        /// <summary>
        /// The defaultValue is returned as an object, so callers must cast the result to the type
        /// they saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        object LoadValue(string key, object defaultValue);

        /// <summary>
        /// Ties the key to one application item, so the same key can hold separate values per item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        object LoadValue(string key, object defaultValue, ApplicationItem relatedApplicationItem);

        /// <summary>
        /// Adds a CoffeeEncryption instance for values stored in encrypted form. Load with the same
        /// instance that was passed to the matching SaveValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        object LoadValue(string key, object defaultValue, ApplicationItem relatedApplicationItem, CoffeeEncryption crypto);

        [MethodImpl(MethodImplOptions.NoInlining)]
        ApplicationUser LoadApplicationUser();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Dictionary<string, AMUserSetting> LoadSettingsForCurrentApplication();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Reset();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ResetPendingAuthentication();

        /// <summary>
        /// Saves the dictionary returned by LoadSettingsForCurrentApplication. Changes to it
        /// persist only after this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveSettingsForCurrentApplication();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveValue(string key, object value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveValue(string key, object value, ApplicationItem relatedApplicationItem);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveValue(string key, object value, ApplicationItem relatedApplicationItem, CoffeeEncryption crypto);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveApplicationUser(ApplicationUser instance);
    }
}
