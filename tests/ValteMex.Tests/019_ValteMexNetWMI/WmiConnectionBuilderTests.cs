/*
 * Checks WmiConnectionBuilder's argument checks, namespace validation, wrapping of open failures,
 * local address test, and the trailing dot it can add to an IPv4 target.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using ValteMex.Net.WMI;
using Xunit;

namespace ValteMex.Tests.NetWMI
{
    public class WmiConnectionBuilderTests
    {
        /// <summary>
        /// Null and empty count alike as missing, and ParamName tells which argument failed.
        /// </summary>
        [Theory]
        [InlineData(null, @"root\cimv2", "targetComputer")]
        [InlineData("", @"root\cimv2", "targetComputer")]
        [InlineData("localhost", null, "rootNamespace")]
        [InlineData("localhost", "", "rootNamespace")]
        public void BuildConnection_RejectsMissingArguments(string target, string rootNamespace, string paramName)
        {
            var ex = Assert.Throws<ArgumentNullException>(() => new WmiConnectionBuilder().BuildConnection(target, rootNamespace, null, true));
            Assert.Equal(paramName, ex.ParamName);
        }

        /// <summary>
        /// A forward slash, a space or a semicolon each makes the namespace invalid. The message
        /// repeats the namespace, with category InvalidNamespace and the unspecified error number.
        /// </summary>
        [Theory]
        [InlineData("root/cimv2")]
        [InlineData(@"root\cim v2")]
        [InlineData(@"root\cimv2;")]
        public void BuildConnection_RejectsInvalidNamespace(string rootNamespace)
        {
            var ex = Assert.Throws<WmiInvalidNamespaceException>(() => new WmiConnectionBuilder().BuildConnection("localhost", rootNamespace, new NetworkCredential(), true));
            Assert.Equal("Root namespace is invalid. Namespace: " + rootNamespace, ex.Message);
            Assert.Equal(WmiExceptionBase.WmiExceptionCategory.InvalidNamespace, ex.ErrorCategory);
            Assert.Equal(WmiExceptionBase.UnspecifiedError, ex.ErrorNumber);
        }

        [Fact]
        public void OpenConnection_WrapsNonLibraryFailureAsConnectionError()
        {
            // A connection without a scope fails before any connect attempt.
            var connection = (WmiConnection)FormatterServices.GetUninitializedObject(typeof(WmiConnection));
            // GetUninitializedObject skips the constructor, so the connection's fields are null.
            // The resulting NullReferenceException comes back wrapped as a connection error with
            // number uint.MaxValue.
            var ex = Assert.Throws<WmiConnectionException>(() => new WmiConnectionBuilder().OpenConnection(connection));
            Assert.Equal(WmiExceptionBase.WmiExceptionCategory.ConnectionError, ex.ErrorCategory);
            Assert.Equal(uint.MaxValue, ex.ErrorNumber);
            Assert.Equal("WmiManager.OpenConnection", ex.Message);
            Assert.IsType<NullReferenceException>(ex.InnerException);
            // A null connection is refused up front with ArgumentNullException rather than
            // wrapped.
            Assert.Throws<ArgumentNullException>(() => new WmiConnectionBuilder().OpenConnection(null));
        }

        [Fact]
        public void IsLocalAddress_AcceptsLoopbackAndOwnHostName()
        {
            // The loopback name, the loopback address and this machine's own host name all count
            // as local; an empty string is an argument error rather than false.
            Assert.True(WmiConnectionBuilder.IsLocalAddress("localhost"));
            Assert.True(WmiConnectionBuilder.IsLocalAddress("127.0.0.1"));
            Assert.True(WmiConnectionBuilder.IsLocalAddress(Dns.GetHostName()));
            Assert.Throws<ArgumentException>(() => WmiConnectionBuilder.IsLocalAddress(""));
        }

        /// <summary>
        /// With autoCorrect, a dotted four-part IPv4 address gains a trailing dot. Without it, or
        /// for a host name or the short form 127.1, the target is returned as given.
        /// </summary>
        [Theory]
        [InlineData("127.0.0.1", true, "127.0.0.1.")]
        [InlineData("127.0.0.1", false, "127.0.0.1")]
        [InlineData("localhost", true, "localhost")]
        [InlineData("127.1", true, "127.1")]
        public void GetServerNameAutoCorrectedForRDNS_AddsDotToIPv4Only(string target, bool autoCorrect, string expected)
        {
            Assert.Equal(expected, WmiConnectionBuilder.GetServerNameAutoCorrectedForRDNS(target, autoCorrect));
        }
    }
}
