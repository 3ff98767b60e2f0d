/*
 * Checks the round trip of a request file: JSON encoded as UTF-8, written as base64 with a
 * trailing newline, then read back with ReadToString, decoded with Base64Utils.Base64Decode and
 * deserialized into MultiCompanyArguments. The non-ASCII user name shows that the text survives as
 * UTF-8.
 */
namespace MultiCompanyActions.Tests {
    using System;
    using System.IO;
    using System.Text;
    using DevExpress.Xpf.Core.Native;
    using Lorvomex.MultiCompanyActions.Business.Models.MultiCompanyParameters;
    using Lorvomex.MultiCompanyActions.Business.Utils;
    using Newtonsoft.Json;
    using Xunit;

    public class RequestFileTests {

        [Fact]
        public void TheRequestFileIsDecodedAsAppDecodesIt() {
            const string json = @"{ ""ActionName"": ""Konwersja"", ""DataBaseName"": ""Firma_B"", ""UserName"": ""Łukasz"",
                ""ModuleCode"": ""FKF"", ""SageProductLine"": ""ERP"",
                ""CompanyList"": [ { ""ServerName"": ""srv\\SQL"", ""DatabaseName"": ""Firma_A"" } ],
                ""AssemblyNames"": [ ""Dodatek.Module"" ], ""actionList"": [ ""Kopia"", ""Konwersja"" ] }";
            var path = Path.GetTempFileName();
            // The trailing newline is there so the decoding is expected to tolerate a line break
            // after the base64 text.
            File.WriteAllText(path, Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) + "\n");

            string text;
            using(var stream = File.OpenRead(path))
                text = stream.ReadToString();
            // The temporary file is removed as soon as it is read, before any assertion can fail.
            File.Delete(path);
            var arguments = JsonConvert.DeserializeObject<MultiCompanyArguments>(Base64Utils.Base64Decode(text));

            Assert.Equal("Konwersja", arguments.ActionName);
            Assert.Equal("Firma_B", arguments.DataBaseName);
            Assert.Equal("Łukasz", arguments.UserName);
            Assert.Equal("FKF", arguments.ModuleCode);
            Assert.Equal("ERP", arguments.SageProductLine);
            // The JSON escape "srv\\SQL" becomes the single backslash in srv\SQL.
            Assert.Equal(@"srv\SQL", Assert.Single(arguments.CompanyList).ServerName);
            Assert.Equal("Firma_A", arguments.CompanyList[0].DatabaseName);
            Assert.Equal(new[] { "Dodatek.Module" }, arguments.AssemblyNames);
            // The lower-case key "actionList" in the JSON fills the property of the same name.
            Assert.Equal(new[] { "Kopia", "Konwersja" }, arguments.actionList);
        }
    }
}
