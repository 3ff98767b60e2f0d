// Stand-in for the platform's modules and their services (CMNLibs, Database, Administration, Users,
// Company, LockService, OnlineLicencing, Forte BI), which are not served here. The administration
// module serves the company registry, read from Companies.json beside the program; the other
// modules register nothing.
namespace Stubs {
    using Prism.Ioc;
    using Prism.Modularity;

    /// <summary>A module of a library that is not here: it registers nothing.</summary>
    public abstract class StandInModule : IModule {
        public virtual void RegisterTypes(IContainerRegistry containerRegistry) { }
        public void OnInitialized(IContainerProvider containerProvider) { }
    }
}

namespace Sage.PL.CMNLibs.Interfaces {
    public interface ICMNLibsRunParams { }
}

namespace Sage.PL.Users.Interfaces {
    public interface IUsersModuleRunParams { }
}

namespace Sage.PL.Users.Interfaces.Repositories {
    public interface IPermissionsRepository { }
}

namespace Sage.PL.Users.Interfaces.Services {
    public interface IPermissionsManager { }
}

namespace Sage.PL.Users.DAL.Repositories {
    public class PermissionsRepository : Interfaces.Repositories.IPermissionsRepository { }
}

namespace Sage.PL.Users.ApplicationLayer.Services {
    public class PermissionsManager : Interfaces.Services.IPermissionsManager { }
}

namespace Sage.PL.Company.Interfaces.Services {
    public interface ICompanyDataService { }
    public interface ICompanyDataListService { }
}

namespace Sage.PL.Company.ApplicationLayer.Services {
    public class CompanyDataService : Interfaces.Services.ICompanyDataService { }
}

namespace Sage.PL.OnlineLicencing.Interfaces {
    public interface ILicencesAdminApp { }
}

namespace Sage.PL.Administration.Interfaces.Services {
    using System.Collections.Generic;
    using Lorvomex.Common.Subjects.Interfaces;

    public interface ICompanyService {
        IEnumerable<ICompanyInfo> GetCompanyInfoCollection();
    }
}

namespace Sage.PL.Administration.SQL.Module {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Lorvomex.Common.Subjects.Interfaces;
    using Newtonsoft.Json;
    using Prism.Ioc;
    using Sage.PL.Administration.Interfaces.Services;

    public class AdministrationSQLModule : Stubs.StandInModule {
        public override void RegisterTypes(IContainerRegistry containerRegistry) => containerRegistry.Register<ICompanyService, CompanyService>();
    }

    /// <summary>The company registry: Companies.json beside the program, a list of companies.</summary>
    public class CompanyService : ICompanyService {
        public IEnumerable<ICompanyInfo> GetCompanyInfoCollection() =>
            JsonConvert.DeserializeObject<List<CompanyInfo>>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Companies.json")));
    }

    public class CompanyInfo : ICompanyInfo {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string CompanyName { get; set; }
    }
}

namespace Sage.PL.CMNLibs.Module {
    public class CMNLibsModule : Stubs.StandInModule { }
}

namespace Sage.PL.Database.SQL.Module {
    public class DatabaseSQLModule : Stubs.StandInModule { }
}

namespace Sage.PL.Users.Module {
    public class UsersSQLModule : Stubs.StandInModule { }
}

namespace Sage.PL.Company.SQL.Module {
    public class CompanySQLModule : Stubs.StandInModule { }
}

namespace Sage.PL.LockService.Module {
    public class LockServiceModule : Stubs.StandInModule { }
}

namespace Sage.PL.OnlineLicencing.SQL.Module {
    public class OnlineLicencingSQLModule : Stubs.StandInModule { }
}

namespace Sage.PL.Forte.BI.Module {
    public class BIRegistrationModule : Stubs.StandInModule { }
}
