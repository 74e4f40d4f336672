/*
 * Creating an instance installs Validator as the process-wide ServicePointManager certificate
 * callback, replacing any earlier one. Validator then accepts a server certificate only when no
 * SSL policy errors were reported, and logs either outcome.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class CertificatesValidator
    {
        public CertificatesValidator()
        {
            ServicePointManager.ServerCertificateValidationCallback = Validator;
        }

        public static bool Validator(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
        {
            if (policyErrors != SslPolicyErrors.None)
            {
                Debug.Log("Validation failed: " + policyErrors);
                return false;
            }
            Debug.Log("Validation successful!");
            return true;
        }
    }
}
