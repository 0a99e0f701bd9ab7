using CoreGraphics;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class IconTests
    {
        [Fact]
        public void An_icon_is_drawn_from_its_svg_at_the_portal_to_the_size_of_its_view()
        {
            StartBackend();
            ProgramHost.Start();
            var icon = new DWIconImageView(new CGRect(0, 0, 40, 30));

            icon.SetSollevanIcon("7d4e2c10-5a3b-4f1e-9c2d-8b6a0e4f3c21", UIColor.Red);

            Assert.NotNull(icon.Image);
            Assert.Equal(new CGSize(40, 30), icon.Image.Size);
            Assert.Equal(UIViewContentMode.ScaleAspectFit, icon.ContentMode);
        }

        [Fact]
        public void An_icon_the_portal_does_not_have_leaves_the_view_without_an_image()
        {
            StartBackend();
            ProgramHost.Start();
            var icon = new DWIconImageView(new CGRect(0, 0, 40, 30));

            icon.SetSollevanIcon("00000000-0000-0000-0000-000000000001", UIColor.Red);

            Assert.Null(icon.Image);
        }
    }
}
