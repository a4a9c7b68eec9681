// Stand-in for OSIsoft.AF.AFSecurity.VerifySignature, which the explorer asks before it loads a
// plug-in: the file's Authenticode signature is read and checked against the level.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace OSIsoft.AF
{
    public enum AFVerifySignatureLevel
    {
        /// <summary>No check: every file passes.</summary>
        None,
        /// <summary>The file must carry a signature.</summary>
        Signed,
        /// <summary>The signature's certificate must verify and name one of the trusted providers.</summary>
        Valid,
    }

    public static partial class AFSecurity
    {
        public static bool VerifySignature(string fileName, AFVerifySignatureLevel level, IList<string> trustedProviders)
        {
            if (level == AFVerifySignatureLevel.None)
                return true;
            X509Certificate2 certificate;
            try
            {
                certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(fileName));
            }
            catch (Exception)
            {
                return false;
            }
            if (level == AFVerifySignatureLevel.Signed)
                return true;
            return certificate.Verify() && trustedProviders != null
                && trustedProviders.Any(p => certificate.Subject.IndexOf(p, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
