/*
 * Describes an app for display and sharing: its GUID, name, branding and description, logo paths,
 * support contact, and message templates for support mail, Twitter, email and Facebook. The static
 * Pelvedor instance carries the builder app's own values. Many of its strings are format templates
 * whose arguments callers supply.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// Serializable, and also round-tripped as JSON by MitaDexManager, so a property rename
	/// breaks any runtime info file already saved on the device.
	/// </summary>
	[Serializable]
	class RuntimeInfo:AMObject
	{

		/// <summary>
		/// Its setters are public, so a change made through any reference alters it for every user.
		/// Url "{0}/{1:D}" puts a slash after the first argument, then formats a Guid in its
		/// 32-digit hyphenated form.
		/// </summary>
		static public readonly RuntimeInfo Pelvedor = new RuntimeInfo() { 
			AppId = new System.Guid("20611772-6F24-47BD-BB25-F4B8958E6C39"),
			Url = "{0}/{1:D}",
			Logo = "img/favicon.png",
			Name = "Pelvedor Builder",
			Branding = "Free mobile apps",
			Description = "Pelvedor builder is a free app that allows founders and entrepreneurs of small businesses cities or retail stores to easily make and publish an app of their own. <br>Open it to add content, send push messages, see who is using your app or to change your brand and appearance.",
			DeveloperUrl = "developer.example",
			DeveloperLogo = "img/pelvedor.png",
			FallBackFacebookAppId = "FACEBOOK_APP_ID",
			FallBackFacebookAppSecret = "FACEBOOK_APP_SECRET",
			Support = "hello@developer.example",
			SupportSubject = "{0} questions",
			SupportBody = "Hi,<br /><br /> my question: ",
			TwitterBody = "<div>Look at my new app {0:D}</div><div>#madewithpelvedor <a href='{1}'>{1}</a></div>",
			EmailSubject = "Take a look at my new app",
			EmailBody = "<div>Have a look at my new app {0:D}, I made with <a href='{1}'>pelvedor</a>.</div>",
			FacebookBody = "Have a look at my new app {0:D}, I made with Pelvedor"
		};

		public string FallBackFacebookAppId { get; set; }

		public string FallBackFacebookAppSecret { get; set; }

		public System.Guid AppId { get; set; }

		public string Url { get; set; }

		public string Logo { get; set; }

		public string Name { get; set; }

		public string Branding { get; set; }

		public string Description { get; set; }

		public string DeveloperUrl { get; set; }

		public string DeveloperLogo { get; set; }

		/// <summary>
		/// SupportSubject and the share bodies are format templates, and every body except
		/// FacebookBody carries HTML markup.
		/// </summary>
		public string Support { get; set; }
		public string SupportSubject { get; set; }
		public string SupportBody { get; set; }
		public string TwitterBody { get; set; }
		public string EmailSubject { get; set; }
		public string EmailBody { get; set; }
		public string FacebookBody { get; set; }
	}

}
