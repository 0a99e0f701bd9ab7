using System;
using System.Reflection;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Pelvedor.Widgets;
using Foundation;
using UIKit;

namespace Pelvedor.Widgets.Attendees
{
	[Widget("AttendeesTabs")]
	[Preserve(AllMembers = true)]
	class ATTabController : TabbarController, ISplitMaster
	{
		ATController _attendeesController;
		ApplicationItem _attendeesApplicationItem;
		ApplicationItem _chatApplicationitem;
		object _attendeesTab;
		object _favoriteTab;
		object _chatTab;
		DWLabel _chatBadge;
		bool _isKeyboardVisible;

		public ATTabController()
		{

		}

		public ATTabController(IntPtr ptr) : base(ptr)
		{
		}

		#region ISplitMaster implementation

		public bool CanBeMaster
		{
			get
			{
				return true;
			}
		}

		public bool IsMaster
		{
			// The setter ignores the value.
			set
			{
			}
		}

        internal bool IsFavoritesEnabled
		{
			set
			{
                this.SetProperty(ATController.IsFavoritesEnabledProperty, value);
			}
		}

		internal bool IsSearchEnabled
		{
			set
			{
                this.SetProperty(ATController.IsSearchEnabledProperty, value);
			}
		}
		#endregion

		/// <summary>
		/// Builds the tab area: its tabs, then the attendees' list (the tab of the list's widget) and the chat
		/// item (the tab that refers to the chat) are taken from them and the tabs' bar buttons are made.
		/// </summary>
		public override void InitializeItems()
		{
			base.InitializeItems();

			var children = this.ApplicationItem.Children ?? new System.Collections.Generic.List<ApplicationItem>();
			this._attendeesApplicationItem = children.Find(c => c.Widget == "AttendeesList");
			this._chatApplicationitem = children.Find(c => c.Widget == Environment.WidgetNames.Chat || c["Reference"] == "Chat") ?? this.ApplicationItem;

			if (this._attendeesApplicationItem == null)
			{
				return;
			}

			this._attendeesController = (ATController)this.TabbarItems[this._attendeesApplicationItem.Name].Controller;
			this._favoriteTab = new SelectedInlineController<UITabBarAppearance, UIBarButtonItem>(this, this._attendeesController, new UITabBarAppearance(), null, null, 0, 0);

			this.CreateTabs();
		}

		void CreateTabs()
		{
			// The attendees tab is selected first, before the background setup builds bar buttons.
			var tabbarItem = this.TabbarItems[AMBase.StaticResources.GetStringForKey(this._attendeesApplicationItem.LocalizedItemName)];
			this.SelectItem(tabbarItem);

			var fontColor = EvaluateHelper.CreateUIColor(AMBase.StaticResources.GetProperty("Color_Match_Item_View_Background").ToString());

			AMBase.RunOnBackgroundThread(delegate
			{
				var fontSearchIcon = AMFont.CreateIconFont(24f);
				var fonFavoriteIcon = AMFont.CreateIconFont(32f);
				var fontProfileIcon = AMFont.CreateIconFont(28f);

				var highlightColor = new UITabBarAppearance()
				{
					TitleTextAttributes = new UIStringAttributes()
					{
						ForegroundColor = fontColor,
						Font = AMFont.CreateFont(AMFont.Font.Light, 12)
					}
				};

				var searchNavigationItem = new DWUINavigationItem(new UIBarButtonItem(AMIcon.Search, fontSearchIcon, delegate
				{
					this._attendeesController.ShowSearchBar();

				}, fontColor), "AT_Title", this);

				var profileNavigationItem = new DWUINavigationItem(new UIBarButtonItem(AMIcon.Attendee, fontProfileIcon, delegate
				{
					var profileWidget = AMBase.Dependency.Resolve<ApplicationItem>().GetWidgetsByName("Logic__Profile")[0];

					var profileController = (Profile.PRController)profileWidget.GetWidgetController();

					profileController.IsSearching = false;

					NavigateTo(this, profileWidget.ApplicationItem, true);

				}, fontColor), "Logic__Profile", this);

				this._favoriteTab = new SelectedInlineController<UITabBarAppearance, UIBarButtonItem>(this, this._attendeesController, highlightColor, null, null, 0, 0);

				var favoriteTab = ((InlineController)this._favoriteTab);

				var favoriteNavigationItem = new DWUINavigationItem(new UIBarButtonItem(AMIcon.Favorites, fonFavoriteIcon, delegate
				{
					favoriteTab.ForceSelect();
				}, fontColor), "Favorites_Title", this);

				UINavigationItem[] navigationItems = { favoriteNavigationItem, searchNavigationItem, profileNavigationItem };

				// Chat is only offered when logged in, and is then placed first in the right bar
				// buttons.
				if (AMBase.ApplicationUser.IsLoggedIn)
				{
                    var chatNavigationItem = new DWUINavigationItem(new UIBarButtonItem(AMIcon.Chat, fontProfileIcon, delegate
                    {
						var chatController = (CHATController)this._chatApplicationitem.Widgets[0].WidgetController;

						if(chatController != null)
						{
							chatController.NavigateToGeneral();
						}

                    }, fontColor), "Logic__Chat", this);

					navigationItems = new DWUINavigationItem[] { chatNavigationItem, favoriteNavigationItem, searchNavigationItem, profileNavigationItem };
				}

				var foo = this.TabbarItems["Attendees"];
				foo.NavigationItem.SetRightBarButtonItems(navigationItems, true);

				// Search enabled places the attendees list directly; otherwise the favorites
				// wrapper is recreated around it.
				if (this.GetProperty<bool?>(ATController.IsSearchEnabledProperty) ?? false)
				{
					this.PlaceChildViewController(this._attendeesController);
				}
				else
				{
					this._favoriteTab = new SelectedInlineController<UITabBarAppearance, UIBarButtonItem>(this, this._attendeesController, highlightColor, null, null, 0, 0);
				}

				AMBase.RunOnMainThread(delegate
				{
					var tabBar = (DWTabbar)this.WidgetView;

					// Unsubscribing first keeps a repeated CreateTabs from attaching the handler
					// twice.
					tabBar.SizeChanged -= this.HandleTabBarSizeChanged;
					tabBar.SizeChanged += this.HandleTabBarSizeChanged;
				});

			});
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			this.WidgetView.SetGradient();
		}

