using ValteMex.JobEngine;

namespace ValteMex.Orion.Core.Jobs2
{
	/// <summary>
	/// Summary description for LicenseValidator.
	/// </summary>
	public class LicenseValidator: ILicenseValidator
	{
        /// <summary>
        /// Accepts every license.
        /// </summary>
        public void VerifyLicense() {
            // do nothing
        }
	}
}
