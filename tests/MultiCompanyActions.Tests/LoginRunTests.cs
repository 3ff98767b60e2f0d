/*
 * Runs a login through a company scope built from real registrations. The administration module
 * supplies the company registry read from Companies.json, the MultiCompanyActions module supplies
 * the joined-companies manager and the scope factory, and a counting wrapper around
 * MultiDatabaseCMN is registered as the company databases. The test checks that an empty login is
 * refused with an invalid-login-or-password message, that "admin" is accepted, and that the
 * session is ended only once the scope is disposed.
 */
namespace MultiCompanyActions.Tests {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lorvomex.Common.DAL;
    using Lorvomex.Common.Subjects.Interfaces;
    using Lorvomex.MultiCompanyActions.Business.Models.LoginDetails;
    using Lorvomex.MultiCompanyActions.Business.Utils;
    using Lorvomex.MultiCompanyActions.Module;
    using Lorvomex.MultiCompanyActions.References.CompanyScope.Interfaces;
    using Lorvomex.MultiCompanyActions.References.Interfaces;
    using Prism.Unity;
    using Sage.PL.Administration.SQL.Module;
    using Sage.PL.Common.Interfaces.LoginDetails;
    using Sage.PL.Database.Interfaces;
    using Unity;
    using Xunit;

    public class LoginRunTests {

        /// <summary>The company databases, counting the sessions ended.</summary>
        private class CountingDatabase : IMultiCompanyDatabaseCMN {
            private readonly MultiDatabaseCMN _database = new MultiDatabaseCMN();

            public int Logouts { get; private set; }

            public void Login(DatabaseLoginDetails databaseLoginDetails, ILoginDetails loginDetails) => _database.Login(databaseLoginDetails, loginDetails);

            public void Logout() {
                Logouts++;
                _database.Logout();
            }

            public void RunAction(ICompanyInfo company, string actionName, IEnumerable<string> actionList) => _database.RunAction(company, actionName, actionList);
        }

        [Fact]
        public void TheAdministratorLogsIntoTheRequestedDatabase() {
            var container = new UnityContainerExtension(new UnityContainer());
            new AdministrationSQLModule().RegisterTypes(container);
            new MultiCompanyActionsModule().RegisterTypes(container);
            var database = new CountingDatabase();
            // Registered after both modules so that, should either of them register this interface
            // too, Unity resolves this later registration.
            container.RegisterInstance<IMultiCompanyDatabaseCMN>(database);

            // Companies.json beside the test program must hold exactly one company with database
            // Firma_B; Single throws if there is none or more than one.
            var company = container.Resolve<IJoinedCompaniesManager>().GetJoinedCompanies().Single(c => c.DatabaseName == "Firma_B");
            Assert.Equal(@"localhost\SQLEXPRESS", company.Location);
            Assert.Equal("Firma B S.A.", company.CompanyName);
            // The database details carry an empty password, no login and no integrated security;
            // the user's own credentials go in separately as CompanyLoginDetails.
            var databaseLoginDetails = new DatabaseLoginDetails(SecureStringUtils.StringToSecureString(""), null, company.Location, company.DatabaseName, company.CompanyName, false);
            var password = SecureStringUtils.StringToSecureString("haslo");

            using(var companyScope = container.Resolve<ICompanyScopeFactory>().CreateCompanyScope()) {
                var error = Assert.ThrowsAny<Exception>(() =>
                    companyScope.Start(databaseLoginDetails, new CompanyLoginDetails("", password, false), false));
                Assert.Equal("Wprowadzono nieprawidłowy login lub hasło.", error.Message);

                companyScope.Start(databaseLoginDetails, new CompanyLoginDetails("admin", password, false), false);
                // Still zero after the refused attempt and the accepted one, so neither ends the
                // session by itself; the single logout comes from disposing the scope.
                Assert.Equal(0, database.Logouts);
            }
            Assert.Equal(1, database.Logouts);
        }
    }
}
