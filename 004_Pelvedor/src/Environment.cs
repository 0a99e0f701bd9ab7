using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Inside namespace Pelvedor an unqualified `Environment` binds to this class, not to
    /// System.Environment, so code here must write System.Environment in full to reach the runtime
    /// one. The class holds constant identifiers, lookup tables and the current deployment
    /// environment.
    /// </summary>
    internal static class Environment
    {
        /// <summary>
        /// Public, mutable and shared by the whole process, with no locking around it. Until some
        /// code assigns it, it holds the zero value of EnvironmentNames, whichever member that is.
        /// The four Is* properties below compare against it on every read and cache nothing, so an
        /// assignment is seen by the next check. A value that matches none of Development, Test,
        /// Accept and Production makes all four properties false.
        /// </summary>
        public static EnvironmentNames CurrentEnvironment;

        /// <summary>
        /// Maps a lower-case two-letter code to an age-group key, and three codes (gb, us, en)
        /// share one result. The dictionary uses the default comparer, which is case-sensitive:
        /// AgeGroups["us"] gives "en-age-group", AgeGroups["US"] throws KeyNotFoundException, and
        /// TryGetValue("fr", out v) returns false with v null. Readonly fixes only the reference,
        /// so any caller can still add or remove entries. The table is filled during type
        /// initialization, before the static constructor's body runs.
        /// </summary>
        public static readonly Dictionary<string, string> AgeGroups = new Dictionary<string, string>()
		{
			{"nl", "nl-age-group"},
			{"gb", "en-age-group"},
			{"us", "en-age-group"},
			{"en", "en-age-group"},
			{"de", "de-age-group"}
		};

		/// <summary>
		/// DefaultCurrencySymbol and DefaultCurrencyCode form one pair, and the code matches a
		/// member name of the Currency enum below: Enum.Parse(typeof(Currency),
		/// DefaultCurrencyCode) yields Currency.USD, whose value is 6. Changing one of the two
		/// constants without the other leaves a symbol that no longer belongs to the code.
		/// </summary>
		public const string DefaultCurrencySymbol = "$";
		public const string DefaultCurrencyCode = "USD";

        /// <summary>
        /// An explicit static constructor, even an empty one, makes the class initialize exactly at
        /// the first access to one of its static fields, properties or methods, instead of at a
        /// moment the runtime picks. At that point the field initializers run in source order,
        /// AgeGroups first and SharedEnvironment last, and then this empty body. Every nested class
        /// below repeats the pattern; there, with nothing but constants to hold, it has no data to
        /// set up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Environment()
        {
        }

        /// <summary>
        /// Compares CurrentEnvironment with Development each time it is read, so it follows any
        /// later assignment to that field; the result is never cached.
        /// </summary>
        public static bool IsDevelopment
        {
            // NoInlining keeps the JIT from copying the getter body into callers, so each use of
            // the property is a real method call that reads the field at that moment.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CurrentEnvironment == EnvironmentNames.Development; }
        }

        /// <summary>
        /// At most one of IsDevelopment, IsTest, IsAccept and IsProduction is true at a time,
        /// because each compares the same field with a different member.
        /// </summary>
        public static bool IsTest
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CurrentEnvironment == EnvironmentNames.Test; }
        }

        /// <summary>
        /// Accept is a member of its own, so a branch that tests only IsTest or only IsProduction
        /// treats an Accept deployment as neither of them.
        /// </summary>
        public static bool IsAccept
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CurrentEnvironment == EnvironmentNames.Accept; }
        }

        /// <summary>
        /// False for every value other than Production, including whatever CurrentEnvironment holds
        /// before its first assignment, unless Production is itself the zero member of
        /// EnvironmentNames.
        /// </summary>
        public static bool IsProduction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CurrentEnvironment == EnvironmentNames.Production; }
        }

        public static readonly string BuildVersion;
        public static readonly string BuildBranch;

        /// <summary>
        /// Its ids live in the inner Constants class, the layout nearly every holder below follows,
        /// so a full reference from outside reads
        /// Environment.InstantApp.Constants.DataWidgetIdPropertyId. The nested classes are declared
        /// public, but inside the internal Environment they are reachable only from this assembly.
        /// </summary>
        public static class InstantApp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static InstantApp()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// The first three ids differ only in their last three digits (A69, A70, A71), so
                /// changing one character turns one property's id into another's rather than into a
                /// string that fails to parse.
                /// </summary>
                public const string DataWidgetIdPropertyId = "8EA30FAB-6BF9-6936-8081-8DB471023A69";
                public const string DataAppItemIdPropertyId = "8EA30FAB-6BF9-6936-8081-8DB471023A70";
                public const string DataAppItemNameFieldPropertyId = "8EA30FAB-6BF9-6936-8081-8DB471023A71";
                /// <summary>
                /// Holds the same value as PropertyDefinitions.Constants.MenuWeergave, so either
                /// name addresses one and the same property.
                /// </summary>
                public const string MenuWeergavePropertyId = "332A102E-FBD6-E111-BE16-00155D130A1E";
                public const string StylingSettingsPropertyId = "E51C50C1-CCB8-44BF-840D-C119A8886AD3";
            }
        }

        /// <summary>
        /// Besides its Constants class, Users keeps one constant on the outer class itself, so that
        /// value is read as Environment.Users.TestscriptGoogleUserEmail, without the .Constants
        /// step the ids below need.
        /// </summary>
        public static class Users
        {
            public const string TestscriptGoogleUserEmail = "testscriptgoogle@vendor.example";

            [MethodImpl(MethodImplOptions.NoInlining)]
            static Users()
            {
            }

            public static class Constants
            {
                public const string Skin = "ABBC83D3-C842-E211-B5B0-00155D130A1E";
                /// <summary>
                /// Inside Users.Constants, a bare System in an expression binds to this string
                /// constant before the System namespace, because simple-name lookup searches the
                /// enclosing class's members first; code added to this class has to write
                /// global::System to reach the framework. Type names such as
                /// System.Text.StringBuilder in a declaration are not affected, since that lookup
                /// ignores fields.
                /// </summary>
                public const string System = "107D4EEE-B033-E211-B5B0-00155D130A1E";
                public const string Example = "BB6CBC2B-C77A-E211-B5B0-00155D130A1E";
                public const string Dt = "862B102E-FBD6-E111-BE16-00155D130A1E";
                public const string Apps = "51B96EE1-BD64-E211-B142-C8C611BCE772";
                public const string Blue = "85B36011-2F58-E311-9AAB-00155D130A1E";
                public const string Blocks = "9068F152-F61B-E411-B998-00155D130A1E";
                public const string Category = "43EFA31A-F658-E411-852B-12314305B681";
                public const string Instant = "5739EB0E-B67E-E411-852B-12314305B681";
                public const string GeneratedApps = "5A89A331-5D25-E511-9609-22000AD184DF";
                public const string TransferedApps = "D4BE21C2-634D-E511-9609-22000AD184DF";
            }
        }

        public static class DomainRegistrationProviders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static DomainRegistrationProviders()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// Two provider ids, one named for production and one for development. No code in
                /// Environment chooses between them from CurrentEnvironment or IsProduction, so
                /// each caller makes that choice itself.
                /// </summary>
                public const string LogicBoxesProduction = "EE91E859-69C6-47DC-A27F-E8BAA20C8DDB";
                public const string LogicBoxesDevelopment = "155248CE-F322-4158-B84D-281468CC83B1";
            }
        }

        public static class CouponCodes
        {

			[MethodImpl(MethodImplOptions.NoInlining)]
			static CouponCodes()
			{
			}

			public static readonly string MailCode35;
			public static readonly string MailCode50;
			public static readonly string MailCode60;
			public static readonly string MailCode100;
			public static readonly string Introduction50;
			public static readonly string APACPPC50;

			/// <summary>
			/// The codes are plain const strings matched exactly as written; two shapes sit side by
			/// side, five-character codes and longer upper-case codes joined by hyphens, and a
			/// case-sensitive comparison matches only input in the same upper case.
			/// </summary>
			public const string MailCodeJDIDailyMail = "ACJH3";
            public const string MailCode1Months = "BD23S";

            public const string MailDiscountAnnual75 = "75-MAIL-ANNUAL-HJDWTRVSGE";
			public const string EarlyBirdSpecialDiscountBasicAnnual = "BASIC-ANNUAL-HJDWTRVSGE";
            public const string EarlyBirdSpecialDiscountPlusAnnual = "PLUS-ANNUAL-QWGHLKDSMN";
            public const string MailDiscount1MonthForAnnualFree = "1-MAIL-MONTHLY-FREE-MONTHLY-GSDFGDSR";
			public const string MailDiscount1MonthForMonthlyFree = "1-MAIL-MONTHLY-FREE-ANNUAL-GSDFGDSR";
		}

        public static class SocialMediaMonitorProviders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static SocialMediaMonitorProviders()
            {
            }

            /// <summary>
            /// Holds four of the eleven ids in SocialProviders.Constants; an id such as
            /// SocialProviders.Constants.Twitter has no counterpart here, so a lookup from that
            /// table into this one can come up empty.
            /// </summary>
            public static class Constants
            {
                /// <summary>
                /// These four values are the same as PelveDor, Facebook, YouTube and LinkedIn in
                /// SocialProviders.Constants. An id read from either table matches the other.
                /// </summary>
                public const string PelveDor = "D43D4CE5-91B7-4BCE-B26B-209033E022A3";
                public const string Facebook = "EACDE3B6-1953-4A02-9B27-2E2F2F4580BD";
                public const string YouTube = "67372D30-A5C4-4275-B4C2-64719FA27171";
                public const string LinkedIn = "3054830B-6B0F-4434-8B3C-9503C16B829A";
            }
        }

        /// <summary>
        /// DomainRegistrationContactGroups and DomainRegistrationContactGroup, whose names differ
        /// only by the final s, carry the same four names with the same four values, listed in
        /// another order; an id taken from one compares equal to the same-named id of the other.
        /// </summary>
        public static class DomainRegistrationContactGroups
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static DomainRegistrationContactGroups()
            {
            }

            /// <summary>
            /// Declared internal where the twin's Constants is public; inside the internal
            /// Environment class both are usable only within this assembly, so the difference does
            /// not change who can reach them.
            /// </summary>
            internal static class Constants
            {
                public const string Admin = "3B6BE32C-B75B-4A53-AA2E-8E66C58383AD";
                public const string Billing = "EA80CEA4-686A-48AD-98A6-0E6E8ABFAAC5";
                public const string Registrant = "BCC02813-28D5-434C-BB0B-D9EEAA8D9489";
                public const string Tech = "76F44018-7D5C-4B60-B554-072032576E4B";
            }
        }

        public static class Environments
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static Environments()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// Four environment ids named like the IsDevelopment to IsProduction checks, but no
                /// code in Environment converts between these strings and CurrentEnvironment; a
                /// caller that needs one from the other has to write that mapping itself.
                /// </summary>
                public const string Development = "63DD5D7E-092A-4DEC-9067-D16074378F1D";
                public const string Test = "3171B0DD-8806-4855-AB79-23A940003B13";
                public const string Accept = "C36F8787-68BB-4F03-85D3-37C0F4B1D324";
                public const string Production = "C19E8914-2B89-4303-B3DA-9EB5525D633C";
            }
        }

        public static class DomainRegistrationContactGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static DomainRegistrationContactGroup()
            {
            }

            public static class Constants
            {
                public const string Registrant = "BCC02813-28D5-434C-BB0B-D9EEAA8D9489";
                public const string Billing = "EA80CEA4-686A-48AD-98A6-0E6E8ABFAAC5";
                public const string Admin = "3B6BE32C-B75B-4A53-AA2E-8E66C58383AD";
                public const string Tech = "76F44018-7D5C-4B60-B554-072032576E4B";
            }
        }

        /// <summary>
        /// Inside Environment this nested class hides System.Action: an unqualified Action in any
        /// member of Environment means Environment.Action, so a delegate of that type has to be
        /// written System.Action there.
        /// </summary>
        public static class Action
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static Action()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// String ids for a handful of actions, unrelated to the byte codes in Actions
                /// further down: Action.Constants.Like is a GUID string, Actions.Like is 0x0D, and
                /// no code here converts one into the other.
                /// </summary>
                public const string Usage = "F8CF3021-00E2-E111-BE16-00155D130A1E";
                public const string ListenMusic = "81BAF32F-00E2-E111-BE16-00155D130A1E";
				public const string Youtube = "A2224CDF-FFE1-E111-BE16-00155D130A1E";
				public const string Twitter = "8A673CE6-FFE1-E111-BE16-00155D130A1E";
				public const string Facebook = "A3224CDF-FFE1-E111-BE16-00155D130A1E";
				public const string ShowRoute = "C9286C3C-00E2-E111-BE16-00155D130A1E";
				public const string Like = "3A600D36-00E2-E111-BE16-00155D130A1E";
                public const string Share = "39600D36-00E2-E111-BE16-00155D130A1E";
            }
        }

        public static class ActivityAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static ActivityAction()
            {
            }

            public static class Constants
            {
                public const string Create = "BDBD1E45-9FBC-40A1-9E27-B1BE9CDC484E";
                public const string Delete = "A2ED6423-37A1-470B-920D-7CE8C33F8C0C";
                public const string Update = "55170130-69D8-4162-88A7-9318C7526984";
                public const string Login = "1DE72F82-476E-4FA2-A9D8-17221DC488AE";
                public const string Export = "A284B6A0-1BDF-4D3E-B1F1-8FD09D05D94D";
                public const string Import = "D0F1E3D0-46B7-4862-AC94-8AF9CAC41527";
                public const string MissYouMail = "50995DB7-34FE-4C1C-A563-8EC7572215FD";
                public const string ApplySkin = "CC1D2CC0-AAAA-4F2A-8F89-08173E122D52";
                public const string InviteAppUser = "69E6D5A1-D864-4A40-A5F7-1474957FE261";
                public const string UnviteAppUser = "A1E6B39F-6E72-4A13-BADF-D604CF634242";
                public const string ChangeAppRole = "F5272745-B695-4FA1-A35C-0A420AAC6B36";
                public const string ChangeAppType = "BE0CEBB7-BC71-4A5F-A037-39A41A602787";
                public const string InviteBetaUser = "10CE2D16-6774-4A9F-9650-01B1176230F1";
                public const string Message = "F3288BDF-4D6F-4F15-8B7B-C6CAD7E6392C";
                public const string ShadowModeStart = "756C984E-3361-4724-AF51-8408B6E43996";
                public const string ShadowModeEnd = "979B4966-A00F-4BD3-AF65-B306F8ADDD7F";
                public const string MirrorModeStart = "35E332AB-DB68-4C30-83DE-81AFB3AB77BD";
                public const string MirrorModeEnd = "749EC32B-D9E0-4617-8C76-9F06D3161485";
                public const string Crawler = "00F868C4-249D-E211-8FE9-00155D130A1E";
                public const string Payment = "7C48DC41-C1BB-E211-8FE9-00155D130A1E";
                /// <summary>
                /// Some ids in this table are lower case and others upper case. A case-sensitive
                /// comparison, such as == or string.Equals without a comparer, treats the same id
                /// written in another case as different; StringComparison.OrdinalIgnoreCase, or
                /// Guid.Parse on both sides, treats them as equal.
                /// </summary>
                public const string PackageAppForAndroid = "271138b2-7ca2-e211-8fe9-00155d130a1e";
                public const string PackageAppForApple = "6c5fdabb-7ca2-e211-8fe9-00155d130a1e";
                public const string PackageAppForWindowsPhone = "E7FE9A89-5052-4BBA-ABC7-D230C79C8D2B";
                public const string RequestCertificatesForApple = "f4063cd1-7ca2-e211-8fe9-00155d130a1e";
                public const string RequestCertificatesForAndroid = "97cd4ca4-86a2-e211-8fe9-00155d130a1e";
                public const string RequestCertificatesForWindowsPhone = "3434A312-4FB0-44BC-8489-CB0771328E9B";
                public const string PublishAppInAndroidStore = "a82817f3-7ca2-e211-8fe9-00155d130a1e";
                public const string PublishAppInAppleStore = "73f9f110-7da2-e211-8fe9-00155d130a1e";
                public const string PublishAppInWindowsPhoneStore = "D4956674-1A81-4ABD-BE7D-93C38BB0EF02";
            }
        }

        public static class ActivitySource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static ActivitySource()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// Same GUID-string form as ActivityAction; the ids from PaymentService down mix
                /// upper- and lower-case letters, so they need a case-insensitive or Guid
                /// comparison as well.
                /// </summary>
                public const string Mobile = "CB392076-A605-4CDA-A610-3B4831B47DDA";
                public const string MobileIPhone = "818FAE2E-5C26-43CF-B8D3-0B79289B0742";
                public const string MobileAndroid = "7A4770B2-6F2E-4C13-9E46-DC9D2B076328";
                public const string Html = "DEE1D09A-DE50-49E4-AF4D-DDE421E12398";
                public const string Silverlight = "43924639-BC42-4A57-BA39-6018A0D7D8B7";
                public const string PaymentService = "3F8E72BC-C1BB-E211-8FE9-00155D130A1E";
                public const string CommunicationService = "826b1579-7ba2-e211-8fe9-00155d130a1e";
                public const string DataSourcesService = "f770202c-7ba2-e211-8fe9-00155d130a1e";
                public const string PackagingService = "79d9e418-7ba2-e211-8fe9-00155d130a1e";
                public const string PublishingService = "7ad9e418-7ba2-e211-8fe9-00155d130a1e";
            }
        }

        public static class AdProvider
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static AdProvider()
            {
            }

            /// <summary>
            /// Three names here share values with Widgets.Constants: AmazonMobileAds, Smaato and
            /// Swelen are equal in both tables, while AdMob and InMobi differ. A matching name
            /// across the two tables therefore does not guarantee a matching id.
            /// </summary>
            public static class Constants
            {
                public const string AdMob = "8CC80E1F-CC4D-43C9-B435-F640C2972912";
                public const string Smaato = "B8C2795D-2034-17DD-DF79-727CB2A2C372";
                public const string Swelen = "D6659776-A326-307A-06E4-BCDBF1FB2484";
                public const string CmsList = "6F1C5998-05FA-4483-AC9A-522BC551697F";
                public const string iAds = "BEC2C13D-9096-4793-A595-C7306D57C3C0";
                public const string MobClix = "9F691C93-FE24-491F-97AC-25B5A447E7B8";
                public const string InMobi = "A93BA69C-0C76-4E86-AD8D-0B406B9CA319";
                public const string AmazonMobileAds = "016E32A0-0EEC-4149-BB96-32972C1EEB0F";
            }
        }

        public static class DataTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static DataTypes()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// String and Text further down are one id written in two cases:
                /// DataTypes.Constants.String == DataTypes.Constants.Text is false, because ==
                /// compares strings ordinally, while Guid.Parse of each yields equal values. A
                /// Dictionary&lt;string, …&gt; with the default comparer would hold them as two
                /// keys.
                /// </summary>
                public const string String = "3e29102e-fbd6-e111-be16-00155d130a1e";
                public const string Int = "3d29102e-fbd6-e111-be16-00155d130a1e";
                public const string DateTime = "4129102e-fbd6-e111-be16-00155d130a1e";
                public const string Date = "4829102e-fbd6-e111-be16-00155d130a1e";
                public const string DateTimeOffset = "722EEC84-C727-407A-9E42-D0959659BDA3";
                public const string DateTime2 = "7429102E-FBD6-E111-BE16-00155D130A1E";
                public const string UnixTimestamp = "1D813A52-8A4F-442B-ACEE-3369CA9A80C5";
                public const string Time = "4729102e-fbd6-e111-be16-00155d130a1e";
                public const string Bool = "4229102e-fbd6-e111-be16-00155d130a1e";
                public const string Float = "4529102e-fbd6-e111-be16-00155d130a1e";
                public const string Email = "4329102e-fbd6-e111-be16-00155d130a1e";
                public const string Phone = "0D86C36F-E416-48FB-A398-56258FD650DB";
                public const string Guid = "7829102e-fbd6-e111-be16-00155d130a1e";
                public const string Decimal = "7629102e-fbd6-e111-be16-00155d130a1e";
                public const string Latitude = "b1a05af2-a45a-4761-81ef-377ea8f05e17";
                public const string Longitude = "3259bfce-df92-46cf-8918-7ef7065155be";
                public const string TimeStamp = "7529102e-fbd6-e111-be16-00155d130a1e";
				public const string Money = "4929102e-fbd6-e111-be16-00155d130a1e";
                /// <summary>
                /// This id mixes cases even within one group of digits; Guid.Parse accepts any mix
                /// of hex-digit cases, but an ordinal string comparison against an all-lower or
                /// all-upper copy fails.
                /// </summary>
                public const string Seo = "aa281b0f-3c95-4d71-aeF2-499d96e40b06";

                public const string String50 = "5a33cb12-d8d4-e111-be16-00155d130a1e";
                public const string ImageId = "5529102e-fbd6-e111-be16-00155d130a1e";
                public const string ImageIds = "73dc0a71-87aa-862b-b90b-a3cec826760e";
                public const string ImageUrl = "292DE20F-8615-4B05-ABF9-A5CE746557BA";
                public const string ImageList = "A7F3A2EE-55E3-4753-96B1-B1C911A8F0DC";
                public const string Binary = "4629102E-FBD6-E111-BE16-00155D130A1E";
                public const string Uri = "4D29102E-FBD6-E111-BE16-00155D130A1E";
				public const string VideoUri = "A8BBB17A-026C-4BBE-A0DD-2857EA072C0A";
				public const string AudioUri = "0143CBC6-F8DF-43A9-826E-FCF126707D0F";
                public const string Html = "5829102e-fbd6-e111-be16-00155d130a1e";
                public const string MultiLineText = "7929102E-FBD6-E111-BE16-00155D130A1E";

                public const string TwitterAccount = "6e29102e-fbd6-e111-be16-00155d130a1e";

                public const string Color = "F257858F-E75A-4F30-B86B-7F7A4A7B4319";
                public const string Font = "B5042C4A-B81A-4A7C-B37E-608B0E340B8D";
                public const string Alignment = "17C78024-5448-4967-A808-D4FE336961A5";
                public const string Padding = "0C9F58AE-B475-4F47-931E-396FCD136D6F";
                public const string Transition = "1EA62EC0-4F0D-D331-4743-8B90594C64FC";
                public const string NavigationStyle = "B1031AD6-F7E6-519A-784E-D5ABA1529231";

                public const string WebserviceArray = "0541767A-7554-4CAB-A8E9-BF6887CA8127";
                public const string RouteArray = "D601447F-2ECE-4ABA-8495-E8A23D57A96A";
                public const string AutoIncrementInteger = "82BF9541-2914-4C8F-98A6-E13AA4997B8C";
                public const string Text = "3E29102E-FBD6-E111-BE16-00155D130A1E";

                public const string iOSDefaultLanguage = "39F1EE4B-098A-4285-BC2F-D1CF5965671E";
                public const string iOSCategorie = "5C29102E-FBD6-E111-BE16-00155D130A1E";

                public const string GoogleLanguage = "B09E8545-5113-4DC2-9212-BECE1173F032";
                public const string GoogleRating = "5F29102E-FBD6-E111-BE16-00155D130A1E";
                public const string GoogleAppType = "5D29102E-FBD6-E111-BE16-00155D130A1E";
                public const string GoogleCategory = "5E29102E-FBD6-E111-BE16-00155D130A1E";
                public const string ApplicationStatus = "BA9238DD-1989-432D-8DF5-2A58C646E0F9";
                public const string ApplicationCategory = "5FA332BD-1911-4B0F-AD64-A61E427202EA";

                public const string TableLookup = "E71F9DB6-5C68-4726-BCC7-7AC848A84FDB";
                /// <summary>
                /// DataTypes.Constants.LookupField and Widgets.Constants.LookupField hold different
                /// ids; the same member name in two holders does not mean the same value.
                /// </summary>
                public const string LookupField = "31EF6000-9354-4651-9517-57F632C46197";
                public const string Range = "112A107E-0D66-4D3D-A1C3-214DAE44C3DA";
                public const string Distance = "51333F7D-5420-4464-B01F-FFB1FA64C6D1";
                public const string Relation = "0DBC4179-71CF-42D1-B1FC-A8755A46DB0B";
                public const string ResellerSkills = "9DE7E859-2366-4C8E-934F-0B1668E92C0C";

                public const string Weight = "23D6537C-951E-49D8-A28F-E09B74971889";
                
                public const string WP_Category = "6A436180-A52B-4356-A85E-0FD162480431";
                public const string WP_CategoryNew = "305C67EE-D7D6-4B76-A38D-CC3D2C1FDC0B";
                public const string WP_BooksAndReference = "E888C277-8B16-4EB9-A3EC-8D769884B6C6";
                public const string WP_Games = "475415A3-DA83-471D-83A3-F32BF5D4D7D2";
                public const string WP_GovernmentAndPolitics = "1E6AF2C3-5842-4A8E-9959-5195BEA92DF7";
                public const string WP_HealthAndFitness = "027EA511-56ED-4389-B127-E99B9382610D";
                public const string WP_Lifestyle = "A9B3B8F1-116D-4D00-B981-3FA8A58F0454";
                public const string WP_NewsAndWeather = "F2C4CA20-23E9-44DD-82A1-3956CC421EDB";
                public const string WP_Travel = "7923A1A8-221F-4086-8DF9-CF68AA36407F";

                public const string Currency = "BC6A1497-1ECF-4799-A6E4-B264A6FFEA5D";
                public const string ItemTemplate = "9320F277-0CCB-47C5-B695-4BEE36C3EB3C";

                public const string PageIndex = "42FCD508-F736-4D4C-B1E6-0FDE442E9D6F";
                public const string NextPageUrl = "63A6BAF0-A2D1-4FDE-A671-8384FF539864";
                public const string NextPageToken = "8D0075F1-000B-421A-A827-BBBC56F4CDD4";
                public const string CustomBlockCategory = "D7BCDB49-31D2-4655-AF84-4D15B71BCC36";
                public const string Document = "23380d30-30fc-4fb8-8ff0-288806e05cb4";
                public const string LayoutSelector = "FC358AB9-4790-4164-BD65-2DE77C778463";
                public const string Year = "C372A096-7782-4F17-8F34-2ED00C9FD849";
				public const string CalendarView = "786F1678-2277-451A-8E32-A79BD0DFF341";
                public const string ProductOptions = "C1F6D313-D2FC-D387-F486-44F46C88E781";
                public const string ProductVariants = "A327D091-FB37-4042-B433-06E3E4988056";
                public const string CouponType = "19C45E38-E398-D93A-B3BE-8918A22262DA";

                public const string DisplayLabel = "6229102E-FBD6-E111-BE16-00155D130A1E";
                public const string DisplayInfo = "6329102E-FBD6-E111-BE16-00155D130A1E";
                public const string DisplayHint = "6429102E-FBD6-E111-BE16-00155D130A1E";
                public const string DisplayTab = "6629102E-FBD6-E111-BE16-00155D130A1E";
                public const string DisplayCmslist = "6729102E-FBD6-E111-BE16-00155D130A1E";
                public const string DisplayChildWidgets = "6A29102E-FBD6-E111-BE16-00155D130A1E";
                public const string DisplayDesignPsd = "ECA07087-7343-4E6F-8EC2-26C5FEC7FB80";
                public const string DisplayGroup = "7D21454B-9D26-421A-BBEC-3E01FB671ABC";
                public const string IADisplayText = "98C1B22B-8950-43D3-A0FE-40712460EB93";
                public const string DisplayIDE = "9320F277-0CCB-47C5-B695-4BEE36C3EB3C";
                public const string DisplayScreenshot = "B2019B96-8019-4AFB-83EF-54CC260D2532";
                public const string DisplayWizardHint = "902F9851-F73D-4F90-8BC2-6776E59E74BA";
                public const string DisplaySpace = "47A0D31A-C68E-49D3-A6C8-79D69A980562";
                public const string DisplayIDE_Tablet = "2494890C-487E-461F-8830-8800AC3F1D7D";
                public const string DisplayDataList = "A6852F60-01F8-4021-AA9F-A2092BED2397";
                public const string DisplayDatasourceList = "85D4B968-3102-4B3D-A5B2-AEABD995B981";
                public const string DisplayColorScheme = "F4819A53-EA75-4E63-B7BC-BD9200801BCD";
                /// <summary>
                /// PropertyDefinitions.Constants.ApplicationDisplayGroupEnd holds a different id,
                /// so the two GroupEnd names cannot stand in for each other.
                /// </summary>
                public const string DisplayGroupEnd = "06EADF83-7F4A-443D-AA5E-C01E78DA468F";
                public const string DisplayTitle = "8BE59BB5-2CDD-4021-9471-F4845567D4B9";

                public const string ContainerLayoutDefinition = "046F020B-BE67-4802-84F2-827413612FF2";
                public const string Languages = "FECE4009-2550-4271-BD9B-549E49F5CA6A";
                public const string Lookup = "1B28329D-0573-5201-8398-2064B19B3DDC";
                public const string PlatformLookup = "2FAAA10C-598F-41A6-9DCE-211AB4534700";
                
                public const string StockLevel = "3E47A743-02F6-5277-DB21-8BC6E91BE556";
                public const string InvoiceLines = "43B744B6-3765-2117-53DD-E6034D34909D";
                public const string ProductSku = "DF9AB195-0CB8-CF2F-5EEC-112927712A38";
                public const string ProductCategory = "B474E18B-9873-3A21-91E1-4C65279CB606";
                public const string ProductTags = "34CAE196-863A-3669-F963-22AE118EECBA";
                public const string Percentage = "9DB86C1E-47CE-1137-100A-5103EF5FF205";
                public const string SortIndex = "C2C48EEB-ED3F-453A-A94D-FA3A738CB16C";
                /// <summary>
                /// Differs from PropertyDefinitions.Constants.StoreFrontCategory; each holder keeps
                /// its own id under this name.
                /// </summary>
                public const string StoreFrontCategory = "163042E8-2072-4B3D-6EE8-F004E88F8EA6";
                public const string TaxRules = "D8489F3F-0FF6-4172-BD9F-09F36C3E0E83";

                public const string Password = "0410FE47-9C4A-48C4-8768-33C846162FE2";
                public const string AuthorizationLevel = "844FA923-72F7-4428-9F6B-36C4BE7790BE";

                public const string Gender = "90AA3051-8AC7-DFE8-D606-309643728323";
                /// <summary>
                /// A data-type id, unrelated to the AgeGroups dictionary near the top of
                /// Environment, whose values are plain keys and not ids.
                /// </summary>
                public const string AgeGroup = "8B61937D-AF5D-86D3-07CA-464CF8858CA1";

                public const string GoogleProductCategory = "39688DAE-28DA-4F41-82F4-61EBC72D5B51";
                public const string MarketplaceApplicationComponentType = "08B19306-53C8-420C-AAA7-9A118409C81C";

                public const string StoreVariantType = "DB455C66-51F2-4BD2-BAA5-55238308A1CC";
            }
        }

        public static class WidgetGroups
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static WidgetGroups()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// WidgetGroups.Constants.Styling differs from Widgets.Constants.Styling; the name
                /// alone does not tell which table an id came from, so keep the holder with the
                /// value.
                /// </summary>
                public const string Styling = "4A5D4A73-9926-497C-847F-9DC9D7DB2072";
                public const string DataSources = "057CE108-E199-4906-B08F-A74FECAF04E8";
            }
        }

        public static class ProductTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static ProductTypes()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// Same name as SocialProviders.Constants.PelveDor but a different value. The two
                /// tables are separate id spaces.
                /// </summary>
                public const string PelveDor = "4D2F2507-5FD4-459F-BB94-134DFFAFB534";
                public const string Impressly = "BAD12B4D-8F7C-404F-ACBE-01528BEDEB35";
				public const string SocialBooster = "0CA4F155-4BE6-4EDD-B246-AC08A41A7A28";
				public const string Marketplace = "FB4A0A12-6455-429E-AEBB-127659041E22";
            }
        }

		public static class HtmlTemplateSets
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			static HtmlTemplateSets()
			{
			}

            public static class Constants
            {
                public const string Commercely = "921B6AA6-4C5B-B676-2B26-9CFA05B587D2";
                public const string CommercelyDetail = "0F28002F-F9BA-09D0-FD23-C0C8A6725EF2";
            }
        }

        public static class SocialProviders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static SocialProviders()
            {
            }

            /// <summary>
            /// Accessibility inside the internal Environment is internal either way, as for the
            /// public Constants classes. LookupFields.Constants, Dashboards.Constants and
            /// Widgets.Constants reuse several of these service names, Facebook among them, with
            /// different values, so a name match across holders says nothing about the id.
            /// </summary>
            internal static class Constants
            {
                public const string PelveDor = "D43D4CE5-91B7-4BCE-B26B-209033E022A3";
                public const string Bitly = "82F2762C-CC0C-427C-9C6A-618CFC2AB780";
                public const string Facebook = "EACDE3B6-1953-4A02-9B27-2E2F2F4580BD";
                public const string Google = "323FB0A5-AF18-4BB0-8895-F0428A90BBFA";
                public const string Instagram = "EE14A171-E876-450D-A818-57A2BF954959";
                public const string LinkedIn = "3054830B-6B0F-4434-8B3C-9503C16B829A";
                public const string Twitter = "C6ADC46E-4040-4C77-8190-35B4E38669F4";
                public const string YouTube = "67372D30-A5C4-4275-B4C2-64719FA27171";
                public const string Webhose = "7521E794-BD43-2B82-1072-D2DF182C600F";
                public const string Yelp = "AB10AECD-0F2A-4DEB-A69D-62F02EE9CB0D";
                public const string Pinterest = "E9888E81-6C40-4040-A2E7-500C5FCE16EC";
            }
        }

        public static class LookupFields
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static LookupFields()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// LookupFields and BlueBlocks use separate ids for the same service names:
                /// LookupFields.Constants.Foursquare differs from BlueBlocks.Constants.Foursquare,
                /// and Eventful, Meetup, SoundCloud, BandsInTown and Itunes differ the same way.
                /// </summary>
                public const string GooglePlaces = "D4DF5AAF-B290-11E4-80C0-00155D130A43";
                public const string Foursquare = "1151066F-7BC7-11E4-80BE-00155D130A43";
                public const string Flickr = "173C36C1-7AEB-11E4-80BE-00155D130A43";
                public const string BandsInTown = "C85185CA-136F-11E5-80C9-00155D130A43";
                public const string Eventful = "4CC9369D-ABD0-11E4-80C0-00155D130A43";
                public const string Facebook = "B2627054-DE14-11E4-80C1-00155D130A43";
                public const string LastFM = "73413CBC-DE0E-11E4-80C1-00155D130A43";
                public const string Tumblr = "0CC3C0DC-B69B-11E4-80C1-00155D130A43";
                public const string Meetup = "1A8A46EF-E1C0-11E4-80C1-00155D130A43";
                public const string Instagram = "8C629231-7BA2-11E4-80BE-00155D130A43";
                public const string Spotify = "B2656854-B8F8-11E4-80C0-00155D130A43";
                public const string Itunes = "24CA191A-09C9-11E5-80C9-00155D130A43";
                public const string SoundCloud = "1F888702-DC4C-11E4-80C1-00155D130A43";
                public const string SoundCloudPlaylist = "C196993F-320D-11E5-80D0-00155D130A43";
            }
        }

        public static class BlueBlocks
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static BlueBlocks()
            {
            }

            public static class Constants
            {
                public const string Coupons = "CA108638-E933-4F44-A1E4-4A14605C7E63";

                /// <summary>
                /// Written in lower case, unlike its neighbours, and different from
                /// Widgets.Constants.Appointments.
                /// </summary>
                public const string Appointments = "1fa5adae-7634-4d09-8c46-d6e271221913";

                public const string OpeningHoursFacebook = "4B92E825-FE5A-4927-9C5F-A7148E480660";
                public const string OpeningHoursGooglePlaces = "18BDDF1F-913F-4FF2-ADF9-F00DB37ABB83";
                /// <summary>
                /// Differs from Applications.Blue.Constants.Social, although Foursquare,
                /// GoogleReviews, YouTubeChannel, YouTubeUploads and FacebookPhotos here match
                /// their Applications.Blue namesakes once letter case is ignored.
                /// </summary>
                public const string Social = "5966E314-65BF-11E5-80D2-00155D130A43";
                public const string GoogleReviews = "9434A968-70E8-11E4-80BE-00155D130A43";
                public const string Foursquare = "7D9C952A-8F15-41D7-869C-87A26B6F6BE2";
                public const string Eventful = "6C99A271-6168-4DA8-BE75-14F290549D8B";
                public const string SoundCloud = "052288CC-1022-4170-B576-E4DA4267283C";
                public const string Meetup = "15B29712-07F4-492B-9E36-277D6BDC1EEC";
                public const string FacebookVideos = "4510F259-C145-420C-9C8F-E00BB6612062";
                public const string FacebookPhotos = "2B234962-1320-403F-99BF-F670C157C2F4";
                public const string FacebookEvents = "D4A27235-708C-4F53-AFE1-38A8AED5650F";
                public const string YouTubeChannel = "3252B1B1-41F1-48F4-884A-DE412BA61BD3";
                public const string YouTubePlaylist = "6EC8D4BF-20C7-47BA-9B90-C73857A415E8";
                public const string YouTubeVideos = "DE959720-92C0-49F1-AE9C-FFFF3D7229CB";
                public const string YouTubeUploads = "92FF7585-722B-4ABD-87FE-FB965B193F61";
                public const string BandsInTown = "07B5D130-0AB3-4196-A34D-A4B4A6C8E4D6";
                public const string Itunes = "5CAAD57B-708A-4B7D-9353-FA3E2043DF7E";
            }
        }

        public static class Dashboards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static Dashboards()
            {
            }
            internal static class Constants
            {
                public const string Engagement = "70623337-A2DC-4C8D-B732-7060234C0A62";
                public const string Facebook = "EC7186D7-1EFC-4C2C-A606-D32FACE170D2";
                public const string GoogleAnalytics = "5AA8EBEE-43E5-427D-AFFD-9DF46149F086";
                public const string Insights = "333F7887-F799-413E-9AAB-8B191EF30C4E";
                public const string LinkedIn = "9CB2CD85-D3DA-4D81-9BF1-873DE7A7875D";
                public const string People = "E2BF5433-1674-459F-A369-B9501189E446";
                public const string ProfileMetrics = "96932658-3CB9-4E9A-9515-94EA63DDEB4C";
                public const string Twitter = "67EA3545-57F6-4EA9-ACAC-420972410FE1";
                public const string YouTube = "FE4E0CAB-9F3B-42B2-8D32-D35B3C5D746E";
            }
        }

        public static class Widgets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static Widgets()
            {
            }

            public static class Constants
            {
                public const string AccountSettings = "C0137AA6-492F-148C-C5A3-D9227BE61CFB";
                public const string StoreInfo = "E6E94BC4-041D-435A-B671-08F38ED8CEB4";

                public const string Obsolete = "982C102E-FBD6-E111-BE16-00155D130A1E";
                public const string iOS = "8E2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string GooglePlay = "882C102E-FBD6-E111-BE16-00155D130A1E";
                public const string WindowsPhone = "1A4BEA8D-ED65-40FD-84F1-28F32712A717";
                public const string AmazonStore = "492CC82D-1982-4ABF-B128-8575D17367B6";
                public const string HtmlPublish = "bf476f72-d7a5-4174-a5e6-a9b462d81561";
                public const string Menu = "962C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Application = "6C2C102E-FBD6-E111-BE16-00155D130A1E";
                /// <summary>
                /// Info and Information further down share one id, as do POI and Locations. C#
                /// rejects two case labels with the same constant value in one switch, so a switch
                /// over widget ids can list only one name of each pair.
                /// </summary>
                public const string Info = "8C2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string AppInfo = "6B2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string SjabloonKeuze = "A42C102E-FBD6-E111-BE16-00155D130A1E";
                public const string MusicPlayerBlack = "170d9004-1fed-4a50-922a-072a65701886";
                public const string MusicPlayerMetal = "a7ebd921-98d8-41d2-92f8-388a1283dfca";
                public const string SkinnablePlayerMetal = "65910f18-a587-4a1c-9121-a81e5cf26262";
                public const string Pushmessages = "9d2c102e-fbd6-e111-be16-00155d130a1e";

                public const string Custom = "5EA5524A-768F-4341-9AF1-B25AB42F68F0";
				public const string CustomApp = "0473AF6B-8566-49E8-9CF2-06BFA7BF79FA";

				public const string WizardNew = "18509A40-75CB-44BB-91F9-A445BE816EB3";
                public const string WizardPage = "6A58FE6A-FA3F-4F76-8DEC-9AA08015B482";
                public const string WizardPageProperty = "23CF6F63-C4FD-4B73-B90A-FC9D9721E0B4";
                public const string EntityListWizardPage = "7C2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Wizard = "B12C102E-FBD6-E111-BE16-00155D130A1E";
                public const string ToolbarButton = "A92C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Toolbar = "A82C102E-FBD6-E111-BE16-00155D130A1E";
                public const string ListView = "932C102E-FBD6-E111-BE16-00155D130A1E";
                public const string DetailView = "772C102E-FBD6-E111-BE16-00155D130A1E";
                public const string DetailListView = "762C102E-FBD6-E111-BE16-00155D130A1E";
                public const string DetailForm = "752C102E-FBD6-E111-BE16-00155D130A1E";
                public const string DashboardView = "722C102E-FBD6-E111-BE16-00155D130A1E";
                public const string CustomView = "702C102E-FBD6-E111-BE16-00155D130A1E";
                public const string AgendaView = "6A2C102E-FBD6-E111-BE16-00155D130A1E";

                public const string Personen = "992C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Facebook = "7E2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Twitter = "AA2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Activiteiten = "7D2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Muziek = "972C102E-FBD6-E111-BE16-00155D130A1E";

                public const string FAQ = "7F2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string POI = "942C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Producten = "9C2C102E-FBD6-E111-BE16-00155D130A1E";

                public const string Intro = "153C2BC1-DFB6-44EB-BD6E-34E059E50242";

                public const string ContactForm = "875ABE5B-BCF1-4E8C-AD4D-232C5B27D6F0";
                public const string Contact = "6F2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Content = "71BDC4FC-B346-4734-B703-DAB06C8555C4";
                public const string Information = "8C2C102E-FBD6-E111-BE16-00155D130A1E";

                public const string CustomJS = "286C0035-E6A2-4001-8E2E-A436C3307B25";
                public const string LockContent = "B810A398-1C6D-4E02-A4B6-6A54BFD34EFD";

				public const string News = "FFFAF855-D95B-45AB-9BD8-EF7C30C1A129";

				public const string Call = "6E2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Mail = "952C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Bio = "35b5df05-65b8-4a9f-899a-386bcf3d4668";
                public const string Link = "902C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Link2 = "912C102E-FBD6-E111-BE16-00155D130A1E";
                public const string LinkUrlDataSource = "922C102E-FBD6-E111-BE16-00155D130A1E";
                public const string WebPage = "D131487F-A7D0-4F9A-A5DE-9E1D030036C6";
                public const string Reviews = "36755791-359E-48AA-ACEE-4B9E309D1432";
                public const string WebShopUrl = "46C20D1D-2C4B-477F-A34F-70CAF33F3F87";

                public const string Foto = "832C102E-FBD6-E111-BE16-00155D130A1E";
                public const string FotoFacebookAlbumDataSource = "842C102E-FBD6-E111-BE16-00155D130A1E";
                public const string FotoFlickrDataSource = "852C102E-FBD6-E111-BE16-00155D130A1E";
                public const string FotoPicasaDataSource = "862C102E-FBD6-E111-BE16-00155D130A1E";
                public const string FotoUploadDataSource = "872C102E-FBD6-E111-BE16-00155D130A1E";
                public const string FotoInstagramDataSource = "36D842BF-148F-410C-8C77-5AA739B67353";

                public const string Radio = "9E2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Spotify = "C80F4886-4D61-453C-BB37-60402B9C692F";

                public const string Discography = "782C102E-FBD6-E111-BE16-00155D130A1E";
                /// <summary>
                /// Repeats POI's value; a lookup keyed on the id cannot tell which of the two names
                /// a stored value was written under.
                /// </summary>
                public const string Locations = "942C102E-FBD6-E111-BE16-00155D130A1E";
                public const string Floorplan = "812C102E-FBD6-E111-BE16-00155D130A1E";

                public const string Rss = "A32C102E-FBD6-E111-BE16-00155D130A1E";

                public const string VideoNew = "AC2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string VideoYouTubeChannelDataSource = "B5E21D3F-132E-45E5-B724-A0DA0291289A";
                public const string VideoVimeoChannelDataSource = "6CA7BE39-2080-48EC-B9EF-911DA1A0A25E";
                public const string VideoLosseVideosDataSource = "DC5351D5-B227-4AFC-ABC1-8A3A5EFC96ED";
                public const string VideoUStreamVideosDataSource = "E5C1D63D-1413-45B9-B7D6-6BB25DB5ADAB";

                /// <summary>
                /// Widgets.Constants.Entity differs from CmsTypes.Constants.Entity and
                /// CmsListTypes.Constants.Entity, which are equal to each other; one name, separate
                /// sets of ids.
                /// </summary>
                public const string Entity = "158C8518-69B3-4FAC-9BE2-941CF4D1C60C";
                public const string DataList = "8F2C102E-FBD6-E111-BE16-00155D130A1E";
                public const string LookupField = "FA4BAECE-B261-40D8-8FDD-8DED5F6B3BE1";
                public const string Excel = "94198204-EADE-4C2C-BB9E-CC80FA0A46B7";
                public const string Webservice = "FE6D506E-68E3-4625-8DEE-C555AAB6FAB9";
                public const string DataListDetail = "C6780B44-BA46-48A3-9FBE-D5221947F097";
                public const string Screen = "B44B73DC-12FF-485E-AF39-AD0BAF8D23D4";
                public const string SearchScreen = "6D90CE6D-B394-4537-854E-B647CCE8BB2D";
                public const string DataProvider = "F31D0E1B-B4F9-4D4E-A523-F965A05B466C";
                public const string DataProviderCategory = "C503D395-8F77-4816-ABDA-904DCBA82BFA";
                public const string ServiceProvider = "7C9AD4A0-57A9-4D00-B9D9-BD755C1D5CA1";
                public const string LikeProvider = "066EC0BF-BF44-4D71-935C-DF73F8E7E845";
                public const string CommentProvider = "087A1B87-1544-423D-BCED-8917705568D5";
                public const string Comments = "41359DA9-338B-49F9-917F-8F8F35170FB9";
                public const string SalesForceQuery = "CC3CC6F9-2BAA-4DCC-8890-D0C8785C3998";
                public const string SalesForceChatter = "919FFC74-8EBC-46F5-A96C-2EDB61FAF13B";

                public const string Checkout = "EC674817-F772-4FFA-A8FC-53FD49703E17";
				public const string Chat = "BDABAF66-DBB4-44AF-A2DA-6C9E6A953D69";
                public const string Styling = "D9191B68-9F53-465F-8EDF-18B06155005D";
                public const string MenuStyling = "ED1893A7-12CB-432A-AADF-D1706400F3E5";
                public const string Voting = "A15BE6CF-9F4F-4E62-9801-A981B9CCD776";
                public const string QRCode = "A1113604-8E37-4495-9638-4895BE319F58";

                /// <summary>
                /// The three analytics-provider ids differ only in their last hex digit (C7, C8,
                /// C9), so changing that one character swaps one provider for another instead of
                /// producing an unknown id.
                /// </summary>
                public const string GoogleAnalyticsProvider = "A538C4EB-0EC0-4889-8F4D-A9E85285A0C7";
                public const string FlurryAnalyticsProvider = "A538C4EB-0EC0-4889-8F4D-A9E85285A0C8";
                public const string SegmentioAnalyticsProvider = "A538C4EB-0EC0-4889-8F4D-A9E85285A0C9";

                public const string LoyaltyCard = "6D2AC617-B4B0-4568-95E5-9B85BBC542EE";

                public const string PrimaryAppStoreCategory = "9E2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string Form = "C54E8F7F-DDCE-4549-BB7D-1A4DF339904D";
                public const string Poll = "21E976E8-FAA2-43A5-B281-937A4E4E1BD6";
                public const string Attendees = "40EF0DE4-5B84-481B-9C6F-06E7D37943BE";
                public const string Shake = "DCB1E29E-A068-4F67-B152-8F9C126451F1";
                public const string Reference = "80E0E175-7C27-42FE-865C-98C6D22E7A1E";
                public const string AdMob = "95B2FF87-0876-43F2-9888-26ECFB727483";
                /// <summary>
                /// Differs from AdProvider.Constants.InMobi in the last digit only, while
                /// AmazonMobileAds, Smaato and Swelen below equal their AdProvider namesakes
                /// exactly.
                /// </summary>
                public const string InMobi = "A93BA69C-0C76-4E86-AD8D-0B406B9CA310";
                public const string AmazonMobileAds = "016E32A0-0EEC-4149-BB96-32972C1EEB0F";
                public const string Smaato = "B8C2795D-2034-17DD-DF79-727CB2A2C372";
                public const string Swelen = "D6659776-A326-307A-06E4-BCDBF1FB2484";
                public const string Monetize = "7B0CAE84-E49D-4F9B-9647-B56B450A44BC";
                public const string Deezer = "af2d11bd-eefc-4176-98ab-e410937d3986";
                public const string Previewer = "106CDB04-8C1A-4497-B8D9-8C9D36010F31";
                public const string Messages = "B067C224-F660-4979-AB94-EB9BEC09A838";
                public const string Settings = "CC418A2F-8750-11E3-80B9-00155D130A43";
                public const string BandsInTown = "47C2944B-83A4-41B2-A3B7-0FF4B9B80CDA";
                public const string LastFM = "973A94C7-90F4-44DA-80F5-85AE4D5D3B67";
                public const string FacebookEvents = "CACF46A1-7B2C-4469-A230-05AF8556DE2C";
                public const string GoogleCalendar = "0BE65B7F-161D-41AA-BB8F-CBBD3A550A48";
                public const string SoundCloud = "5DCF6E21-4CD1-49D7-B7F9-B20A7E6C8D8A";
                public const string FoodOrdering = "41F84392-9BD2-4510-AF22-7DE7E3E5CA9A";
                public const string Newsletter = "D35DB815-7F45-40B0-8744-6201A7EC8D6A";
                public const string IBeacon = "85EDF2F0-C061-4079-AE52-67C19DF2AF91";
                public const string Appointments = "DABA7381-2A92-4DF5-A75B-53F9F9A3509C";

                public const string DuckHunt = "3C29432D-3AD0-431E-A177-AAC5CCE3A749";
                public const string Reservation = "5A2A5090-3A6A-494E-B41E-BEC8EEE83D24";
                public const string ReservationManual = "73BD9D09-17A6-44BA-BBBE-0EC6B12A6E97";

                public const string GooglePlus = "3053BD96-F302-4772-9B6F-8FB61559301C";
                public const string Pdf = "b3e4043d-3000-4d70-95f8-476b03901f76";
                public const string OpeningHours = "BE9D292C-98E6-4243-BFF1-FDB33CE4A19C";
                public const string PdfViewer = "ba943634-7612-4fac-92f4-c47f1649007a";
                public const string ValidationService = "D5D78DDF-6D3A-4827-CD58-2255DF774619";
                public const string TwitterV2 = "CCE1B401-C444-4F69-82B0-349F49F9276E";

                public const string ShopManual = "EAF123B3-5E13-EA18-666F-0EEDCE176090";

                public const string SocialMediaMonitor = "278E804A-8CC3-B0A9-AEE9-419E2A612085";

                public const string Login = "4F53CE9E-D7C8-4EBA-A98A-5C9F4F0566DB";

                public const string StoreFront = "7166EC9D-CD27-34C3-1B5F-CA9E0FF2363B";
                public const string MenuCard = "C2E77BF7-0DA3-4CEE-8E91-29F1C09ABB9A";
				public const string CommerclyFacebookView = "C91E8D7D-3FAA-EBA3-D56E-0FBCCFA023C0";
				public const string CommerclyEmbeddedView = "21BC04B5-D815-846D-DF31-9ECAAAA94BFC";
				public const string CommerclyWebsiteView = "D6FB5D1D-C1FA-8422-82CA-CBFE8D2DBDB0";
                public const string CommerclyStyling = "A82E123A-2EE8-4D04-D942-500F25BF8806";

				public const string StoreDesigner = "29713DED-81DE-479B-BB66-A0BFE239E8E1";
            }
        }

        public static class CmsLists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static CmsLists()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// CmsLists ids are not the list-type ids of the same names:
                /// CmsLists.Constants.BackgroundImages differs from
                /// CmsTypes.Constants.BackgroundImages, and IcoonType and VotingQuestionType here
                /// differ from their CmsListTypes namesakes.
                /// </summary>
                public const string BackgroundImages = "922A1A28-FBD6-E111-BE16-00155D130A1E";
                public const string TopImages = "952C1A28-FBD6-E111-BE16-00155D130A1E";
                public const string Producten = "B82C1A28-FBD6-E111-BE16-00155D130A1E";
                public const string IcoonType = "B32C1A28-FBD6-E111-BE16-00155D130A1E";
                public const string Activiteiten = "B92C1A28-FBD6-E111-BE16-00155D130A1E";
                public const string VisRecepten = "E93EE827-FBD6-E111-BE16-00155D130A1E";
                public const string VisSoorten = "EC3EE827-FBD6-E111-BE16-00155D130A1E";
                public const string VotingQuestionType = "6688394D-A7C6-4D13-A7CF-5C03BB4C31AB";
                public const string IconBackground = "59A9522D-9882-11E2-9699-D48564627349";
                public const string Layouts = "06D0362C-88C1-E411-80C4-00155D130A1E";
            }
        }

        public static class CmsListTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static CmsListTypes()
            {
            }

            /// <summary>
            /// CmsTypes.Constants repeats many of these ids under other names, for example Iconen
            /// as Icons, Recepten as Visrecepten, Tracks as Tracklist, Nieuws as News and
            /// PushMessages as Pushberichten, two of them in lower case. ADEConference here and
            /// CmsTypes.Constants.ADEConferences are the exception, holding different values.
            /// </summary>
            internal static class Constants
            {
                public const string Activiteiten = "E928102E-FBD6-E111-BE16-00155D130A1E";
                public const string ActiviteitGenre = "34361BF6-67AC-4DD6-BC4B-FED77604B7CE";
                public const string ADEArtist = "1EF56142-B40B-E211-B5B0-00155D130A1E";
                public const string ADEArtistType = "5C62AC28-2A0D-E211-B5B0-00155D130A1E";
                public const string ADEBlog = "EF349456-3BC6-4038-B637-FA2D7FD68FB3";
                public const string ADECategory = "8E981395-B708-E211-B5B0-00155D130A1E";
                public const string ADEConference = "829628AB-9309-E211-B5B0-00155D130A1E";
                public const string ADEEvent = "958CDDA2-BE08-E211-B5B0-00155D130A1E";
                public const string ADELocation = "8F981395-B708-E211-B5B0-00155D130A1E";
                public const string ADEStage = "5B62AC28-2A0D-E211-B5B0-00155D130A1E";
                public const string ADETimeTable = "60B6E35B-B40B-E211-B5B0-00155D130A1E";
                public const string Albums = "FB28102E-FBD6-E111-BE16-00155D130A1E";
                public const string Appointment = "CE4070FC-196B-E411-B998-00155D130A1E";
                public const string AppointmentAvailibilityType = "D45813F0-196B-E411-B998-00155D130A1E";
                public const string AppointmentLocation = "BA306624-1A6B-E411-B998-00155D130A1E";
                public const string AppointmentResource = "0EAF971A-1A6B-E411-B998-00155D130A1E";
                public const string AppointmentResourceAvailability = "89DE6D06-1A6B-E411-B998-00155D130A1E";
                public const string AppointmentResourceService = "8F0F0B0F-1A6B-E411-B998-00155D130A1E";
                public const string AppointmentResourceType = "09045A2F-1A6B-E411-B998-00155D130A1E";
                public const string AppointmentType = "E608DFA3-7CAC-41F0-8876-2AE069A08A19";
                public const string Artiest = "B198997A-0F92-45B2-B8B6-710B5E34082D";
                public const string AttendeeTag = "C6196BC7-AF04-E311-8FE9-00155D130A1E";
                public const string Backgroundimages = "EA28102E-FBD6-E111-BE16-00155D130A1E";
                public const string Bereidingstijden = "F528102E-FBD6-E111-BE16-00155D130A1E";
                public const string Blog = "E828102E-FBD6-E111-BE16-00155D130A1E";
                public const string CrawlerList = "E228102E-FBD6-E111-BE16-00155D130A1E";
                public const string CrawlerListEmail = "F028102E-FBD6-E111-BE16-00155D130A1E";
                public const string CrawlerListFacebook = "EE28102E-FBD6-E111-BE16-00155D130A1E";
                public const string CrawlerListImages = "EC28102E-FBD6-E111-BE16-00155D130A1E";
                public const string CrawlerListLinkedIn = "F128102E-FBD6-E111-BE16-00155D130A1E";
                public const string CrawlerListRss = "EB28102E-FBD6-E111-BE16-00155D130A1E";
                public const string CrawlerListTwitter = "ED28102E-FBD6-E111-BE16-00155D130A1E";
                public const string CrawlerListYouTube = "EF28102E-FBD6-E111-BE16-00155D130A1E";
                public const string Documents = "43572324-F76A-E211-B5B0-00155D130A1E";
                public const string Entity = "58283781-2C1C-E211-B5B0-00155D130A1E";
                public const string FAQ = "F628102E-FBD6-E111-BE16-00155D130A1E";
                public const string FloorplanLocations = "57AB73C3-BB03-431E-A36A-3BBAA9D45A0E";
                public const string Font = "6971843A-49C3-E411-80C4-00155D130A1E";
                public const string FontSet = "6A71843A-49C3-E411-80C4-00155D130A1E";
                public const string Foto = "E328102E-FBD6-E111-BE16-00155D130A1E";
                public const string Fotowedstrijd = "FD28102E-FBD6-E111-BE16-00155D130A1E";
                public const string Genre = "6945D2DC-A3CB-4F13-9E87-2DBC9D182D98";
                public const string Gerechttypen = "F428102E-FBD6-E111-BE16-00155D130A1E";
                public const string IconBackground = "B874C7A5-B586-4ED9-9275-69F2A70BE88D";
                public const string Iconen = "E728102E-FBD6-E111-BE16-00155D130A1E";
                public const string IcoonType = "0129102E-FBD6-E111-BE16-00155D130A1E";
                public const string InstantTheme = "F09EFCC0-E9C0-E411-80C4-00155D130A1E";
                public const string Intro = "0815E5BA-E903-430E-9FAE-C1A8CBB24CD6";
                public const string InvulformulierDarmdagboek = "FA28102E-FBD6-E111-BE16-00155D130A1E";
                public const string DorbeNorAanbieding = "B85C6754-4194-47ED-90C5-994B37D4BA52";
                public const string DorbeNorSoortProduct = "D793728E-8C52-4344-A93E-1802C963F72C";
                public const string Link = "0229102E-FBD6-E111-BE16-00155D130A1E";
                public const string Locaties = "E628102E-FBD6-E111-BE16-00155D130A1E";
                public const string LocatieType = "FF28102E-FBD6-E111-BE16-00155D130A1E";
                public const string LoyaltyCardCampagne = "73190727-7F4F-41FB-97DB-DA855E65C5AB";
                public const string LoyaltyCardCoupon = "A33DA82D-BF6D-4717-8518-F9113BDD3889";
                public const string MenuShape = "138FB546-C2C4-411C-AD55-D54F020399D1";
                public const string Muziek = "FE28102E-FBD6-E111-BE16-00155D130A1E";
                public const string MuziekTrackList = "6ACB8234-5E7D-45D8-9BE4-FC056AC8ECC6";
                public const string Nieuws = "B64ECEDF-7816-4176-A771-9CE1B52146FF";
                public const string Personen = "E528102E-FBD6-E111-BE16-00155D130A1E";
                public const string Producten = "E428102E-FBD6-E111-BE16-00155D130A1E";
                public const string PromotieDagetest = "40679E65-65FF-4809-9523-58ACAFAD1337";
                public const string PromotiedagenBranche = "A56395D0-47D6-4591-9E86-C0D30A4881E0";
                public const string PromotiedagenDeelnemer = "F9EB35D9-CABD-4DDC-BD5D-C9A79F6D06A9";
                public const string PromotiedagenDeelnemerBranche = "BCF2EB0A-7532-4366-A646-11C3105D60CB";
                public const string PromotiedagenDeelnemerFloorplan = "B6CB0C30-8C73-4B6D-A4DB-E719B1F9C163";
                public const string PushMessageCategories = "14F49354-B0EF-4481-A172-BC545FA5D708";
                public const string PushMessages = "31372D42-CBFF-4E8A-9108-58A97DCDA6E3";
                public const string RAV = "F828102E-FBD6-E111-BE16-00155D130A1E";
                public const string Recepten = "F328102E-FBD6-E111-BE16-00155D130A1E";
                public const string Reseller = "15A6453F-6166-4912-ABB2-15391E655EB7";
                public const string Shape = "FADAFBC3-02AF-49A8-A7BE-0AB5125E1273";
                public const string Standaard = "F728102E-FBD6-E111-BE16-00155D130A1E";
                public const string ThemeBackgrounds = "CA5E0D79-746F-48D4-A62F-27E6E35EB6D0";
                public const string Topimages = "0029102E-FBD6-E111-BE16-00155D130A1E";
                public const string Tracks = "FC28102E-FBD6-E111-BE16-00155D130A1E";
                public const string Video = "33C9399D-C268-4796-8460-18989002057E";
                public const string View = "0D99E9E4-AC54-41DB-9B93-9437EABFA35F";
                public const string Vissoorten = "F228102E-FBD6-E111-BE16-00155D130A1E";
                public const string VotingAnswer = "C71D8B7B-5A2A-4C78-9213-247020241161";
                public const string VotingAnswerOptions = "EC75FF78-A99A-4315-BC78-337FD237DFD9";
                public const string VotingAnswerSet = "D4CAAB3A-2DFB-40B0-8961-6DE2648484BE";
                public const string VotingQuestion = "51458848-2A91-4396-9F7D-629A55F58000";
                public const string VotingQuestionList = "C8550C5E-73CE-4621-86D5-6203D90907B9";
                public const string VotingQuestionType = "1C3366FF-F18E-41BC-9023-86B909F4A612";
                public const string WebService = "04483DF5-2CB7-455F-B5F8-6ADF6B0F57D7";
                public const string Zorgprofessionals = "F928102E-FBD6-E111-BE16-00155D130A1E";
            }
        }

        public static class ColorScheme
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static ColorScheme()
            {
            }
        }

        public static class PropertyDefinitions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static PropertyDefinitions()
            {
            }

            /// <summary>
            /// One of three nested classes named Blue, the others being Applications.Blue and
            /// ApplicationItems.Blue. None of them is a direct member of Environment, so code in
            /// Environment's own members has to name the outer class, as in
            /// PropertyDefinitions.Blue.Constants.
            /// </summary>
            public static class Blue
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static Blue()
                {
                }

                /// <summary>
                /// Mostly lower-case ids, grouped by name prefix; the prefixes SalesForceObject,
                /// WordPressPage, WordPressPosts, YouTubeChannel and SinglePlatformServices echo
                /// entries in Applications.Blue.Constants, whose values are different from every id
                /// here.
                /// </summary>
                public static class Constants
                {
                    public const string SalesForceObjectSObject = "6eca8495-0bc6-4079-88ef-79bc830cc3ea";
                    public const string SalesForceObjectFields = "c4068f74-0fab-4e71-a8aa-60429c5bb1da";
                    public const string SalesForceObjectOutputDefinition = "e8142042-ed0c-4acb-adec-f2b097997150";
                    public const string SalesForceObjectPostInputDefinition = "53bd5d69-88b9-4288-91f5-7a792af09b17";
                    public const string SalesForceObjectEditInputDefinition = "68d0879b-f5b7-44ed-94a0-30721f11e45b";
                    public const string SalesForceObjectDataProviderTableId = "b59902da-5138-4219-b66b-f6eb1c2a3001";
                    public const string SalesForceObjectListTemplate = "a810a8c4-6691-4f19-bccb-4b2cfb551f4a";
                    public const string SalesForceObjectDetailTemplate = "acd15cd0-869a-4abd-9093-872f314b5909";
                    public const string SalesForceObjectAddTemplate = "62e5c483-83d8-478b-8c91-c24139395b19";
                    public const string SalesForceObjectEditTemplate = "e09752e9-83e4-4a45-9008-83d72ed529a7";

                    public const string FoursquareVenueId = "b7d1f69d-b3bc-4855-b65e-04710232b7ca";

                    public const string GoogleReviewsPlaceId = "f16777aa-5d9b-440e-bdf6-5cd32bb76fe8";

                    public const string WordPressPageUrl = "94aafd5f-2ddc-4168-a372-9fc474165651";
                    public const string WordPressPageId = "d25bfb24-a887-4554-bf26-bba4ce1b0a28";

                    public const string WordPressPostsUrl = "d0d4db98-2129-4614-b990-cf7320b6b790";

                    public const string YouTubeChannelId = "7b616a6c-54fc-41f9-82fc-9d2d6497a1bd";
                    public const string YouTubeUploadsChannelId = "67b630ce-4ac0-40be-ab03-388a8e3ff5fb";

                    public const string InstagramAccount = "27FFD734-F624-4FEB-859B-496A630AACC8";

                    public const string SocialFacebookAccount = "457b024f-0192-463b-8a81-f81d1da8b973";

                    public const string SocialTwitterAccount = "4b21c463-8529-4d8d-9343-dcbead1a761a";

                    public const string SinglePlatformServicesSpId = "4b3bd534-0634-41fa-a0ec-443900932ef2";
                    public const string SinglePlatformServicesMenuType = "71a7f158-6d64-4f67-8f30-25b13cece70f";
                    public const string SinglePlatformServicesMenuId = "518ca29f-aa46-45ee-8f17-b561dfd8db8f";
                    public const string SinglePlatformServicesUpdatedSince = "d450aab2-137e-47f9-abdf-104a30cd2bd7";
                }
            }

            public static class StoreManual
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static StoreManual()
                {
                }

                /// <summary>
                /// PropertyDefinitions.Constants repeats thirteen of these under a ShopManual
                /// prefix, four of them in lower case; the values match once case is ignored.
                /// Entries without a copy, such as StoreTitle, exist only here.
                /// </summary>
                internal static class Constants
                {
                    public const string AboutUs = "CBCF208B-D123-4F87-81CD-784CA5D84932";
                    public const string AmazonPaymentProvider = "6213001D-A9DA-474F-B454-14A6060766AC";
                    public const string AutomaticTaxes = "75DAFA9A-5B14-4A5F-88B5-02AADF81B92D";
                    public const string BusinessCityName = "65A0315A-E56D-1C60-2F57-A76BF3C10453";
                    public const string BusinessCompanyName = "891076F1-9612-4BED-6971-47D599FCA9E6";
                    public const string BusinessCountry = "9126F146-56ED-5CC6-D22B-649E234CC4B3";
                    public const string BusinessPhoneNumber = "9A40A2DE-1C87-BA4A-4FC0-902A8F8807C4";
                    public const string BusinessPostalCode = "5A289F06-42B2-796D-018D-9C83735049FD";
                    public const string BusinessRegistrationNumber = "9B05FC15-580B-9766-53A5-76CA0D18E428";
                    public const string BusinessState = "B42EEB89-1E99-5659-2EA4-E181EA316097";
                    public const string BusinessStreetName = "4FF0BCF6-3F45-4C30-5A7B-04A70C959E9F";
                    public const string CalculateTaxOverShipping = "01C3C6D1-4AE8-43EE-AD22-65CDBE9E0A44";
                    public const string CancelationEmailMetaData = "0CA70934-C06C-FEF5-B719-86D9097ACC05";
                    public const string CashOnDelivery = "CBE3DD6D-E6B5-4DDF-9D5F-8691F5C1403E";
                    public const string ChargeTaxes = "802E452F-0609-AFE0-735F-D7E6123EB341";
                    public const string ConfirmOrderEmailMetaData = "B029FE28-C769-586D-C1B4-1A79259AB8B5";
                    public const string CurrencySelector = "46B5847F-CD39-4AC9-BD9B-11EBCAD884A1";
                    public const string CustomerNotificationEmailMetaData = "9A0A88F1-93D3-497F-A3A6-9D4BEA9576AC";
                    public const string DidModifyAnyProduct = "DE83D0C2-E4FC-A799-7E73-9E911376DFC7";
                    public const string DidSetTaxSetting = "3626A085-28E1-12C9-9B73-31F20D471A2E";
                    public const string GoogleMerchantValidationCode = "FD7EE685-033E-4EDC-98D5-0DF46793FC98";
                    public const string GoogleSiteVerification = "68D81E32-AF03-4B70-87AB-2E7147553F63";
                    public const string IsMenu = "5C758C03-18F2-E9CB-09ED-BCC1F4AC614D";
                    public const string MinimalAmountForFreeShipping = "903A8C6E-0AA4-BAB0-97BA-9EAFC856D0F0";
                    public const string MollieApiKey = "7E595E75-E55C-1339-3E59-F995047B9FDA";
                    public const string NotificationColor = "56C7862F-9AF9-405A-9BB4-327C983AAEAA";
                    public const string NotificationLogo = "ED37F4E0-CA38-49A6-B622-61F18FFE8CF0";
                    public const string OrderNumberPrefix = "CFBB7392-9C37-4D59-AF13-070CF9A28BEE";
                    public const string OrderNumberStart = "A2F9B0AB-29FB-436F-99B7-F8583CB53AB9";
                    public const string OwnerConfirmOrderEmailMetaData = "029C0325-CE90-498F-88A1-40B785136194";
                    public const string OwnerOutOfStockEmailMetaData = "4A67793C-BC2E-4CE0-AC62-9243B99E8B59";
                    public const string PagSeguroProvider = "95AE322F-5517-4425-AB73-A521688BE55C";
                    public const string PayPalExpressCheckoutCredentials = "BB73D77A-0AF2-4A3D-8B9D-324BF5D92705";
                    public const string PayPalMerchantEmail = "9C3857A5-07C7-0718-D18B-BC32CCC3A5E3";
                    public const string PayUBizProvider = "42771F2E-484B-484D-91C3-BE9CA0FBE26A";
                    public const string PricesInclTax = "8BE671E3-43B6-4E37-A434-AC8618169247";
                    public const string PrivacyPolicy = "F829E835-5856-414E-A10E-A58C42E2EB4F";
                    public const string ProductTags = "28C5B6B3-F46F-7F80-099F-2C240715E02F";
                    public const string RefundCancellationPolicy = "B82AE0D3-D071-4404-9313-96AA683F3E34";
                    public const string RefundEmailMetaData = "AD040EFD-8FA7-E19E-60CE-F1EF448BDA9A";
                    public const string SelectedPaymentProvider = "A4664A98-7AC1-4923-BC5C-A061A785F796";
                    public const string SelectedShippingProvider = "3DFB37C9-AAFC-4DB5-B1A5-E994AF0086D5";
                    public const string SendNotificationFrom = "6B1A177C-51DB-0E0D-3266-0C2341368974";
                    public const string SendNotificationTo = "897137F6-5CC3-BAD3-D1FE-F112DB6D6409";
                    public const string ShippingAdditinalItemCost = "DCCD1EEB-EDFD-E412-2763-E62D793E920F";
                    public const string ShippingCorreios = "6FF84F03-26C9-4406-A07B-9858FEBCAF80";
                    public const string ShippingEmailMetaData = "69690D8C-323E-398A-84E5-3C41D90EAB86";
                    public const string ShippingFirstItemCost = "ADA732A8-DF95-6AFB-12C6-3AD53A792ED6";
                    public const string ShippingPaymentInfo = "5D393C4C-B046-4225-897A-27E42DB455E8";
                    public const string StoreTitle = "2FBC8D5B-60B3-493A-AE21-B16E82536636";
                    public const string StripeApiKeyFromBrand = "F0C7AA6B-DB8A-4A84-9495-372F0F02A0AD";
                    public const string StripeProviderKey = "99D706C5-37FD-F71D-88A3-CA0458447F7C";
                    public const string TaxPercent = "D99D22A9-EE49-4780-BF15-96405E023080";
                    public const string TermsAndConditions = "5BE4B5FB-0DCC-4029-A2C4-BBB14025542F";
                    public const string UpdateOrderEmailMetaData = "F52943DF-0F39-CC62-B134-1E69E66BC1DD";
                    /// <summary>
                    /// Differs from PropertyDefinitions.Constants.WeightUnit; the two WeightUnit
                    /// names are separate ids.
                    /// </summary>
                    public const string WeightUnit = "0B19D432-978A-4645-B9C0-A9EDB3F225A2";
                }
            }

            public static class Custom
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static Custom()
                {
                }

                internal static class Constants
                {
                    /// <summary>
                    /// ApplicationId and Properties reappear in PropertyDefinitions.Constants as
                    /// CustomApplicationId and CustomProperties, and MinimumRuntimeVersion as
                    /// BlueMinimumRuntimeVersion. Version here differs from
                    /// BlueBlock.Constants.Version.
                    /// </summary>
                    public const string ApplicationId = "EDF6DD10-0FED-4232-8447-EAE2EE742440";
                    public const string MinimumRuntimeVersion = "F730D78A-29A0-4539-8DBB-6A68F801E0A1";
                    public const string Properties = "43AC0DFA-87E7-47E6-9625-52D42BE619BB";
                    public const string Version = "88EAF8E7-4CD5-4D53-A5D5-E8143B3645AB";
					public const string VersionTimestamp = "42763096-F9E2-4871-86EB-7D403639819E";
                }
            }

            public static class TwitterV2
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static TwitterV2()
                {
                }

                internal static class Constants
                {
                    /// <summary>
                    /// Ids for three settings. WidgetPropertyNames keeps the name strings "User"
                    /// and "Hash" for similarly named settings; those are names, not ids, and
                    /// cannot be swapped for these values.
                    /// </summary>
                    public const string Datasource = "F8D2E53B-23BE-437A-BB13-A74853378C2A";
                    public const string Hash = "39AC236E-6D3C-4084-A826-C8CDED057E20";
                    public const string User = "D73C1AEB-7C1E-41F2-B181-2F4E8C73956E";
                }
            }

            public static class PushMessages
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static PushMessages()
                {
                }

                internal static class Constants
                {
                    /// <summary>
                    /// AppleCertificate, GoogleAPIKey, GoogleProjectId and the three Firebase
                    /// settings also appear in WidgetPropertyNames as plain names. A setting can
                    /// thus be addressed here by id and there by name, and which form an indexer
                    /// expects depends on the code that reads it, as the two helpers at the end of
                    /// Environment show.
                    /// </summary>
                    public const string AppleCertificate = "7A4D2BC7-CA7E-4D52-BDE3-836D9EB86998";
					public const string EnableGeoPush = "9462D5C2-E998-4972-AB2D-32053DDFC8CB";
                    public const string GoogleAPIKey = "ED23BFA0-678B-447A-B556-380436408927";
                    public const string GoogleProjectId = "EBF5A6AD-30A3-4741-8401-7D2F75FB1A12";
					public const string TopImage = "F62A102E-FBD6-E111-BE16-00155D130A1E";
                    public const string FirebaseProjectId = "6BC6A742-EC05-46A4-99C4-2E010F27D10D";
                    public const string FirebaseServerKey = "1F3A841F-AABC-4AA6-8508-414B02052892";
                    public const string FirebaseServicesJson = "56E958C6-1A2D-8BE7-6FA3-C8F6F726D96E";
                }
            }

            
			public static class OpeningHours
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				static OpeningHours()
				{
				}

				internal static class Constants
				{
					public const string Datasource = "80FCEBF7-AB54-4A25-9619-56C468DA6D14";
					public const string ManualData = "49B40402-1794-4290-AB28-5C1776BC1BFC";
					public const string ManualLayout = "3CE1AB28-8E30-4AD6-8D33-C230FECA947C";
				}
			}

			public static class ReservationManual
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				static ReservationManual()
				{
				}

				internal static class Constants
				{
					public const string HoursOfOperation = "A69CD51E-2845-4A0D-A03E-11E606F2B166";
					public const string Reservations = "D40A3D6F-A3EF-4411-8A9D-2C0A0DCDAE8A";
                    public const string ReviewsEnabled = "5339BDDC-E483-4C78-8735-030235D6E8DA";
                    public const string SendConfirmationViaEmail = "90121A1F-FD63-4936-A26B-5C297192116F";
                    public const string SendConfirmationViaSMS = "CAE5AC8E-47D7-4BE4-965C-D2A84465A68C";
				}
			}

            public static class BlueBlock
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static BlueBlock()
                {
                }

                /// <summary>
                /// PropertyDefinitions.Constants mirrors this table under a CustomApp prefix with
                /// equal values; SEODescription and SEOKeyWords have no copy there, while
                /// CustomAppDisplayContent and CustomAppDisplayPublishLabel exist only there.
                /// </summary>
                internal static class Constants
                {
                    public const string DemoDataDescription = "15F545D1-684B-19F4-5F6F-EF127B733944";
                    public const string Description = "E1361EDF-E494-4CA5-A996-5B819AEC05C4";
                    public const string MinimumRuntimeVersion = "1C239FEA-F673-461A-A2F9-54D424E7EB82";
                    public const string PrimaryCategory = "7599D163-12FD-421C-80DA-32BD80749680";
                    public const string Properties = "5EB2480A-D933-4A0B-A1D6-3C8B7356E8B3";
                    public const string PublishedAppId = "0906E6D8-2B15-4019-8D14-1AC8A90E56FA";
                    public const string PublishedLabel = "3F2037A9-785A-4EB5-9734-8C63D9B582D2";
                    public const string Publisher = "D635FDBB-A04A-43AA-A6FF-4E1F32D8A9BF";
                    public const string PublishYourBlock = "35F7D246-6A4D-44C0-A9D5-BDA486DD23FC";
                    public const string ScreenShot1 = "04F307F4-4837-4252-A7DA-3CDF8F5A0C49";
                    public const string ScreenShot2 = "76DDDD2A-7329-416E-88DE-194A1523945F";
                    public const string SecondaryCategory = "323A6879-67E9-4104-B1EA-E03CB4DAE46B";
                    public const string SEODescription = "602063EC-10F4-455A-B97F-F33555D22FD8";
                    public const string SEOKeyWords = "A1CD7664-82DB-4FB0-8C11-9F9AD1980657";
                    public const string ShortDescription = "124B2C9B-7619-AABD-EEC1-2C8979C1D072";
                    public const string SourceAppId = "4CB0E5B5-2626-4515-BB3D-C7A2247032D5";
                    public const string State = "E98CCD1A-2BC3-4BD2-B31F-3626492806E4";
                    public const string SupportsDemoData = "2E60677F-E810-8BC2-16B9-4A6064CEA64E";
                    public const string SupportUrl = "EF955D07-CC16-40E6-AA4C-34B734FD33D5";
                    public const string SupportVideo = "B497BA5B-1AE6-4DC1-8876-0F9C7DE28F5E";
                    public const string Version = "45D17EB0-4B4E-436E-A862-198949161E3A";
                }
            }

            public static class DataList
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static DataList()
                {
                }

                /// <summary>
                /// PropertyDefinitions.Constants repeats many of these under DataList and Datalist
                /// prefixes, sometimes renamed: DataProviderKeyfields appears as both
                /// DataListDataProviderKeyfields and DatalistProviderKeyField, and PinField as both
                /// DataListPinField and DatalistMapMarkerField.
                /// </summary>
                internal static class Constants
                {
                    public const string AllowFavorites = "AFF1833B-3878-421E-9084-DC3989345150";
                    public const string PelveDorInternal = "56156B83-A805-4479-A808-956579D88000";
                    public const string Cal_DateField = "4678C494-4399-494B-8925-EFB690385F45";
                    public const string Cal_EndDateField = "D6BF4FE7-C444-42CE-92B5-D11282D5FFDC";
                    public const string Cal_EndTimeField = "7B70398F-FB1D-4BF7-9854-D4FC8DE033D4";
                    public const string Cal_EventNameField = "E6E76EDD-8710-47F7-8833-86748BB6EFE7";
                    public const string Cal_StartDateField = "34001CE1-3093-460D-8578-EB86CA8792A3";
                    public const string Cal_StartTimeField = "7A0AFDB5-1C37-4EDB-AF8B-42733AF57F79";
                    public const string CanSendMail = "CEF8920A-B4D4-41D9-B3A5-416E6DDDCF5B";
                    public const string ChartType = "51BA3125-DBC2-4FCE-AAA8-FFECF6EEDD44";
                    public const string Columns = "4AEAE221-2E1F-40F2-B407-78031AF3E053";
                    public const string Coverflow_ImageField = "ED462A3C-B2E9-4126-BC10-CAFC8283063E";
                    public const string Coverflow_TitleField = "8ADCC27E-4187-4332-9877-00961D4F58E4";
                    public const string DataProviderId = "E2AD8B3F-294B-4DB5-96A3-94457F4B3345";
                    public const string DataProviderKeyfield2 = "368B2763-A641-436D-8DAC-19BBD9ABD8D5";
                    public const string DataProviderKeyfields = "65851311-AF91-4CE8-B92E-5AB069A1A105";
                    public const string DataProviderTableId = "EFC070F6-594C-47E4-B8FA-075B026D07F4";
                    public const string DataTableId = "CC43EF90-378F-48F0-8B9A-39CE7EA45C9E";
                    public const string DefaultView = "7A1E8C3A-35B7-4A5C-BD5C-5ADB2E861FC5";
                    public const string Desktop_Columns = "72C2A21B-2251-4CE5-B711-A9E700339088";
                    public const string DesktopDetailView = "A08A4A6E-1B8C-4753-AAEA-65DADC9DF88D";
                    public const string DetailTemplate = "2249C754-4BC3-4FF7-A03B-8E835B6949B2";
                    public const string DirectionField = "AFE5703B-09C5-414F-B124-A4387191E77A";
					public const string DisableRelationalFilters = "092ADD3A-2B44-CD27-7DDD-9AEE76F80329";
                    public const string DisplayCmsList = "8B1516B0-E84B-4355-ACD5-F00BC692A170";
                    public const string DistinctField = "FFA3E361-9EA8-1D0F-92D8-DA44B6D5478E";
                    public const string EmptyText = "453BFAB6-164C-4864-8050-12482807F285";
                    public const string EnableFeaturedItems = "E274F6D3-4EEA-B0D8-1D2C-44DFAF4AFDFD";
                    public const string End = "A446235B-C012-4D0D-92C9-892C7123486F";
                    public const string EntityApplicationItemId = "87617D53-D4FB-4606-9A85-5B088D6ACBEC";
                    public const string Featureditems = "E98CAE74-815C-4DBC-C844-C3E37A82CC89";
                    public const string FeaturedItemsCount = "3F08566C-22BC-1463-D813-F57C0184454F";
                    public const string FeaturedItemsFilter = "74B7817E-CE5A-83F9-2AAB-F3E9CBD4597E";
                    public const string FeaturedItemsTemplate = "2FDC1EC7-7EA0-9418-13F1-EE3107A544F7";
                    public const string FilterExpression = "C6F2D496-C94E-4A89-9F4F-934F6E687A4D";
                    public const string FilterFields = "B0631CB5-83E8-4592-B0E4-F037D8DEF1A7";
                    public const string FilterOperators = "86FC0CFB-2DB4-4A9F-AFDE-FC10FE6B022E";
                    public const string Filters = "887E6B20-15FE-4498-B0FB-2AA78A3DB586";
                    public const string FilterSource = "51CF74C8-FD80-45C8-BBF7-FE87BD159370";
                    public const string FilterValues = "BCFA4921-DFD1-4407-9333-48BA79CB8EE9";
                    public const string FooterTemplate = "CDDD1177-56F7-4875-8534-99ACE7329407";
                    public const string Graph_MaxValue = "70736B50-4830-8561-D142-B21FD0EFCAA3";
                    public const string Graph_MinValue = "A5AF7B29-9E64-2512-D463-D97192B66496";
                    public const string GraphDataFieldOne = "E0884948-D2B9-49EB-8A7A-DB7F024618CC";
                    public const string GraphLabelField = "90D0F245-565F-4722-B86F-F332D60146F6";
                    public const string GroupAlphabetically = "3A7D1DA8-2F33-427D-9ABE-85EAA969DAC3";
                    public const string GroupField = "5136463F-C7E2-40F4-9D3F-86E2E192F369";
                    public const string HeaderField = "F6F6C776-D7EA-4B4B-A5A3-AC1691F1EEC1";
                    public const string HeaderTemplate = "64A3DEEB-A4C5-4B54-9642-A502C898844B";
                    public const string HintText = "C8DD6238-743E-4915-9AA9-643A94BF64E3";
                    public const string IndexField = "143D979B-384A-449A-A5B8-099632FCF240";
                    public const string IsCalendarViewEnabled = "A584FB77-82F3-48CC-92EA-557F04993FE1";
                    public const string IsChartViewEnabled = "2B2EED4A-90B8-4385-8978-1BF9E4C81206";
                    public const string IsChild = "D428FEBA-4192-46AD-BB9B-585FD02E0813";
                    public const string IsCommentsEnabled = "F4E34385-6CBD-47D9-9F64-3802CDCD43E0";
                    public const string IsCoverflowViewEnabled = "2C0070AA-1EBA-4952-99A3-04D8F651E5AD";
                    public const string IsLikesEnabled = "1174DEC2-4FB9-4706-9DEB-47296BA1FD6D";
                    public const string IsListViewEnabled = "A52D2202-4CAC-46B0-8F93-EC111BCA15AC";
                    public const string IsMapViewEnabled = "5983BD2D-7E42-45AF-8B63-DA9B8330AE5A";
                    public const string IsPhotoViewEnabled = "FDA618FF-FF76-144D-8080-9614B89FC124";
                    public const string IsSearchable = "90F7F6EC-579B-43C2-B96E-068034039998";
                    public const string IsSharingEnabled = "78B28693-FF24-40B1-80F9-03457E849ED7";
                    public const string ItemTemplate = "A769891B-3AFF-49D1-A138-990D208FA6B7";
                    public const string ItemTemplate_Tablet = "619A07AC-36F7-420F-98AD-75BF2CB2716C";
                    public const string JavaScript_Hint = "6F19A57B-E64D-408F-8CC6-2782216F313B";
                    public const string JavaScript_IsEnabled = "16D83D2C-8EB6-4E67-8275-694A6A525092";
                    public const string JavaScript_Src = "6CB84A98-B725-4FFB-A80F-7D73AB72B997";
                    public const string LastSave = "0AF7954A-DBEF-8399-50F4-106C138115DC";
                    public const string LatitudeField = "8B8830D4-6F5B-4965-9537-95F82D8CEFED";
                    public const string ListSource = "8932B8F3-A26D-494A-8C6B-32483951ACAA";
                    public const string LongitudeField = "393FDD8A-B22F-4E46-B400-8676DF8BE613";
                    public const string MailBody = "EC84F0FA-2B6C-41A5-870B-93A70A4F66F2";
                    public const string MailSubject = "899FD8B7-ACD4-4B3C-80BC-E9D0FD12051D";
                    public const string Map_ShowUserLocation = "15F208D8-6CD6-4E02-B795-D2C63D2B38EC";
                    public const string Map_TitleField = "D34D540E-9565-4B30-B919-41BA1996F30D";
                    public const string MaxItems = "D1E0EAB6-7320-4445-95F2-C276E6B0EA8C";
                    public const string Overig = "B1A531A6-FA4C-4751-B414-DCC676E7F79B";
                    public const string PhotoDescriptionField = "D944E279-7C08-E69D-E7FE-1B67FB91C2FD";
                    public const string PhotoImageField = "B66FC85A-8A86-EE53-65B5-AD204E5CE0A2";
                    public const string PhotoThumbField = "DDFC900B-4397-B037-703C-3C95989A6E40";
                    public const string PhotoTitleField = "97EB792C-3EB5-441F-B22A-96D7678D0CB1";
                    public const string PinField = "BAC07751-0451-4765-94C3-43CC0A98CE35";
                    public const string RankFilter = "36215587-8603-472E-8E84-DCB4FAA19C5B";
                    public const string SearchFields = "E215117F-4899-4D2B-88B1-B4C8CD401368";
                    public const string SearchHint = "A20A4794-ECD8-4F57-AD0B-C501E13F0F59";
                    public const string SearchLookupFields = "33B94C1B-38F8-43A9-AABD-475BB9CAEFC5";
                    public const string ShareTemplate = "43EABC67-2E6E-4B42-A6A2-3A541611BB16";
                    public const string ShowIndexer = "6046AD11-6701-49CC-B2E3-6146592D2DC8";
                    public const string ShowRelations = "765B0CE6-F3CA-406F-8371-F455624FB332";
                    public const string SkipListWithOneItem = "4AADF625-477C-4CE0-8431-C416B3193F7E";
                    public const string SortFields = "5424FBE0-CB1B-4B37-9164-9997EF73C62C";
                    public const string SummaryRows = "0ADF8E1F-9E39-4AA1-BAF5-5748958953D0";
                    public const string TabletMode = "51EFB69C-9AA6-4E73-E61A-FA00826CC296";
                    public const string TemplateLayout = "B073BA3B-F11C-4BA8-8E10-7C0D9245E2D8";
                    public const string TempTemplate = "BB8DC876-BCE2-4500-A398-4193AE8B1458";
                    public const string TopImage = "3FC0196A-057F-4A22-BFB7-19A3ADB64985";
                    public const string Velden = "178E0E22-3A34-4BE4-9ED5-486FAD825621";
                    public const string Views = "D569A309-CAAA-4615-88F4-6E3977D23457";
                    public const string weergave = "3A3046A9-C82C-C162-6DC1-9DAD02CC926C";
                    public const string Zoeken = "2F9C86E1-769E-41E7-9697-37EBA0CEBB15";
                    public const string ZoomLevel = "7979D68A-4BAB-45A2-B7C8-06579F47AEC2";
                }
            }

            public static class DataProvider
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static DataProvider()
                {
                }

                /// <summary>
                /// OutputDefinition, InputDefinition, LayoutDefinition,
                /// ServiceProviderApplicationItemId, IsLive and IsDemoData reappear in
                /// PropertyDefinitions.Constants under DataProvider and WebService prefixes with
                /// equal values; the first two copies are written in lower case.
                /// </summary>
                internal static class Constants
                {
                    public const string AccessToken = "0F704333-4461-4EB2-92B7-0B459C95AAA7";
                    public const string AuthenticationRequired = "93BD57BE-24BB-42B5-9447-A7EA0FA4CFAD";
                    public const string Category = "BD811B8F-9515-4E10-ABA0-12BB207557EC";
                    public const string Company = "21ED1579-A4E0-42F7-8B54-058650DAF226";
                    public const string CreateNewDeployment = "245C38B1-B579-4ABB-AC5A-C56224FBC8FA";
                    public const string Culture = "90E43B22-881B-46D2-951A-D6E737FF3F09";
                    public const string Data = "D79887C9-DAA1-48C5-8D33-D0D12FA0EFC1";
                    public const string Description = "0EFA45FC-9B74-4440-9CFD-7CC2041F08E2";
                    public const string DisableCaching = "A0B02526-5759-9BD2-1013-282D7FDB0719";
                    public const string Document = "136B970F-4D9D-417F-BB2B-5BFF9E3F0C30";
                    public const string DocumentationUrl = "564A9D3D-442B-42FC-B704-3E8DC15E95C1";
                    public const string DocumentId = "640CB94B-42C1-4A8B-9DF9-97E52A2E2053";
                    public const string Encoding = "EE99A853-95D1-4290-9E4E-82386F79D67C";
                    public const string InputParameters = "56055273-EDC1-4BD2-B39F-FC4772BD193D";
                    public const string InputDefinition = "9ECF257D-B998-4BB6-A1F3-9F8DAF725F91";
                    public const string InstanceUrl = "452479F4-EA3C-4CB6-A443-D86E487CC6AC";
                    public const string IsPelveDor = "F4889D86-0C9F-418D-A538-E61A2DDE5295";
                    public const string IsDemoData = "23151BA4-A1B3-4417-4353-4B742D048CA2";
                    public const string IsEnterprise = "F3787EAE-E1B7-4600-B2C8-317E4B09A805";
                    public const string IsExcelFirstRowAsColumnNames = "4DD007C8-7909-4B13-B1F7-D29BD8FAA647";
                    public const string IsLive = "AEBF2398-D406-4964-9BF2-59FCA9A31379";
                    public const string IsSystem = "C784D2EA-E080-4779-90A4-8A24BBB44AD3";
                    public const string LastUpdate = "DA5C4FA1-98E7-49BB-B0DB-06A2EB97D6C6";
                    public const string LayoutDefinition = "62D1E74E-41D4-465B-9AF9-DD5FBB412E69";
                    public const string MappingDefinition = "C4170EAA-0075-48A5-A788-80BA21D7FDAE";
                    public const string Md5Hash = "28E0EACB-1A00-47CF-91AA-AB0F5DB4889C";
                    public const string Method = "37DE1501-C9D9-45AF-ADBC-95841F9B369D";
                    public const string NextUpdate = "154C591E-97DA-4594-8BB5-DACBAB247CC8";
                    public const string OuputParameters = "EC05C0B2-D213-4C58-A6C9-F7D90FCDF556";
                    public const string OutputDefinition = "B144D06D-4A71-4850-9C40-6A7A0357146A";
                    public const string Path = "39D9B0C1-D26B-498E-BE4C-A3E7EAB5C38F";
                    public const string Protocol = "D568A9C6-B065-4490-96E3-A8DFC7DB34D5";
                    public const string ReferencedDataProviderId = "617DF15B-1CFC-46FF-8A0A-708D8F43CBA7";
                    public const string RefreshToken = "4BB226F7-6654-46BE-BCC7-C915185FBE2B";
                    public const string ServiceProviderApplicationItemId = "CD4A59E1-2B97-4C85-BD9F-70CCBE102161";
                    public const string Tag = "B3CD5768-A6F9-48F8-B28E-466BF6774BDB";
                    public const string Type = "71C44697-C6BD-4D30-9081-D0E38E49CDEE";
                    public const string UpdateAfter = "E0A03BFD-490C-4D5B-B3E1-A406F9D9AEC1";
                    public const string Url = "8CF3FB86-8DC3-4B65-ADA7-D5D4EB5CD50F";
                    public const string Version = "3E4FB44F-5E18-472A-91B9-B82DC7D5C94B";
                    public const string WadlReference = "873E76E3-CAE4-46E5-8DBB-8E4F2236B96E";
                }
            }

            public static class ApplicationInfo
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static ApplicationInfo()
                {
                }

                /// <summary>
                /// PropertyDefinitions.Constants repeats many of these with an Application prefix,
                /// so ApplicationAppType equals AppType and ApplicationApplicationStatus equals
                /// ApplicationStatus here. Others, such as AdMobId and AllowUserRegistration, have
                /// no prefixed copy.
                /// </summary>
                internal static class Constants
                {
                    public const string AdMobId = "1991B429-720E-44C4-9A6B-6F260FE00038";
                    public const string AllowDownloadFromAppsite = "98F9C9BB-07D3-4787-9085-27FAC03F1F8A";
                    public const string AllowUserRegistration = "1F2F0264-41CC-46FA-9C7C-DAE232FD9558";
                    public const string AndroidFlurryanalytics = "733F8D72-3504-455D-AA6B-386A2C4CED87";
                    public const string AnimatedSplashscreen1 = "CF2D7FF1-DEB1-40A8-97FA-2E1FF76F248F";
                    public const string AnimatedSplashscreen2 = "FAEB5401-7885-45E1-9BD6-A6A2CFBE2991";
                    public const string AnimatedSplashscreen3 = "44D196DE-6AC2-4E1F-AC2A-BAC2EDA44FDA";
                    public const string AnimatedSplashscreen4 = "7B0249BE-177D-4210-B978-F14501D8F101";
                    public const string AnimatedSplashscreen5 = "E6E84D2B-CC95-4CAD-B9B2-3904518C26A3";
                    public const string AnimatingSplashScreen = "B5B2BD5B-9EC4-4A4A-8487-496BBDB9CFD2";
                    public const string AppCategory = "0C6FC120-CDE6-4EF3-AABA-E3B2E876B217";
                    public const string AppCategoryIsMain = "3857A3DD-9BAA-49E3-A475-0A93F877D2D5";
                    public const string AppFiguresId = "D92A102E-FBD6-E111-BE16-00155D130A1E";
                    public const string AppleStorePassword = "9707DD9A-40A4-4FD7-91AF-6930BFF67C22";
                    public const string AppleStoreUsername = "FDCA37FC-B961-4E89-853A-70EEA9CA9FF3";
                    public const string ApplicationImages = "F7D0F854-4C5A-4A74-B9D9-276E6E3D560A";
                    public const string ApplicationStatus = "100A9433-89EB-4737-8AE7-C59F1DDBDA55";
                    public const string ApplicationStatusAmazon = "291530C5-4D3C-4C42-A737-C892660E81C5";
                    public const string ApplicationStatusApple = "42C0F7BD-8095-497D-AA5F-72718F8F8675";
                    public const string ApplicationStatusGoogle = "670FF846-A312-4664-86C2-37275B3EDCBC";
                    public const string ApplicationStatusWindowsPhone = "BFAF1AC4-DA4D-4FA6-AE3E-47BCF3B0C50F";
                    public const string AppSiteDownloadPassword = "5EB61BBC-337D-4577-B2AA-93154A53BE2E";
                    public const string AppType = "087C7C53-070B-4DEA-A985-8A68CA066568";
                    public const string AppTypeOld = "E8B6AA95-A69D-408B-913C-6320EAAD4E59";
                    public const string BuildIOS8 = "2EEF4FB1-5EF0-4E05-B195-416B50481F3D";
                    public const string CName = "1568FDC1-0B00-4B89-A014-623E44369C72";
                    public const string CurrencySelector = "3633B01D-123E-447E-8EAE-8497B3D96A16";
                    public const string DefaultLanguage = "CF5700BD-1245-4FA8-92B9-3820EEDF9CCA";
                    public const string Delay = "12299068-4588-48D8-84C9-92D1FAD294CD";
                    public const string DemoUser = "3C6EE2D1-4CC0-4633-B70E-F1BFD301AA30";
                    public const string Duration = "56E902B3-3797-42A2-98CB-DEE59D2F45AF";
                    public const string EnableiPad = "D3265BFF-ED9C-4CA0-A369-EF71F92C656F";
                    public const string FacebookAppId = "8DE9542E-464E-C619-E36C-1392643E2C19";
                    public const string FacebookAppSecret = "2BBE781A-272A-2BAF-115C-782A1974FDC9";
					public const string FirstPayDate = "2630D19D-F80B-42DC-9D26-8FA331D95D4F";
                    public const string FirstPublishDateApple = "C826C4B9-B3DC-4ECC-B069-C2A633D0EECB";
                    public const string FirstPublishDateGoogle = "0C8883E5-5AD6-494B-B5D0-D24DB5921DF7";
                    public const string FirstPublishDateWindowsPhone = "4AE5692E-31F0-4718-8BF4-F9E47BA9056D";
					public const string FirstSubmitDateApple = "F13A0172-3733-4760-AAA5-A5AE06F4A1F4";
					public const string FirstSubmitDateGoogle = "83D0F813-0BA5-446B-AE67-CBA021614657";
					public const string FirstSubmitDateWindowsPhone = "3C2E475A-F46E-4B0D-B869-4B1BEDFE09C7";
                    public const string flurryanalytics = "89B1ED16-E666-4721-89FB-C19101AB27F9";
                    public const string ForceStoreUpdateApple = "91BEABE4-FAE1-45F2-A512-1978C8479ECE";
                    public const string ForceStoreUpdateAppleReason = "BAC568A7-4ED2-438C-8350-E05237BD04EF";
					public const string ForceStoreUpdateGoogle = "D350AF02-ACEC-46F5-BF82-92131AAEB61A";
                    public const string ForceStoreUpdateGoogleReason = "6364FBD7-D00D-4DC1-A60A-E373F45A7766";
					public const string ForceStoreUpdateWindows = "5211B2D9-D24E-4C2D-A21D-335FE7DA440B";
                    public const string ForceStoreUpdateWindowsReason = "DEAF3A80-60E2-4769-8D91-FC13A3F4B445";
                    public const string googleanalytics = "0E2A102E-FBD6-E111-BE16-00155D130A1E";
					public const string GoogleApiKey = "A9EE2152-88BD-40E5-BE78-A2178252155C";
					public const string GooglePlusClientKey = "E0D45680-C2C4-4E8A-86D0-430DE60D51DC";
					public const string GooglePlusClientSecret = "30EE6A9A-B38A-405C-A3F9-20A594E6661C";
                    public const string HeaderImage = "9446DEA9-0244-47AB-9E38-39DD9BA982D2";
                    public const string HtmlPublishUrl = "3AEEC666-4436-4C32-825A-69538D8F0BA2";
                    public const string HtmlQRCode = "6C0E7187-4764-425B-934E-C25F7D9BC1C3";
                    public const string iPadSplashLandscape = "B57A7589-5644-4B00-9E1E-99586DCCE27D";
                    public const string iPadSplashPortrait = "BDE45BF8-A416-41F6-AE64-A2F7350B1D86";
                    public const string IsAnalyticsEnabled = "746C8F0F-E517-4D96-8160-9C706A0561AB";
                    public const string IsLogsEnabled = "784C0BD3-FF72-432A-8D0B-1ED7D6DE4E71";
                    public const string IsSubscription = "D3F31B90-F4E5-4FB4-8934-743745D1349B";
                    public const string IsUserLoginEnabled = "EAE373A6-BC4E-4248-95A0-49623E10A794";
                    public const string IsUserLoginRequired = "DF78BDC1-BA6E-41AC-BB74-3302823E77D0";
                    public const string IsWhitelabeled = "F17385D7-2BAF-4719-A816-40F778D15F00";
                    public const string Languages = "8E3B37D8-D254-4793-830D-79295097B5A4";
                    public const string Latitude = "5133FA1D-CBD1-4C45-BEC6-6B4C69F87DB5";
					public const string LinkedInClientKey = "E465AB5B-DD07-44CE-846A-95A774DACC4A";
					public const string LinkedInClientSecret = "CA9F5583-E700-4548-975F-F5D27E9FE7A2";
                    public const string LockImage = "421A35AC-75BB-47FD-B32F-00702A7D1425";
                    public const string LockKey = "3AC4CD98-46C6-4B8B-9EB2-0317B622D6E9";
                    public const string LoginDescription = "919D3955-47CC-46EB-B4B5-59BA023BAD47";
                    public const string LoginProviders = "618BC3C0-F103-486A-AF9C-74427FC39495";
                    public const string Longitude = "3D46AF53-3E1D-4EA2-B8DE-F0DF9098F9FD";
                    public const string MakeAppsite = "1082CD19-0CF8-4504-90D4-6083A4030A0D";
                    public const string OpenAllUrlsInExternalBrowser = "B112D8BE-E6E2-4FB8-9150-23B2C309B822";
                    public const string OriginalApplicationId = "312B102E-FBD6-E111-BE16-00155D130A1E";
                    public const string PushLogsInterval = "245597EE-6D0E-472C-B0E8-6D5EC448C075";
                    public const string QRCode = "292A102E-FBD6-E111-BE16-00155D130A1E";
                    public const string RegisterUpgradeCode = "71E632B0-8B5D-17A1-CFC8-F9A5B57CC3D8";
                    public const string ResellerId = "D45BE571-4320-448A-AB3E-2E274F300358";
                    public const string ShowNavigationbar = "55C8A3E9-A41E-49C0-939B-AEC3B481CF8C";
                    public const string ShowTitle = "14266EBF-E2BC-4515-BD90-4627F470D1C0";
                    public const string Splashscreen = "2D2B102E-FBD6-E111-BE16-00155D130A1E";
                    public const string SplashscreenIPhone5 = "14DAFC73-5164-4F96-B1A9-BCD9E9E44954";
                    public const string SplashscreenIPhone6 = "0DE6CAF3-67A9-406A-9407-F3EE99E12DE9";
                    public const string SplashscreenIPhone6Plus = "87547C5C-D1F1-43EC-947A-43F4B0521C56";
                    /// <summary>
                    /// PropertyDefinitions.Constants has no Application-prefixed copy of this id,
                    /// although it copies the iPhone5, iPhone6 and iPhone6Plus splash ids;
                    /// WidgetPropertyNames does hold the matching name string.
                    /// </summary>
                    public const string SplashscreenIPhoneX = "AB375A72-A63F-4612-8818-697C9604D4F7";
                    public const string StoreAppInApplicationStore = "576B64D7-E939-4153-87FF-AAA066DCA524";
                    public const string StoreUpdateNeeded = "A962C073-6307-44BA-8BD2-EF65D13EF7F3";
                    public const string Tagline = "0A0C0085-567A-45C6-9F34-654C9F9E63E7";
                    public const string thema = "0D2A102E-FBD6-E111-BE16-00155D130A1E";
                    public const string TitleImage = "2E2B102E-FBD6-E111-BE16-00155D130A1E";
                    public const string TwitterAccessToken = "83BC075E-B277-4557-AB2F-180126473331";
                    public const string TwitterAccessTokenSecret = "11B0B296-5D74-4E2D-AA76-7E1811C0FBBB";
                    public const string TwitterConsumerKey = "8615B84F-DBCC-4483-8CA9-D33A506DD7DB";
                    public const string TwitterConsumerKeySecret = "666160DD-0131-4B6A-B5F9-9F967108AFE0";
                    public const string UpdateCheckInterval = "E83263D8-B65D-43C0-91B0-34760D9BCF9D";
                    public const string UstreamDevKey = "74A56290-6F6E-47A6-86FC-4C1C7ECC0260";
                    /// <summary>
                    /// PropertyDefinitions.Constants gives this value two names,
                    /// ApplicationResellerFriendlyname and ApplicationWhitelabelFriendlyName, while
                    /// ResellerId is copied as ApplicationResellerId with its own value.
                    /// </summary>
                    public const string WhitelabelFriendlyName = "642B6329-5032-4152-B4B4-B854B2328D44";
                    public const string WP8FlurryAnalytics = "FFE099BE-4770-4B43-B7D4-E3AD20412089";
                }
            }

            /// <summary>
            /// A flat table that mixes ids of its own with copies of ids from the nested holders
            /// above, grouped by name prefix. Copies keep the source value but not always its case:
            /// DataProviderOutputDefinition here and DataProvider.Constants.OutputDefinition are
            /// one id in lower and upper case.
            /// </summary>
            public static class Constants
            {
                public const string HtmlQRCode = "6C0E7187-4764-425B-934E-C25F7D9BC1C3";
                public const string QRCode = "292A102E-FBD6-E111-BE16-00155D130A1E";
                public const string QRCodeFilterField = "d8ccda2c-18a7-49c9-8bf7-2a1b12c660e7";
                public const string KlantUrl = "EC2A102E-FBD6-E111-BE16-00155D130A1E";
                /// <summary>
                /// KlantLogo and Caption two entries below hold the same id; a switch over this
                /// table can carry only one of them as a case label, and a reverse lookup from id
                /// to name cannot tell them apart.
                /// </summary>
                public const string KlantLogo = "ED2A102E-FBD6-E111-BE16-00155D130A1E";
				public const string Tagline = "0A0C0085-567A-45C6-9F34-654C9F9E63E7";
				public const string Caption = "ED2A102E-FBD6-E111-BE16-00155D130A1E";
                public const string MenuWeergave = "332A102E-FBD6-E111-BE16-00155D130A1E";
				public const string MenuStylingWeergave = "7E915F84-FF61-40AC-ADB2-939DEC631AA5";
                public const string MenuStylingAppType = "A52A102E-FBD6-E111-BE16-00155D130A1E";

                /// <summary>
                /// From here to ApplicationWP8FlurryAnalytics each Application-prefixed name
                /// repeats the ApplicationInfo.Constants entry named after the prefix, with the
                /// same value. ApplicationDisplayGroupEnd has no such source, and
                /// ApplicationResellerFriendlyname carries WhitelabelFriendlyName's value.
                /// </summary>
                public const string ApplicationStoreUpdateNeeded = "A962C073-6307-44BA-8BD2-EF65D13EF7F3";
				public const string ApplicationAppType = "087C7C53-070B-4DEA-A985-8A68CA066568";
				public const string ApplicationResellerFriendlyname = "642B6329-5032-4152-B4B4-B854B2328D44";
				public const string ApplicationResellerId = "D45BE571-4320-448A-AB3E-2E274F300358";
				public const string ApplicationAllowDownloadFromAppsite = "98F9C9BB-07D3-4787-9085-27FAC03F1F8A";
				public const string ApplicationAndroidFlurryanalytics = "733F8D72-3504-455D-AA6B-386A2C4CED87";
				public const string ApplicationAnimatingSplashScreen = "B5B2BD5B-9EC4-4A4A-8487-496BBDB9CFD2";
				public const string ApplicationAppCategory = "0C6FC120-CDE6-4EF3-AABA-E3B2E876B217";
				public const string ApplicationApplicationStatus = "100A9433-89EB-4737-8AE7-C59F1DDBDA55";
				public const string ApplicationApplicationStatusAmazon = "291530C5-4D3C-4C42-A737-C892660E81C5";
				public const string ApplicationApplicationStatusApple = "42C0F7BD-8095-497D-AA5F-72718F8F8675";
				public const string ApplicationApplicationStatusGoogle = "670FF846-A312-4664-86C2-37275B3EDCBC";
				public const string ApplicationApplicationStatusWindowsPhone = "BFAF1AC4-DA4D-4FA6-AE3E-47BCF3B0C50F";
                public const string ApplicationAppSiteDownloadPassword = "5EB61BBC-337D-4577-B2AA-93154A53BE2E";
				public const string ApplicationBuildIOS8 = "2EEF4FB1-5EF0-4E05-B195-416B50481F3D";
				/// <summary>
				/// Equal to ApplicationInfo.Constants.CurrencySelector, but different from
				/// StoreManual.Constants.CurrencySelector; the two CurrencySelector ids are not
				/// interchangeable.
				/// </summary>
				public const string ApplicationCurrencySelector = "3633B01D-123E-447E-8EAE-8497B3D96A16";
				public const string ApplicationDefaultLanguage = "CF5700BD-1245-4FA8-92B9-3820EEDF9CCA";
                public const string ApplicationDisplayGroupEnd = "4F20F01B-5393-448A-B358-4A3421A93170";
                public const string ApplicationEnableiPad = "D3265BFF-ED9C-4CA0-A369-EF71F92C656F";
				public const string ApplicationFacebookAppId = "8DE9542E-464E-C619-E36C-1392643E2C19";
				public const string ApplicationFacebookAppSecret = "2BBE781A-272A-2BAF-115C-782A1974FDC9";
				public const string Applicationflurryanalytics = "89B1ED16-E666-4721-89FB-C19101AB27F9";
				public const string Applicationgoogleanalytics = "0E2A102E-FBD6-E111-BE16-00155D130A1E";
				public const string ApplicationGoogleApiKey = "A9EE2152-88BD-40E5-BE78-A2178252155C";
				public const string ApplicationGooglePlusClientKey = "E0D45680-C2C4-4E8A-86D0-430DE60D51DC";
				public const string ApplicationGooglePlusClientSecret = "30EE6A9A-B38A-405C-A3F9-20A594E6661C";
				public const string ApplicationiPadSplashLandscape = "B57A7589-5644-4B00-9E1E-99586DCCE27D";
				public const string ApplicationiPadSplashPortrait = "BDE45BF8-A416-41F6-AE64-A2F7350B1D86";
				public const string ApplicationIsAnalyticsEnabled = "746C8F0F-E517-4D96-8160-9C706A0561AB";
				public const string ApplicationIsLogsEnabled = "784C0BD3-FF72-432A-8D0B-1ED7D6DE4E71";
				public const string ApplicationIsUserLoginEnabled = "EAE373A6-BC4E-4248-95A0-49623E10A794";
                public const string ApplicationIsUserLoginRequired = "DF78BDC1-BA6E-41AC-BB74-3302823E77D0";
				public const string ApplicationLanguages = "8E3B37D8-D254-4793-830D-79295097B5A4";
				public const string ApplicationLinkedInClientKey = "E465AB5B-DD07-44CE-846A-95A774DACC4A";
				public const string ApplicationLinkedInClientSecret = "CA9F5583-E700-4548-975F-F5D27E9FE7A2";
				public const string ApplicationLoginDescription = "919D3955-47CC-46EB-B4B5-59BA023BAD47";
                public const string ApplicationLoginProviders = "618BC3C0-F103-486A-AF9C-74427FC39495";
				public const string ApplicationMakeAppsite = "1082CD19-0CF8-4504-90D4-6083A4030A0D";
				public const string ApplicationOpenAllUrlsInExternalBrowser = "B112D8BE-E6E2-4FB8-9150-23B2C309B822";
				public const string ApplicationOriginalApplicationId = "312B102E-FBD6-E111-BE16-00155D130A1E";
				public const string ApplicationPushLogsInterval = "245597EE-6D0E-472C-B0E8-6D5EC448C075";
				public const string ApplicationRegisterUpgradeCode = "71E632B0-8B5D-17A1-CFC8-F9A5B57CC3D8";
				public const string ApplicationSplashscreen = "2D2B102E-FBD6-E111-BE16-00155D130A1E";
				public const string ApplicationSplashscreenIPhone5 = "14DAFC73-5164-4F96-B1A9-BCD9E9E44954";
                public const string ApplicationSplashscreenIPhone6 = "0DE6CAF3-67A9-406A-9407-F3EE99E12DE9";
                public const string ApplicationSplashscreenIPhone6Plus = "87547C5C-D1F1-43EC-947A-43F4B0521C56";
				public const string ApplicationStoreAppInApplicationStore = "576B64D7-E939-4153-87FF-AAA066DCA524";
				public const string ApplicationTwitterAccessToken = "83BC075E-B277-4557-AB2F-180126473331";
				public const string ApplicationTwitterAccessTokenSecret = "11B0B296-5D74-4E2D-AA76-7E1811C0FBBB";
				public const string ApplicationTwitterConsumerKey = "8615B84F-DBCC-4483-8CA9-D33A506DD7DB";
				public const string ApplicationTwitterConsumerKeySecret = "666160DD-0131-4B6A-B5F9-9F967108AFE0";
				public const string ApplicationUpdateCheckInterval = "E83263D8-B65D-43C0-91B0-34760D9BCF9D";
				public const string ApplicationUstreamDevKey = "74A56290-6F6E-47A6-86FC-4C1C7ECC0260";
				public const string ApplicationWhitelabelFriendlyName = "642B6329-5032-4152-B4B4-B854B2328D44";
				public const string ApplicationWP8FlurryAnalytics = "FFE099BE-4770-4B43-B7D4-E3AD20412089";

                /// <summary>
                /// A third name for ApplicationInfo.Constants.AppSiteDownloadPassword, after
                /// ApplicationAppSiteDownloadPassword above; all three compare equal.
                /// </summary>
                public const string AppSiteDownloadPassword = "5EB61BBC-337D-4577-B2AA-93154A53BE2E";

                public const string AppInfoSupportEmail = "4B2A102E-FBD6-E111-BE16-00155D130A1E";
                public const string AppInfoSupportEmailSubject = "522A102E-FBD6-E111-BE16-00155D130A1E";
                public const string AppInfoSupportEmailText = "532A102E-FBD6-E111-BE16-00155D130A1E";
                public const string AppInfoEmailSubject = "4F2A102E-FBD6-E111-BE16-00155D130A1E";
                public const string AppInfoEmailMessage = "4E2A102E-FBD6-E111-BE16-00155D130A1E";
                public const string AppInfoFacebookShareUrl = "502A102E-FBD6-E111-BE16-00155D130A1E";
                public const string AppInfoTwitterMessage = "4C2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string InfoText = "5B2A102E-FBD6-E111-BE16-00155D130A1E";

                /// <summary>
                /// CustomApplicationId and CustomProperties repeat Custom.Constants.ApplicationId
                /// and Custom.Constants.Properties.
                /// </summary>
                public const string CustomApplicationId = "EDF6DD10-0FED-4232-8447-EAE2EE742440";
                public const string CustomProperties = "43AC0DFA-87E7-47E6-9625-52D42BE619BB";

                /// <summary>
                /// The prefixes run crosswise to the holders: BlueMinimumRuntimeVersion holds
                /// Custom.Constants.MinimumRuntimeVersion, while BlueAppMinimumRuntimeVersion holds
                /// BlueBlock.Constants.MinimumRuntimeVersion, so check the value before picking one
                /// of these names.
                /// </summary>
                public const string BlueMinimumRuntimeVersion = "F730D78A-29A0-4539-8DBB-6A68F801E0A1";
                public const string BlueAppMinimumRuntimeVersion = "1C239FEA-F673-461A-A2F9-54D424E7EB82";

                public const string StylingTextColor = "CD72C6D2-DC5B-44CA-9AFC-F3238CFB34A1";
				public const string StylingSecondTextColor = "87D6E253-B81B-4A09-A680-781C6D54B0FA";
				public const string StylingThirdTextColor = "D4F247C5-BB46-4830-ADEA-44F7F77523A4";
				public const string StylingHeaderTextColor = "D3F85689-4D3C-4995-8C28-912BC27EA8F5";
				public const string StylingBackgroundColor = "52F71850-B2C0-4131-896E-680483972B14";
				public const string StylingBackgroundImage2 = "447658f5-7f5f-45fd-9d33-3f1c29f3c987";
				public const string StylingNavigationBarColor = "C1C1132B-F2ED-4BA7-8B03-FA4A5DFF1FBF";
                public const string StylingCellBackgroundColor = "0CF6CDE7-C7BF-461E-8158-E8F13B3F9358";
                public const string StylingCellAlternatingBackgroundColor = "47F2DF79-5EB0-472A-B510-CA44F13F6DD3";
                public const string StylingCellSeperatorColor = "02C679F1-C853-4B1B-8261-985383F9A6FF";
				public const string StylingControlBackgroundColor = "95085898-4A3C-4EA6-8E95-17899A919274";
				public const string StylingSelectionColor = "95085898-4A3C-4EA6-8E95-17899A919274";
				public const string StylingControlTextColor = "75230E39-D550-4920-B7A7-5C1AE434399D";
                public const string StylingSelectionTextColor = "bef46ba5-2f8d-4f7a-a4a0-7515f1bb5425";
                public const string StylingSkinAppId = "5AD1A679-22A7-4730-9F9A-0757A1BFD897";
                public const string StylingIconColor = "84b48070-e972-db6f-26c2-5c933bb945a8";
                public const string StylingIconSelectedColor = "486e2b79-7644-4b65-80b5-0ad416e685e2";
                public const string StylingCellSelectionColor = "0bfdc29d-f9a7-323d-2c80-880f758fc2f5";
                public const string StylingColorScheme = "8CDE8981-180F-45C9-895F-06839710732D";

                /// <summary>
                /// The ShopManual entries repeat thirteen StoreManual.Constants ids; the first four
                /// are written in lower case, so compare them with the StoreManual values
                /// case-insensitively.
                /// </summary>
                public const string ShopManualShippingFirstItemCost = "ada732a8-df95-6afb-12c6-3ad53a792ed6";
                public const string ShopManualShippingAdditinalItemCost = "dccd1eeb-edfd-e412-2763-e62d793e920f";
                public const string ShopManualSendNotificationFrom = "6b1a177c-51db-0e0d-3266-0c2341368974";
                public const string ShopManualSendNotificationTo = "897137f6-5cc3-bad3-d1fe-f112db6d6409";
                public const string ShopManualChargeTaxes = "802E452F-0609-AFE0-735F-D7E6123EB341";
				public const string ShopManualPayPalMerchantEmail = "9C3857A5-07C7-0718-D18B-BC32CCC3A5E3";
				public const string ShopManualMollieApiKey = "7E595E75-E55C-1339-3E59-F995047B9FDA";
				public const string ShopManualPagSeguroProvider = "95AE322F-5517-4425-AB73-A521688BE55C";
				public const string ShopManualCalculateTaxOverShipping = "01C3C6D1-4AE8-43EE-AD22-65CDBE9E0A44";
				public const string ShopManualOrderNumberPrefix = "CFBB7392-9C37-4D59-AF13-070CF9A28BEE";
				public const string ShopManualOrderNumberStart = "A2F9B0AB-29FB-436F-99B7-F8583CB53AB9";
                public const string ShopManualTaxPercent = "D99D22A9-EE49-4780-BF15-96405E023080";
                public const string ShopManualPricesInclTax = "8BE671E3-43B6-4E37-A434-AC8618169247";


                public const string StoreFrontCategory = "7ed804eb-f308-24b1-f800-8a0c38e8db4c";

                public const string MenuCardSinglePlatformId = "318c911a-fad2-4646-b4c0-4a075784ca09";
                public const string MenuCardLocuId = "554784c2-3221-4d3b-97a4-6b6cfa8bab3f";

                

				public const string VideoNewToevoegenDisplayTab = "846D34E9-41CA-4121-9916-C17E98AAE5E2";
                public const string MuziekToevoegenDisplayTab = "352B102E-FBD6-E111-BE16-00155D130A1E";
                public const string EventsToevoegenDisplayTab = "322B102E-FBD6-E111-BE16-00155D130A1E";
                public const string DiscografieToevoegenDisplayTab = "102B102E-FBD6-E111-BE16-00155D130A1E";
                public const string Foto2ToevoegenDisplayTab = "022B102E-FBD6-E111-BE16-00155D130A1E";

                /// <summary>
                /// Datalist names (lower-case l) repeat DataList.Constants ids under new names:
                /// DatalistProviderKeyField is DataProviderKeyfields, DatalistProviderKeyField2 is
                /// DataProviderKeyfield2, DatalistMapMarkerField is PinField, and the two map
                /// fields are LatitudeField and LongitudeField.
                /// </summary>
                public const string DatalijstEntityApplicationItemId = "87617D53-D4FB-4606-9A85-5B088D6ACBEC";
                public const string DatalistProviderKeyField = "65851311-AF91-4CE8-B92E-5AB069A1A105";
                public const string DatalistProviderKeyField2 = "368B2763-A641-436D-8DAC-19BBD9ABD8D5";
                public const string DatalistMapMarkerField = "BAC07751-0451-4765-94C3-43CC0A98CE35";
                public const string DatalistMapLatitudeField = "8B8830D4-6F5B-4965-9537-95F82D8CEFED";
                public const string DatalistMapLongitudeField = "393FDD8A-B22F-4E46-B400-8676DF8BE613";
                public const string DatalistCoverflowImageField = "ED462A3C-B2E9-4126-BC10-CAFC8283063E";

                /// <summary>
                /// The same ids as DataListJavaScript_IsEnabled and DataListJavaScript_Src further
                /// down, and as DataList.Constants.JavaScript_IsEnabled and JavaScript_Src.
                /// </summary>
                public const string DatalistIsJavascriptViewEnabled = "16D83D2C-8EB6-4E67-8275-694A6A525092";
                public const string DatalistJavascriptSource = "6CB84A98-B725-4FFB-A80F-7D73AB72B997";

                /// <summary>
                /// No DataList.Constants entry holds this id, and it differs from
                /// Widgets.Constants.CommentProvider; it exists only in this table.
                /// </summary>
                public const string DataListCommentsProvider = "8D29C3FC-C5B6-427F-9FDD-1A72FB0200F2";

                /// <summary>
                /// From here to DataListZoomLevel each DataList name copies the DataList.Constants
                /// entry named after the prefix, with the same value. A few DataList.Constants
                /// entries, such as IsSearchable and MaxItems, have no copy.
                /// </summary>
                public const string DataListAllowFavorites = "AFF1833B-3878-421E-9084-DC3989345150";
                public const string DataListPelveDorInternal = "56156B83-A805-4479-A808-956579D88000";
                public const string DataListCal_EndDateField = "D6BF4FE7-C444-42CE-92B5-D11282D5FFDC";
                public const string DataListCal_EndTimeField = "7B70398F-FB1D-4BF7-9854-D4FC8DE033D4";
                public const string DataListCal_EventNameField = "E6E76EDD-8710-47F7-8833-86748BB6EFE7";
                public const string DataListCal_StartDateField = "34001CE1-3093-460D-8578-EB86CA8792A3";
                public const string DataListCal_StartTimeField = "7A0AFDB5-1C37-4EDB-AF8B-42733AF57F79";
                public const string DataListCanSendMail = "CEF8920A-B4D4-41D9-B3A5-416E6DDDCF5B";
                public const string DataListChartType = "51BA3125-DBC2-4FCE-AAA8-FFECF6EEDD44";
                public const string DataListColumns = "4AEAE221-2E1F-40F2-B407-78031AF3E053";
                public const string DataListCoverflow_ImageField = "ED462A3C-B2E9-4126-BC10-CAFC8283063E";
                public const string DataListCoverflow_TitleField = "8ADCC27E-4187-4332-9877-00961D4F58E4";
                public const string DataListDataProviderId = "E2AD8B3F-294B-4DB5-96A3-94457F4B3345";
                public const string DataListDataProviderKeyfields = "65851311-AF91-4CE8-B92E-5AB069A1A105";
                public const string DataListDataProviderTableId = "EFC070F6-594C-47E4-B8FA-075B026D07F4";
                public const string DataListDataTableId = "CC43EF90-378F-48F0-8B9A-39CE7EA45C9E";
                public const string DataListDefaultView = "7A1E8C3A-35B7-4A5C-BD5C-5ADB2E861FC5";
                public const string DataListDesktop_Columns = "72C2A21B-2251-4CE5-B711-A9E700339088";
                public const string DataListDesktopDetailView = "A08A4A6E-1B8C-4753-AAEA-65DADC9DF88D";
                public const string DataListDirectionField = "AFE5703B-09C5-414F-B124-A4387191E77A";
                public const string DataListEmptyText = "453BFAB6-164C-4864-8050-12482807F285";
                public const string DataListEnableFeaturedItems = "E274F6D3-4EEA-B0D8-1D2C-44DFAF4AFDFD";
                public const string DataListEntityApplicationItemId = "87617D53-D4FB-4606-9A85-5B088D6ACBEC";
                public const string DataListFeatureditems = "E98CAE74-815C-4DBC-C844-C3E37A82CC89";
                public const string DataListFeaturedItemsCount = "3F08566C-22BC-1463-D813-F57C0184454F";
                public const string DataListFeaturedItemsFilter = "74B7817E-CE5A-83F9-2AAB-F3E9CBD4597E";
                public const string DataListFeaturedItemsTemplate = "2FDC1EC7-7EA0-9418-13F1-EE3107A544F7";
                public const string DataListFilterExpression = "C6F2D496-C94E-4A89-9F4F-934F6E687A4D";
                public const string DataListFilterFields = "B0631CB5-83E8-4592-B0E4-F037D8DEF1A7";
                public const string DataListFilterOperators = "86FC0CFB-2DB4-4A9F-AFDE-FC10FE6B022E";
                public const string DataListFilterValues = "BCFA4921-DFD1-4407-9333-48BA79CB8EE9";
                public const string DataListFooterTemplate = "CDDD1177-56F7-4875-8534-99ACE7329407";
                public const string DataListGraph_MaxValue = "70736B50-4830-8561-D142-B21FD0EFCAA3";
                public const string DataListGraph_MinValue = "A5AF7B29-9E64-2512-D463-D97192B66496";
                public const string DataListGraphDataFieldOne = "E0884948-D2B9-49EB-8A7A-DB7F024618CC";
                public const string DataListGraphLabelField = "90D0F245-565F-4722-B86F-F332D60146F6";
                public const string DataListGroupAlphabetically = "3A7D1DA8-2F33-427D-9ABE-85EAA969DAC3";
                public const string DataListHeaderField = "F6F6C776-D7EA-4B4B-A5A3-AC1691F1EEC1";
                public const string DataListHeaderTemplate = "64A3DEEB-A4C5-4B54-9642-A502C898844B";
                public const string DataListHintText = "C8DD6238-743E-4915-9AA9-643A94BF64E3";
                public const string DataListIsCalendarViewEnabled = "A584FB77-82F3-48CC-92EA-557F04993FE1";
                public const string DataListIsChartViewEnabled = "2B2EED4A-90B8-4385-8978-1BF9E4C81206";
                public const string DataListIsCommentsEnabled = "F4E34385-6CBD-47D9-9F64-3802CDCD43E0";
                public const string DataListIsCoverflowViewEnabled = "2C0070AA-1EBA-4952-99A3-04D8F651E5AD";
                public const string DataListIsLikesEnabled = "1174DEC2-4FB9-4706-9DEB-47296BA1FD6D";
                public const string DataListIsListViewEnabled = "A52D2202-4CAC-46B0-8F93-EC111BCA15AC";
                /// <summary>
                /// Environment.ApplicationItem.IsMapViewEnabled passes this id to the item's
                /// indexer as the setting key; DataList.Constants.IsMapViewEnabled holds the same
                /// value, so either constant addresses the same setting.
                /// </summary>
                public const string DataListIsMapViewEnabled = "5983BD2D-7E42-45AF-8B63-DA9B8330AE5A";
                public const string DataListIsPhotoViewEnabled = "FDA618FF-FF76-144D-8080-9614B89FC124";
                public const string DataListItemTemplate = "A769891B-3AFF-49D1-A138-990D208FA6B7";
                public const string DataListItemTemplate_Tablet = "619A07AC-36F7-420F-98AD-75BF2CB2716C";
                public const string DataListJavaScript_Hint = "6F19A57B-E64D-408F-8CC6-2782216F313B";
                public const string DataListJavaScript_IsEnabled = "16D83D2C-8EB6-4E67-8275-694A6A525092";
                public const string DataListJavaScript_Src = "6CB84A98-B725-4FFB-A80F-7D73AB72B997";
                public const string DataListLatitudeField = "8B8830D4-6F5B-4965-9537-95F82D8CEFED";
                public const string DataListListSource = "8932B8F3-A26D-494A-8C6B-32483951ACAA";
                public const string DataListLongitudeField = "393FDD8A-B22F-4E46-B400-8676DF8BE613";
                public const string DataListMailBody = "EC84F0FA-2B6C-41A5-870B-93A70A4F66F2";
                public const string DataListMailSubject = "899FD8B7-ACD4-4B3C-80BC-E9D0FD12051D";
                public const string DataListMap_ShowUserLocation = "15F208D8-6CD6-4E02-B795-D2C63D2B38EC";
                public const string DataListMap_TitleField = "D34D540E-9565-4B30-B919-41BA1996F30D";
                public const string DataListOverig = "B1A531A6-FA4C-4751-B414-DCC676E7F79B";
                public const string DataListPhotoDescriptionField = "D944E279-7C08-E69D-E7FE-1B67FB91C2FD";
                public const string DataListPhotoImageField = "B66FC85A-8A86-EE53-65B5-AD204E5CE0A2";
                public const string DataListPhotoThumbField = "DDFC900B-4397-B037-703C-3C95989A6E40";
                public const string DataListPinField = "BAC07751-0451-4765-94C3-43CC0A98CE35";
                public const string DataListRankFilter = "36215587-8603-472E-8E84-DCB4FAA19C5B";
                public const string DataListSearchFields = "E215117F-4899-4D2B-88B1-B4C8CD401368";
                public const string DataListSearchHint = "A20A4794-ECD8-4F57-AD0B-C501E13F0F59";
                public const string DataListSearchLookupFields = "33B94C1B-38F8-43A9-AABD-475BB9CAEFC5";
                public const string DataListSkipListWithOneItem = "4AADF625-477C-4CE0-8431-C416B3193F7E";
                public const string DataListSortFields = "5424FBE0-CB1B-4B37-9164-9997EF73C62C";
                public const string DataListTabletMode = "51EFB69C-9AA6-4E73-E61A-FA00826CC296";
                public const string DataListTemplateLayout = "B073BA3B-F11C-4BA8-8E10-7C0D9245E2D8";
                public const string DataListTopImage = "3FC0196A-057F-4A22-BFB7-19A3ADB64985";
                public const string DataListZoeken = "2F9C86E1-769E-41E7-9697-37EBA0CEBB15";
                public const string DataListZoomLevel = "7979D68A-4BAB-45A2-B7C8-06579F47AEC2";

                public const string LookupFieldDataProviderId = "a5852d11-65a6-418c-ad89-75f5bd86a1b6";
                public const string LookupFieldDataProviderTableId = "E98B224D-8749-4BAE-A184-5B32B7BC6DA0";
                public const string LookupFieldValidationServiceId = "FC85C927-E443-6AF2-2201-B959BE8838F1";

                /// <summary>
                /// LikeProvider and CommentProvider entries are property ids; the Pelvedor provider
                /// ids in DataProviders.Constants are a separate set of values, so an id from that
                /// table is not a key in this one.
                /// </summary>
                public const string LikeProviderCompany = "51E87DBF-648A-4E82-A88C-D075907BB76E";
                public const string LikeProviderLikeProvider = "881AA1FC-7AAD-4B56-BC76-422818DF3B3B";
                public const string LikeProviderUnlikeProvider = "A263C6A9-36FE-438A-A9A9-AA4FDDADEE56";
                public const string LikeProviderUserHasLikedProvider = "49074044-27BD-462C-991D-AC44C6DCA78C";
                public const string LikeProviderUserHasLikedProviderField = "A0C20F5C-2F53-4406-97D3-DA604474F85A";
                public const string LikeProviderNumberOfLikesProvider = "9DF25F53-CB16-4DF6-B2E9-6DAB6098625F";
                public const string LikeProviderNumberOfLikesProviderField = "F561026D-76C5-41CA-B14F-A2358F8903A5";

                /// <summary>
                /// Grouped by operation: a count provider with its field, a get provider with four
                /// result fields, a post provider with one input, a put provider with two inputs
                /// and a delete provider with one. Each name spells its operation, so
                /// PutCommentProviderCommentIdInputParameter belongs to put.
                /// </summary>
                public const string CommentProviderCompany = "3C8C9D97-90C9-4DAF-98C1-F95BD1CD37A6";
                public const string CommentProviderCountCommentsProviderField = "D6980059-D172-4ACE-BBF7-75674F42B2CB";
                public const string CommentProviderCountCommentsProvider = "6A402E61-83E9-45D7-8E5E-84D8585EA8ED";
                public const string CommentProviderGetCommentsProvider = "0E439721-7B8B-406F-A8DF-B1D93FEBEF33";
                public const string CommentProviderGetCommentsProviderUserField = "3D4C4F64-E544-4474-8BFE-DD3E9CB9E2CB";
                public const string CommentProviderGetCommentsProviderMessageField = "010EBD9F-8F5C-47FC-8214-69F385098725";
                public const string CommentProviderGetCommentsProviderCreatedField = "2262335E-9620-46A7-A2E6-C6CFF907FEF8";
                public const string CommentProviderGetCommentsProviderCommentIdField = "0E307D69-EF39-4682-B289-85EDAC589E24";
                public const string CommentProviderPostCommentProvider = "24D26D03-C83B-4525-812C-FF53EAD7EDCA";
                public const string CommentProviderPostCommentProviderMessageInputParameter = "FAA95642-B048-4468-A889-ABCFBF969E37";
                public const string CommentProviderPutCommentProvider = "5C04AB03-A7FD-4310-B662-07A68BEF01CC";
                public const string CommentProviderPutCommentProviderCommentIdInputParameter = "E531DC76-485A-4474-A2BC-2056D557A5D2";
                public const string CommentProviderPutCommentProviderMessageInputParameter = "B2DE9B0F-9293-42BE-BC2B-201EB51AF050";
                public const string CommentProviderDeleteCommentProvider = "29BEA41C-8FDD-473E-AA19-7D2E725B0DF9";
                public const string CommentProviderDeleteCommentProviderCommentIdInputParameter = "A677A6D5-80C4-45D4-A88F-F6F6BDCC6D30";

                public const string CommentsKeyField = "46264F3A-E659-4787-A256-66530B51C7D2";

                /// <summary>
                /// The first two are lower-case copies of DataProvider.Constants.OutputDefinition
                /// and InputDefinition; DataProviderServiceProvider copies
                /// ServiceProviderApplicationItemId.
                /// </summary>
                public const string DataProviderOutputDefinition = "b144d06d-4a71-4850-9c40-6a7a0357146a";
                public const string DataProviderInputDefinition = "9ecf257d-b998-4bb6-a1f3-9f8daf725f91";
                public const string DataProviderLayoutDefinition = "62D1E74E-41D4-465B-9AF9-DD5FBB412E69";
                public const string DataProviderServiceProvider = "CD4A59E1-2B97-4C85-BD9F-70CCBE102161";

                /// <summary>
                /// Differs from DataProvider.Constants.InputDefinition and from
                /// DataProviderInputDefinition above; the service-provider input definition is a
                /// separate id.
                /// </summary>
                public const string ServiceProviderInputDefinition = "0B2AB0A0-87C0-4F5F-9174-5B5AD54A0E2B";

                public const string ServiceProviderUsername = "22CF79EA-574B-47C8-B98C-A56AC674ECC8";
                public const string ServiceProviderPassword = "A7FEE9B8-B45C-40E0-BFDD-203FC4698E56";

                /// <summary>
                /// Monetize ids form a grid: one key for each of Apple, Android and Web, then one
                /// slot per platform for each of three ad networks, named
                /// Monetize&lt;Platform&gt;Slot&lt;Network&gt;; for example the Android slot of
                /// AdMob is MonetizeAndroidSlotAdMob.
                /// </summary>
                public const string MonetizeNetwork = "D1207A82-D766-41DD-BA73-5D65C8BFFB09";
                public const string MonetizeAppleKey = "7D492041-99D9-4E23-9BC7-DC9F33CE0A30";
                public const string MonetizeAndroidKey = "91F39850-5575-45B6-B886-B250D40B6CFA";
                public const string MonetizeWebKey = "6F69B47C-4451-4B24-B036-4B0E3AA23CBA";

                public const string MonetizeAppleSlotInMobi = "B0A13797-6AD0-4AC4-981F-BB917797E19E";
                public const string MonetizeAndroidSlotInMobi = "87EF7460-72E5-4342-A0E5-E51774A45967";
                public const string MonetizeWebSlotInMobi = "2FC23B78-7D1E-4154-86BB-F54AEA5035B4";

                public const string MonetizeAppleSlotAdMob = "EB0781AC-D284-4A8B-ACF4-C66001AAE955";
                public const string MonetizeAndroidSlotAdMob = "A4026F03-8C3B-446A-B08D-239F984EEFC1";
                public const string MonetizeWebSlotAdMob = "07909839-A641-4394-AE43-00910342C232";

                public const string MonetizeAppleSlotAmazon = "BDC6211F-4F61-43EC-8039-6F4BBB50343C";
                public const string MonetizeAndroidSlotAmazon = "3DB974FA-E449-4677-AF8D-559DC0D70591";
                public const string MonetizeWebSlotAmazon = "4EF83FAE-1881-433D-B959-6E16B11C1536";

                public const string CusomJsSrc = "7F5661C8-D630-43DE-88E5-D72D74621E92";
                public const string CustomJsProperties = "83F68A97-7245-4878-84B6-8200D70D042E";

                public const string PDFFile = "d7f6a398-6af7-11e2-bd02-00155d130a30";

                public const string FormFormbuilder = "28cdc16b-9e93-455f-bf00-bab3f6f0c388";
                public const string FormDataProviderId = "5483f575-2730-429f-80c8-e78c13761827";

                /// <summary>
                /// Screenshot ids come four per device group, named
                /// &lt;group&gt;ScreenShot&lt;n&gt; with n from 1 to 4, across eight groups; the
                /// third iPad shot, for example, is IOSiPadScreenShot3. The names are not computed
                /// anywhere here, so a loop over them needs its own list of the constants.
                /// </summary>
                public const string IOSPhoneNumber = "75B7ED51-5A81-4B49-AF37-AB765823F231";
                public const string IOSi4ScreenShot1 = "A02A102E-FBD6-E111-BE16-00155D130A1E";
                public const string IOSi4ScreenShot2 = "A12A102E-FBD6-E111-BE16-00155D130A1E";
                public const string IOSi4ScreenShot3 = "A22A102E-FBD6-E111-BE16-00155D130A1E";
                public const string IOSi4ScreenShot4 = "A32A102E-FBD6-E111-BE16-00155D130A1E";

                public const string IOSi5ScreenShot1 = "0E3DD3FB-C7FF-4898-91E9-72A9E539584C";
                public const string IOSi5ScreenShot2 = "C27526BB-B09C-4934-AC23-72C91B009F8B";
                public const string IOSi5ScreenShot3 = "ED843B1A-8001-44CB-8E97-4AA81C7871F3";
                public const string IOSi5ScreenShot4 = "8FBF1AF8-965D-4175-BCE1-6C9E749F4D9B";

                public const string IOSi6ScreenShot1 = "539F04C1-9A2D-4908-B0C6-6DEF0830D472";
                public const string IOSi6ScreenShot2 = "D05BCC5D-2BB5-4372-9F5F-DAD785F531E4";
                public const string IOSi6ScreenShot3 = "A5D9B910-426F-438C-8276-371A73467DD1";
                public const string IOSi6ScreenShot4 = "0AEF62AC-8DB2-4D41-9421-6784CD1DA930";

                public const string IOSi6PlusScreenShot1 = "FC062919-4AD8-492C-967D-745652D5ADF3";
                public const string IOSi6PlusScreenShot2 = "460FD7AB-96AC-4131-9DD9-738756CD01A4";
                public const string IOSi6PlusScreenShot3 = "93411F60-7854-4C1E-BC35-5E3563272A0C";
                public const string IOSi6PlusScreenShot4 = "B2C5F9B6-AA1B-4E83-BE7A-E1B37FED665E";

                public const string IOSixScreenShot1 = "082285DB-EC5F-482D-A8D7-48F2C8F6D017";
                public const string IOSixScreenShot2 = "1C714B0C-2DAD-41D9-8D46-07151684CFEB";
                public const string IOSixScreenShot3 = "03F8E1F3-8893-4FC4-B5F8-EB44E4285FE0";
                public const string IOSixScreenShot4 = "73DF96F8-DEDF-424C-886C-0BC2372ABE8F";

                public const string IOSiPadScreenShot1 = "8C4F0FEA-4EBB-462D-975A-B925404F08FB";
                public const string IOSiPadScreenShot2 = "6E94B70A-6CE1-4832-B781-989B99749066";
                public const string IOSiPadScreenShot3 = "2283675A-D340-442B-9462-E3DA8B2C81E0";
                public const string IOSiPadScreenShot4 = "F51BDC68-C67F-480B-B84A-45B72AF59D24";

                public const string WindowPhoneScreenShot1 = "56C255BF-9C6C-4E6C-87FF-B29658746574";
                public const string WindowPhoneScreenShot2 = "8AED40F0-9743-4C06-B294-3F4D6AD52BFB";
                public const string WindowPhoneScreenShot3 = "E20E8D2C-F5FC-46E3-BA3E-AF604512F44C";
                public const string WindowPhoneScreenShot4 = "6A2A76A1-CD27-4899-BEC3-C85C59EBD4A6";

                public const string GooglePlayScreenShot1 = "952A102E-FBD6-E111-BE16-00155D130A1E";
                public const string GooglePlayScreenShot2 = "962A102E-FBD6-E111-BE16-00155D130A1E";
                public const string GooglePlayScreenShot3 = "972A102E-FBD6-E111-BE16-00155D130A1E";
                public const string GooglePlayScreenShot4 = "982A102E-FBD6-E111-BE16-00155D130A1E";
                public const string GoogleFeaturedImage = "9C2A102E-FBD6-E111-BE16-00155D130A1E";

                /// <summary>
                /// Differs from DataList.Constants.DataProviderId, which this table copies as
                /// DataListDataProviderId; DataProviderTableId below likewise differs from
                /// DataListDataProviderTableId.
                /// </summary>
                public const string DataProviderId = "990518D4-3DC0-7273-502B-A3552FFF1ACB";
                public const string DataProviderTableId = "252A29CC-55C5-6537-E160-97EDCFDA144B";

                public const string ValidationParameter = "BD723823-8355-A0BE-CAC2-35D73DFAEB52";
                public const string ValidationResultDisplayField = "863D201D-3066-D196-B0AD-9F6B54AFE555";
                public const string ValidationResultLargeImageField = "769F2750-405A-4C7C-F1C8-E0CC00B79F11";
                public const string ValidationResultSmallImageField = "2FE47393-D293-9669-2D95-DF0CCF008133";

                public const string WebServiceIsLive = "AEBF2398-D406-4964-9BF2-59FCA9A31379";

                /// <summary>
                /// From here to CustomAppDemoDataDescription the CustomApp names mirror
                /// BlueBlock.Constants with equal values; CustomAppDisplayContent and
                /// CustomAppDisplayPublishLabel have no BlueBlock counterpart.
                /// </summary>
                public const string CustomAppDescription = "E1361EDF-E494-4CA5-A996-5B819AEC05C4";
                public const string CustomAppDisplayContent = "60642B77-E311-4064-B29B-E2092831F901";
                public const string CustomAppDisplayPublishLabel = "A7409C9D-199F-40D4-AD00-3FBAF159A0D9";
                /// <summary>
                /// Same value as BlueAppMinimumRuntimeVersion above, giving
                /// BlueBlock.Constants.MinimumRuntimeVersion two names in this table.
                /// </summary>
                public const string CustomAppMinimumRuntimeVersion = "1C239FEA-F673-461A-A2F9-54D424E7EB82";
                public const string CustomAppPrimaryCategory = "7599D163-12FD-421C-80DA-32BD80749680";
                public const string CustomAppProperties = "5EB2480A-D933-4A0B-A1D6-3C8B7356E8B3";
                public const string CustomAppPublishedAppId = "0906E6D8-2B15-4019-8D14-1AC8A90E56FA";
                public const string CustomAppPublishedLabel = "3F2037A9-785A-4EB5-9734-8C63D9B582D2";
                public const string CustomAppPublisher = "D635FDBB-A04A-43AA-A6FF-4E1F32D8A9BF";
                public const string CustomAppPublishYourBlock = "35F7D246-6A4D-44C0-A9D5-BDA486DD23FC";
				public const string CustomAppScreenShot1 = "04F307F4-4837-4252-A7DA-3CDF8F5A0C49";
				public const string CustomAppScreenShot2 = "76DDDD2A-7329-416E-88DE-194A1523945F";
                public const string CustomAppSecondaryCategory = "323A6879-67E9-4104-B1EA-E03CB4DAE46B";
                public const string CustomAppShortDescription = "124B2C9B-7619-AABD-EEC1-2C8979C1D072";
                public const string CustomAppSourceAppId = "4CB0E5B5-2626-4515-BB3D-C7A2247032D5";
                public const string CustomAppState = "E98CCD1A-2BC3-4BD2-B31F-3626492806E4";
                public const string CustomAppSupportUrl = "EF955D07-CC16-40E6-AA4C-34B734FD33D5";
                public const string CustomAppSupportVideo = "B497BA5B-1AE6-4DC1-8876-0F9C7DE28F5E";
                public const string CustomAppVersion = "45D17EB0-4B4E-436E-A862-198949161E3A";
                public const string CustomAppSupportsDemoData = "2E60677F-E810-8BC2-16B9-4A6064CEA64E";
                public const string CustomAppDemoDataDescription = "15F545D1-684B-19F4-5F6F-EF127B733944";

                /// <summary>
                /// Seven optional fields, One to Seven, each with a label id and a Show id. The
                /// members are listed alphabetically, not in field order, so FieldFive comes before
                /// FieldFour and FieldOne sits between FieldFour and FieldSeven.
                /// </summary>
                public const string ContactFormAutoResponseText = "187E736E-D1AD-4E64-AF97-5C109CB202A5";
                public const string ContactFormFieldFiveLabel = "7E93384B-878C-42CF-B485-C28DD37D1584";
                public const string ContactFormFieldFourLabel = "C7F2BDF5-C3E7-4615-AF2F-0BD1A0164249";
                public const string ContactFormFieldOneLabel = "93BB0763-7401-4B31-8841-A9922474C584";
                public const string ContactFormFieldSevenLabel = "E7C3E280-4DDD-4A00-83D2-0A6493B4663F";
                public const string ContactFormFieldSixLabel = "145F6AA7-07F6-4412-B125-C21F4CEB9924";
                public const string ContactFormFieldThreeLabel = "312E3DB2-B83F-4102-9991-36D039398DB2";
                public const string ContactFormFieldTwoLabel = "DD7B0C88-C4EA-4A8B-91AD-1C706922F565";
                public const string ContactFormHeaderText = "CCD3B482-1218-4FB5-BD6B-EA49F59388E3";
                public const string ContactFormRecipientEmailAddress = "F84F466A-CD9F-4E38-9BF1-C3CCFCF01B3C";
                public const string ContactFormShowFieldFive = "404AC193-63EB-41E0-868C-C199784D12B4";
                public const string ContactFormShowFieldFour = "9973EC12-39AC-4AC9-A6B1-D5FE3BBEBD23";
                public const string ContactFormShowFieldOne = "076B2C82-D9FB-4046-AB25-5EE79B827B43";
                public const string ContactFormShowFieldSeven = "BE5AB63B-B984-417C-8867-3AFE59F9CE13";
                public const string ContactFormShowFieldSix = "87A8DDC1-7E85-43CB-AEDE-6ACCEEA395FD";
                public const string ContactFormShowFieldThree = "399091BB-7208-4119-BF90-D7D75412E18A";
                public const string ContactFormShowFieldTwo = "19F70D98-ADF1-4BD5-8235-0724435C2312";
                public const string ContactFormSubmitText = "F2853904-1D50-45C4-A322-C6FBD4782EE7";
                public const string ContactFormThankYouMessage = "4456FBE7-D55C-4936-AC73-50931D9BEA5F";
                public const string ContactFormThankYouTitle = "6ED2D631-B97D-4EC9-9DFD-041846E01182";
                public const string ContactFormTopImage = "ACFF1F2A-2C13-4DF3-98A8-57E8A174F20D";

                public const string WebServiceIsDemoData = "23151BA4-A1B3-4417-4353-4B742D048CA2";

                public const string ContactRegistrationNumber = "8EF4D60E-3EAF-4434-9DAD-E61FE2305701";
                public const string ContactTaxId = "D170F332-CF52-4752-BB41-BEC4EF0CDA44";

                public const string SeoTab = "EBE12798-6629-4F14-8DA3-AF66D814773C";
                public const string SeoSettings = "0FF72FD9-B55D-43FC-BB34-442E6C129DD9";

                public const string WeightUnit = "CC5443EB-CC4C-4DC2-A7A2-B28D5103B982";
            }
        }

        public static class Applications
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static Applications()
            {
            }

            public static class SocialBooster
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                static SocialBooster()
                {
                }

                public static class Constants
                {
                    /// <summary>
                    /// Two demo application ids, one named for development and one for test; no
                    /// code here picks between them from CurrentEnvironment.
                    /// </summary>
                    public const string DemoApplicationDevelopment = "ED0684BE-4C29-40E2-B7AF-7B08C2ECFEB6";
                    public const string DemoApplicationTest = "123E5A6E-31F3-42A5-B9A5-5BC6549D178F";
                }
            }

			/// <summary>
			/// Unlike the other holders this class is not static and has a public constructor, so
			/// new Environment.Applications.Blue() compiles; an instance carries no data, since the
			/// class declares only constants and constructors. Its static constructor runs before
			/// the first instance is built or the first static member is used.
			/// </summary>
			public class Blue
			{
                [MethodImpl(MethodImplOptions.NoInlining)]
                public Blue()
                {
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                static Blue()
				{
				}

				public static class Constants
				{
					/// <summary>
					/// SalesForceObject and Course are upper case, the rest lower case; the
					/// lower-case ids equal their upper-case BlueBlocks namesakes only under a
					/// case-insensitive or Guid comparison.
					/// </summary>
					public const string SalesForceObject = "5795ACEF-AFC8-4BBF-B74A-94BC605E6052";
					public const string Foursquare = "7d9c952a-8f15-41d7-869c-87a26b6f6be2";
					public const string GoogleReviews = "9434a968-70e8-11e4-80be-00155d130a43";
					public const string WordPressPosts = "47cdcf85-183e-428c-9b0c-4d74296db771";
					public const string WordPressPage = "5bc6835b-8aba-4851-8d04-7df08fa111a6";
					public const string YouTubeChannel = "3252b1b1-41f1-48f4-884a-de412ba61bd3";
					public const string YouTubeUploads = "92ff7585-722b-4abd-87fe-fb965b193f61";
					public const string FacebookPhotos = "2b234962-1320-403f-99bf-f670c157c2f4";
					public const string Instagram = "75157fe4-1e6e-47f5-ba13-e00cc54d4f8e";
					public const string Social = "affb227a-e2ff-4481-a6df-5d742202efa6";
					public const string WineList = "5047138f-4bae-4cbd-951b-15f85f35d3e8";
					public const string Course = "B9B5B1C9-1B7D-48D7-A0B2-228E05CB92B9";
					/// <summary>
					/// Shares all but two hex digits of its first group with
					/// ApplicationItems.Blue.Constants.SinglePlatformDataProviderId; the two are
					/// distinct ids.
					/// </summary>
					public const string SinglePlatformServices = "8792b39f-f58c-11e5-80e1-00155d130a43";
				}
			}

            public static class Constants
            {
                /// <summary>
                /// Views and PelvedorViews are the same id in different case.
                /// </summary>
                public const string Views = "16ed0657-01d8-4be3-91ae-20424894676c";
                public const string Vis = "6230F026-FBD6-E111-BE16-00155D130A1E";
                /// <summary>
                /// Sollevan here differs from DataDefinitions.Constants.Sollevan; each name is an
                /// id only within its own holder.
                /// </summary>
                public const string Sollevan = "D030F026-FBD6-E111-BE16-00155D130A1E";
                public const string PelvedorStyles = "4C0DE405-EE90-45B7-9F8F-58EF7B01DA81";
                public const string PelvedorWizards = "680FAF5E-84CF-4935-B5BC-B750EC7C55B4";
                public const string PelvedorImages = "AD41C38D-D569-471B-B8BE-EC0E138C420E";
                public const string PelvedorWebservices = "2592A8F8-AA11-4599-A894-CECB4C56B6B4";
                public const string PelvedorDefaultDesigner = "B0F605F4-EE3F-48D0-8E29-DD46A617B6EB";
                public const string PelvedorExampleData = "ec66ac74-1747-48ff-8247-617c7b454a80";
                public const string PelvedorViews = "16ED0657-01D8-4BE3-91AE-20424894676C";
                public const string AnalyticsDemo = "638778B5-091E-41CA-B11F-BFCAD0549D5D";
				public const string PelvedorAdmin = "869BC32F-00F0-44C7-868A-1F3A8716FC59";
				public const string DefaultSkin = "4fc55520-6c00-11e4-9424-22000ae513be";

                public const string Pelrovan = "9780F291-FDBE-4320-BDC9-3F43AFDA1E27";
                public const string Previewer = "61F5A710-1406-42CA-803B-F581A1B9A1B3";

                public const string NTRPRS = "07B9CEDF-80F4-4768-B8CC-5DAED1E44276";

                public const string Whitelabel = "2D0968B8-D04E-49C0-96C0-10D1F7959FA1";

                public const string ReleaseNotes = "C40CD52F-7EB0-477B-A202-688216B1C237";

                public const string GamesIndustry = "440D3E67-CC3E-11E2-9417-12313C09C951";
                public const string ADE = "4B7A1190-DE50-11E2-9417-12313C0519F3";

                /// <summary>
                /// CategoryAlletra is written in lower case, the other category ids in upper case.
                /// </summary>
                public const string CategoryAlletra = "d604f69e-20b1-11e5-80ca-00155d130a43";
                public const string CategorySolneRio = "9508B04D-61BF-11E5-80D2-00155D130A43";
                public const string CategoryEnduranceApi = "9B571116-62A7-11E5-80D2-00155D130A43";
                public const string CategoryWebshop = "FBE92CB9-C645-11E4-80C0-00155D130A43";
                public const string CategoryMusic = "9F1A1535-A9C4-488A-89E0-BB640584CE98";
                public const string CategoryHealthBeauty = "17307F58-3116-11E5-80D0-00155D130A43";
                public const string CategoryRestaurant = "2D9DA7FA-C0D7-4229-ADD8-276518780EDC";
                public const string CategoryPersonal = "73E0CB68-6923-4848-B09D-545981487046";
                public const string CategoryLocalBusiness = "CD87F591-D3C7-11E4-80C0-00155D130A43";

                /// <summary>
                /// StoreDemoPersonal is written in upper case, the other demo-data ids in lower
                /// case.
                /// </summary>
                public const string StoreDemoData = "91bba48d-45e1-832b-55ab-5c17873c76d9";
                public const string StoreMenuDemoData = "9ff1c3e6-43c1-77b4-060c-adbdde640923";
                public const string StoreDemoHealthBeauty = "259da9e3-82eb-4ad9-6cdf-4ae6a50168cd";
                public const string StoreDemoLocalBusiness = "39aa2fc3-35f1-8cb0-8711-38129fc8adfe";
                public const string StoreDemoFoodDrinks = "fe2e216c-dfc3-b6af-c5e7-bd801f0914e8";
                public const string StoreDemoPersonal = "42F00F22-798A-9B57-AABD-2ACC8A29BD4A";
                public const string StoreDemoMusic = "545df0a6-6f0d-bec1-af43-46fe73ce851b";
            }
        }

		public static class Images
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			static Images()
			{
			}

			/// <summary>
			/// The signs of taking points off and adding them (the bundle's images; null when it has none).
			/// </summary>
			public static UIKit.UIImage Decrement { get { return UIKit.UIImage.FromBundle("decrement.png"); } }

			/// <summary>
			/// Each read calls FromBundle again, so a caller that uses the image repeatedly can
			/// keep the returned UIImage rather than reading the property each time.
			/// </summary>
			public static UIKit.UIImage Increment { get { return UIKit.UIImage.FromBundle("increment.png"); } }

            public static class Constants
            {
                /// <summary>
                /// Rss and Rss2, and Video and Video2, are pairs of distinct ids; Monetize is the
                /// only upper-case one.
                /// </summary>
                public const string Twitter = "484189c3-3c24-45fd-bd59-563d24199bba";
                public const string Facebook = "9b08e8b6-4818-4b9b-a45c-2bd6e205ab67";
                public const string Rss = "7e21efcc-131e-4d99-b770-3635bcd3be0b";
                public const string Rss2 = "7bcac4f7-f415-47a2-ba27-b2095c98d3c5";
                public const string Video = "358231d6-1ccf-482c-a71c-142b0b79210f";
                public const string Video2 = "581f07df-6b7e-47f5-9459-debce2c18649";
                public const string Monetize = "683E85D7-D7C4-473C-95AD-CD7B3188298D";
                public const string Photo = "8460e9da-5e4c-48ba-8e43-a0756046043e";
                public const string Person = "56d83a09-c70c-46ab-ba8e-547c35726c59";
            }
        }
        
        public static class DataDefinitions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static DataDefinitions()
            {
            }

            public static class Constants
            {
                public const string Sollevan = "1A29102E-FBD6-E111-BE16-00155D130A1E";
            }
        }

        public static class DataTables
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static DataTables()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// ApplicationItem's id is also DataFields.Constants.ApplicationItemId, so one
                /// value serves as a table id here and a field id there.
                /// </summary>
                public const string Application = "9129F026-FBD6-E111-BE16-00155D130A1E";
                public const string ApplicationItem = "9229F026-FBD6-E111-BE16-00155D130A1E";
                public const string CmsList = "9529F026-FBD6-E111-BE16-00155D130A1E";
                public const string CmsListType = "9729F026-FBD6-E111-BE16-00155D130A1E";
                public const string DataTable = "9A29F026-FBD6-E111-BE16-00155D130A1E";
                public const string WebService = "17687FE6-372E-E211-B5B0-00155D130A1E";
                public const string Widget = "A029F026-FBD6-E111-BE16-00155D130A1E";
                public const string PropertyDefinition = "9E29F026-FBD6-E111-BE16-00155D130A1E";
                public const string DataField = "9929F026-FBD6-E111-BE16-00155D130A1E";
                public const string DataTypeEnum = "9C29F026-FBD6-E111-BE16-00155D130A1E";
                public const string InvitedUser = "18AA2B51-6606-11E2-8C72-D48564627349";
                public const string User = "9F29F026-FBD6-E111-BE16-00155D130A1E";
                public const string PropertyDefinitionProperties = "3C70E0A2-903F-E211-B5B0-00155D130A1E";
                /// <summary>
                /// These appointment table ids differ from the Appointment ids in
                /// CmsTypes.Constants and CmsListTypes.Constants; a table id and a CMS list-type id
                /// of the same name are not the same value.
                /// </summary>
                public const string Appointment = "7CBF270B-6B14-11E4-80BE-00155D130A43";
                public const string AppointmentType = "1B7E9DC0-5443-11E4-80BE-00155D130A43";
                public const string AppointmentLocation = "EDB3B777-6B13-11E4-80BE-00155D130A43";
                public const string AppointmentResource = "0F935095-6B14-11E4-80BE-00155D130A43";
                public const string AppointmentResourceType = "C9DD4116-6B13-11E4-80BE-00155D130A43";
                public const string AppointmentResourceService = "2AD56D06-6B14-11E4-80BE-00155D130A43";
                public const string AppointmentResourceAvailability = "6396FFB0-6B14-11E4-80BE-00155D130A43";
                public const string NotificationMessage = "7fffc854-d4db-e111-be16-00155d130a1e";
            }
        }

        public static class Templates
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static Templates()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// A template id; the text "Lijst" held by WidgetNames.DataList is a widget name
                /// and has no value link to this id.
                /// </summary>
                public const string Lijst = "8f4b6b6a-5577-4432-bee4-dbca7f84f00e";
                public const string Blogs = "0ce61b12-f7ab-43f6-8525-9b8a322e7410";
                public const string Days = "d5fb611c-1185-497c-a282-74b61aeacbd0";
                public const string Events = "9ce2b6e7-614e-4c82-8bcb-8b563fdbe65a";
                public const string Standhouders = "f8205dc6-19f2-4a16-bec9-8d013cb38bb0";
                public const string Top2000 = "db9bf308-756a-483a-823c-16b6252c7dcb";
            }
        }

        public static class DataFields
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static DataFields()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// Equal to DataTables.Constants.ApplicationItem; the other two field ids have no
                /// counterpart in DataTables.
                /// </summary>
                public const string ApplicationItemId = "9229F026-FBD6-E111-BE16-00155D130A1E";
                public const string ApplicationItemWidgetId = "213BE426-FBD6-E111-BE16-00155D130A1E";
                public const string ApplicationItemCaption = "0844E426-FBD6-E111-BE16-00155D130A1E";
            }
        }


        public static class CmsTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static CmsTypes()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// Mostly the CmsListTypes.Constants ids under English or regrouped names;
                /// MuziekTrackList and AttendeeTag are lower-case copies, and ADEConferences has a
                /// value of its own.
                /// </summary>
                public const string Icons = "E728102E-FBD6-E111-BE16-00155D130A1E";
                public const string IconBackgrounds = "B874C7A5-B586-4ED9-9275-69F2A70BE88D";
                public const string IconTypes = "0129102E-FBD6-E111-BE16-00155D130A1E";
                public const string BackgroundImages = "EA28102E-FBD6-E111-BE16-00155D130A1E";
                public const string TopImages = "0029102E-FBD6-E111-BE16-00155D130A1E";
                public const string Standard = "F728102E-FBD6-E111-BE16-00155D130A1E";
                public const string Vissoorten = "F228102E-FBD6-E111-BE16-00155D130A1E";
                public const string Visrecepten = "F328102E-FBD6-E111-BE16-00155D130A1E";
                public const string Gerechttypen = "F428102E-FBD6-E111-BE16-00155D130A1E";
                public const string Bereidingstijden = "F528102E-FBD6-E111-BE16-00155D130A1E";
                public const string LocatieTypes = "FF28102E-FBD6-E111-BE16-00155D130A1E";
                public const string Locaties = "E628102E-FBD6-E111-BE16-00155D130A1E";
                public const string Albums = "FB28102E-FBD6-E111-BE16-00155D130A1E";
                public const string Tracklist = "FC28102E-FBD6-E111-BE16-00155D130A1E";
                public const string Muziek = "FE28102E-FBD6-E111-BE16-00155D130A1E";
				public const string MuziekTrackList = "6acb8234-5e7d-45d8-9be4-fc056ac8ecc6";
				public const string Pushberichten = "31372D42-CBFF-4E8A-9108-58A97DCDA6E3";
                public const string PushberichtenCategorien = "14F49354-B0EF-4481-A172-BC545FA5D708";
                public const string CrawlerImages = "EC28102E-FBD6-E111-BE16-00155D130A1E";
                public const string Video = "33C9399D-C268-4796-8460-18989002057E";
                public const string Foto = "E328102E-FBD6-E111-BE16-00155D130A1E";
                public const string ADECategory = "8E981395-B708-E211-B5B0-00155D130A1E";
                public const string ADELocation = "8F981395-B708-E211-B5B0-00155D130A1E";
                public const string ADEEvent = "958CDDA2-BE08-E211-B5B0-00155D130A1E";
                /// <summary>
                /// Differs from CmsListTypes.Constants.ADEConference, while ADECategory,
                /// ADELocation and ADEEvent above equal their CmsListTypes namesakes.
                /// </summary>
                public const string ADEConferences = "A0328EF5-9409-E211-B5B0-00155D130A1E";
                public const string FloorplanLocations = "57AB73C3-BB03-431E-A36A-3BBAA9D45A0E";
                public const string PromotiedagenDeelnemers = "F9EB35D9-CABD-4DDC-BD5D-C9A79F6D06A9";
                public const string Entity = "58283781-2C1C-E211-B5B0-00155D130A1E";
                public const string Activiteiten = "E928102E-FBD6-E111-BE16-00155D130A1E";
                public const string VotingAnswer = "C71D8B7B-5A2A-4C78-9213-247020241161";
                public const string VotingAnswerOptions = "EC75FF78-A99A-4315-BC78-337FD237DFD9";
                public const string VotingQuestionList = "C8550C5E-73CE-4621-86D5-6203D90907B9";
                public const string VotingQuestion = "51458848-2A91-4396-9F7D-629A55F58000";
                public const string VotingAnswerSet = "D4CAAB3A-2DFB-40B0-8961-6DE2648484BE";
                public const string VotingQuestionType = "1C3366FF-F18E-41BC-9023-86B909F4A612";
                public const string Producten = "E428102E-FBD6-E111-BE16-00155D130A1E";
                public const string Personen = "E528102E-FBD6-E111-BE16-00155D130A1E";
                public const string FAQ = "F628102E-FBD6-E111-BE16-00155D130A1E";
                public const string Link = "0229102E-FBD6-E111-BE16-00155D130A1E";
                public const string Intro = "0815E5BA-E903-430E-9FAE-C1A8CBB24CD6";
                public const string LoyaltyCardCampaign = "73190727-7F4F-41FB-97DB-DA855E65C5AB";
                public const string LoyaltyCardCoupon = "A33DA82D-BF6D-4717-8518-F9113BDD3889";
                public const string News = "B64ECEDF-7816-4176-A771-9CE1B52146FF";
                /// <summary>
                /// A lower-case copy of CmsListTypes.Constants.AttendeeTag; ordinal string equality
                /// between the two is false.
                /// </summary>
                public const string AttendeeTag = "c6196bc7-af04-e311-8fe9-00155d130a1e";
                public const string Appointment = "CE4070FC-196B-E411-B998-00155D130A1E";
                public const string AppointmentType = "E608DFA3-7CAC-41F0-8876-2AE069A08A19";
                public const string AppointmentLocation = "BA306624-1A6B-E411-B998-00155D130A1E";
                public const string AppointmentResource = "0EAF971A-1A6B-E411-B998-00155D130A1E";
                public const string AppointmentResourceAvailability = "89DE6D06-1A6B-E411-B998-00155D130A1E";
                public const string AppointmentResourceType = "09045A2F-1A6B-E411-B998-00155D130A1E";
                public const string AppointmentResourceService = "8F0F0B0F-1A6B-E411-B998-00155D130A1E";
            }
        }

        public static class DataProviders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static DataProviders()
            {
            }

            public static class Constants
            {
                /// <summary>
                /// All lower case; the like and comment provider ids here are a set apart from the
                /// LikeProvider and CommentProvider property ids in PropertyDefinitions.Constants.
                /// </summary>
                public const string PelvedorLikesCountProvider = "9ff85eac-cbbf-11e3-80bc-00155d130a43";
                public const string PelvedorLikeProvider = "f9d86cdb-cc74-11e3-80bc-00155d130a43";
                public const string PelvedorLikeDeleteProvider = "1ef056c8-cc75-11e3-80bc-00155d130a43";
                public const string PelvedorLikedByUserProvider = "98c7a621-cc74-11e3-80bc-00155d130a43";
                public const string PelvedorCommentsCountProvider = "d7efd565-d054-11e3-80bc-00155d130a43";
                public const string PelvedorCommentsGetProvider = "e47885ba-cfa7-11e3-9c98-001c42f3a5cb";
                public const string PelvedorCommentsPostProvider = "f6d4a58a-cfa9-11e3-9c98-001c42f3a5cb";
                public const string PelvedorCommentsPutProvider = "886b9d28-cfac-11e3-9c98-001c42f3a5cb";
                public const string PelvedorCommentsDeleteProvider = "2b89de78-cfac-11e3-9c99-001c42f3a5cb";
            }
        }

        public static class ServiceProviders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static ServiceProviders()
            {
            }

            public static class Constants
            {
                public const string PelvedorApi = "0dee0690-ceb1-11e3-80bc-00155d130a43";
            }
        }

        public static class ApplicationItems
        {
            /// <summary>
            /// A second non-static Blue with a public constructor, like Applications.Blue; it holds
            /// only two data-provider ids and no instance data.
            /// </summary>
            public class Blue
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public Blue()
                {
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                static Blue()
                {
                }

                public static class Constants
                {
                    /// <summary>
                    /// Differs from Applications.Blue.Constants.Course; the course block id and
                    /// this data-provider id are separate values.
                    /// </summary>
                    public const string CourseDataProviderId = "4BD3EB8C-44C6-11E4-80BE-00155D130A43";
                    public const string SinglePlatformDataProviderId = "8792b3bc-f58c-11e5-80e1-00155d130a43";
                }
            }
        }

        #region Enums

        /// <summary>
        /// Byte codes, not GUID strings. The group codes use 0x00 to 0x06 and then 0x62 and 0x63,
        /// so none of them collides with the Actions codes, which run from 0x07 to 0x16.
        /// </summary>
        public static class ActionGroups
        {
            public const byte InApp = 0x00;
            public const byte Youtube = 0x01;
            public const byte Facebook = 0x02;
            public const byte Twitter = 0x03;
            public const byte Mail = 0x04;
            public const byte Functionality = 0x05;
			public const byte Update = 0x06;
            /// <summary>
            /// 0x62 is 98 and 0x63 is 99, leaving 0x07 to 0x61 free between the groups; Actions
            /// takes 0x07 to 0x16 from that gap.
            /// </summary>
            public const byte Pushmessage = 0x62;
            public const byte Website = 0x63;
        }

        public static class Actions
        {
            /// <summary>
            /// Starts at 0x07, right after the last low group code (Update, 0x06), and continues to
            /// Send at 0x16, which is 22.
            /// </summary>
            public const byte Usage = 0x07;
            public const byte ViewCmsContentItem = 0x08;
            public const byte ListenMusic = 0x09;
            public const byte ViewVideo = 0x0A;
            public const byte ClickBuy = 0x0B;
            public const byte Share = 0x0C;
            public const byte Like = 0x0D;
            public const byte Comment = 0x0E;
            public const byte UserAdd = 0x0F;
            public const byte ShowRoute = 0x10;
            public const byte URL = 0x11;
            /// <summary>
            /// The leading zero in 0x012 changes nothing: C# reads it as 0x12, which is 18,
            /// following Comment's 0x0E (14) and preceding Redirect's 0x13 (19).
            /// </summary>
            public const byte Follow = 0x012;
            public const byte Redirect = 0x13;
			public const byte Store = 0x14;
			public const byte Open = 0x15;
            public const byte Send = 0x16;
        }

        /// <summary>
        /// Values are spaced out rather than consecutive: 0, 1, 2, then 10, 20, 25, 30, 40.
        /// Comparisons work on these numbers, so level &gt;= AuthorizationLevel.Manager holds for
        /// Manager (25), Boss (30) and PelveDor (40), but not for Employee (20).
        /// default(AuthorizationLevel) is Unauthorized.
        /// </summary>
        public enum AuthorizationLevel
        {
            Unauthorized = 0x00,
            Authorized = 0x01,
            Upgraded = 0x02,
            Customer = 10,
            Employee = 20,
            Manager = 25,
            Boss = 30,
            PelveDor = 40
        }

        /// <summary>
        /// Pie is the zero member, so default(ChartType) and an unassigned ChartType field read as
        /// Pie.
        /// </summary>
        public enum ChartType
        {
            Pie = 0x00,
            Bar = 0x01,
            Column = 0x02,
            Scatter = 0x03
        }

        /// <summary>
        /// Inside Environment, CommentProvider names this enum, while
        /// Widgets.Constants.CommentProvider is a string id; the two are unrelated. Custom is the
        /// zero member and therefore the default.
        /// </summary>
        public enum CommentProvider
        {
            Custom = 0x00,
            PelveDor = 0x01,
            Facebook = 0x02,
			Livefyre = 0x03,
			WordPress = 0x04
        }

        /// <summary>
        /// No member has the value 0, so default(ContentLockType), or an unset field of this type,
        /// is a value with no name; ToString() on it gives "0". It is the only internal enum in the
        /// region, usable only within this assembly like the others.
        /// </summary>
        internal enum ContentLockType
        {
            Password = 0x01,
            InAppPurchase = 0x02,
            GpsLocation = 0x03,
            AuthorizationLevel = 0x04,
            QRCode = 0x05,
            LoyaltyScan = 0x06,
            PinCode = 0x07,
            UserGroups = 0x08
        }

        /// <summary>
        /// Json is the zero member, so an unset value means Json.
        /// </summary>
        public enum ContentTypeBody
        {
            Json = 0x00,
            FormUrlEncoded = 0x01
        }

        /// <summary>
        /// Twenty-six members over 0 to 26 with 24 unused: THB is 23 and SRD 25, so (Currency)24 is
        /// an unnamed value and Enum.IsDefined(typeof(Currency), 24) is false. USD is 6, not 0;
        /// default(Currency) is AUD.
        /// </summary>
        public enum Currency
        {
            AUD = 0,
            CAD = 1,
            CHF = 2,
            CZK = 3,
            DKK = 4,
            EUR = 5,
            USD = 6,
            GBP = 7,
            HKD = 8,
            HUF = 9,
            ILS = 10,
            JPY = 11,
            MXN = 12,
            NOK = 13,
            NZD = 14,
            PLN = 15,
            SEK = 16,
            SGD = 17,
            BRL = 18,
            RUB = 19,
            MYR = 20,
            TRY = 21,
            TWD = 22,
            THB = 23,
            /// <summary>
            /// The skipped 24 means member count and highest value no longer agree: 26 members,
            /// highest value 26.
            /// </summary>
            SRD = 25,
            PHP = 26
        }

        /// <summary>
        /// List is 0 and the default; the eight views take consecutive values up to Pager at 7.
        /// </summary>
        public enum DataListView
        {
            List = 0,
            Map = 1,
            Calendar = 2,
            Graph = 3,
            Distance = 4,
            CoverFlow = 5,
            JavaScript = 6,
            Pager = 7
        }
        /// <summary>
        /// Member names are the upper-case method names, so DataProviderMethod.PATCH.ToString()
        /// gives "PATCH". GET is 0 and therefore the default.
        /// </summary>
        public enum DataProviderMethod
        {
            GET = 0x00,
            POST = 0x01,
            PUT = 0x02,
            DELETE = 0x03,
            PATCH = 0x04,
            HEAD = 0x05
        }

        /// <summary>
        /// BlueBlockDataSource is the zero member and the default.
        /// </summary>
        public enum DataSourceType
        {
            BlueBlockDataSource = 0x00,
            ChildWidgetDataSource = 0x01,
            SemiDataSource = 0x02,
            WidgetDataSource = 0x03
        }

        /// <summary>
        /// Starts at 1, so the zero value is unnamed; Username is 1 and Hashtag 2.
        /// </summary>
        public enum DatasourceTwitter
        {
            Username = 0x01,
            Hashtag = 0x02
        }

        /// <summary>
        /// Starts at 1 with PelveDor, so default(EventDataSource) is an unnamed 0 rather than any
        /// listed source.
        /// </summary>
        public enum EventDataSource
        {
            PelveDor = 0x01,
            BandsInTown = 0x02,
            LastFM = 0x03,
            Facebook = 0x04,
            GoogleCalendar = 0x05
        }

        /// <summary>
        /// A single member, LinkedIn, with value 1; 0 is unnamed.
        /// </summary>
        public enum ExternalProviderId
        {
            LinkedIn = 0x01
        }

        /// <summary>
        /// Ten providers numbered 0 to 9 without gaps; OrdrIn is the default, and Other sits at 6
        /// between named providers rather than at the end.
        /// </summary>
        public enum FoodOrderingProvider
        {
            OrdrIn = 0x00,
            GrubHub = 0x01,
            OnlineOrdering = 0x02,
			Eat24Hours = 0x03,
			Seamless = 0x04,
            Onosys = 0x05,
            Other = 0x06,
			Thuisbezorgd = 0x07,
			JustEat = 0x08,
			DeliveryDotCom = 0x09
        }

        /// <summary>
        /// List is 0 and the default, Detail is 1.
        /// </summary>
        public enum LayoutTarget
        {
            List = 0x00,
            Detail = 0x01
        }

        /// <summary>
        /// Plain name strings, not ids; the simulator name begins with a dot, so it compares equal
        /// only to text that includes that dot.
        /// </summary>
        public static class LiveView
        {
            public const string SimulatorName = ".simulator";
            public const string UnKnowUser = "unknownuser";
        }

        /// <summary>
        /// Numbers do not match SocialProvider's: Facebook is 2 here and 0 there, LinkedIn 1 here
        /// and 3 there. Casting across, (SocialProvider)(int)LoginProvider.Facebook gives
        /// SocialProvider.YouTube, so converting between the two enums needs a mapping by name.
        /// 0x0A is 10 and 0x0B is 11.
        /// </summary>
        public enum LoginProvider
        {
			PelveDor = 0x00,
			LinkedIn = 0x01,
			Facebook = 0x02,
			Twitter = 0x03,
			GooglePlus = 0x04,
            SalesForce = 0x05,
            Gigya = 0x06,
            Custom = 0x07,
            LinkedInPersonal = 0x08,
			YouTube = 0x09,
            Instagram = 0x0A,
			Pinterest = 0x0B
		}

        /// <summary>
        /// Success is 0, so default(LoginResult) and an unassigned LoginResult read as Success;
        /// Cancelled stands apart at 99, with Failed, PendingVerification, UserIsBlocked and
        /// PendingPasswordReset at 1 to 4.
        /// </summary>
        public enum LoginResult
        {
			Cancelled = 99,
			Failed = 0x01,
			Success = 0x00,
			PendingVerification = 0x02,
			UserIsBlocked = 0x03,
			PendingPasswordReset = 0x04
		}

        /// <summary>
        /// Eighteen lookup kinds numbered 0 to 17 without gaps; 0x10 is 16 and 0x11 is 17. Country
        /// is the default.
        /// </summary>
        public enum LookupType
        {
            Country = 0x00,
            CountryCode = 0x01,
            Region = 0x02,
            CountryLatLong = 0x03,
            State = 0x04,
            AvailableLanguages = 0x05,
            DomainRegistrationAttribute = 0x06,
            InvoiceStates = 0x07,
            MetricProvider = 0x08,
            Metric = 0x09,
            Language = 0x0A,
            Timezone = 0x0B,
            Fonts = 0x0C,
            CommercelyTemplates = 0x0D,
            CommercelyDetailTemplates = 0x0E,
            StoreProducts = 0x0F,
            MarketplaceApplicationCategory = 0x10,
            MarketplaceApplicationComponentType = 0x11
        }

        /// <summary>
        /// Starts at 1 with PelveDor, so the zero value is unnamed.
        /// </summary>
        public enum MusicDataSource
        {
            PelveDor = 0x01,
            SoundCloud = 0x02,
            MediaRss = 0x03
        }

		/// <summary>
		/// Here PelveDor is 0 and the default, unlike EventDataSource and MusicDataSource, where
		/// PelveDor is 1.
		/// </summary>
		public enum NewsletterProvider
		{
			PelveDor = 0x00,
			MailChimp = 0x01,
			Rpc = 0x02
		}

		/// <summary>
		/// Numbered from 0x64, which is 100: Manual 100, Facebook 101, GooglePlaces 102. No member
		/// is 0, so an unset value has no name.
		/// </summary>
		public enum OpeningHoursDataSource
		{
			Manual = 0x64,
			Facebook = 0x65,
			GooglePlaces = 0x66
		}

		/// <summary>
		/// Matched as exact strings, so "ios" or "IOS" does not equal iOS; Android holds the
		/// two-word value "Android Unix", and Html is lower case.
		/// </summary>
		public static class OperatingSystems
        {
            public const string iOS = "iOS";
            public const string Android = "Android Unix";
            public const string WindowsPhone = "Win32NT";
			public const string Html = "html";
        }

		/// <summary>
		/// Starts at 1, so default(PaymentProvider) is an unnamed 0 rather than PayPal.
		/// </summary>
		public enum PaymentProvider
		{
			PayPal = 0x01,
			Stripe = 0x02,
			Manual = 0x03
		}

        /// <summary>
        /// Spaced 0, 10, 100: a value such as 5 or 50 has no name. OpenTable is 0 and the default.
        /// </summary>
        public enum ReservationProvider
        {
            OpenTable = 0,
			SeatMe = 10,
            Other = 100
        }

        public static class SaasyCouponCodes
        {
            public const string PelvedorGift = "PELVEDORGIFT-KJNDTEOWPLQQMBS";
            public const string SolneRio = "SOLNERIO-HASWIPKGFTQBVCF";
            public const string Reseller = "RESELLER-30-GYEKJTKHDKMLPWQ";
        }

        /// <summary>
        /// Nine kinds numbered 0 to 8 without gaps; OAuth1 is the default.
        /// </summary>
        public enum ServiceProviderType
        {
            OAuth1 = 0x00,
            OAuth2 = 0x01,
            SalesForce = 0x02,
            Custom = 0x03,
            Basic = 0x04,
            StaticLogin = 0x05,
			OAuth1OneLegged = 0x06,
			SHA1Signature = 0x07,
			NoAuthentication = 0x08
        }

        /// <summary>
        /// The first five values run 0 to 4, the rest are powers of two from 0x10 (16) to 0x200
        /// (512), then Pinterest at 0x201 (513). Bitwise tests give wrong answers: Twitter |
        /// YouTube is 3, which is LinkedIn, and (Pinterest &amp; GooglePlusPersonal) != 0 is true.
        /// Facebook is the default.
        /// </summary>
        public enum SocialProvider
        {
            Facebook = 0x00,
            Twitter = 0x01,
            YouTube = 0x02,
            LinkedIn = 0x03,
            GoogleAnalytics = 0x04,
            Instagram = 0x10,
            LinkedInPersonal = 0x20,
            FacebookPersonal = 0x40,
			Yelp = 0x80,
			GooglePlus = 0x100,
            GooglePlusPersonal = 0x200,
			/// <summary>
			/// 0x201 is 513, one more than GooglePlusPersonal (0x200, 512), not the next power of
			/// two.
			/// </summary>
			Pinterest = 0x201
        }

        /// <summary>
        /// Starts at 1, so 0 is unnamed; the four kinds take 1 to 4.
        /// </summary>
        public enum TranslationType
        {
            ApplicationItemFieldValue = 0x01,
            ApplicationItemPropertyValue = 0x02,
            MobileResource = 0x03,
            CmsListItemFieldValue = 0x04
        }
        /// <summary>
        /// Widget names as plain strings, matched exactly; several values differ from their member
        /// names, so code that matches widget names must use the values.
        /// </summary>
        public static class WidgetNames
        {
            /// <summary>
            /// NavigationRoot and Menu further down hold the same text, "Menu", so a switch can
            /// carry only one of them as a case label.
            /// </summary>
            public const string NavigationRoot = "Menu";
            public const string Application = "Application";
            public const string AppInfo = "AppInfo";
            public const string Information = "Information";
            /// <summary>
            /// ITunes holds "iOS", the same text as OperatingSystems.iOS; the two constants live in
            /// different roles and compare equal only as strings.
            /// </summary>
            public const string ITunes = "iOS";
            public const string GooglePlay = "GooglePlay";
            public const string WindowsPhone = "WindowsPhoneNew";
            /// <summary>
            /// Examples of value and member name differing: Locations holds "Locaties", Urls
            /// "Link", DataList "Lijst" and Music "Muziek".
            /// </summary>
            public const string Locations = "Locaties";
            public const string Urls = "Link";
            public const string UrlsNew = "Link2";
            public const string Personen = "Personen";
            public const string Producten = "Producten";
            public const string FAQ = "FAQ";
            public const string Wizard = "Wizard";
            public const string EntityListWizardPage = "EntityListWizardPage";
            public const string EntityDetailWizardPage = "EntityDetailWizardPage";
            public const string CustomWizardPage = "CustomWizardPage";
            public const string Menu = "Menu";
            public const string Music = "Muziek";
            public const string ListView = "ListView";
            public const string DashboardView = "DashboardView";
            public const string DetailView = "DetailView";
            public const string DetailListView = "DetailListView";
            public const string DetailForm = "DetailForm";
            public const string CustomView = "CustomView";
            public const string DataList = "Lijst";
            public const string AgendaView = "AgendaView";
            public const string Toolbar = "Toolbar";
            public const string ToolbarButton = "ToolbarButton";
            public const string ReportViewer = "ReportViewer";
            public const string ReportDesigner = "ReportDesigner";
            public const string Discography = "Discografie";
            public const string Contact = "Contact";
            public const string Twitter = "Twitter";
            public const string Facebook = "Facebook";
            public const string Video = "Video";
            public const string ListDetail = "LijstDetail";
            public const string Screen = "Screen";
            /// <summary>
            /// Foto holds "Foto2", not "Foto".
            /// </summary>
            public const string Foto = "Foto2";
            public const string FotoFlickrDataSource = "FotoFlickrDataSource";
            public const string FotoPicasaDataSource = "FotoPicasaDataSource";

            public const string VideoYouTubeChannelDataSource = "VideoYouTubeChannelDataSource";
            public const string VideoVimeoChannelDataSource = "VideoVimeoChannelDataSource";
            public const string VideoLosseVideosDataSource = "VideoLosseVideosDataSource";
            public const string Shake = "Shake";
            public const string Messages = "Messages";
            public const string WebPage = "WebPage";
			public const string StoreDesigner = "StoreDesigner";
			public const string FoodOrdering = "FoodOrdering";
			public const string Newsletter = "Newsletter";
			public const string IBeacon = "IBeacon";
			public const string Appointments = "Appointments";
			public const string Reviews = "Reviews";
			public const string DuckHunt = "DuckHunt";
			public const string Chat = "Chat";
			public const string Reservation = "Reservation";
			public const string GooglePlus = "GooglePlus";
			/// <summary>
			/// Two leading underscores with nothing before them; the names below add a widget
			/// prefix before the same double underscore.
			/// </summary>
			public const string UserRegistrationChangePassword = "__UserRegistrationChangePassword";
			public const string UserRegistrationForgotPassword = "__UserRegistrationForgotPassword";
			/// <summary>
			/// Built as widget name, "__", sub-name: "Chat__AvailableUsers" starts with
			/// WidgetNames.Chat.
			/// </summary>
			public const string AvailableChatUsers = "Chat__AvailableUsers";
            /// <summary>
            /// Each appointment name is WidgetNames.Appointments ("Appointments") plus "__" plus a
            /// sub-name, e.g. "Appointments__AvailableTimeSlots" for the free time slots.
            /// </summary>
            public const string AppointmentTypes = "Appointments__AppointmentTypes";
            public const string AppointmentResources = "Appointments__AppointmentResources";
            public const string AppointmentAvailableTimeSlots = "Appointments__AvailableTimeSlots";
            public const string AppointmentScheduleAppointment = "Appointments__ScheduleAppointment";
			public const string SpotifyTrackList = "SpotifyTrackList";
			public const string DiscographyTrackList = "DiscographyTrackList";
			public const string Spotify = "Spotify";
			public const string Events = "Events";
            public const string Pdf = "PDF";
            public const string Login = "Login";
        }

		/// <summary>
		/// Property names, not ids; several members share a value, so the member name does not tell
		/// which widget a value belongs to.
		/// </summary>
		public static class WidgetPropertyNames
		{
			public const string BackgroundImage = "BackgroundImage";
			public const string BackgroundImage2 = "BackgroundImage2";
            public const string OriginalApplicationId = "OriginalApplicationId";
            public const string EntityId = "EntityId";
			public const string EntityDetailLayout = "EntityDetailLayout";
			public const string AppSiteName = "AppSiteName";
			public const string DataTypeId = "DataTypeId";
			public const string ModelAssemblyName = "ModelAssemblyName";
			public const string ModelClassName = "ModelClassName";
			public const string ModuleName = "ModuleName";
			public const string AssemblyName = "AssemblyName";
			public const string ClassName = "ClassName";
			public const string ServerAssemblyName = "ServerAssemblyName";
			public const string ServerClassName = "ServerClassName";
            public const string DetailPosition = "DetailPosition";
            public const string DetailPaneSize = "DetailPaneSize";
			public const string ShowBorder = "ShowBorder";
			public const string QueryFilter = "QueryFilter";
			public const string ServerValidationClassName = "ServerValidationClassName";
			public const string ServerValidationAssemblyName = "ServerValidationAssemblyName";
            public const string Command = "Command";
            public const string ColumnsDefinition = "ColumnsDefinition";
            public const string RowsDefinition = "RowsDefinition";
            /// <summary>
            /// The Grid names carry a "Grid." prefix in the string itself, so "Grid.ColumnIndex"
            /// must be matched whole; Width has no prefix.
            /// </summary>
            public const string ColumnIndex = "Grid.ColumnIndex";
            public const string RowIndex = "Grid.RowIndex";
            public const string ColumnSpan = "Grid.ColumnSpan";
            public const string RowSpan = "Grid.RowSpan";
			public const string IsVisible = "Grid.IsVisible";
			public const string Margin = "Grid.Margin";
			public const string Width = "Width";

			public const string WizardPageCaption = "Wizard.PageCaption";
			public const string WizardPageDescription = "Wizard.PageDescription";
			public const string WizardDataProviderClassName = "Wizard.DataProviderClassName";
			public const string WizardProviderAssemblyName = "Wizard.DataProviderAssemblyName";
            public const string WizardPageBreadcrumb = "Breadcrumb";
            public const string WizardPagePageInfo = "PageInfo";
            public const string WizardPagePageTitle = "PageTitle";
            public const string WizardPagePropertyValue = "Value";

            public const string FotoLastCmsUpdate = "LastCmsUpdate";
            public const string FotoShowAlbums = "ShowAlbums";
            public const string FotoMailAdressAfterAdd = "MailAdressAfterAdd";

            public const string FlickrFolder = "Folder";
            public const string FlickrIsAlbum = "IsAlbum";
            public const string FlickrIsLive = "IsLive";

            public const string Screenshot = "Screenshot";
            public const string Splashscreen = "Splashscreen";
            public const string SplashscreenIPhone5 = "SplashscreenIPhone5";
            public const string SplashscreenIPhone6 = "SplashscreenIPhone6";
            public const string SplashscreenIPhone6Plus = "SplashscreenIPhone6Plus";
            public const string SplashscreenIPhoneX = "SplashscreenIPhoneX";
            public const string SplashscreenIPadPortrait = "iPadSplashPortrait";
            public const string SplashscreenIPadLandscape = "iPadSplashLandscape";
            public const string AnimatingSplashScreen = "AnimatingSplashScreen";

            public const string IsIPadEnabled = "EnableiPad";
            public const string TitleImage = "TitleImage";
            public const string QrCode = "QRCode";
			public const string DownloadUrl = "DownloadURL";
			public const string PrimaryAppStoreCategory = "PrimaireCategorie";
			public const string AppleId = "AppleID";

			public const string Description = "Omschrijving";
			public const string ShortDescription = "KorteOmschrijving";

			public const string RssUrl = "Url";

			public const string AppleCertificate = "AppleCertificate";

            public const string GoogleAnalytics = "googleanalytics";
			public const string GoogleAPIKey = "GoogleAPIKey";
			public const string GoogleProjectId = "GoogleProjectId";

			public const string YoutubeUrl = "Url";
            public const string YoutubeUsername = "Username";
			public const string VimeoUrl = "Url";
			public const string VimeoUsername = "Username";
			public const string UStreamUrl = "Url";
			public const string FacebookAccount = "Account";
            public const string FacebookCommentWeergave = "CommentWeergave";

			public const string TwitterUser = "User";
			public const string TwitterHash = "Hash";

			public const string ActiviteitenSearchPhrase = "SearchPhrase";
			public const string ActiviteitenGoogleCalendarId = "gcalenderid";
			public const string MuziekSearchPhrase = "iTunesSearchPhrase";
			/// <summary>
			/// "URL" in upper case, while the other Url names hold "Url"; an ordinal comparison
			/// tells the two apart.
			/// </summary>
			public const string MuziekUrl = "URL";
			public const string MuziekUser = "User";
			/// <summary>
			/// The three data-source names contain a space, e.g. "datasource music", and are lower
			/// case.
			/// </summary>
			public const string MuziekDataSource = "datasource music";
			public const string FotoDataSource = "datasource foto";
			public const string ActiviteitenDataSource = "datasource events";

            public const string SpringboardTitle = "SpringboardTitel";

            public const string IOSPhoneNumber = "PhoneNumber";
            public const string IOSSupportURL = "SupportURL";
            public const string IOSFirstName = "FirstName";
            public const string IOSCopyright = "Copyright";
            public const string IOSEmail = "Email";

            public const string GoogleFeaturedImage = "FunctieAfbeelding";

            /// <summary>
            /// The member name starts lower case, but its value "CurrencySelector" is capitalized.
            /// </summary>
            public const string currencySelector = "CurrencySelector";
			public const string WP8PrivacyPolicyUrl = "PrivacyPolicyUrl";
			public const string WP8WebSite = "WebSite";
			public const string WP8Copyright = "Copyright";

            public const string FirebaseProjectId = "FirebaseProjectId";
            public const string FirebaseServerKey = "FirebaseServerKey";
            public const string FirebaseServicesJson = "FirebaseServicesJson";
        }

        #endregion Enums

        /// <summary>
        /// The folder of the installed applications' files; the base of their relative addresses.
        /// </summary>
        internal static string LocalPath
        {
            // Read through the context service on every access, so it reflects the context in
            // place at that moment; the path is never cached.
            get { return Services.ContextService.Context.InstallationPath; }
        }

        /// <summary>
        /// The folder where downloaded HTML pages are kept; made on first use.
        /// </summary>
        internal static string LocalHTMLCacheFolder
        {
            get
            {
                // Path.Combine joins the parts with the platform separator: an installation path
                // of /app gives /app/Cache/HTML. A null LocalPath makes Path.Combine throw
                // ArgumentNullException.
                var folder = System.IO.Path.Combine(LocalPath, "Cache", "HTML");
                // CreateDirectory also creates a missing Cache parent and does nothing when the
                // folder already exists; it runs on every read, not only the first, so a folder
                // removed in between is made again.
                System.IO.Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Logs an error of the named logger in the given context.
        /// </summary>
        internal static void LogError(string logger, string context, string message)
        {
            // The composite format places the three arguments as logger.context: message, so
            // logger "Sync", context "Load" and message "timed out" give "Sync.Load: timed out",
            // logged under MessageType.Service.
            Debug.LogError(Services.MessageType.Service, "{0}.{1}: {2}", logger, context, message);
        }

        /// <summary>
        /// Asks the account service to send the user of the address a new password, with a progress
        /// notice when asked, and tells the user whether it was sent. Gives whether it was.
        /// </summary>
        internal static async System.Threading.Tasks.Task<bool> ForgotPasswordAsync(DataModel.ApplicationUser applicationUser, bool showLoadingIndicator)
        {
            // Fetched once, before the await, so the same strings object supplies both the
            // progress text and the texts of the later alert.
            var strings = Services.IOS.LocalizedStrings.Instance;
            // Stays null when no indicator is wanted; the main-thread block below checks for null
            // before dismissing.
            UIKit.UIAlertView progress = null;
            if (showLoadingIndicator)
            {
                // Built with an empty title and no buttons at all, so the user cannot close it;
                // only the dismissal below removes it. UIKit views must be created and shown on
                // the main thread, so with showLoadingIndicator true this method has to be called
                // from that thread.
                progress = new UIKit.UIAlertView("", strings.GetString("ForgotPasswordSending"), null, null, null);
                progress.Show();
            }
            // The account service is resolved from the service locator on each call and given only
            // the user's email address; its bool result picks the message. Control returns to the
            // caller at this await until the request completes.
            var sent = await IoC.ServiceLocator.Get<Services.IApplicationUserAccountService>().ResetPasswordAsync(applicationUser.EmailAddress);
            // InvokeOnMainThread puts both the dismissal and the result alert on the UI thread,
            // whatever thread the code after the await runs on.
            UIKit.UIApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                // Index 0 only closes the view here, with animation, since the progress alert has
                // no buttons to click.
                if (progress != null)
                    progress.DismissWithClickedButtonIndex(0, true);
                // The key is ForgotPasswordMessage when the reset was sent and
                // ForgotPasswordFailedMessage when not; the localized Ok title becomes the cancel
                // button that closes this alert.
                new UIKit.UIAlertView("", strings.GetString(sent ? "ForgotPasswordMessage" : "ForgotPasswordFailedMessage"), null, strings.GetString("Ok")).Show();
            });
            // The caller gets the same outcome the alert reports, so it can act on success or
            // failure without re-reading anything.
            return sent;
        }

        /// <summary>
        /// The navigation the app shows its pages in.
        /// </summary>
        internal static UIKit.UINavigationController ViewController
        {
            get { return UIManager.CurrentNavigationController; }
        }

        /// <summary>
        /// What the screens of the app share while it runs.
        /// </summary>
        public static SharedEnvironment SharedEnvironment { get; } = new SharedEnvironment();

        /// <summary>
        /// What an application item's settings say about the way its screen looks.
        /// </summary>
        internal static class ApplicationItem
        {
            /// <summary>
            /// The item's settings whose names end in "_color" and the like, as its designer fixed
            /// them, by name.
            /// </summary>
            internal static Dictionary<string, string> GetFixedProperties(Pelvedor.ApplicationItem item)
            {
                // Inside Environment the nested class ApplicationItem hides
                // Pelvedor.ApplicationItem, which is why the parameter type is written in full
                // here and in the two methods below.
                var properties = new Dictionary<string, string>();
                // Only these two names are read; any other color setting on the item is not
                // copied. The null check on item sits inside the loop, so a null item runs the
                // loop twice, adds nothing and yields an empty dictionary. The indexer is read
                // twice per name, once to test and once to store.
                foreach (var name in new[] { "password_bg_color", "password_field_color" })
                    if (item != null && item[name] != null)
                        properties[name] = item[name];
                // A new dictionary per call, so callers may change it without touching the item.
                // Example: password_bg_color set and password_field_color unset give one entry,
                // keyed password_bg_color.
                return properties;
            }

            /// <summary>
            /// How the item's password field shows its text (setting "PasswordStyle"); dotted by
            /// default.
            /// </summary>
            internal static StaticResources.PasswordStyle GetPasswordStyle(Pelvedor.ApplicationItem item)
            {
                // The setting is looked up by its plain name "PasswordStyle", whereas
                // IsMapViewEnabled below looks its setting up by id.
                StaticResources.PasswordStyle style;
                // TryParse ignores case, so "dotted" and "DOTTED" both parse; a null item or a
                // value that fails to parse gives Dotted. A numeric string such as "7" parses to
                // (PasswordStyle)7 even when no member has that value, so the result can lie
                // outside the named members.
                return item != null && Enum.TryParse(item["PasswordStyle"], true, out style) ? style : StaticResources.PasswordStyle.Dotted;
            }

            /// <summary>
            /// Whether the item shows a map (its setting IsMapViewEnabled is "true").
            /// </summary>
            internal static bool IsMapViewEnabled(Pelvedor.ApplicationItem item)
            {
                // Only "true" in any letter case counts: "True" gives true, while "1", "yes" or a
                // missing setting give false, since string.Equals with a null first argument
                // returns false.
                return item != null && string.Equals(item[PropertyDefinitions.Constants.DataListIsMapViewEnabled], "true", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
