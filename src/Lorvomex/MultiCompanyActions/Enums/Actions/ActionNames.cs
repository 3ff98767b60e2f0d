namespace Lorvomex.MultiCompanyActions.Enums.Actions {
    /// <summary>
    /// The names of the actions that the request's ActionName can carry and the program treats
    /// apart.
    /// </summary>
    public static class ActionNames {
        public static class DatabaseConversion {
            public const string Name = "DatabaseConversion";
        }
    }
}
