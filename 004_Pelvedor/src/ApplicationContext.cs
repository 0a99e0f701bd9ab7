using System;
using System.Collections.Generic;
using System.Linq;

using Pelvedor.IoC;
using Pelvedor.Logic;
using Pelvedor.Scripting;
using Pelvedor.Xamarin;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// The running application's context, kept in the service locator.
    /// </summary>
    internal class ApplicationContext
    {
        /// <summary>
        /// The event a page's logic gets when its screen appears.
        /// </summary>
        internal const string OpenedEvent = "Opened";

        /// <summary>
        /// The user the context works for.
        /// </summary>
        internal DataModel.ApplicationUser ActiveUser { get; set; }

        /// <summary>
        /// The service that keeps the CMS lists.
        /// </summary>
        internal static Services.ICMSDataService CMSDataService
        {
            get { return IoC.ServiceLocator.Get<Services.ICMSDataService>(); }
        }

        /// <summary>
        /// The context of the application that runs.
        /// </summary>
        internal static ApplicationContext Current
        {
            get { return IoC.ServiceLocator.Get<ApplicationContext>(); }
        }

        /// <summary>
        /// The currency the shop's prices are shown and paid in: EUR, as the checkout pays.
        /// </summary>
        internal ShopCurrency CurrentCurrency
        {
            get { return new ShopCurrency { CurrencyShopId = GetCurrentCurrencyCode() }; }
        }

        internal string GetCurrentCurrencyCode()
        {
            return Environment.Currency.EUR.ToString();
        }

        /// <summary>
        /// The item or the nearest of the items it is in that is a T; null when none is.
        /// </summary>
        internal T SearchParentForItemTypeAssignableTo<T>(ApplicationItem start) where T : class
        {
            for (var item = start; item != null; item = item.Parent)
                if (item is T)
                    return item as T;
            return null;
        }

        LogicEngine logic;
        bool logicLoaded;
        ScriptEngine script;

        /// <summary>
        /// The application definition that is running.
        /// </summary>
        internal ApplicationInfo Application { get; set; }

        /// <summary>
        /// The item data the application's logic changes (ChangeData, Calculate) and keeps (Save), by name.
        /// </summary>
        internal Dictionary<string, object> Data { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The engine of the application's logic, made from its definition on first use; null when
        /// the application has no logic or its logic cannot be read.
        /// </summary>
        internal LogicEngine Logic
        {
            get
            {
                if (!logicLoaded)
                {
                    logicLoaded = true;
                    var text = Application?.Logic;
                    if (!string.IsNullOrEmpty(text))
                    {
                        try
                        {
                            logic = new LogicEngine(text);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.LogWriteLine("The application's logic cannot be read: {0}", ex.Message);
                        }
                    }
                }
                return logic;
            }
        }

        /// <summary>
        /// The script engine the screens hand their events to; it runs them through the logic.
        /// </summary>
        internal ScriptEngine Script
        {
            get { return script ?? (script = new ScriptEngine(new Scope(ServiceLocator.Get<CommandHandler>()))); }
        }

        /// <summary>
        /// Runs the Opened event of the page whose screen appeared.
        /// </summary>
        internal void ScreenOpened(string pageName)
        {
            if (Logic == null)
                return;
            Script.ExecuteEvent(pageName, OpenedEvent, null);
        }

        /// <summary>
        /// The navigation the screens are shown in: the key window's root.
        /// </summary>
        internal static UINavigationController Navigation
        {
            get { return UIApplication.SharedApplication?.KeyWindow?.RootViewController as UINavigationController; }
        }

        /// <summary>
        /// The screen of the named page: the one shown in the navigation, else the one built at
        /// launch, else a new one; null when the application has no such page.
        /// </summary>
        internal UIViewController ScreenFor(string pageName)
        {
            var shown = Navigation?.ViewControllers?.OfType<ScreenContainer>().FirstOrDefault(s => s.PageName == pageName);
            if (shown != null)
                return shown;
            object built;
            if (LaunchHelper.Screen != null && LaunchHelper.Screen.TryGetValue(pageName, out built) && built is UIViewController)
                return (UIViewController)built;
            var page = Application?.Pages.OfType<PageItem>().FirstOrDefault(p => p.Name == pageName);
            if (page == null)
                return null;
            var screen = new ScreenContainer(ViewFactory.CreateView(page, Application)) { Title = page.Caption, PageName = page.Name };
            if (LaunchHelper.Screen != null)
                LaunchHelper.Screen[pageName] = screen;
            return screen;
        }

        /// <summary>
        /// Opens the item from the screen on top: that screen shows it as its child.
        /// </summary>
        internal static void NavigateOrPushItem(ApplicationItem item)
        {
            if (item == null)
                return;
            UIViewController top = UIApplication.SharedApplication?.KeyWindow?.RootViewController;
            while (top != null)
            {
                if (top.PresentedViewController != null)
                    top = top.PresentedViewController;
                else if (top is UINavigationController navigation && navigation.TopViewController != null)
                    top = navigation.TopViewController;
                else
                    break;
            }
            var widget = top as WidgetBase;
            if (widget != null)
            {
                widget.ShowChild(item);
                return;
            }
            // A screen that is no widget opens the page the item names over itself.
            var screen = ServiceLocator.Get<ApplicationContext>()?.ScreenFor(item.Name);
            var shown = Navigation;
            if (screen != null && shown != null && !shown.ViewControllers.Contains(screen))
                shown.PushViewController(screen, true);
        }

        /// <summary>
        /// Whether the device is without a network (no interface up, the loopback one included, as the
        /// replacement servers listen there): then the user is told so and true is returned.
        /// </summary>
        internal bool CheckConnection()
        {
            if (System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .Any(n => n.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Down))
                return false;
            UserMessage.ShowWarning("Pelvedor", "No network connection.\nPlease check your internet connection and try again later.");
            return true;
        }

        /// <summary>
        /// The address of a screen (its path under the app, "/ITEM") under the running application:
        /// "/APPLICATION/ITEM".
        /// </summary>
        internal string GetAbsoluteIOSPath(string path)
        {
            var name = Application != null ? Application.Name : null;
            return "/" + (name ?? string.Empty).Trim('/') + "/" + (path ?? string.Empty).TrimStart('/');
        }

        /// <summary>
        /// The first screen of the app's navigation, through which screens are pushed.
        /// </summary>
        internal UIViewController MainController
        {
            get { return Navigation?.ViewControllers?.FirstOrDefault(); }
        }

        /// <summary>
        /// The context of the running application.
        /// </summary>
        internal static ApplicationContext Instance
        {
            get { return ServiceLocator.Get<ApplicationContext>(); }
        }

        /// <summary>
        /// The product the application belongs to.
        /// </summary>
        internal ConfigInfo ConfigInfo { get; } = new ConfigInfo();

        /// <summary>
        /// Set when the user came through a change-password link; the profile page then asks for
        /// the new password.
        /// </summary>
        internal bool IsChangePasswordLink { get; set; }

        /// <summary>
        /// The device and screen the app shows on.
        /// </summary>
        internal UI DisplaySettings
        {
            get { return UI.Instance; }
        }

        /// <summary>
        /// Posted when the signed-in user's details change.
        /// </summary>
        internal const string ApplicationUserDidUpdateNotification = "ApplicationUserDidUpdate";

        /// <summary>
        /// The app's audio service.
        /// </summary>
        internal static Services.IAudioService AudioService
        {
            get { return ServiceLocator.Get<Services.IAudioService>(); }
        }

        /// <summary>
        /// The application in front.
        /// </summary>
        internal static TheApp CurrentApplication
        {
            get { return TheApp.Current; }
        }

        /// <summary>
        /// The navigation the app's screens are shown in.
        /// </summary>
        internal static UINavigationController ApplicationView
        {
            get { return Navigation; }
        }

        static readonly List<UIViewController> orientationLocks = new List<UIViewController>();

        /// <summary>
        /// Keeps the controller's orientation while something is presented over it.
        /// </summary>
        internal static void LockOrientation(UIViewController controller)
        {
            lock (orientationLocks)
                orientationLocks.Add(controller);
        }

        internal static void UnlockOrientation(UIViewController controller)
        {
            lock (orientationLocks)
                orientationLocks.Remove(controller);
        }

        internal static bool IsRetina
        {
            get { return UIScreen.MainScreen.Scale > 1; }
        }

        /// <summary>
        /// Twitter and Facebook need the device's account of the kind; mail a mail account.
        /// </summary>
        internal static bool IsSharingServiceAvailable(amService service)
        {
            switch (service)
            {
                case amService.Twitter:
                case amService.Facebook:
                    var store = new Accounts.ACAccountStore();
                    var type = store.FindAccountType(service == amService.Twitter ? Accounts.ACAccountType.Twitter.ToString() : Accounts.ACAccountType.Facebook.ToString());
                    var accounts = store.FindAccounts(type);
                    return accounts != null && accounts.Length > 0;
                case amService.Mail:
                    return MessageUI.MFMailComposeViewController.CanSendMail;
            }
            return false;
        }

        /// <summary>
        /// The app's service of the type; made on first use.
        /// </summary>
        internal static T GetService<T>() where T : class, new()
        {
            return GetService<T>(null);
        }

        /// <summary>
        /// The app's service of the type kept for the id; made on first use.
        /// </summary>
        internal static T GetService<T>(string id) where T : class, new()
        {
            lock (services)
            {
                object service;
                if (!services.TryGetValue(typeof(T).FullName + "/" + id, out service))
                    services[typeof(T).FullName + "/" + id] = service = new T();
                return (T)service;
            }
        }

        static readonly Dictionary<string, object> services = new Dictionary<string, object>();

        /// <summary>
        /// Items the system (the shared player) holds on to.
        /// </summary>
        internal static List<object> SystemItems { get; } = new List<object>();

        internal static void AssociateItemWithSystem(object item)
        {
            lock (SystemItems)
                if (!SystemItems.Contains(item))
                    SystemItems.Add(item);
        }
    }
}
