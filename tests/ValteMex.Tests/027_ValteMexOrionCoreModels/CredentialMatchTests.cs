/*
 * Checks the Match rules of the SNMP credential types, and how a v3 credential derives its
 * authentication level from its authentication and privacy types.
 */
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Enums;
using Xunit;

namespace ValteMex.Tests.OrionCoreModels
{
    public class CredentialMatchTests
    {
        [Fact]
        public void V2_MatchesOnCommunityOnly()
        {
            var a = new SnmpCredentialsV2 { Community = "public", Name = "one", Order = 1 };

            // Version 2 compares the community alone; a different Name and Order still match. A v3
            // credential or null never matches.
            Assert.True(a.Match(new SnmpCredentialsV2 { Community = "public", Name = "two", Order = 5 }));
            Assert.False(a.Match(new SnmpCredentialsV2 { Community = "private" }));
            Assert.False(a.Match(new SnmpCredentialsV3()));
            Assert.False(a.Match(null));
        }

        /// <summary>
        /// A fully populated credential, so each case can change one field and check that Match
        /// then fails.
        /// </summary>
        private static SnmpCredentialsV3 V3()
        {
            return new SnmpCredentialsV3
            {
                Name = "v3", UserName = "user", Context = "ctx",
                AuthenticationType = SNMPv3AuthType.SHA1, AuthenticationPassword = "authpass",
                PrivacyType = SNMPv3PrivacyType.AES128, PrivacyPassword = "privpass"
            };
        }

        [Fact]
        public void V3_MatchesOnEveryField()
        {
            Assert.True(V3().Match(V3()));

            var otherPrivacy = V3();
            otherPrivacy.PrivacyPassword = "other";
            Assert.False(V3().Match(otherPrivacy));

            // Unlike version 2, a different Name alone is enough to break a version 3 match.
            var otherName = V3();
            otherName.Name = "renamed";
            Assert.False(V3().Match(otherName));

            Assert.False(V3().Match(new SnmpCredentialsV2()));
        }

        [Theory]
        [InlineData(SNMPv3AuthType.None, SNMPv3PrivacyType.None, SnmpAuthenticationLevel.NoAuthNoPriv)]
        [InlineData(SNMPv3AuthType.MD5, SNMPv3PrivacyType.None, SnmpAuthenticationLevel.AuthNoPriv)]
        [InlineData(SNMPv3AuthType.SHA1, SNMPv3PrivacyType.DES56, SnmpAuthenticationLevel.AuthPriv)]
        public void V3_AuthenticationLevel_FollowsAuthAndPrivacy(SNMPv3AuthType auth, SNMPv3PrivacyType privacy, SnmpAuthenticationLevel expected)
        {
            var credentials = new SnmpCredentialsV3 { AuthenticationType = auth, PrivacyType = privacy };
            Assert.Equal(expected, credentials.AuthenticationLevel);
        }
    }
}