		void HandleTabBarSizeChanged(System.Drawing.AMSize obj)
		{
			AMBase.RunOnUIThread(delegate
			{
				AlignBadge();
			});
		}

		void AlignBadge()
		{
			var messagesItem = this.TabbarItems["Attendees_Messages"];

			var layout = (Pelvedor.Widgets.Chat.CHBadge)this._chatBadge;
            
			// Centers the badge vertically with a 10-point lift and keeps it 15 points from the
			// tab's right edge.
			var offsetY = messagesItem.View.Frame.Height / 2 - layout.Bounds.Y - 10;
			var offsetX = messagesItem.View.Frame.Width - layout.Bounds.X - layout.Bounds.Width / 2 - 15;

			this._chatBadge.Layer.Position = new CoreGraphics.CGPoint(offsetX, offsetY);
		}

		protected override void PlaceChildViewController(UIViewController controller)
		{
			var tabbarItem = controller as InlineController;

			var item = tabbarItem == null ? controller : tabbarItem.ExternalController;

			var applicationItemController = item as WidgetBase;

			base.PlaceChildViewController(controller);

			// Publishes the placed item's customer identifier to scripting; throws if the
			// controller is not an ApplicationItemController.
			AMBase.Dependency.Resolve<ApplicationItemScriptingProvider>().ScriptingObject.SetResult(applicationItemController.ApplicationItem.CustomerIdentifier);
		}

		public override void SelectItem(DWTabbarItem item)
		{
			var tabbarItem = item.Item as InlineController;
			var controller = tabbarItem == null ? item.Controller : tabbarItem.ExternalController;

			var logFlag = ApplicationItemController.LogFlags.LoadPropertySources |
							ApplicationItemController.LogFlags.LoadDataSourceChildItemTemplates;

			var hasUser = this.GetProperty<bool?>("IsLoggedIn") ?? false;
			// Signed-in users also get DisplayDetails in the initialization flags.
			logFlag = hasUser ? logFlag | ApplicationItemController.LogFlags.DisplayDetails : logFlag;

			(controller as WidgetBase).Initialize(logFlag);

			base.SelectItem(item);

			AMBase.Dependency.Resolve<ApplicationItemScriptingProvider>().ScriptingObject.SetResult(this.SelectedViewController.RestorationIdentifier);

			if (controller is ATController)
			{
				AMBase.RunOnMainThread(delegate
				{
					var item2 = this._chatApplicationitem.WeakCache.LoadAsSync(Widgets.CHATController.CreateCacheID);
                    var tabBar = (DWTabbar)this.WidgetView;

					// Assumes the chat tab is the third bar item and highlights it when the cached
					// chat is enabled.
					tabBar.BarItems[2].View.BackgroundColor = item2.IsEnabled ? AMBase.StaticResources.GetColorForKey("Attendees_Chat_Highlighted", UIColor.Clear) : UIColor.Clear;
				});

				var logFlag2 = ApplicationItemController.LogFlags.Initial |
								ApplicationItemController.LogFlags.LoadPropertySources |
								ApplicationItemController.LogFlags.ChildItemTemplates |
								ApplicationItemController.LogFlags.Search;
				
				// Assumes _favoriteTab is a SelectedInlineController; the cast throws otherwise.
				var attendeeController = ((SelectedInlineController <UITabBarAppearance, UIBarButtonItem> )this._favoriteTab).InnerController;
				attendeeController.Initialize(logFlag2);


				hasUser = this.GetProperty<bool?>("IsLoggedIn") ?? false;

				if(this._chatBadge != null)
				{
					this.InvokeOnMainThread(() => {
						// The chat badge is only visible to signed-in users.
						this._chatBadge.Hidden = !hasUser;
					});
				}

			}
		}

