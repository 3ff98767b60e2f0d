// Stand-in for the product's own libraries (Lorvomex.Common.*, Lorvomex.PL.Common.eArchive.Module,
// Lorvomex.Contacts.Module), which are not here: the product's flags and version, the company
// description, and MultiDatabaseCMN in place of the company databases.
namespace Lorvomex.Common.Application {
    public static class FApplication {
        public static class Info {
            public static bool AdministrationModule { get; set; }
        }
    }

    public static class FModulesVersions {
        public static bool VerifySystemVersion { get; set; }
    }
}

namespace Lorvomex.Common.Defs {
    using System;

    public static class SCTUtility {
        public static Version GetCoreVersion() => typeof(SCTUtility).Assembly.GetName().Version;

        public static string GetReadableVersion(Version version) => version.ToString(3);
    }
}

namespace Lorvomex.Common.Subjects.Interfaces {
    public interface ICompanyInfo {
        string ServerName { get; }
        string DatabaseName { get; }
        string CompanyName { get; }
    }
}

namespace Lorvomex.Common.Subjects.Services {
    using Sage.PL.Company.Interfaces.Services;

    public class Sage50cCompanyInfoService : ICompanyDataListService { }
}

namespace Lorvomex.Common.DAL {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Lorvomex.Common.Subjects.Interfaces;
    using Sage.PL.Common.Interfaces.LoginDetails;
    using Sage.PL.Database.Interfaces;

    public interface IMultiCompanyDatabaseCMN {
        void Login(DatabaseLoginDetails databaseLoginDetails, ILoginDetails loginDetails);
        void Logout();
        void RunAction(ICompanyInfo company, string actionName, IEnumerable<string> actionList);
    }

    /// <summary>
    /// In place of the company databases: a login with an empty name that is not integrated is
    /// refused, any other opens the session; an action carried out on a company is recorded
    /// through System.Diagnostics.Trace.
    /// </summary>
    public class MultiDatabaseCMN : IMultiCompanyDatabaseCMN {
        private DatabaseLoginDetails _session;

        public void Login(DatabaseLoginDetails databaseLoginDetails, ILoginDetails loginDetails) {
            if(!loginDetails.IsIntegrated && string.IsNullOrEmpty(loginDetails.Login))
                throw new UnauthorizedAccessException("Wprowadzono nieprawidłowy login lub hasło.");
            _session = databaseLoginDetails;
            Trace.WriteLine($"Zalogowano do bazy {_session.DatabaseName} na serwerze {_session.Location}.");
        }

        public void Logout() {
            if(_session != null)
                Trace.WriteLine($"Wylogowano z bazy {_session.DatabaseName} na serwerze {_session.Location}.");
            _session = null;
        }

        public void RunAction(ICompanyInfo company, string actionName, IEnumerable<string> actionList) =>
            Trace.WriteLine($"{actionName} ({string.Join(", ", actionList ?? new string[0])}): {company.ServerName}/{company.DatabaseName}");
    }
}

namespace Lorvomex.PL.Common.eArchive.Module {
    public class eArchiveModule : Stubs.StandInModule { }
}

namespace Lorvomex.Contacts.Module {
    public class ContactManagerRegistrationModule : Stubs.StandInModule { }
}
