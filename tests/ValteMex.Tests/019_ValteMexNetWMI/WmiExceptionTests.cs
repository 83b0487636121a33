/*
 * Checks how the WMI exception types build Message from a text and an error code, and which
 * category each one reports. Create builds the types whose constructors name System.Management
 * types, so the overload is chosen at run time from the argument types.
 */
using System;
using System.Runtime.InteropServices;
using ValteMex.Net.WMI;
using Xunit;

namespace ValteMex.Tests.NetWMI
{
    public class WmiExceptionTests
    {
        // Bound at run time: the constructor overloads name System.Management types, which this project does not reference.
        private static T Create<T>(params object[] args)
        {
            // If no constructor fits the runtime argument types, CreateInstance throws
            // MissingMethodException and the test fails.
            return (T)Activator.CreateInstance(typeof(T), args);
        }

        [Fact]
        public void Message_AppendsHexErrorCodeOnlyWhenKnown()
        {
            // 0x800706BA is larger than int.MaxValue, so the unchecked cast keeps its bits and the
            // int that COMException takes is negative.
            var com = new COMException("rpc", unchecked((int)0x800706BA));
            var notResponding = Create<WmiHostNotRespondingException>("The RPC server is unavailable", com);
            // ErrorNumber reads the inner COMException's code back as unsigned, which gives
            // 0x800706BA again.
            Assert.Equal(0x800706BAu, notResponding.ErrorNumber);
            Assert.Equal("The RPC server is unavailable ErrorCode: 0x800706BA", notResponding.Message);
            Assert.Equal(WmiExceptionBase.WmiExceptionCategory.ConnectionError, notResponding.ErrorCategory);

            // 2147942405 is 0x80070005, and the message prints it as eight uppercase hex digits.
            var security = Create<WmiSecurityException>("Access denied", 2147942405u, new UnauthorizedAccessException());
            Assert.Equal("Access denied ErrorCode: 0x80070005", security.Message);
            Assert.Equal(WmiExceptionBase.WmiExceptionCategory.SecurityError, security.ErrorCategory);

            // uint.MaxValue gives the bare text with no ErrorCode suffix.
            Assert.Equal("Failed", Create<WmiResponseException>("Failed", uint.MaxValue, new Exception()).Message);
        }

        [Theory]
        [InlineData("Name", "Invalid field fieldName: Name")]
        [InlineData("", "Invalid field")]
        [InlineData(null, "Invalid field")]
        public void InvalidFieldMessage_NamesTheField(string fieldName, string expected)
        {
            // An empty field name and a null one both leave the message as given.
            var ex = new WmiInvalidFieldException("Invalid field", fieldName, null);
            Assert.Equal(expected, ex.Message);
            Assert.Equal(WmiExceptionBase.WmiExceptionCategory.Response, ex.ErrorCategory);
        }
    }
}
