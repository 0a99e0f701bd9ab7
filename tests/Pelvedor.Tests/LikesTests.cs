using System;
using System.Data;
using System.IO;
using Pelvedor.Services;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class LikesTests
    {
        static int Rows(Servers.Server backend, string table)
        {
            var data = new DataSet();
            data.ReadXml(Path.Combine(backend.DataFolder, "tables", table + ".xml"), XmlReadMode.ReadSchema);
            return data.Tables[0].Rows.Count;
        }

        [Fact]
        public void A_signed_in_user_likes_an_item_once_and_the_count_comes_back_from_the_backend()
        {
            var backend = StartBackend();
            Start();
            Assert.Equal(Environment.LoginResult.Success, IoC.ServiceLocator.Get<IApplicationUserAccountService>().Login("demo@example.com", "demo123"));
            var liker = LikeAndCommentFactory.CreateLikeAndComment();
            int counted = -1;
            liker.LikeCounterUpdated += (sender, count) => counted = count;
            bool ready = false;
            liker.InitWithApplicationItem(Item("Locaties"), answer => ready = true, answer => { });
            Assert.True(ready);
            Assert.Equal(0, counted);
            Assert.False(liker.DidLike);

            bool liked = false;
            liker.ItemLiked += (sender, success) => liked = success;
            liker.Like(answer => { }, answer => { }, request => { });
            liker.Like(answer => { }, answer => { }, request => { });

            Assert.True(liked);
            Assert.Equal(1, counted);
            Assert.True(liker.DidLike);
            Assert.Equal(1, Rows(backend, "Likes"));
        }

        [Fact]
        public void A_guest_cannot_like_and_nothing_reaches_the_backend()
        {
            var backend = StartBackend();
            Start();
            var liker = LikeAndCommentFactory.CreateLikeAndComment();
            liker.InitWithApplicationItem(Item("Locaties"), answer => { }, answer => { });

            bool? liked = null, failed = null;
            liker.ItemLiked += (sender, success) => liked = success;
            liker.Like(answer => { }, answer => failed = true, request => { });

            Assert.False(liker.CanLike);
            Assert.True(failed);
            Assert.False(liked);
            Assert.Equal(0, Rows(backend, "Likes"));
        }
    }
}
