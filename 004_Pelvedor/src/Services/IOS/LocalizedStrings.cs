using System.Collections.Generic;

using Pelvedor.LanguageResource;

namespace Pelvedor.Services.IOS
{
	/// <summary>
	/// The texts the widgets show the user, by id: the device language's text, else the one of
	/// the development language (see Strings), else the runtime's own English text, else the id.
	/// </summary>
	internal class LocalizedStrings
	{
		static readonly LocalizedStrings instance = new LocalizedStrings ();

		/// <summary>
		/// The runtime's own English texts, for ids that no strings file of the bundle gives.
		/// </summary>
		static readonly Dictionary<string, string> defaults = new Dictionary<string, string> {
			{ "Ok", "OK" },
			{ "AC_fullName", "Full name" },
			{ "AC_email", "E-mail address" },
			{ "AC_phone", "Phone" },
			{ "AC_password", "Password" },
			{ "AC_TermsAndConditions", "I accept the terms and conditions" },
			{ "AC_unableToRegister", "Registration failed" },
			{ "AC_termsAndConditionsNotAccepted", "Accept the terms and conditions to register." },
			{ "AC_invalidInformation", "Invalid information" },
			{ "AC_invalidInformationMessage", "Check the information you entered." },
			{ "AC_confirmationCode", "Confirmation code" },
			{ "AC_unableToConfirmRegisterTitle", "Registration not confirmed" },
			{ "AC_unableToConfirmRegisterMessage", "The confirmation code is not right." },
			{ "Cancel", "Cancel" },
			{ "DefaultLoginDescriptionText", "Log in with your account." },
			{ "LoginUsernameCaption", "Email address" },
			{ "LoginUsernamePlaceholder", "name@example.com" },
			{ "InvalidUsernameAndPasswordTitle", "Log in failed" },
			{ "InvalidUsernameAndPasswordMessage", "The email address or password is not correct, or you cannot log in right now." },
			{ "ForgotPasswordTitle", "Forgot your password?" },
			{ "ForgotPasswordTitleConfirmEmailEntry", "Your password will be sent to the email address you entered." },
			{ "ForgotPasswordTitleChangePasswordViaEmail", "A link to change your password will be sent to the email address you entered." },
			{ "ForgotPasswordMessage", "Your password has been sent to your email address." },
			{ "ForgotPasswordMessageChangePasswordViaEmial", "A link to change your password has been sent to your email address." },
			{ "ErrorTitle", "Error" },
			{ "FormSubmit", "Send" },
			{ "FormReset", "Clear" },
			{ "FormThankYouMessageTitle", "Thank you" },
			{ "FormThankYouMessageBody", "Your form has been sent." },
			{ "FormMessageFailure", "Your form could not be sent." },
			{ "FormMessageFailureConnection", "Your form could not be sent: the server cannot be reached." },
			{ "InvalidParameterMessage", "Please fill in this field." },
			{ "UnhandledFormFieldErrorMessage", "A field of the form is not valid." },
			{ "ChangePasswordMessage", "Choose your new password." },
			{ "MissingRequiredValuesAlert", "Missing or invalid values" },
			{ "EmailIsInvalid", "Enter a valid email address." },
			{ "MailNotAvailableMessage", "This device cannot send mail: no mail account is set up." },
			{ "MailSendFailedMessage", "The mail could not be sent." },
			{ "common_messageTitle", "Message" },
			{ "common_guestMessage", "Log in to see your messages." },
			{ "common_notAllowedToPerformActionOnWidget", "You are not allowed to do this here." },
			{ "common_notAbleToLoadThisRecord", "This record cannot be loaded." },
			{ "common_removingResult", "Removing..." },
			{ "ForgotPasswordSending", "Sending..." },
			{ "ForgotPasswordFailedMessage", "No account is known for this email address, or it cannot be reached right now." },
			{ "InvalidUsernameMessage", "Enter a valid email address." },
			{ "No", "No" },
			{ "Yes", "Yes" },
			{ "qr_viewHistory_buttonText", "History" },
			{ "QRCodeTitle", "QR code" },
			{ "QRCodeValid", "This code is valid." },
			{ "QRCodeInvalid", "This code is not valid." },
			{ "QRCodeValidationFailed", "The code could not be checked: the server cannot be reached." },
			{ "WidgetCommentsPostedTitle", "Comment posted" },
			{ "UINoThanks", "No thanks" },
			{ "UIForm", "Comment" },
			{ "AssertionFailedLogin", "Log in to do this." },
			{ "AssertionFailedWebservice", "This could not be done: the server cannot be reached or refused it." },
			{ "AT_Intoduction", "See who else is here, keep notes on them and chat with them. Log in to take part." },
			{ "AT_RemoveLoginCancel", "Stay logged in" },
			{ "AT_RemoveLoginOk", "Log out" },
			{ "BookingFailedTitle", "Booking failed" },
			{ "BookingFailedMessage", "The appointment could not be booked. Please choose another time." },
			{ "BookingSuccessMessage", "Your appointment is booked." },
			{ "checkout_buttonText", "Pay" },
			{ "checkout_paymentForItemFromStoreInApp", "Payment for items from {1} in {0}" },
		};

		internal static LocalizedStrings Instance {
			get { return instance; }
		}

		/// <summary>
		/// Short for Instance.GetString.
		/// </summary>
		internal static string BT (string id)
		{
			return instance.GetString (id);
		}

		internal string GetString (string id)
		{
			if (string.IsNullOrEmpty (id))
				return id;
			var text = Strings.GetLocalizedString (LanguageResources.Localizable.Language, id);
			if (text == id)
				text = Strings.GetLocalizedString (Strings.DevelopmentLanguage, id);
			string fallback;
			if (text == id && defaults.TryGetValue (id, out fallback))
				return fallback;
			return text;
		}
	}
}
