namespace ValteMex.JobEngine
{
	/// <summary>
	/// License validator interface
	/// </summary>
	public interface ILicenseValidator
    {
        /// <summary>
        /// Method for license validation. If there isn't any valid license
        /// specific exception is thrown.
        /// </summary>
        void VerifyLicense();
    }
}
