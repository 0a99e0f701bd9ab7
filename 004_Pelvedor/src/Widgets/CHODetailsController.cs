/*
 * Shows one product as a checkout line and lets the user change its amount in the cart or remove
 * it. AMSetupControls takes the product from the item's payload, or builds it from the item's
 * properties. BuildForm loads the shared ShoppingCart feed and renders the product with
 * DetailTemplate, or with the item's own Layout. The stepper starts at the cart line's amount, or
 * 1. Each change goes through UpdateAmount, which replaces, removes or adds the line matched by
 * ShopId. It then sets the badge to the number of lines and persists the cart as JSON in
 * PersistentStore under CartStoreKey.
 */
using Pelvedor.DataModel;
using Pelvedor.Services;
using Foundation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.IoC;
using UIKit;

namespace Pelvedor.Widgets
{
	[Widget("InternalCheckoutDetails")]
	[Preserve(AllMembers=true)]
	class CHODetailsController : WidgetBase
	{
		#region Fields
		/// <summary>
		/// Created only on BuildForm's built-in layout path. Otherwise AMSetupControls returns
		/// before wiring the stepper and buttons.
		/// </summary>
		private DWSpinner stepper;
		private UIButton btnRemoveFromCart, btnContinueShopping;
		#endregion
		#region UI
		private UIView productInfoView;

        /// <summary>
        /// The image, name and description, cut to 70 characters with dots, sit above a row showing
        /// "Amount x Price" and the SubTotal. Amount and SubTotal come from extra data that
        /// BuildForm and UpdateAmount set.
        /// </summary>
        internal const string DetailTemplate =
            "<container direction=\"vertical\">" +
                "<container direction=\"horizontal\" padding=\"0\" height=\"content_wrap\">" +
                    "<image data-field=\"ImageId\" width=\"80\" height=\"80\" gravity=\"Top\" scaletype=\"ScaleAspectFit\" padding=\"11,0,0,11\"></image>" +
                    "<container direction=\"vertical\" padding=\"11\" gravity=\"top\">" +
                        "<label data-field=\"Name\" fontSize=\"17\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"2\" padding=\"0,0,5,0\"/>" +
                        "<label value=\"AM:TruncateWithDots([{data:Description}],[70])\" fontSize=\"15\" TextColor=\"BodyColor\" ContentAlignment=\"left\" padding=\"0\" maxlines=\"3\"/>" +
                    "</container>" +
                "</container>" +

                "<image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image>" +
                "<container direction=\"horizontal\" padding=\"5,11,5,105\" height=\"content_wrap\">" +
                    "<container direction=\"horizontal\" padding=\"0\">" +
                        "<label data-field=\"Amount\" fontSize=\"15\" width=\"wrap_content\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"1\"/>" +
                        "<label value=\"x\" fontSize=\"15\" width=\"wrap_content\" padding=\"0,5,0,5\" TextColor=\"Supportcolor\" ContentAlignment=\"left\" />" +
                        "<label value=\"AM:FormatCurrency([{data:Price}])\" fontSize=\"15\" width=\"wrap_content\" TextColor=\"Supportcolor\" contentAlignment=\"left\" maxlines=\"1\"/>" +
                    "</container>" +
                    "<container direction=\"vertical\" width=\"wrap_content\" padding=\"0\">" +
                        "<label value=\"AM:FormatCurrency([{data:SubTotal}])\" width=\"wrap_content\" fontSize=\"16\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"right\" maxlines=\"1\"/>" +
                    "</container>" +
                "</container>" +
                "<image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image>" +
            "</container>";

        private UIVisualEffectView pnlButtonWrap = new UIVisualEffectView();
        private UIView pnlHeader = new UIView();
        private int availableButtonCount;
        private Services.IUIService service { get { return IoC.ServiceLocator.Get<Services.IUIService>(); } }
        private LayoutTemplate detailLayout;
        private DWLinearLayout linContent;
        #endregion

        #region Constructors
        public CHODetailsController()
		{
		}

