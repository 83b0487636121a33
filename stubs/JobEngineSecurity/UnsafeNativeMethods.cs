// Stands in for the native certificate helper of the JobEngine security library (Windows only, not
// to be had): creates a self-signed certificate for the collector's JobEngine event listeners, in
// managed code. Where the runtime lacks CertificateRequest (Mono) it reports failure, and the
// callers open their listeners without a service certificate.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.NetFlow
{
    internal static class UnsafeNativeMethods
    {
        /// <summary>Keeps the certificates alive while their handles are in use.</summary>
        private static readonly List<X509Certificate2> _certificates = new List<X509Certificate2>();

        /// <summary>
        /// Creates a self-signed certificate (with private key) for the given machine name; false when it can't.
        /// The key stays in memory, so <paramref name="machineKeySet"/> changes nothing here.
        /// </summary>
        internal static bool CreateSelfSignedCertificateAny(string name, bool machineKeySet, out IntPtr certificate)
        {
            certificate = IntPtr.Zero;
            try
            {
                certificate = CreateCertificate(name);
                return true;
            }
            catch (Exception ex) when (ex is CryptographicException || ex is TypeLoadException)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IntPtr CreateCertificate(string name)
        {
            using (var rsa = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=" + name, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
                lock (_certificates)
                    _certificates.Add(cert);
                return cert.Handle;
            }
        }
    }
}
