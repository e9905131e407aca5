/*
 * Calls a static method on an Android Java class through Unity's JNI bridge to toggle Facebook ad
 * test mode.
 */
using UnityEngine;

namespace BrataRen.Framework.Services.Advertising
{
    public class FacebookTestUtil
    {
        public static void ToggleFacebookTestMode()
        {
            AndroidJavaClass fbUtil = new AndroidJavaClass("com.brataren.framework.ads.FacebookUtil");
            fbUtil.CallStatic("toogleTestMode");
        }
    }
}
