/*
 * Static logging entry points. Their bodies are empty, so calls such as ImageBinding's load
 * warning produce no output.
 */
namespace BrataRen.DataBinding.Utils
{
    class DBLogger
    {
        public static void LogFormat(string message, params object[] args)
        {
        }

        public static void LogWarningFormat(string message, params object[] args)
        {
        }

        public static void LogWarning(string message)
        {
        }
    }
}
