// Stands in for the consent SDK's ConsentStatus (the answer in the "gdpr-consent-change" event), in the
// Suru.Analytics.Enums namespace that Main.cs imports.
namespace Suru.Analytics.Enums
{
    public enum ConsentStatus
    {
        ACCEPT,
        DENY
    }
}
