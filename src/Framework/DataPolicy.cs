using System.Collections.Generic;
using BrataRen.Framework.Core;
using BrataRen.Framework.Core.EventSystem;
using Suru.Analytics.Enums;

namespace BrataRen.Framework.Core
{
    public class GGBaseAPIResponse
    {
        public string Status;
    }

    public class GGErrorAPIResponse : GGBaseAPIResponse
    {
        public int ErrorCode;
        public string ErrorMessage;
    }
}

namespace BrataRen.Framework.Services.DataPolicy
{
    public static class GDPRClientServiceConsts
    {
        public const string CONSENT_CHANGE_EVENT = "gdpr-consent-change";
        public const string CONSENT_STATUS_PAYLOAD_KEY = "gdpr-consent-change-payload-concent-status";

        public delegate void InternalPostStatusSuccessHandler(GGBaseAPIResponse response, string responseText, string actionPath);
        public delegate void InternalPostStatusErrorHandler(GGErrorAPIResponse response, string errorPayload);
    }

    public class RequestParameter
    {
    }

    public interface IGDPRClientAPIAdapter
    {
        void PostStatusToServer(string url, RequestParameter parameters, string actionPath,
            GDPRClientServiceConsts.InternalPostStatusSuccessHandler successHandler,
            GDPRClientServiceConsts.InternalPostStatusErrorHandler errorHandler);
    }

    // The consent dialog is not here: showing the settings stands for a dialog the
    // player closes, which tells the "gdpr-consent-change" listeners the consent status held by the consent
    // SDK (granted: ACCEPT; refused or never given: DENY).
    public class GDPRClientService
    {
        public void ShowPrivacyPolicySettings()
        {
            ConsentStatus status = GDPRManager.consentGranted == true ? ConsentStatus.ACCEPT : ConsentStatus.DENY;
            EventDispatcher.DispatchEvent(GDPRClientServiceConsts.CONSENT_CHANGE_EVENT, new Dictionary<string, object>
            {
                { GDPRClientServiceConsts.CONSENT_STATUS_PAYLOAD_KEY, status }
            });
        }
    }
}
