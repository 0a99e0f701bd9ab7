using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using UIKit;
using Xunit;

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
            Assert.Equal(DWLinearLayout.Orientation.vertical, linear.Orientation);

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
    }
}
