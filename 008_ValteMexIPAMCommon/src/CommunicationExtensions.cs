/*
 * Closes a communication object gracefully; if Close throws, the object is aborted and the same
 * exception is rethrown. A null object is ignored.
 */
using System.ServiceModel;

namespace ValteMex.IPAM.Common
{
    public static class CommunicationExtensions
    {
        public static void Shutdown(this ICommunicationObject communicationObject)
        {
            if(communicationObject == null)
                return;

            try
            {
                communicationObject.Close();
            }
            catch
            {
                communicationObject.Abort();
                throw;
            }
        }
    }
}
