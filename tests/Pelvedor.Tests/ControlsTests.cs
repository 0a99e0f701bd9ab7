using System.IO;
using System.Linq;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class ControlsTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, System.StringSplitOptions.None);

        [Fact]
        public void A_forms_switch_is_toggled_and_its_state_is_sent_with_the_other_fields()
        {
            var backend = StartBackend();
            var posted = Path.Combine(backend.DataFolder, "posted", "Preferences.log");
            var output = Start(CopySample("pelvedor-switch-"), input: "tap Controls\ntap Preferences\ntype Email=ann@example.com\ntoggle\ntap Send\n");

            var screens = Screens(output);
            Assert.Contains("DWSwitch (10, 46, 355, 36) off", screens[2]);
            Assert.Contains("DWSwitch (10, 46, 355, 36) on", screens[4]);
            Assert.Contains("Your preferences are saved.", screens[5]);
            Assert.EndsWith("Email=ann%40example.com&Newsletter=True", File.ReadAllLines(posted).Single());
        }

        static DWSwitch BoundSwitch(string dataType, string minValue, out UIControlDataBinding binding)
        {
            binding = new UIControlDataBinding { DataType = dataType, ParameterBinding = new WSInputParameter { MinimalValue = minValue } };
            return new DWSwitch(binding);
        }

        [Fact]
        public void A_switch_gives_its_binding_1_or_0_for_an_Int_and_takes_a_kept_Int_back_only_from_the_parameters_MinValue_on()
        {
            UIControlDataBinding binding;
            var control = BoundSwitch("Int", "0", out binding);
            control.On = true;
            control.SendActionForControlEvents(UIControlEvent.ValueChanged);
            Assert.Equal(1, binding.Value);
            control.SetState(false, false);
            control.Bind();
            Assert.True(control.On);
            control.SendActionForControlEvents(UIControlEvent.ValueChanged);
            Assert.Equal(1, binding.Value);

            control = BoundSwitch("Int", "2", out binding);
            control.On = true;
            control.SendActionForControlEvents(UIControlEvent.ValueChanged);
            Assert.Equal(1, binding.Value);
            control.SetState(false, false);
            control.Bind();
            Assert.False(control.On);
        }

        [Fact]
        public void A_switch_gives_its_binding_a_Boolean_and_a_bound_parameter_takes_back_only_off()
        {
            UIControlDataBinding binding;
            var control = BoundSwitch("Boolean", null, out binding);
            control.On = true;
            control.SendActionForControlEvents(UIControlEvent.ValueChanged);
            Assert.Equal(true, binding.Value);
            control.SetState(false, false);
            control.Bind();
            Assert.False(control.On);

            control.On = false;
            control.SendActionForControlEvents(UIControlEvent.ValueChanged);
            Assert.Equal(false, binding.Value);
            control.SetState(true, false);
            control.Bind();
            Assert.False(control.On);
        }

        [Fact]
        public void A_location_control_reads_a_bound_coordinate_longitude_first_as_it_writes_it()
        {
            var parameter = new WSInputParameter { Value = "8.5,47.3" };
            var control = new DWLocationControl { IsEditable = true };
            control.ParameterBinding = parameter;

            var pin = (MapKit.MKPointAnnotation)All(control).OfType<MapKit.MKMapView>().Single().Annotations.Single();
            Assert.Equal(47.3, pin.Coordinate.Latitude);
            Assert.Equal(8.5, pin.Coordinate.Longitude);
            Assert.Equal("8.5,47.3", parameter.Value);

            // An address with one comma in it is read as an address.
            var address = new DWLocationControl { IsEditable = true };
            address.ParameterBinding = new WSInputParameter { Value = "Quay 12, Harbour Town" };
            Assert.Equal(DWLocationControl.LocationMode.Address, address.Mode);
        }

        [Fact]
        public void A_progress_bar_at_zero_shows_no_progress()
        {
            var bar = new DWProgressBar(new CoreGraphics.CGRect(0, 0, 100, 20), new UIImage()) { Progress = 0 };
            bar.LayoutSubviews();
            Assert.Equal(0, (double)All(bar).OfType<UIImageView>().Single().Frame.Width);
        }

        [Fact]
        public void A_highlighted_image_keeps_its_place_and_look_when_the_highlight_is_taken_away()
        {
            var parent = new UIView();
            var image = new DWImageView();
            parent.AddSubview(image);
            var highlighter = new ControlHighlighter(image) { HighLightColor = UIColor.Red };

            highlighter.OnTouchStart(image, null);
            highlighter.OnTouchCancelled(image, null);
            UIApplication.RunUntilDone();

            Assert.Same(parent, image.Superview);
            Assert.Equal(1f, image.Layer.Opacity);
            Assert.Null(image.Layer.AnimationKeys);
        }
    }
}
