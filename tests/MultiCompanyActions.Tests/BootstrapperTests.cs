/*
 * Tests the host application's Bootstrapper through a subclass that exposes its protected module
 * catalog and type registration. Two tests check the static HelpProvider properties right after a
 * bootstrapper is constructed, so construction alone has to set them. Because those properties are
 * static, each test sees whatever the last bootstrapper wrote, and the unknown-code test relies on
 * that. The last theory checks that only the conversion action adds the contact and BI modules and
 * the message and permission services.
 */
namespace MultiCompanyActions.Tests {
    using System.Linq;
    using Lorvomex.Contacts.Module;
    using Lorvomex.MultiCompanyActions.Business.Models.MultiCompanyParameters;
    using Lorvomex.MultiCompanyActions.Enums.Actions;
    using Lorvomex.MultiCompanyActions.HostApplication;
    using Lorvomex.MultiCompanyActions.Module;
    using Prism.Modularity;
    using Prism.Unity;
    using Sage.PL.Common.Interfaces;
    using Sage.PL.Common.Styles.Generic.Behaviors;
    using Sage.PL.Forte.BI.Module;
    using Sage.PL.Users.Interfaces.Repositories;
    using Sage.PL.Users.Interfaces.Services;
    using Unity;
    using Xunit;

    public class BootstrapperTests {

        /// <summary>
        /// Fixes the product line to "ERP" and the default action to "Akcja"; Catalog and
        /// Registrations call the protected CreateModuleCatalog and RegisterTypes steps on their
        /// own, without running the whole bootstrapper.
        /// </summary>
        private class TestBootstrapper : Bootstrapper {
            public TestBootstrapper(string moduleCode, string actionName = "Akcja")
                : base(new MultiCompanyArguments { ModuleCode = moduleCode, ActionName = actionName, SageProductLine = "ERP" }) {
            }

            public IModuleCatalog Catalog() => CreateModuleCatalog();

            public IUnityContainer Registrations() {
                // A fresh container for each call, wrapped for Prism, so IsRegistered and Resolve
                // can be asked of the raw Unity container afterwards.
                var container = new UnityContainer();
                RegisterTypes(new UnityContainerExtension(container));
                return container;
            }
        }

        [Theory]
        [InlineData("FKF", "s50", "fk50c")]
        [InlineData("HMF", "s50", "hm50c")]
        [InlineData("STF", "s50", "st50c")]
        [InlineData(" fkf ", "s50", "fk50c")]
        public void HelpOfAProductModuleHasNoVersion(string moduleCode, string module, string productLine) {
            new TestBootstrapper(moduleCode);

            Assert.True(HelpProvider.OnlineHelp);
            Assert.Equal(module, HelpProvider.ModuleCode);
            Assert.Equal(productLine, HelpProvider.ProductLine);
            Assert.Equal("-", HelpProvider.ModuleVersion);
        }

        [Fact]
        public void HelpOfAdministrationHasTheCoreVersionWithUnderscores() {
            // The lower-case "adm" is expected back as "ADM", with the product line taken from the
            // arguments and a version such as 1_2_3, digits joined by underscores.
            new TestBootstrapper("adm");

            Assert.Equal("ADM", HelpProvider.ModuleCode);
            Assert.Equal("ERP", HelpProvider.ProductLine);
            Assert.Matches(@"^\d+(_\d+)+$", HelpProvider.ModuleVersion);
        }

        [Fact]
        public void AnUnknownModuleCodeLeavesTheHelpAsItWas() {
            new TestBootstrapper("HMF");
            // "XYZ" must not overwrite what "HMF" set, so the "HMF" values are still expected
            // afterwards; the version is not checked here.
            new TestBootstrapper("XYZ");

            Assert.Equal("s50", HelpProvider.ModuleCode);
            Assert.Equal("hm50c", HelpProvider.ProductLine);
        }

        [Theory]
        [InlineData(ActionNames.DatabaseConversion.Name, true)]
        [InlineData("Akcja", false)]
        public void OnlyTheConversionAddsItsModulesAndServices(string actionName, bool isConversion) {
            var bootstrapper = new TestBootstrapper("FKF", actionName);

            var modules = bootstrapper.Catalog().Modules.ToList();
            var container = bootstrapper.Registrations();

            Assert.Contains(typeof(MultiCompanyActionsModule), modules);
            Assert.Equal(isConversion, modules.Contains(typeof(ContactManagerRegistrationModule)));
            Assert.Equal(isConversion, modules.Contains(typeof(BIRegistrationModule)));
            Assert.Equal(isConversion, container.IsRegistered<IShowMessage>());
            Assert.Equal(isConversion, container.IsRegistered<IPermissionsRepository>());
            Assert.Equal(isConversion, container.IsRegistered<IPermissionsManager>());
            // Resolved on both rows, so the application info is expected to be registered whatever
            // the action.
            Assert.Equal("FKF", container.Resolve<IApplicationInfo>().ModuleCode);
        }
    }
}
