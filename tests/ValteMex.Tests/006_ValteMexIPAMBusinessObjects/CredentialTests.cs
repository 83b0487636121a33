/*
 * Checks two credential behaviours: a data-contract round trip keeps the rescan flag and the
 * stored fields of each credential type, and turning a command-line credential into a data row
 * puts SHA-256 hex digests in place of its passwords.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using ValteMex.IPAM.BusinessObjects.Credentials;
using Xunit;

namespace ValteMex.Tests.IPAM.BusinessObjects
{
    public class CredentialTests
    {
        [Theory]
        [InlineData(typeof(CLICredential))]
        [InlineData(typeof(WindowsCredential))]
        public void Deserialized_KeepsTheStoredRescanFlag(Type type)
        {
            var cred = (CredentialBase)Activator.CreateInstance(type);
            cred.Name = "lab";
            cred.Owner = CredentialBase.StorageOwnerId;
            cred.UserName = "admin";
            // Password is set by reflection because the theory only has the type, so each listed
            // type has to expose a settable Password property.
            type.GetProperty("Password").SetValue(cred, "secret", null);
            cred.IsRescanRequired = false;

            var serializer = new DataContractSerializer(type);
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, cred);
                // Rewinds the stream so ReadObject starts at the first written byte, not at the
                // end where WriteObject left it.
                stream.Position = 0;
                var loaded = (CredentialBase)serializer.ReadObject(stream);
                Assert.False(loaded.IsRescanRequired);
                Assert.Equal("lab", loaded.Name);
                Assert.Equal(CredentialBase.StorageOwnerId, loaded.Owner);
                Assert.Equal("admin", loaded.UserName);
                Assert.Equal("secret", type.GetProperty("Password").GetValue(loaded, null));
            }
        }

        [Fact]
        public void BusinessObjectToDataRow_MasksPasswordsByTheirSha256()
        {
            var cred = new CLICredential { Name = "lab", UserName = "admin", Password = "secret", EnablePassword = "enable" };
            DataRow row = cred.BusinessObjectToDataRow();

            Assert.Equal("admin", row["UserName"]);
            Assert.Equal(Sha256Hex("secret"), row["Password"]);
            Assert.Equal(Sha256Hex("enable"), row["EnablePassword"]);
        }

        private static string Sha256Hex(string text)
        {
            // BitConverter gives dash-separated pairs such as "0A-FF", so removing the dashes
            // leaves uppercase hex: 64 characters for the 32-byte digest.
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }
    }
}
