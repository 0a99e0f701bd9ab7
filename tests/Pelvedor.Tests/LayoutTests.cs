using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Pelvedor.Widgets;
using Pelvedor.Widgets.Login;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class LayoutTests
    {
        const string Template = @"<template xmlns='http://android.schemas.com' version='1' maxwidth='320'>
  <FrameLayout layout_width='match_parent' layout_height='wrap_content' layout_margin='8'>
    <LinearLayout id='pnlMain' orientation='vertical' layout_width='match_parent' layout_height='wrap_content' layout_margin='4,10'>
      <Label id='lblName' text='{Firstname} {Surname}' layout_gravity='top|left' />
      <TextField id='txtEmail' text='{Email}' layout_width='200' layout_height='44' layout_margin='1,2,3,4' visible='{Email}' />
      <Button id='btnSave' text='Save' layout_width='wrap_content' layout_weight='2' layout_gravity='bottom|right' />
    </LinearLayout>
  </FrameLayout>
</template>";

        static CMSListContent Item(params string[] fields)
        {
            var values = new Dictionary<string, string>();
            for (int i = 0; i + 1 < fields.Length; i += 2)
                values[fields[i]] = fields[i + 1];
            return new CMSListContent(values);
        }

        static string Hex(UIColor color) => color.ToHexString(false);

        [Fact]
        public void A_template_becomes_a_tree_of_nodes_with_their_layout_params()
        {
            var root = LayoutDefinition.Parse(Template);

            Assert.Equal("template", root.ui);
            Assert.Equal(320f, root.Settings.MaxWidth);
            Assert.True(root.Settings.IsKnownVersion);
            var frame = root.Children.Single();
            var linear = frame.Children.Single();
            Assert.Equal(new[] { "Label", "TextField", "Button" }, linear.Children.Select(c => c.ui));
            Assert.Same(root, linear.Children[0].Template);
            Assert.Equal(Orientation.vertical, linear.Orientation);

            // Two margins: top/bottom then left/right; four: each side.
            var text = linear.Children[1];
            Assert.Equal(SizingType.Constant(200), text.WidthSizing);
            Assert.Equal(SizingType.Constant(44), text.HeightSizing);
            Assert.Equal(new nfloat[] { 1, 2, 3, 4 }, text.MarginArray);
            Assert.Equal(new nfloat[] { 4, 10 }, linear.MarginArray);
            Assert.NotNull(text.LayoutParam);
            Assert.Same(text.LayoutParam, text.LayoutParam);

            // Gravity: "top|left" sets both axes; no gravity centres vertically and stretches.
            Assert.Equal(DWAlignment.Top | DWAlignment.Left, Gravity(linear.Children[0].LayoutParam));
            Assert.Equal(DWAlignment.Bottom | DWAlignment.Right, Gravity(linear.Children[2].LayoutParam));
            Assert.Equal(DWAlignment.VerticalCenter | DWAlignment.HorizontalStretch, Gravity(text.LayoutParam));
            Assert.Equal(2f, linear.Children[2].LayoutParam.Weight);
            Assert.Equal("btnSave", linear.Children[2].Id);
        }

        static DWAlignment Gravity(DWLayoutParam param) =>
            (DWAlignment)typeof(DWLayoutParam).GetField("gravity", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(param);

        [Fact]
        public void Sizes_and_versions_fall_back_when_they_are_not_given_or_not_known()
        {
            var root = LayoutDefinition.Parse("<template xmlns='http://android.schemas.com' version='7'><Label layout_width='lots' /></template>");
            var label = root.Children.Single();

            Assert.False(root.Settings.IsKnownVersion);
            Assert.Equal(SizingType.MatchParent, label.WidthSizing);
            Assert.Equal(SizingType.WrapContent, label.HeightSizing);
            Assert.Empty(label.MarginArray);
            Assert.Empty(LayoutDefinition.Parse(null).Children);
        }

        [Fact]
        public void A_nodes_bindings_fill_from_the_data_item()
        {
            var linear = LayoutDefinition.Parse(Template).Children[0].Children[0];
            var label = linear.Children[0];
            var field = linear.Children[1];
            var ann = Item("Firstname", "Ann", "Surname", "Smith", "Email", "ann@example.org");

            Assert.Equal("Ann Smith", ((TextTemplate)label.ValueExpression).Apply(ann));
            Assert.Equal("ann@example.org", ((TextTemplate)field.VisibleExpression).Apply(ann));
            Assert.Equal("", ((TextTemplate)field.VisibleExpression).Apply(Item("Firstname", "Bob")));
        }

        [Fact]
        public void A_text_template_fills_a_text_with_the_items_fields()
        {
            var item = Item("Firstname", "ann", "Surname", "Smith", "City", "Delft", "Count", "12", "Body", "<p>Hello&amp;<b>bye</b></p>");

            var text = new TextTemplate("Dear {capitalize:Firstname} {uppercase:Surname}{optional:City, from }{optional:Country, in }, {Count} items{ifgreaterthan:Count,9, (many)}{iflessthan:Count,9, (few)}");

            Assert.Equal("Dear Ann SMITH from Delft, 12 items (many)", text.Apply(item));
            Assert.Equal("Dear Bob  from Leiden, 3 items (few)", text.Apply(Item("Firstname", "bob", "City", "Leiden", "Count", "3")));
            Assert.Equal("Hello& bye", new TextTemplate("{stripcmscontent:Body}").Apply(item));
        }

        [Fact]
        public void Text_template_rules_for_tags_conditions_and_lists()
        {
            var item = Item("Name", "a b", "Kind", "x");

            // Empty braces and unclosed ones stay text; an unknown field is empty.
            Assert.Equal("{ } and {Name", new TextTemplate("{} and {Name").Apply(item));
            Assert.Equal("[]", new TextTemplate("[{Missing}]").Apply(item));
            Assert.Equal("a%20b", new TextTemplate("{url:Name}").Apply(item));
            Assert.Equal("a-b", new TextTemplate("{replace:Name, ,-}").Apply(item));
            Assert.Equal("yes", new TextTemplate("{ifequal:Kind,x,yes}{ifnotequal:Kind,x,no}").Apply(item));
            Assert.Equal("set", new TextTemplate("{if:Kind,set}{if:Missing,unset}").Apply(item));
            Assert.Equal("1; 2; 3", new TextTemplate("{repeat:List,; }").Apply(new Dictionary<string, object> { { "List", new[] { 1, 2, 3 } } }));
            Assert.Equal("Delft", new TextTemplate("{.Owner.City}").Apply(new Dictionary<string, object> { { "Owner", Item("City", "Delft") } }));

            // The template can change after it was read; the data object is read at each use.
            var template = new TextTemplate("{Name}");
            Assert.Equal("a b", template.Apply(item));
            template.Template = "<{Kind}>";
            Assert.Equal("<x>", template.ToString());
        }

        static readonly Dictionary<string, string[]> WidgetLayouts = new Dictionary<string, string[]>
        {
            { "Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml", new[] { "goBackButton", "confirmButton", "pnlOrder" } },
            { "Widgets/Checkout/Templates/CHOManualTemplate.xml", new[] { "txtFirstName", "txtLastName", "txtEmail", "btnSignInOrRegister" } },
            { "Widgets/Attendees/Templates/ATNotesController.xml", new[] { "TxtNotes" } },
            { "Widgets/Attendees/Templates/ATIntroductionController.xml", new[] { "TxtIntroduction", "BtnLogin" } },
            { "Widgets/Login/ChangePasswordController.xml", new[] { "txtCurrentPassword", "txtNewPassword", "txtConfirmNewPassword", "btnChangePassword" } },
            { "Widgets/Login/UserLoginControllerTemplate.xml", new[] { "txtUsername", "txtPassword", "btnLogin", "btnRegister" } },
            { "Widgets/Login/UserProfileTemplate.xml", new[] { "lblFullName", "lblEmail", "lblPhone", "btnUpdateUserProfile", "btnChangePassword" } },
            { "Widgets/CustomerCard/CCRegistrationConfirmationControllerTemplate.xml", new[] { "txtConfirmationCode", "btnNext" } },
            { "Widgets/CustomerCard/CCCardControllerTemplate.xml", new[] { "btnLoginOrRegister", "btnAdministration" } },
            { "Widgets/Appointments/Templates/ScheduleAppointmentController.xml", new[] { "pnlSignInOrRegister", "pnlSchedule", "btnSignInOrRegister", "btnScheduleAppointment", "txtName", "txtEmailAddress", "txtPhoneNumber" } },
        };

        static IEnumerable<LayoutDefinition> All(LayoutDefinition node) =>
            new[] { node }.Concat(node.Children.SelectMany(All));

        [Fact]
        public void Every_widget_layout_ships_beside_the_program_and_reads_with_its_controls()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var layout in WidgetLayouts)
            {
                var root = LayoutDefinition.Parse(File.ReadAllText(Path.Combine(folder, layout.Key)));
                var ids = All(root).Select(n => n.Id).ToList();
                foreach (var id in layout.Value)
                    Assert.True(ids.Contains(id), layout.Key + " lacks " + id);
                Assert.True(root.Settings.IsKnownVersion);
            }
        }

        [Fact]
        public void The_theme_colours_and_fonts_apply_and_missing_values_fall_back()
        {
            ProgramHost.Start();
            const string theme = "<Theme><Colors><TitleColor_color>#336699</TitleColor_color><LinkColor_color>#FF0000</LinkColor_color></Colors>"
                + "<Images><Background_image>bg.png</Background_image></Images></Theme>";

            // The first load of a run only records the designer theme; values apply from the next.
            Theme.Load(theme);
            Theme.Load(theme);

            Assert.Equal("#336699", Hex(Theme.TitleColor));
            Assert.Equal("#FF0000", Hex(Theme.LinkColor));
            Assert.Equal(Hex(UIColor.Black), Hex(Theme.BodyColor));
            Assert.Equal(UIColor.Clear.ToHexString(), Theme.ContrastingCellColor.ToHexString());

            Theme.SetColor("BodyColor", UIColor.FromRGB(0, 128, 0));
            Assert.Equal("#008000", Hex(Theme.BodyColor));

            // Setting the font saves the theme into the installation folder.
            var folder = Path.Combine(Path.GetTempPath(), "pelvedor-theme-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Services.ContextService.Context.InstallationPath = folder;
            Theme.SetFont("Roboto Light");
            Assert.Equal("Roboto Light", Theme.Fonts["Default"]);
            Assert.Equal("RobotoLight-Bold", Theme.CustomFontList["Roboto Light"].Bold);
            var saved = File.ReadAllText(Path.Combine(folder, "theme.xml"));
            Assert.Contains("<TitleColor_color>#336699</TitleColor_color>", saved);

            // A reload without append drops what was set.
            Theme.Load("<Theme />");
            Assert.Equal(Hex(UIColor.Black), Hex(Theme.TitleColor));
        }

        [Fact]
        public void A_screen_gets_the_theme_background_as_colour_image_multi_image_or_gyroscope()
        {
            ProgramHost.Start();
            var screen = UIApplication.SharedApplication.KeyWindow.RootViewController.View;

            Theme.SetBackgroundImageFromValue(screen, "#204060");
            Assert.Equal("#204060", Hex(screen.BackgroundColor));

            // The theme's background image goes behind the screen's content.
            const string theme = "<Theme><Images><Background_image>Default.png</Background_image></Images></Theme>";
            Theme.Load(theme);
            Theme.Load(theme);
            DesignerTheme.SetBackground(screen);
            var manager = screen.Subviews.OfType<BackgroundManager>().Single();
            Assert.Same(manager, screen.Subviews[0]);
            Assert.Equal("Default.png", manager.ImageValue);
            Assert.NotEmpty(manager.Subviews);
            Theme.SetBackgroundImageFromValue(screen, "Default.png");
            Assert.Single(screen.Subviews.OfType<BackgroundManager>());

            var host = new UIView(new CGRect(0, 0, 320, 480));
            var multi = new BackgroundManager(host);
            multi.SetBackground(new BackgroundHolder("a.png,b.png,c.png", UIColor.White, BackgroundBehavior.MultiView), false);
            var pages = host.Subviews.OfType<UIScrollView>().Single();
            Assert.Equal(3, pages.Subviews.OfType<DWImageView>().Count());
            Assert.Equal(960, (double)pages.ContentSize.Width);

            var gyro = new BackgroundHolder("a.png,b.png", UIColor.White, BackgroundBehavior.GyroScope);
            new BackgroundManager(new UIView(new CGRect(0, 0, 320, 480))).SetBackground(gyro, false);
            Assert.IsType<BackgroundGyroScope>(gyro.BackgroundObject);
            Assert.Equal(2, gyro.BackgroundObject.View.Subviews.OfType<DWImageView>().Count());

            var plain = new BackgroundHolder(null, UIColor.Red);
            Assert.IsType<BackgroundColorView>(plain.BackgroundObject);
            Assert.Equal("#FF0000", Hex(plain.BackgroundObject.View.BackgroundColor));
        }

        static T Control<T>(LayoutTemplate template, string name) where T : UIView => (T)template.Controls[name].View;

        static nfloat Wrapped(UIView view, nfloat width) => view.SizeThatFits(new CGSize(width, 0)).Height;

        [Fact]
        public void A_widgets_shipped_template_becomes_its_screens_view_tree()
        {
            ProgramHost.Start();

            // The Login page's widget UserLogin shows Widgets/Login/UserLoginControllerTemplate.xml.
            UIManager.NavigateTo("Login");
            UIApplication.RunUntilDone();

            var login = Assert.IsType<UserLoginController>(Root.TopViewController);
            var width = login.View.Bounds.Width;
            var root = login.View.Subviews.OfType<DWFrameLayout>().Single();
            var main = Assert.IsType<DWLinearLayout>(root.Subviews.Single());
            Assert.Equal(new[] { "lblUsername", "txtUsername", "lblPassword", "txtPassword", "buttonContainer" }, main.Subviews.Select(v => v.AccessibilityIdentifier));
            Assert.IsType<DWLabel>(main.Subviews[0]);
            Assert.IsType<DWTextField>(main.Subviews[1]);

            // layout_margin='16' on every side of the vertical layout; the root wraps it.
            Assert.Equal(new CGRect(0, 0, width, main.Frame.Height + 32), root.Frame);
            Assert.Equal(new CGRect(16, 16, width - 32, main.Frame.Height), main.Frame);

            // The children stack from the top, each as high as it needs (wrap_content); a field's
            // margin '0,0,0,8' is top, right, bottom, left: 8 from the left, the rest of the width.
            var label = main.Subviews[0];
            var user = main.Subviews[1];
            Assert.Equal(new CGRect(0, 0, width - 32, Wrapped(label, width - 32)), label.Frame);
            Assert.Equal(new CGRect(8, label.Frame.Bottom, width - 40, Wrapped(user, width - 40)), user.Frame);
            Assert.Equal(main.Subviews[3].Frame.Bottom, main.Subviews[4].Frame.Y);

            // The two buttons of weight 1 share the horizontal row; 44 high each.
            var row = (DWLinearLayout)main.Subviews[4];
            var half = (width - 32) / 2;
            Assert.Equal(new[] { new CGRect(0, 0, half, 44), new CGRect(half, 0, half, 44) }, row.Subviews.Select(v => v.Frame));
            Assert.Equal(main.Frame.Height, row.Frame.Bottom);
            Assert.Equal("Login", ((UIButton)row.Subviews[0]).Title(UIControlState.Normal));
        }

        [Fact]
        public void The_login_page_shows_its_theme_and_a_value_the_theme_lacks_leaves_the_control_as_it_is()
        {
            ProgramHost.Start();

            // SAMPLE/application.xml gives the Login page a theme: a text entry colour and a background.
            UIManager.NavigateTo("Login");
            UIApplication.RunUntilDone();

            var login = Assert.IsType<UserLoginController>(Root.TopViewController);
            var user = (UITextField)login.View.Subviews.OfType<DWFrameLayout>().Single().Subviews.Single().Subviews[1];
            Assert.Equal("#F4F1EA", Hex(login.View.BackgroundColor));
            Assert.Equal("#336699", Hex(user.TextColor));

            // The item's theme changes: the new background shows; without a text entry colour the
            // field keeps its own, and the style has no colour for a caller to use.
            login.ApplicationItem.Theme = "<theme><Colors><Background>#000000</Background></Colors></theme>";
            login.ApplyTheme();
            Assert.Equal("#000000", Hex(login.View.BackgroundColor));
            Assert.Equal("#336699", Hex(user.TextColor));
            Assert.Null(login.ApplicationItem.Style.TextEntryColor);
        }

        [Fact]
        public void A_widgets_shipped_template_fills_from_a_data_item_and_empties_again()
        {
            ProgramHost.Start();
            var confirmation = new CHOManualConfirmationController();
            UIManager.PushViewControllerDW(Root, confirmation, false);
            UIApplication.RunUntilDone();

            // Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml: lblOrder shows
            // '{Checkout_FirstName} {Checkout_LastName}' above the Back and Confirm buttons.
            var main = confirmation.View.Subviews.OfType<DWFrameLayout>().Single().Subviews.Single();
            var order = (UILabel)main.Subviews[0].Subviews.Single();
            var back = main.Subviews[1];
            var emptyTop = back.Frame.Y;
            var oneLine = order.Frame.Height;

            // A name too long for one line: the label grows and the buttons below move down.
            confirmation.Bind(confirmation, Item("Checkout_FirstName", "Ann", "Checkout_LastName", "Smith-Featherstonehaugh of Upper Middleton on the Wold"));

            Assert.Equal("Ann Smith-Featherstonehaugh of Upper Middleton on the Wold", order.Text);
            Assert.Equal(Wrapped(order, order.Frame.Width), order.Frame.Height);
            Assert.True(order.Frame.Height > oneLine);
            Assert.Equal(emptyTop + order.Frame.Height - oneLine, back.Frame.Y);

            confirmation.ClearBindings();
            Assert.Equal(" ", order.Text);
            Assert.Equal(emptyTop, back.Frame.Y);
        }

        const string BindingTemplate = @"<template xmlns='http://android.schemas.com'>
  <LinearLayout orientation='vertical' layout_width='match_parent' layout_height='wrap_content'>
    <Label id='lblName' text='{Firstname} {Surname}' />
    <Label id='lblPrice' value='{Price}' format='Price: {0} EUR' />
    <ImageView id='imgPhoto' value='{Photo}' layout_width='40' layout_height='40' />
    <TextField id='txtEmail' text='{Email}' visible='{HasEmail}' />
    <TextField id='txtNote' text='Note: {Note}' />
    <ListView id='lstOrders' items='{Orders}'>
      <Label text='{Title}' />
    </ListView>
  </LinearLayout>
</template>";

        static string ImageUrl(LayoutTemplate template) =>
            (string)typeof(DWImageView).GetField("imageUrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(template.Controls["imgPhoto"].View);

        static List<CMSListContent> Orders(params string[] titles) => titles.Select(t => Item("Title", t)).ToList();

        [Fact]
        public void Bindings_fill_text_format_image_visibility_and_repeater_and_submit_writes_fields_back()
        {
            ProgramHost.Start();
            var template = new LayoutTemplate();
            LayoutManager.Current.Build(template, LayoutDefinition.Parse(BindingTemplate), new UIView(new CGRect(0, 0, 320, 480)));
            var ann = Item("Firstname", "Ann", "Surname", "Smith", "Price", "12", "Photo", "ann.png", "Email", "ann@example.org", "HasEmail", "True", "Note", "n");
            ann["Orders"] = Orders("One", "Two");

            template.DataBind(ann);

            Assert.Equal("Ann Smith", Control<UILabel>(template, "lblName").Text);
            Assert.Equal("Price: 12 EUR", Control<UILabel>(template, "lblPrice").Text);
            Assert.Equal("ann.png", ImageUrl(template));
            var email = Control<UITextField>(template, "txtEmail");
            Assert.Equal("ann@example.org", email.Text);
            Assert.False(email.Hidden);
            Assert.Equal("Note: n", Control<UITextField>(template, "txtNote").Text);
            var orders = Control<UIView>(template, "lstOrders");
            Assert.Equal(new[] { "One", "Two" }, orders.Subviews.Select(v => ((UILabel)v.Subviews.Single()).Text));

            // Submit writes a field's text back into the item when its binding is one field only.
            email.Text = "new@example.org";
            Control<UITextField>(template, "txtNote").Text = "Note: changed";
            template.Submit();
            Assert.Equal("new@example.org", ann["Email"]);
            Assert.Equal("n", ann["Note"]);

            // Only a value that reads as true shows the control; a hidden one takes no room.
            foreach (var shown in new[] { "true", " TRUE " })
            {
                template.DataBind(Item("HasEmail", shown));
                Assert.False(email.Hidden, shown);
            }
            foreach (var hidden in new[] { "false", "", "yes", "1", "ann@example.org" })
            {
                template.DataBind(Item("HasEmail", hidden));
                Assert.True(email.Hidden, hidden);
                Assert.Equal(email.Frame.Y, Control<UIView>(template, "txtNote").Frame.Y);
            }

            // The repeater builds one item per entry of the bound list each time, none without a list.
            var bob = Item("Firstname", "Bob");
            bob["Orders"] = Orders("A", "B", "C");
            template.DataBind(bob);
            Assert.Equal(3, orders.Subviews.Length);
            Assert.Equal(3 * Wrapped(orders.Subviews[0].Subviews[0], 320), orders.Frame.Height);
            template.DataBind(Item("Firstname", "Cy"));
            Assert.Empty(orders.Subviews);
            Assert.Null(ImageUrl(template));
            Assert.Equal("Price:  EUR", Control<UILabel>(template, "lblPrice").Text);
        }

        const string ParamTemplate = @"<template xmlns='http://android.schemas.com'>
  <FrameLayout layout_width='match_parent' layout_height='wrap_content' layout_margin='8' padding='5'>
    <LinearLayout orientation='vertical' layout_width='match_parent' layout_height='wrap_content' layout_margin='4,10'>
      <Label id='lblTitle' text='Title' />
      <TextField id='txtFixed' layout_width='200' layout_height='44' layout_margin='1,2,3,4' />
      <Button id='btnWrap' text='Save' layout_width='wrap_content' layout_height='wrap_content' />
      <LinearLayout orientation='horizontal' layout_width='match_parent' layout_height='30'>
        <Button id='btnFixed' text='A' layout_width='60' />
        <Label id='lblOne' text='x' layout_weight='1' />
        <Label id='lblThree' text='y' layout_weight='3' layout_height='match_parent' />
      </LinearLayout>
    </LinearLayout>
  </FrameLayout>
</template>";

        [Fact]
        public void Layout_params_size_and_place_the_views_and_a_change_lays_out_the_whole_template_again()
        {
            ProgramHost.Start();
            var template = new LayoutTemplate();
            var host = new UIView(new CGRect(0, 0, 320, 480));
            LayoutManager.Current.Build(template, LayoutDefinition.Parse(ParamTemplate), host);
            template.DataBind(null);

            // match_parent: the parent's width less margins and padding: 320 - 2*8 margin, - 2*5
            // padding, - 2*10 margin ('4,10' is top/bottom 4, left/right 10).
            var frame = template.Root.Subviews.Single();
            var linear = frame.Subviews.Single();
            Assert.Equal(new CGRect(8, 8, 304, frame.Frame.Height), frame.Frame);
            Assert.Equal(new CGRect(15, 9, 274, linear.Frame.Height), linear.Frame);
            // Heights wrap the content: margins 8 + 8 around the frame; padding 5 + 5 and margins
            // 4 + 4 around the linear layout.
            Assert.Equal(frame.Frame.Height + 16, template.Root.Frame.Height);
            Assert.Equal(linear.Frame.Height + 18, frame.Frame.Height);

            var title = Control<UIView>(template, "lblTitle");
            var lineHeight = Wrapped(title, 274);
            Assert.Equal(new CGRect(0, 0, 274, lineHeight), title.Frame);

            // Fixed size, margin '1,2,3,4' = top 1, right 2, bottom 3, left 4.
            var fixedField = Control<UIView>(template, "txtFixed");
            Assert.Equal(new CGRect(4, lineHeight + 1, 200, 44), fixedField.Frame);

            // wrap_content: as large as the control needs, at the left.
            var wrap = Control<UIView>(template, "btnWrap");
            var need = wrap.SizeThatFits(CGSize.Empty);
            Assert.Equal(new CGRect(0, lineHeight + 48, need.Width, need.Height), wrap.Frame);

            // Weights share what the fixed 60 leaves (274 - 60 = 214) as 1 : 3; a wrapped height
            // is centred in the 30 high row, a match_parent one fills it.
            var row = Control<UIView>(template, "btnFixed").Superview;
            Assert.Equal(30, (double)row.Frame.Height);
            var one = Control<UIView>(template, "lblOne");
            Assert.Equal(new CGRect(60, (30 - lineHeight) / 2, 53.5, lineHeight), one.Frame);
            Assert.Equal(new CGRect(113.5, 0, 160.5, 30), Control<UIView>(template, "lblThree").Frame);
            Assert.Equal(row.Frame.Bottom, linear.Frame.Height);

            // A change to one view lays out the whole template from it: hiding the fixed field
            // frees its 44 and its margins 1 and 3 all the way up.
            var rootHeight = template.Root.Frame.Height;
            fixedField.Hidden = true;
            LayoutManager.RecalcLayoutSize(fixedField);
            Assert.Equal(lineHeight, wrap.Frame.Y);
            Assert.Equal(rootHeight - 48, template.Root.Frame.Height);

            // A padding of four values is in CSS order, as margins are: top 1, right 2, bottom 3, left 4.
            var padded = new LayoutTemplate();
            LayoutManager.Current.Build(padded, LayoutDefinition.Parse("<template xmlns='http://android.schemas.com'><FrameLayout layout_width='match_parent' layout_height='wrap_content' padding='1,2,3,4'><Label id='lblIn' text='x' layout_width='match_parent' /></FrameLayout></template>"), new UIView(new CGRect(0, 0, 320, 480)));
            padded.DataBind(null);
            var inner = Control<UIView>(padded, "lblIn").Frame;
            Assert.Equal((4.0, 1.0, 314.0), ((double)inner.X, (double)inner.Y, (double)inner.Width));
        }
    }
}
