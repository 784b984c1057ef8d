// Stand-in for Unity's UnityEngine.Debug: log lines go to standard error (or to Debug.Output if the host sets it);
// errors are prefixed "ERROR: ", warnings "WARNING: ".
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where log lines go; standard error unless the host or a test points it elsewhere.</summary>
        public static TextWriter Output = Console.Error;

        private static void Write(string prefix, object message)
        {
            TextWriter output = Output;
            if (output == null)
            {
                return;
            }
            lock (output)
            {
                output.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message)
        {
            Write(string.Empty, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(string.Empty, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("WARNING: ", message);
        }

        public static void LogError(object message)
        {
            Write("ERROR: ", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("ERROR: ", string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write("EXCEPTION: ", exception);
        }
    }
}
