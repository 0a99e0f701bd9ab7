/*
 * Declares the account operations for an application user: login by e-mail and password or by an
 * external provider, log-off, sign-up, verification, password change and reset, a profile update,
 * and role and authorization-level checks. Most operations come as a blocking method paired with a
 * Task-returning Async one that has the same parameters. HasRequiredAuthorizationLevel and
 * UpdateUserProfile are blocking only, and ChangePasswordAsync(string reason) is async only. Login
 * calls report an Environment.LoginResult, while sign-up and verification return a bool and also
 * take an Action<int, string, string> error callback. Preserve keeps the linker from stripping the
 * members.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Foundation;

namespace Pelvedor.Services
{
    /// <summary>
    /// Provides methods to interact with an associated application-user account.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal interface IApplicationUserAccountService
    {
        /// <summary>
        /// Returns a list of supported third-party login providers the user can use.
        /// </summary>
        /// <value>The list of supported login providers.</value>
        ReadOnlyCollection<ApplicationUserAccountLoginProvider> SupportedLoginProviders { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ApplicationUserAccountChangePasswordResult ChangePassword(string currentPassword, string newPassword);

        /// <summary>
        /// Takes only a reason and returns a plain bool, unlike the two-password overloads, which
        /// return a change-password result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> ChangePasswordAsync(string reason);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<ApplicationUserAccountChangePasswordResult> ChangePasswordAsync(string currentPassword, string newPassword);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool HasRequiredAuthorizationLevel(Environment.AuthorizationLevel requiredAuthorizationLevel);

        /// <summary>
        /// Besides the level, takes allowUserToCancelLogin, which defaults to true, and
        /// loginContext, which defaults to "application"; a call that passes only the level gets
        /// both defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsInRole(Environment.AuthorizationLevel requiredAuthorizationLevel, bool allowUserToCancelLogin = true,
            string loginContext = "application");

        /// <summary>
        /// Has the same defaults as IsInRole.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> IsInRoleAsync(Environment.AuthorizationLevel requiredAuthorizationLevel, bool allowUserToCancelLogin = true,
            string loginContext = "application");

        [MethodImpl(MethodImplOptions.NoInlining)]
        Environment.LoginResult Login(string emailAddress, string password);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<Environment.LoginResult> LoginAsync(string emailAddress, string password);

        /// <summary>
        /// Takes the requesting application item along with the provider; SupportedLoginProviders
        /// lists the provider values this interface exposes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Environment.LoginResult LoginWithExternalProvider(ApplicationUserAccountLoginProvider provider,
            ApplicationItem requestingApplicationItem);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<Environment.LoginResult> LoginWithExternalProviderAsync(ApplicationUserAccountLoginProvider provider,
            ApplicationItem requestingApplicationItem);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Environment.LoginResult LogOff();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<Environment.LoginResult> LogOffAsync();

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ResetPassword(string emailAddress);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> ResetPasswordAsync(string emailAddress);

        /// <summary>
        /// onError receives an int and two strings; SignUpAsync and both Verify overloads take a
        /// callback of the same shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool SignUp(string emailAddress, string password, string fullName, string phoneNumber, Action<int, string, string> onError);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> SignUpAsync(string emailAddress, string password, string fullName, string phoneNumber, Action<int, string, string> onError);

        /// <summary>
        /// The parameter is spelled verifiationCode here and verificationCode in VerifyAsync, so a
        /// call with named arguments must use the spelling of the overload it targets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool Verify(string verifiationCode, Action<int, string, string> onError);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> VerifyAsync(string verificationCode, Action<int, string, string> onError);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool UpdateUserProfile(string name, string email, string phonenumber);
    }
}
