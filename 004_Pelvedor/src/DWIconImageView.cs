/*
 * Shows an icon rendered from a GUID and a colour. SetSollevanIcon stores the colour as hex and
 * the GUID, and LoadIcon looks up colour settings for that GUID, renders an SVG snippet at size
 * 600 and scales the bitmap to the view's current frame. ApplyTheme re-renders the icon the same
 * way.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using PelveDor.Caching;

namespace Pelvedor
{
    internal class DWIconImageView : DWImageView, IApplyTheme
    {
        string sollevanIconGuid;

        public DWIconImageView (CGRect rect) : base (rect)
        {
        }

        public DWIconImageView () : base ()
        {
        }

        public DWIconImageView (IntPtr ptr) : base (ptr)
        {
        }

        public void SetSollevanIcon (string guid, UIColor color)
        {
            WidgetColor = color.ToHexString (false);
            sollevanIconGuid = guid;
            LoadIcon ();
        }

        void LoadIcon ()
        {
            this.ContentMode = UIViewContentMode.ScaleAspectFit;

            var rect = Frame;
            // The lookup's Result is awaited on the calling thread; when no settings exist, the
            // current image stays.
            var settings = ColorSettings.ForKey (sollevanIconGuid).Result;
            if (settings == null)
                return;
            var snippet = new SVG.IconSnippet ();
            settings.Id = sollevanIconGuid;
            settings.Size = 600;
            snippet.SetSettings (settings);

            // The icon is scaled to the frame size at the time of this call, so later resizes do
            // not re-render it.
            using (var img = UIImage.LoadFromData (NSData.FromArray (snippet.Bitmap ())))
            using (var img2 = img.Scale (rect.Size))
                Image = img2;
        }
        
        public void ApplyTheme ()
        {
            // Theme changes re-render only icons set through SetSollevanIcon.
            if(sollevanIconGuid != null)
                LoadIcon();
        }
    }
}
