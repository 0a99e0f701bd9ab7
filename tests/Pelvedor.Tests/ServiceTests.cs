using System;
using System.IO;
using System.Linq;
using System.Threading;
using Foundation;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using UIKit;
using Xunit;

namespace Pelvedor.Tests
{
    public partial class ServiceTests
    {
        internal interface IProbe { }

        internal class Probe : IProbe { }

        // Job 1: the services made at start resolve through the one container, whichever way the
        // app asks for them.
        [Fact]
        public void Services_registered_at_start_resolve_through_the_one_container()
        {
            ProgramHost.Start();

            var validation = ServiceLocator.Get<IValidationService>();
            Assert.IsType<ValidationService>(validation);
            Assert.Same(validation, ServiceLocator.Get<IValidationService>());
            Assert.Same(validation, AppData.Services.IValidationService);
            Assert.Same(ServiceLocator.Get<IDispatcherService>(), ContextService.Context.GetRegisteredObject<IDispatcherService>());
            Assert.IsType<MessageService>(ServiceLocator.Get<IMessageService>());
            Assert.IsType<ApplicationSettingsService>(ServiceLocator.Get<IApplicationSettingsService>());
        }

        [Fact]
        public void Per_call_registration_gives_a_new_instance_and_removal_unregisters()
        {
            ProgramHost.Start();
            var services = ServiceLocator.Default;

            services.RegisterType<IProbe, Probe>(null, RegistrationType.PerCall, true);
            var first = ServiceLocator.Get<IProbe>();
            Assert.NotNull(first);
            Assert.NotSame(first, ServiceLocator.Get<IProbe>());

            services.RegisterType<IProbe, Probe>(null, RegistrationType.Single, true);
            Assert.Same(ServiceLocator.Get<IProbe>(), ServiceLocator.Get<IProbe>());

            var mine = new Probe();
            services.RegisterInstance<IProbe>(mine, null);
            Assert.Same(mine, ServiceLocator.Get<IProbe>());

            services.RemoveInstance(typeof(IProbe));
            Assert.Null(ServiceLocator.Get<IProbe>());
            Assert.False(services.IsRegistered(typeof(IProbe)));
        }

        [Fact]
        public void An_abstract_implementation_of_a_class_service_is_refused()
        {
            Assert.Throws<ArgumentException>(() => new ServiceLocator().RegisterType(typeof(Stream), typeof(Stream), null, RegistrationType.Single, true, null));
        }

        // Job 2: the settings service keeps what is saved, per item, and returns it after a reset
        // once it was written.
        [Fact]
        public void Settings_are_kept_per_item_and_survive_a_reset_once_saved()
        {
            ProgramHost.Start();
            var settings = ServiceLocator.Get<IApplicationSettingsService>();
            var path = ContextService.Context.PersonalizationFolder;
            var before = Directory.Exists(path) ? Directory.GetFiles(path) : new string[0];
            try
            {
                var news = new ApplicationItem(Guid.NewGuid(), "News", null);
                var about = new ApplicationItem(Guid.NewGuid(), "About us", null);

                settings.SaveValue("color", "blue");
                settings.SaveValue("lock", "1234", news);
                settings.SaveValue("lock", "9999", about);

                Assert.Equal("blue", settings.LoadValue("color", null));
                Assert.Equal("1234", settings.LoadValue("lock", null, news));
                Assert.Equal("9999", settings.LoadValue("lock", null, about));
                Assert.Equal("none", settings.LoadValue("lock", "none"));
                Assert.Equal("1234", settings.GetSettingsForApplicationItem(news)["lock"]);

                settings.SaveSettingsForCurrentApplication();
                settings.SaveValue("color", "red");
                settings.Reset();

                Assert.Equal("blue", settings.LoadValue("color", null));
                Assert.Equal("9999", settings.LoadValue("lock", null, about));
            }
            finally
            {
                foreach (var file in (Directory.Exists(path) ? Directory.GetFiles(path) : new string[0]).Except(before))
                    File.Delete(file);
                settings.Reset();
            }
        }

        [Fact]
        public void The_stored_user_decides_authorization_and_pending_sign_in()
        {
            ProgramHost.Start();
            var settings = ServiceLocator.Get<IApplicationSettingsService>();

            settings.SaveApplicationUser(ApplicationUser.CreateNull());
            Assert.False(settings.IsUserAuthorized());

            settings.SaveApplicationUser(new ApplicationUser { AuthorizationLevel = (int)Environment.AuthorizationLevel.Customer, RequiresLogin = true });
            Assert.True(settings.IsUserAuthorized());
            Assert.True(settings.HasPendingAuthentication());

            settings.ResetPendingAuthentication();
            Assert.False(settings.HasPendingAuthentication());
            settings.Reset();
        }

