/*
 * Declares sharing of text, image URLs and links through a general Share call and three targeted
 * calls for Facebook, Twitter and e-mail. It is public, unlike the internal service interfaces
 * beside it.
 */
using System.Runtime.CompilerServices;
using Foundation;
using UIKit;

namespace Pelvedor.Services
{
    /// <summary>
    /// Provides methods to share resources with other applications or services.
    /// </summary>
    public interface IShareService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Share(string shareText, string imageUrl, string link);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShareWithFacebook(string shareText, string imageUrl, string link);

        /// <summary>
        /// Takes no link, unlike Share and ShareWithFacebook.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShareWithTwitter(string text, string imageUrl);

        /// <summary>
        /// Takes a subject and an HTML body instead of plain text and a link.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShareWithEmail(string subject, string html, string imageUrl);
    }
}