		protected CHODetailsController(IntPtr ptr)
			: base(ptr)
		{

		}
		#endregion

		#region Base Overrides
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			TrackEvent(EventNames.CheckoutDetails);
			// The button panel starts hidden and fully transparent.
			this.pnlButtonWrap.Alpha = 0f;
			this.pnlButtonWrap.Hidden = true;
        }

		/// <summary>
		/// The product is the row the item passes (its Payload), else the item itself; the content
		/// and the buttons are placed in the view, the form is built, the stepper shows the line's
		/// amount, and the stepper and buttons act.
		/// </summary>
		protected override void AMSetupControls()
		{
			base.AMSetupControls();
			// A payload that is not a CMSListContent, or no payload, falls back to ProductOf.
			Product = ApplicationItem?.ChildrenForKey(Constants.PAYLOAD_NAME) as CMSListContent ?? ProductOf(ApplicationItem);
			linContent = new DWLinearLayout(new CoreGraphics.CGRect(0, 0, View.Bounds.Width, 200), Orientation.vertical);
			// The content area is the top 200 points; the button header takes the 100 points below
			// it.
			pnlHeader.Frame = new CoreGraphics.CGRect(0, 200, View.Bounds.Width, 100);
			View.AddSubviews(linContent, pnlHeader);
			BuildForm();
			if (stepper == null)
				return;
			// The cart line is matched on ShopId, ignoring case.
			var line = Cart.FirstOrDefault((e) => string.Equals(e.Fields.ShopFields.ShopId, Product.Fields.ShopFields.ShopId, StringComparison.InvariantCultureIgnoreCase));
			stepper.MinValue = 0;
			// For example, a line with Amount 3 starts the stepper at 3; with no line it starts at
			// 1. MinValue 0 lets the user step down to 0, which makes UpdateAmount remove an
			// existing line.
			stepper.Value = line != null ? (int)line.Amount : 1;
			stepper.OnValueChanged += HandleStepperValueChanged;
			btnContinueShopping.SetTitle("Continue shopping", UIControlState.Normal);
			btnRemoveFromCart.SetTitle("Remove", UIControlState.Normal);
			btnContinueShopping.TouchUpInside += ContinueShopping;
			btnRemoveFromCart.TouchUpInside += RemoveProduct;
		}

		/// <summary>
		/// A product row of the item: its caption, and its Description, ShopId, Price, Currency and ImageId.
		/// </summary>
		static CMSListContent ProductOf(ApplicationItem item)
		{
			// ShopId, Price and Currency are copied only when the item has them.
			var product = new CMSListContent { Name = item.Caption, Description = item["Description"], ImageId = item["ImageId"] };
			foreach (var key in new[] { "ShopId", "Price", "Currency" })
				if (item[key] != null)
					product[key] = item[key];
			return product;
		}

		private void HandleStepperValueChanged()
		{
			UpdateAmount(stepper.Value);
		}

		private void RemoveProduct(object sender, EventArgs e)
		{
			RemoveFromCart();
		}

		private void ContinueShopping(object sender, EventArgs e)
		{
			Close();
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();

			this.pnlButtonWrap.ContentView.BackgroundColor = UIColor.Clear;
		}
		#endregion

		#region Properties
		protected CMSListContent Product
		{
			get;
			private set;
		}

		protected List<CMSListContent> Cart
		{
			get;
			private set;
		}

		/// <summary>
		/// The layout the product is shown in: the item's Layout, else PC_Detail_F.xml.
		/// </summary>
		protected string LayoutName
		{
			get { return ApplicationItem != null && !string.IsNullOrEmpty(ApplicationItem["Layout"]) ? ApplicationItem["Layout"] : "PC_Detail_F.xml"; }
		}
		#endregion

		#region Cart
		internal const string CartFeedName = "ShoppingCart";
		internal const string CartStoreKey = "CMSListContent:ShoppingCart";

