using System;
using System.ServiceModel;

namespace ValteMex.IPAM.Contract.ServiceModel
{
    public static class CommunicationExtensions
    {
        /// <summary>
        /// Gracefully close opened communication object and abort on error.
        /// On a timeout or communication error the object is aborted; on any other
        /// exception the object is aborted and the exception is rethrown.
        /// </summary>
        /// <param name="communicationObject">communication object to be closed</param>
        public static void Shutdown(this ICommunicationObject communicationObject)
        {
            // A null object is ignored, so callers can shut down a channel that was never created.
            if (communicationObject == null)
            {
                return ;
            }

            try
            {
                communicationObject.Close();
            }
            catch(TimeoutException)
            {
                // Close can leave the object unusable after a timeout or communication error;
                // Abort releases it without passing these errors on.
                communicationObject.Abort();
            }
            catch(CommunicationException)
            {
                communicationObject.Abort();
            }
            catch(Exception)
            {
                // Any other error is still rethrown, but only after Abort so the channel is not
                // left open.
                communicationObject.Abort();

                throw;
            }
        }
    }
}
