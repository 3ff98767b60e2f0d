namespace Lorvomex.MultiCompanyActions.Business.Utils {
    using System;
    using System.Text;

    public static class Base64Utils {
        public static string Base64Decode(string base64EncodedData) {
            // Invalid Base64 throws FormatException and null throws; the decoded bytes are read as
            // UTF-8.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedData));
        }
    }
}
