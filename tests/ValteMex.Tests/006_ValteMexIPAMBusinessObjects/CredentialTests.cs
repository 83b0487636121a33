using System;
using System.IO;
using System.Runtime.Serialization;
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
            type.GetProperty("Password").SetValue(cred, "secret", null);
            cred.IsRescanRequired = false;

            var serializer = new DataContractSerializer(type);
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, cred);
                stream.Position = 0;
                var loaded = (CredentialBase)serializer.ReadObject(stream);
                Assert.False(loaded.IsRescanRequired);
                Assert.Equal("lab", loaded.Name);
                Assert.Equal(CredentialBase.StorageOwnerId, loaded.Owner);
                Assert.Equal("admin", loaded.UserName);
                Assert.Equal("secret", type.GetProperty("Password").GetValue(loaded, null));
            }
        }
    }
}
