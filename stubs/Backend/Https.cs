// Part of the plain stand-in of the platform's servers: the certificate of its https endpoint (the one its files are served on, as
// the real servers serve them). It is self-signed for 127.0.0.1 and localhost, made once and kept in the current user's certificate
// store; its public part stands in the user's trusted roots, as a test phone has it installed, so this machine's .NET trusts it.
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Backend
{
    public static class Https
    {
        private const string Subject = "CN=Think Iterate Deliver servers' stand-in";

        public static X509Certificate2 Certificate()
        {
            X509Certificate2 certificate;
            using (var mine = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                mine.Open(OpenFlags.ReadWrite);
                certificate = mine.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, Subject, false).OfType<X509Certificate2>()
                    .FirstOrDefault(c => c.HasPrivateKey && c.NotAfter > DateTime.Now.AddDays(1));
                if (certificate == null) mine.Add(certificate = Make());
            }
            using var roots = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            roots.Open(OpenFlags.ReadWrite);
            if (roots.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false).Count == 0)
                roots.Add(X509CertificateLoader.LoadCertificate(certificate.RawData));
            return certificate;
        }

        private static X509Certificate2 Make()
        {
            using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var request = new CertificateRequest(Subject, key, HashAlgorithmName.SHA256);
            var names = new SubjectAlternativeNameBuilder();
            names.AddIpAddress(IPAddress.Loopback);
            names.AddDnsName("localhost");
            request.CertificateExtensions.Add(names.Build());
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            using var made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
            return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
        }
    }
}
