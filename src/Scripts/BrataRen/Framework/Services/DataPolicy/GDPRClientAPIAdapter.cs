/*
 * Serializes request parameters to JSON and posts them as a UTF-8 body through a Unity HTTP
 * adapter that each instance builds for itself. The result goes to one of two callbacks. Any
 * HttpError other than None goes to the error handler. Otherwise the success handler gets a
 * response marked "OK", the raw response text and the caller's action path.
 */
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Core;
using BrataRen.Framework.Http;
using Newtonsoft.Json;
using System.Text;

namespace BrataRen.Framework.Services.DataPolicy
{
    internal class GDPRClientAPIAdapter : IGDPRClientAPIAdapter
    {
        private readonly IHttpAdapter httpAdapter;
        private readonly LogWriter logger = GGLogger.GetLogWriter(typeof(GDPRClientAPIAdapter), false);

        public GDPRClientAPIAdapter()
        {
            // Each instance creates its own coroutine controller and HTTP adapter, and passes the
            // adapter a timeout value of 20.
            ICoroutineController coroutineController = new CoroutineControllerImpl();
            const float optimalTimeOut = 20F;
            httpAdapter = new HttpAdapterUnityImpl(coroutineController, optimalTimeOut);
        }

        public void PostStatusToServer(string i_url, RequestParameter i_parameters
            , string i_actionPath
            , GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successHandler
            , GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorHandler)
        {
            var jsonData = JsonConvert.SerializeObject(i_parameters);
            logger.Info("Status send Parameters : " + jsonData);
            logger.Info("Status send URL : " + i_url);
            bool compressed = false;
            // An empty serialization result is posted as a null body, not an empty byte array.
            byte[] byteData = !string.IsNullOrEmpty(jsonData) ? Encoding.UTF8.GetBytes(jsonData) : null;

            httpAdapter.Post(i_url, byteData
                , (i_responseAsText, i_httpError, i_responseAsBytes, i_errorPayload, i_responseHTTPHeader) =>
                {
                    // The HttpError enum value, cast to int, becomes ErrorCode, and the response
                    // text becomes the message.
                    if (!HttpError.None.Equals(i_httpError))
                    {
                        var genericErrorResponse = new GGErrorAPIResponse
                        {
                            ErrorCode = (int)i_httpError,
                            ErrorMessage = i_responseAsText
                        };
                        i_errorHandler(genericErrorResponse, i_errorPayload);
                        return;
                    }

                    GGBaseAPIResponse genericResponse = new GGErrorAPIResponse
                    {
                        Status = "OK"
                    };
                    i_successHandler(genericResponse, i_responseAsText, i_actionPath);
                }, compressed);
        }
    }
}
