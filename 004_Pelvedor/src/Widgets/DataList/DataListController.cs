using System;
using System.Linq;
using System.Text;

using MessageUI;
using UIKit;

using Pelvedor.DataModel;

namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// Sharing of a DataList's favourites by mail.
    /// </summary>
    internal static class DataListController
    {
        /// <summary>
        /// Favourites can be shared when the device can send mail.
        /// </summary>
        internal static bool CanShareFavorites(AMWebservice webService)
        {
            return MFMailComposeViewController.CanSendMail;
        }

        /// <summary>
        /// Opens a mail with the favourite rows of the list, one line each, over the given
        /// navigation controller.
        /// </summary>
        internal static void SendFavoritesByMail(AMWebservice webService, UINavigationController navigationController, UIBarButtonItem sender, string title)
        {
            if (navigationController == null || !CanShareFavorites(webService))
                return;

            var body = new StringBuilder();
            var controller = navigationController.TopViewController as DLController;
            if (controller != null && controller.Settings.Data != null)
            {
                foreach (var row in controller.Settings.Data.Where(r => r != null))
                {
                    body.AppendLine(row.Name);
                }
            }

            var mail = new MFMailComposeViewController();
            mail.SetSubject(title ?? String.Empty);
            mail.SetMessageBody(body.ToString(), false);
            mail.Finished += (s, e) => e.Controller.DismissViewController(true, null);
            navigationController.PresentViewController(mail, true, null);
        }
    }
}