		/// <summary>
		/// Keeps the cart: the lines' values, by position, under the cart's key.
		/// </summary>
		internal static void PersistActiveCart(List<CMSListContent> cart)
		{
			// For example, a two-line cart is stored as an object keyed 0 and 1, each holding that
			// line's dictionary. An empty cart stores an empty object.
			PersistentStore.SetValue(CartStoreKey, Enumerable.Range(0, cart.Count).ToDictionary(i => i, i => cart[i].CMSDictionary).ToJSONString());
		}

		/// <summary>
		/// The cart of the running app (the global ShoppingCart feed), filled from the kept cart.
		/// </summary>
		internal static List<CMSListContent> DeserializeAndApplyCart()
		{
			// Takes the global context's ShoppingCart feed and loads it through DataManager before
			// returning it.
			var cart = ContextProvider.Instance("global").GetFeed(CartFeedName);
			DataManager.LoadFeed(CartFeedName, cart);
			return cart;
		}

		private void Close()
		{
			NavigationController?.PopViewController(true);
		}
		#endregion

		#region Methods
		protected void UpdateAmount(int newAmount)
		{
			// The copy carries the new amount, so Product itself is left unchanged.
			var templateProduct = Product.Copy();
			templateProduct.Fields.AddOrUpdateExtraData("Amount", newAmount.ToString());
			// SubTotal is the amount times the price in the current currency. For example, 3 ×
			// 2.50 gives 7.5, written as text. Single throws unless there is exactly one price for
			// that currency.
			templateProduct.Fields.AddOrUpdateExtraData("SubTotal", (newAmount * templateProduct.Fields.PriceValues.Where((e) => e.CurrencyShopId == Application.Context.CurrentCurrency.CurrencyShopId).Single().Amount).ToString());

            //HACK: So that Logic knows we are dealing with a CO product            
            templateProduct.Fields.AddOrUpdateExtraData("ProductId", templateProduct.Fields.ShopFields.ShopId);

			var result = Cart.FindIndex((e) => string.Equals(e.Fields.ShopFields.ShopId, templateProduct.Fields.ShopFields.ShopId, StringComparison.InvariantCultureIgnoreCase));

            if (Cart.Count == 0)
                result = Cart.FindIndex((e) => string.Equals(e.Fields.ShopFields.ShopId, templateProduct.Fields.ShopFields.ShopId, StringComparison.InvariantCultureIgnoreCase));

            // With an existing line, a positive amount replaces it and 0 removes it. Without one,
            // the copy is appended.
            if (result >= 0)
            {
                if (newAmount > 0)
                {
                    //update the existing line.
                    Cart[result] = templateProduct;
                }
                else
                {
                    Cart.RemoveAt(result);
                }

                // The badge shows the number of lines, not the sum of their amounts.
                AMWidget.UpdateMessageCenterIcon(Cart.Count);
            }
            else
            {
                //add a new line to our list.
                Cart.Add(templateProduct);
                AMWidget.UpdateMessageCenterIcon(Cart.Count);
            }

			// The cart is persisted after every change.
			PersistActiveCart(Cart);
			// The form shows the line's new amount and subtotal.
			detailLayout?.DataBind(templateProduct);
		}

		protected void RemoveFromCart()
		{
			var productCode = Product.Fields.ShopFields.ShopId;
			// Matched on ShopId with an ordinal ==.
			var result = Cart.FindIndex((e) => e.Fields.ShopFields.ShopId == productCode);

			if (Cart.Count == 0)
				result = Cart.FindIndex((e) => string.Equals(e.Fields.ShopFields.ShopId, productCode, StringComparison.InvariantCultureIgnoreCase));

			if (result >= 0) {
				Cart.RemoveAt (result);
			}
			// The badge and the stored cart are refreshed even when no line was removed. The
			// screen stays open.
			AMWidget.UpdateMessageCenterIcon(Cart.Count);			
			PersistActiveCart(Cart);
		}

