/*
 * Declares a shake feature: Prepare with a widget, Configure with settings, Startup and Shutdown,
 * sending and confirming shakes, answering requests by id, an Allowed flag, a list of invitations,
 * and events for sent, received and confirmed shakes. Preserve keeps the linker from stripping the
 * members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Foundation;

namespace Pelvedor.Services
{
    [Preserve(AllMembers = true)]
    internal interface IShakerService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Prepare(ApplicationItem widget);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Configure(PropertyBag settings);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Startup();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Shutdown();

        /// <summary>
        /// Takes a whole ShakeInfo, whereas ConfirmResponse and CancelConfirm take a string id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ConfirmShake(ShakeInfo other);

        bool Allowed { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseIntroduction();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SendShake();

        /// <summary>
        /// Exposes a mutable List, so callers that hold it can change the collection itself.
        /// </summary>
        List<ShakeInfo> Invitations { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        event Action ShakeSent;
        /// <summary>
        /// Carries an IEnumerable, so one event can deliver several shakes.
        /// </summary>
        event Action<IEnumerable<ShakeInfo>> ShakeReceived;
        /// <summary>
        /// Carries the single ShakeInfo that was confirmed.
        /// </summary>
        event Action<ShakeInfo> ShakeConfirmed;

        /// <summary>
        /// Hands the requests received in the last days to the callback.
        /// </summary>
        void LoadList(int days, Action<List<ShakeInfo>> loaded);

        /// <summary>
        /// SetCurrentShake picks the request (by id) the user answers; ConfirmResponse confirms
        /// it, CancelConfirm denies it.
        /// </summary>
        void SetCurrentShake(string id);
        void ConfirmResponse(string id);
        void CancelConfirm(string id);
    }
}
