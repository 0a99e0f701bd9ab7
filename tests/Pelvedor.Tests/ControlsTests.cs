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
    }
}
