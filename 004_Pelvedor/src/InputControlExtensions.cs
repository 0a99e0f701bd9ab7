using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.New;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Keeps the values of a form's fields until the backend takes them.
	/// </summary>
	internal static class InputControlExtensions
	{
		/// <summary>
		/// Keeps the filled-in contact form fields as one form of their item in the offline pool
		/// (each field by its label, a photo as base64 PNG) and, when the item's form may go out
		/// now (its "enabled" information), starts sending it.
		/// </summary>
		internal static void SaveAll(this IInputControl[] controls)
		{
			foreach (var group in controls.Select(Field).Where(f => f.Form != null).GroupBy(f => f.ResourceId))
			{
				var form = group.First().Form;
				var submission = new CMSOfflinePool.FormSubmission { ResourceId = group.Key, Command = form.ApplicationItem.Widget };
				foreach (var field in group)
					submission.Fields.Add(new KeyValuePair<string, string>(form[field.Index], Text(field.Control.Value)));
				CMSOfflinePool.Instance.Add(submission);
				if (form.CustomInformation.GetBool("enabled"))
					new CMSOfflinePool.FormUploader(group.Key).StartUploading();
			}
		}

		/// <summary>
		/// Drops the kept forms of the fields' items.
		/// </summary>
		internal static void CleanSavedData(this IInputControl[] controls)
		{
			foreach (var resourceId in controls.Select(Field).Where(f => f.Form != null).Select(f => f.ResourceId).Distinct())
				CMSOfflinePool.Instance.Clear(resourceId);
		}

		static (CFController Form, Guid ResourceId, CFController.CFFieldIndex Index, IInputControl Control) Field(IInputControl control)
		{
			var text = control as DWEmbeddedTextedit;
			if (text != null)
				return (text.Form, text.ResourceId, text.FieldIndex, control);
			var photo = control as DWPhotoPicker;
			if (photo != null)
				return (photo.Form, photo.ResourceId, photo.FieldIndex, control);
			return (null, Guid.Empty, default(CFController.CFFieldIndex), control);
		}

		static string Text(object value)
		{
			var image = value as UIImage;
			if (image != null)
				return Convert.ToBase64String(image.AsPNG()?.ToArray() ?? new byte[0]);
			return value?.ToString() ?? string.Empty;
		}
	}
}