		internal static void NavigateTo(UIViewController controller, ApplicationItem item, bool animated)
		{
			var appUIController = controller.GetRootController() as AppUIController;
			var siewSplitController = appUIController == null ? null : (SplitViewController)appUIController.SplitViewController;
			DWUINavigationController navigationController = null;
			UIViewController originalController = controller;

			// In split mode the pushed widget goes into the master navigation controller, created
			// when missing; otherwise a new modal navigation controller is shown.
			if (siewSplitController != null && siewSplitController.IsSplit)
			{
				originalController = siewSplitController.DetailController;

				if (siewSplitController.MasterController == null)
				{
					navigationController = new DWUINavigationController();
					siewSplitController.MasterController = navigationController;
				}
				else if (siewSplitController.MasterController is DWUINavigationController)
				{
					navigationController = (DWUINavigationController)siewSplitController.MasterController;
				}
			}
			else if ((animated == false || controller.ParentViewController is GalleryController == false) && originalController is IPopover)
			{
				originalController = controller.ParentViewController;
			}

			if (navigationController != null)
			{
				navigationController.SetViewControllers(new UIViewController[] { originalController }, false);
				navigationController.ItemSelectedBubblesUp = false;
			}
			else
			{
				navigationController = new DWUINavigationController();
				navigationController.ItemSelectedBubblesUp = false;
				navigationController.SetViewControllers(new UIViewController[] { originalController }, false);
				controller.ShowModalController(navigationController, false);
			}

			var nextController = item.GetWidgetController();

			navigationController.PushViewController(nextController, false);

			// The pushed widget is refreshed before being told it moved to its parent.
			nextController.RefreshDataSource();

			nextController.DidMoveToParentViewController(navigationController);

			navigationController.CalculateVisibility();
		}

        [Obfuscation(Exclude = true)]
        internal static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            AMBase.NetworkManager.ServerBecameAvailable += (sender, e) =>
            {
                // Each time the server becomes available, an authorized user is marked online,
                // which also serves as a ping.
                if (AMBase.ApplicationUser.IsAuthenticatedAndAuthorized)
                {
                    // Get the "Online" status, also used as server ping request. 
                    // The status will be propagated to corresponding object.
                    var chatPresenceProvider = applicationItem.GetChild<ChatPresenceProvider>();
                    chatPresenceProvider?.SetOnline(applicationItem);
                }
            };

            var chatApplicationItem = AMBase.Dependency.Resolve<ApplicationItem>().GetDependecyCreatedArguments(typeof(MessageOnReceivedEventArgs), p => p.TryGetValue("Source", out var s) && ((string)s == "ClosedDelegate"));

            if (chatApplicationItem != null)
            {
                foreach (var args in chatApplicationItem)
                {
                    var e = (MessageOnReceivedEventArgs) args["EventArgs"];
                    var chatMessage = e.Message;

                    // Messages already read need no badge work.
                    if (chatMessage.MarkedAsRead)
                    {
                        continue;
                    }

                    var ds = applicationItem.GetDataSourceByIdentifier("Logic__Profile");

                    ds.WeakCache.Load("PRProfile", (s) =>
                    {
                        var content = s.ApplicationItem.DataSource.Content;

                        // A missing profile starts a reload, but reading content below still uses
                        // the null value.
                        if (content == null)
                        {
                            s.ApplicationItem.DataSource.LoadContent(true);
                            s.ApplicationItem.NeedsToLoadChildItemData = true;
                        }

                        string receiverId = e.Message.ReceiverID;
                        string senderId = e.Message.SenderID;
                        string userIdExternal = s.ApplicationItem.DataSource.GetPropertyValue("GarlaZaExternalUserID") as string;
                        string userIdFull = s.ApplicationItem.DataSource.GetPropertyValue("GarlaZaFullName") as string;

                        // A message from the signed-in user's own ID, in either form, clears the
                        // unread indicator.
                        if (userIdExternal == senderId || userIdFull == senderId)
                        {
                            try
                            {
                                var controller = AMBase.Dependency.Resolve<ApplicationItem>().GetTabbarController();
                                if (controller is ATTabController attendeesController)
                                {
                                    attendeesController.SetProperty("UnreadMessageIndicator", "");
                                }

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex);
                            }
                        }

                        return null;
                    });
                }
            }
        }

        /// <summary>
        /// The callback runs on whatever thread the await resumes on; callers marshal to the main
        /// thread themselves.
        /// </summary>
        internal static async void HasUnreadMessages(Action<bool, string> callback)
        {
            Status result = await RESTAPI.AreThereUnreadMessages();
            callback(result.Val, result.Error);
        }


        internal async void ShowUnreadNotificationIfNecessary()
		{
            Status result = await RESTAPI.AreThereUnreadMessages();
            this.SetProperty("UnreadMessageIndicator",result.Val);
        }
	}
}
