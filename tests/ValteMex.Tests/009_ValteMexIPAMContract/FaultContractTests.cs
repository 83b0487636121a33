/*
 * Checks that MessageHelper.NewFaultException wraps an exception into a fault whose
 * IpamFaultContract detail carries the fault type, message and stack trace. Also checks that the
 * contract keeps its type and message through DataContractSerializer.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using ValteMex.IPAM.Contract;
using ValteMex.Orion.IpSla.Contracts;
using Xunit;

namespace ValteMex.Tests.IPAM.Contract
{
    public class FaultContractTests
    {
        // NewFaultException returns a System.ServiceModel type, read here through reflection.
        private static object NewFault(Exception ex)
        {
            // GetMethod with a name alone assumes only one public method has that name.
            return typeof(MessageHelper).GetMethod("NewFaultException").MakeGenericMethod(typeof(IpamFaultContract))
                .Invoke(null, new object[] { ex });
        }

        private static object Property(object value, string name)
        {
            // Reads a public instance property by name through reflection.
            return value.GetType().GetProperty(name).GetValue(value, null);
        }

        /// <summary>
        /// An IpamFaultException keeps its fault type, and any other exception becomes Unknown.
        /// </summary>
        [Theory]
        [InlineData(true, IpamFaultType.DatabaseNotFound)]
        [InlineData(false, IpamFaultType.Unknown)]
        public void NewFaultException_CarriesTypeMessageAndStack(bool ipamFault, IpamFaultType expected)
        {
            Exception thrown;
            try
            {
                // Throwing and catching gives the exception a stack trace that includes this test
                // method, which the detail is expected to carry.
                if (ipamFault)
                    throw new IpamFaultException(IpamFaultType.DatabaseNotFound, "no such subnet");
                throw new InvalidOperationException("no such subnet");
            }
            catch (Exception ex)
            {
                thrown = ex;
            }

            object fault = NewFault(thrown);
            var detail = (IpamFaultContract)Property(fault, "Detail");
            Assert.Equal(expected, detail.FaultType);
            Assert.Equal("no such subnet", detail.Message);
            Assert.Contains("NewFaultException_CarriesTypeMessageAndStack", detail.StackTrace);
            // The fault's reason text is expected to end with this fixed sentence.
            Assert.EndsWith(" failed, check fault information.", Property(fault, "Reason").ToString());
        }

        [Fact]
        public void FaultContract_SurvivesDataContractSerialization()
        {
            var fault = new IpamFaultContract();
            // SetExceptionInfo fills the type and message from the given exception before the
            // round trip.
            fault.SetExceptionInfo(IpamFaultType.DatabaseNotFound, new Exception("gone"));

            var serializer = new DataContractSerializer(typeof(IpamFaultContract));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, fault);
                stream.Position = 0;
                var back = (IpamFaultContract)serializer.ReadObject(stream);
                Assert.Equal(IpamFaultType.DatabaseNotFound, back.FaultType);
                Assert.Equal("gone", back.Message);
            }
        }
    }
}
