using System.IO;
using Pelvedor.Controls.Likebar;
using Pelvedor.Services;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class LikeBarTests
    {
        /// <summary>
        /// The sample app, with its items likable when likable is set; the like bar of its Locaties
        /// item on the screen in front, with a like control (button and count label).
        /// </summary>
        static (UIButton, UILabel, NewLikeBar, CMSListContent) LikeBar(bool likable)
        {
            var installation = CopySample("pelvedor-likebar-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            if (likable)
                File.WriteAllText(definition, File.ReadAllText(definition).Replace("<settings>", "<settings>\n    <setting name=\"IsLikable\" value=\"true\" />"));
            Start(installation);
            Assert.Equal(Environment.LoginResult.Success, IoC.ServiceLocator.Get<IApplicationUserAccountService>().Login("demo@example.com", "demo123"));
            var item = Item("Locaties");
            var button = new UIButton { Tag = 100 };
            var count = new UILabel { Tag = 200 };
            var view = new UIView();
            view.AddSubview(button);
            view.AddSubview(count);
            var bar = new NewLikeBar(Root.TopViewController, item);
            bar.Add(new LikeControl(Root.TopViewController) { View = view });
            return (button, count, bar, new CMSListContent { ApplicationItemId = item.Id });
        }

        [Fact]
        public void The_bar_shows_the_likes_of_its_item_from_the_backend_and_a_like_counts_once()
        {
            StartBackend();
            var (button, count, bar, content) = LikeBar(likable: true);

            bar.Update(content);
            Assert.Equal("0", count.Text);
            button.SendActionForControlEvents(UIControlEvent.TouchUpInside);
            button.SendActionForControlEvents(UIControlEvent.TouchUpInside);
            Assert.Equal("1", count.Text);
        }

        [Fact]
        public void An_app_whose_items_are_not_likable_shows_no_count()
        {
            StartBackend();
            var (button, count, bar, content) = LikeBar(likable: false);

            bar.Update(content);
            Assert.Null(count.Text);
        }
    }
}
