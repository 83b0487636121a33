/*
 * Tests the XML round trips of JobDescription: a compressed job configuration, uncompressed
 * output, and a credential encrypted with RSA.
 */
using System;
using System.Security.Cryptography;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Security;
using ValteMex.JobEngine.Serialization;
using Xunit;

namespace ValteMex.Tests.JobEngine
{
    public class JobDescriptionTests
    {
        [Fact]
        public void ToXml_FromXml_KeepsTheCompressedConfiguration()
        {
            var description = new JobDescription { TypeName = "Some.Job, Some.Assembly", Timeout = TimeSpan.FromSeconds(42), JobDetailConfiguration = "<poll oid=\"1.3.6.1.2.1.1\" />" };
            // Compress moves the configuration out of JobDetailConfiguration and leaves that
            // property empty; the copy only gets the text back once Decompress runs.
            description.Compress();
            Assert.Equal(string.Empty, description.JobDetailConfiguration);

            var copy = JobDescription.FromXml(JobDescription.ToXml(description));

            Assert.Equal(description, copy);
            copy.Decompress();
            Assert.Equal("<poll oid=\"1.3.6.1.2.1.1\" />", copy.JobDetailConfiguration);
        }

        [Fact]
        public void ToUncompressedXml_KeepsAConfigurationThatWasNeverCompressed()
        {
            var description = new JobDescription { TypeName = "Some.Job", JobDetailConfiguration = "<poll />" };

            // The configuration appears escaped inside the XML, and writing it leaves the
            // description unchanged.
            Assert.Contains("&lt;poll /&gt;", JobDescription.ToUncompressedXml(description));
            Assert.Equal("<poll />", description.JobDetailConfiguration);
        }

        [Fact]
        public void Credential_TravelsEncrypted_AndOnlyTheRsaKeyOpensIt()
        {
            // A fresh 1024-bit key pair; the credential is encrypted for it when the description
            // is built.
            var rsa = new RSACryptoServiceProvider(1024);
            var description = new JobDescription { TypeName = "Some.Job", Credential = new Credential(new UserNamePasswordCredential("admin", "s3cret-pw"), rsa) };

            var xml = JobDescription.ToXml(description);
            Assert.DoesNotContain("s3cret-pw", xml);

            var data = JobDescription.FromXml(xml).Credential.Data;
            // Decrypting with a different fresh key must throw, while the original key yields XML
            // that deserializes back to the user name and password.
            Assert.ThrowsAny<CryptographicException>(() => XmlEncryptionHelper.RSADecrypt(data, "rsaKey", new RSACryptoServiceProvider(1024)));
            var plain = SerializationHelper<UserNamePasswordCredential>.FromXml(XmlEncryptionHelper.RSADecrypt(data, "rsaKey", rsa).OuterXml);
            Assert.Equal("admin", plain.UserName);
            Assert.Equal("s3cret-pw", plain.Password);
        }
    }
}