        // Job 3: the validation rules.
        [Fact]
        public void Validation_accepts_a_well_formed_email_and_rejects_others()
        {
            ProgramHost.Start();
            var validation = ServiceLocator.Get<IValidationService>();

            Assert.True(validation.IsValidEmail("anna.jansen@example.com"));
            Assert.False(validation.IsValidEmail("anna.jansen@example"));
            Assert.False(validation.IsValidEmail("anna jansen@example.com"));
            Assert.False(validation.IsValidEmail("@example.com"));
            Assert.False(validation.IsValidEmail(null));
            Assert.True(validation.IsNotNull(" "));
            Assert.False(validation.IsNotNullOrWhitespaces(" "));
        }

        [Fact]
        public void A_required_parameter_needs_a_value_within_its_bounds()
        {
            ProgramHost.Start();
            var validation = ServiceLocator.Get<IValidationService>();
            var parameter = new WSInputParameter { Name = "amount", IsRequired = true, MinimalValue = 1, MaximalValue = 10 };

            parameter.Value = "  ";
            Assert.False(validation.IsValid(parameter));
            parameter.Value = "5";
            Assert.True(validation.IsValid(parameter));
            parameter.Value = 11;
            Assert.False(validation.IsValid(parameter));

            var optional = new WSInputParameter { Name = "note" };
            Assert.True(validation.IsValid(optional));
        }

        // Job 4: a message reaches the screen on the main loop and goes away by its timer; work is
        // dispatched onto the main loop.
        [Fact]
        public void A_message_is_shown_on_the_main_loop_and_hidden_by_its_timer()
        {
            ProgramHost.Start();
            var messages = ServiceLocator.Get<IMessageService>();

            messages.ShowMessage("Saved", "Your order is in", 2000);
            var root = AppDelegate.RootViewController.View;
            var label = root.Subviews.OfType<UILabel>().FirstOrDefault(l => l.AccessibilityIdentifier == "messageUpper");
            Assert.True(label == null || label.Hidden);

            NSRunLoop.Main.RunUntilIdle();
            label = root.Subviews.OfType<UILabel>().Single(l => l.AccessibilityIdentifier == "messageUpper");
            Assert.False(label.Hidden);
            Assert.Equal("Your order is in\n\nSaved", label.Text);

            while (!label.Hidden && NSRunLoop.Main.FireNextTimer())
            {
            }
            Assert.True(label.Hidden);
        }

        [Fact]
        public void A_question_reports_the_pressed_button()
        {
            ProgramHost.Start();
            var pressed = -1;

            ServiceLocator.Get<IMessageService>().ShowMessage("Order", "Send it?", i => pressed = i, "No", "Yes");
            NSRunLoop.Main.RunUntilIdle();
            var alert = DeferredUIService.OpenMessageBlocks.OfType<UIAlertView>().Last();
            Assert.Equal("Send it?", alert.Message);
            alert.DismissWithClickedButtonIndex(1, false);

            Assert.Equal(1, pressed);
        }

        [Fact]
        public void Dispatched_work_runs_on_the_main_loop()
        {
            ProgramHost.Start();
            var dispatcher = ServiceLocator.Get<IDispatcherService>();
            var ranOnMain = false;
            var ran = false;
            var workerOnMain = true;

            var worker = new Thread(() =>
            {
                workerOnMain = dispatcher.IsRunningOnMainThread();
                dispatcher.EnsureDispatchOnMainThread(() => { ran = true; ranOnMain = dispatcher.IsRunningOnMainThread(); });
            });
            worker.Start();
            worker.Join();
            Assert.False(workerOnMain);
            Assert.False(ran);

            NSRunLoop.Main.RunUntilIdle();
            Assert.True(ran);
            Assert.True(ranOnMain);

            var direct = false;
            dispatcher.EnsureDirectInvokeOnMainThread(() => direct = true);
            Assert.True(direct);
        }

        [Fact]
        public void Screen_level_services_are_registered_at_start()
        {
            ProgramHost.Start();
            Assert.IsType<UIService>(ServiceLocator.Get<IUIService>());
            Assert.IsType<CMSDataService>(ServiceLocator.Get<ICMSDataService>());
            Assert.IsType<ExternalCMSDataService>(ServiceLocator.Get<IExternalCMSDataService>());
            Assert.IsType<NewsletterService>(ServiceLocator.Get<INewsletterService>());
            Assert.IsType<ApplicationUserAccountService>(ServiceLocator.Get<IApplicationUserAccountService>());
            Assert.IsType<ApplicationUpdateService>(ServiceLocator.Get<IApplicationUpdateService>());
            Assert.IsType<ShakerService>(ServiceLocator.Get<IShakerService>());
            Assert.IsType<ApplicationDeploymentService>(ServiceLocator.Get<IApplicationDeploymentService>());
            Assert.NotNull(ServiceLocator.Get<DataProviderService>());
            Assert.IsType<PelvedorService>(ServiceLocator.Get<IPelvedorService>());
            Assert.IsType<PelvedorUsageService>(ServiceLocator.Get<IPelvedorUsageService>());
        }
    }
}
