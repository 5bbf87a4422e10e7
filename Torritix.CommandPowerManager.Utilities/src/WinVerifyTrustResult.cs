namespace Torritix.CommandPowerManager.Utilities
{
    enum WinVerifyTrustResult : uint
    {
        Success = 0x00000000,
        ProviderUnknown = 0x800B0001,           // Trust provider is not recognized on this system
        ActionUnknown = 0x800B0002,             // Trust provider does not support the specified action
        SubjectFormUnknown = 0x800B0003,        // Trust provider does not support the form specified for the subject
        SubjectNotTrusted = 0x800B0004,         // Subject failed the specified verification action
        CertificateUntrusted = 0x800B0111,
        LocalSecurityOptionSetting = 0x80092026,// Trust for this program canceled based on Local security option setting.
        NoSignature = 0x800B0100,
        UntrustedRoot = 0x800B0109,             // A certificate chain could not be built to a trusted root authority.
        UntrustedRootChain = 0x800B010A,        // The certificate chain was terminated at a non-self signed certificate.
    }
}