		private void BuildForm()
		{
			// The cart is reloaded from the feed on each build.
			this.Cart = DeserializeAndApplyCart();
            
			var templateProduct = Product.Copy();

            var curCurrCode = Application.Context.GetCurrentCurrencyCode();

            var index = -1;
			index = Cart.FindIndex((e) => 
			{
				return string.Equals (e.Fields.ShopFields.ShopId, templateProduct.Fields.ShopFields.ShopId, StringComparison.InvariantCultureIgnoreCase);
			});
            
            if (Cart.Count == 0)
                index = Cart.FindIndex((e) => 
                {
                    return string.Equals (e.Fields.ShopFields.ShopId, templateProduct.Fields.ShopFields.ShopId, StringComparison.InvariantCultureIgnoreCase);
                });
            
			var currentAmount = 1;
			// The amount comes from the line's Amount metadata. int.Parse throws FormatException
			// when that text is not an integer.
			if (index >= 0)
				currentAmount = int.Parse(Cart[index].Fields.GetMetadataValueByKey("Amount"));
			
			templateProduct.Fields.AddOrUpdateExtraData("Amount", currentAmount.ToString());
			templateProduct.Fields.AddOrUpdateExtraData("SubTotal", (currentAmount * templateProduct.Fields.PriceValues.Where((e) => string.Equals(e.CurrencyShopId, curCurrCode, StringComparison.InvariantCultureIgnoreCase)).Single().Amount).ToString());

            //HACK: So that Logic knows we are dealing with a CO product            
        	templateProduct.Fields.AddOrUpdateExtraData("ProductId", templateProduct.Fields.ShopFields.ShopId);

            var layoutService = Create<ViewService>();
			var vp = Create<IViewPartFactoryService>("InternalCheckoutDetails");
			vp.Data = templateProduct;
			vp.SourceControl = this.linContent;

            // The built-in template is used only when the layout name is the default. detailLayout
            // is built once and kept for rebinding in UpdateAmount.
            if (LayoutName == "PC_Detail_F.xml")
            {
                if (detailLayout == null) {
                    detailLayout = new LayoutTemplate { StringRepresentation = DetailTemplate };

                    var metadata = templateProduct.Fields.GetMetadataFieldValues();

                    // The product's metadata values are substituted into the template before it is
                    // applied.
                    detailLayout.Substitute (metadata);
                    var ctrl = layoutService.ApplyLayout (detailLayout, vp);

                    this.stepper = new DWSpinner ();
                    this.stepper.UseLightBackground = false;
                    this.stepper.UseWhiteBorder = true;
                    this.stepper.BoundsChanged += delegate {
                        // The corner radius follows one third of the height. For example, 30
                        // points high gives a radius of 10.
                        this.stepper.Layer.CornerRadius = this.stepper.Bounds.Height / 3.0f;
                    };
                    // The stepper takes its layout settings from the control that the layout
                    // produced.
                    this.stepper.AdoptLayoutSettings(ctrl);

                    this.btnContinueShopping = new AMThemedButton { FontColorTheme = ApplicationFontColorThemes.SECONDARY };
                    this.btnRemoveFromCart = new AMThemedButton { FontColorTheme = ApplicationFontColorThemes.SECONDARY, };

                    var controllers = new UIView[] { btnContinueShopping, btnRemoveFromCart };
                    var metrics = UIViewLayouter.Create("vertical import:padding import:margins", this.pnlHeader);
                    // The two buttons are laid out vertically in the header panel.
                    service.LayoutViewGroup(ApplicationFontSize.MEDIUM, pnlHeader, this, controllers, metrics);
                } 
                   
                availableButtonCount = 2;
			}
            else
            {
                // Any other layout is applied as a list template, and the button panel stays
                // hidden.
                vp.TemplateType = CMSTemplate.List;
				var ctrl = layoutService.ApplyLayout(this.LayoutName, vp);

				this.pnlButtonWrap.Alpha = 0f;
				this.pnlButtonWrap.Hidden = true;
			}			
		}
		#endregion
	}
}
