// Stands in for the consent SDK's GDPRManager: it passes the player's GDPR answer on to the ad and analytics
// SDKs; here it keeps the last answer in consentGranted (null until one is given).
public class GDPRManager
{
    public static bool? consentGranted;

    public void GrantConsent()
    {
        consentGranted = true;
    }

    public void RevokeConsent()
    {
        consentGranted = false;
    }
}
