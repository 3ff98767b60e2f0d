/*
 * Tests MultiCompanyWizardViewModel against a fixed registry of three companies. The first test
 * checks how the request's company list or database name preselects rows. The second checks that
 * Run carries out the action on checked rows and records each row's result. FailingOnCDatabase
 * stands in for the company databases: it records each database done and throws on Firma_C, so the
 * error path can be seen.
 */
namespace MultiCompanyActions.Tests {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lorvomex.Common.DAL;
    using Lorvomex.Common.Subjects.Interfaces;
    using Lorvomex.MultiCompanyActions.Application.ViewModels;
    using Sage.PL.Administration.SQL.Module;
    using Sage.PL.Common.Interfaces.LoginDetails;
    using Sage.PL.Database.Interfaces;
    using Xunit;

    public class WizardViewModelTests {

        /// <summary>The company databases, where the action fails on Firma_C.</summary>
        private class FailingOnCDatabase : IMultiCompanyDatabaseCMN {
            public List<string> Done { get; } = new List<string>();

            public void Login(DatabaseLoginDetails databaseLoginDetails, ILoginDetails loginDetails) { }

            public void Logout() { }

            public void RunAction(ICompanyInfo company, string actionName, IEnumerable<string> actionList) {
                if(company.DatabaseName == "Firma_C")
                    throw new InvalidOperationException("Brak połączenia z bazą Firma_C.");
                Done.Add(company.DatabaseName);
            }
        }

        private static readonly List<ICompanyInfo> Registry = new List<ICompanyInfo> {
            new CompanyInfo { ServerName = "srv1", DatabaseName = "Firma_A", CompanyName = "A" },
            new CompanyInfo { ServerName = "srv1", DatabaseName = "Firma_B", CompanyName = "B" },
            new CompanyInfo { ServerName = "srv2", DatabaseName = "Firma_C", CompanyName = "C" }
        };

        /// <summary>
        /// Passes the database, the registry, the request's company list, the action list { "Kopia"
        /// }, the action name "Konwersja", the user "admin" and the database name; the assertions
        /// expect rows in registry order.
        /// </summary>
        private static MultiCompanyWizardViewModel Wizard(List<ICompanyInfo> companies, string dataBaseName = null, IMultiCompanyDatabaseCMN database = null) =>
            new MultiCompanyWizardViewModel(database, Registry, companies, new List<string> { "Kopia" }, "Konwersja", "admin", dataBaseName);

        [Fact]
        public void TheCompaniesArePreselectedAsTheRequestAsks() {
            // An empty company list together with a database name is expected to give a single
            // row, that database, already checked.
            var onlyTheDatabase = Wizard(new List<ICompanyInfo>(), "Firma_B").Companies;
            Assert.Equal("Firma_B", Assert.Single(onlyTheDatabase).Company.DatabaseName);
            Assert.True(onlyTheDatabase[0].IsSelected);

            var named = new List<ICompanyInfo> {
                new CompanyInfo { ServerName = "srv1", DatabaseName = "Firma_A" },
                new CompanyInfo { ServerName = "srv1", DatabaseName = "Firma_C" }
            };
            // Firma_A on srv1 matches the registry and is checked; Firma_C is named on srv1 but
            // lives on srv2, so it stays unchecked, which gives true, false, false.
            Assert.Equal(new[] { true, false, false }, Wizard(named).Companies.Select(c => c.IsSelected));

            // With no list and no database name, all three companies are shown and none is
            // checked.
            Assert.Equal(new[] { false, false, false }, Wizard(null).Companies.Select(c => c.IsSelected));
        }

        [Fact]
        public void RunCarriesOutTheActionOnEachCheckedCompanyAndShowsItsError() {
            var database = new FailingOnCDatabase();
            var wizard = Wizard(null, database: database);
            wizard.Companies[0].IsSelected = true;
            wizard.Companies[2].IsSelected = true;

            wizard.Run();

            // Only Firma_A reaches Done: the unchecked Firma_B is skipped and Firma_C throws.
            Assert.Equal(new[] { "Firma_A" }, database.Done);
            Assert.Equal("Wykonano", wizard.Companies[0].Result);
            // An unchecked row keeps a null result, while the failed row shows its exception
            // message as its result.
            Assert.Null(wizard.Companies[1].Result);
            Assert.Equal("Brak połączenia z bazą Firma_C.", wizard.Companies[2].Result);
        }
    }
}
