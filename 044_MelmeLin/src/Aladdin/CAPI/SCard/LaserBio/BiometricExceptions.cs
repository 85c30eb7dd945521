using System;

namespace Aladdin.CAPI.SCard.LaserBio
{
    // Errors of fingerprint matching on a biometric applet, as the adapter tells them apart
    // (BioAuthenticator); the biometric applet of this namespace is not in the tree.

    /// <summary>The card holds no template for the finger.</summary>
    public class TemplateNotFoundException : Exception
    {
        public TemplateNotFoundException(string message) : base(message) { }
    }

    /// <summary>The finger's template is locked after too many failed matches.</summary>
    public class TemplateLockedException : Exception
    {
        public TemplateLockedException(string message) : base(message) { }
    }

    /// <summary>The card refused the biometric authentication.</summary>
    public class BiometricAuthException : Exception
    {
        public BiometricAuthException(string message) : base(message) { }
    }

    /// <summary>Matching the fingerprint failed.</summary>
    public class BiometricMatchException : Exception
    {
        public BiometricMatchException(string message) : base(message) { }
    }
}
