namespace Lorvomex.MultiCompanyActions.Business.Utils {
    using System.Security;

    public static class SecureStringUtils {
        public static SecureString StringToSecureString(string text) {
            var secureString = new SecureString();
            // Null text throws here; empty text gives an empty string.
            foreach(var character in text)
                secureString.AppendChar(character);
            // Read-only from here on, so callers cannot append.
            secureString.MakeReadOnly();
            return secureString;
        }
    }
}
