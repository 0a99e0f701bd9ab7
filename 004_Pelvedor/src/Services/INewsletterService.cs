/*
 * Declares newsletter subscription: async subscribe and unsubscribe calls for a provider, taking
 * an e-mail address and PropertyBag arguments, and a bool DidSubscribe check.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
    /// <summary>
    /// A service to handle the newsletter sign-up functionality.
    /// </summary>
    internal interface INewsletterService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool DidSubscribe();

        /// <summary>
        /// Runs the same check but also hands back an e-mail address through the out parameter,
        /// which C# requires the implementation to assign before returning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool DidSubscribe(out string emailAddress);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> SubscribeAsync(Environment.NewsletterProvider provider, string emailAddress, PropertyBag arguments);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> UnsubscribeAsync(Environment.NewsletterProvider provider, string emailAddress, PropertyBag arguments);
    }
}
