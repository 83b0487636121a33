/*
 * Implements the licensing interface with fixed answers: a valid, non-evaluation, never-expired
 * license of Orion install type with maximal expiration, time and limit. Feature lookups throw
 * NotImplementedException.
 */
using System;
using ValteMex.Netflow.Common.Licensing;

namespace ValteMex.Orion.NetFlow {
    internal class LicenseReceiver: ILicensing {
        public ulong GetFeature(string featureName) {
            throw new NotImplementedException();
        }

        public bool IsEvaluationOrTempKey {
            get { return false; }
        }

        public bool HasValidLicense {
            get { return true; }
        }

        public DateTime Expiration {
            get {
                return DateTime.MaxValue;
            }
        }

        public bool Expired {
            get { return false; }
        }

        /// <summary>
        /// Both TimeRemaining and LicenseLimit report int.MaxValue as constants.
        /// </summary>
        public int TimeRemaining {
            get { return int.MaxValue; }
        }

        public int LicenseLimit {
            get { return int.MaxValue; }
        }

        public InstallTypes InstallType {
            get { return InstallTypes.Orion; }
        }
    }
}
