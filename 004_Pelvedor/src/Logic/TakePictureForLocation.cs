using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using UIKit;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Takes a picture for the current location.
    /// </summary>
    internal class TakePictureForLocation : Statement
    {
        readonly XElement xml;

        public TakePictureForLocation(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // A device without a camera reports null.
            if (!UIImagePickerController.IsSourceTypeAvailable(UIImagePickerControllerSourceType.Camera))
            {
                LogicEngine.ScriptError("TakePicture: there is no camera");
                callback?.Invoke(null);
                return;
            }
            var picker = new UIImagePickerController { SourceType = UIImagePickerControllerSourceType.Camera };
            picker.FinishedPickingMedia += (sender, e) =>
            {
                picker.DismissViewController(true, null);
                var name = (string)xml.Attribute("name") ?? "Picture";
                LogicValues.Data[name] = e.OriginalImage;
                callback?.Invoke(e.OriginalImage);
            };
            picker.Canceled += (sender, e) =>
            {
                picker.DismissViewController(true, null);
                callback?.Invoke(null);
            };
            ApplicationContext.Navigation?.PresentViewController(picker, true, null);
        }
    }
}
