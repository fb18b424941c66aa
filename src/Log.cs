/*
 * Writes plain messages to standard output and error messages to standard error, one line each.
 */
using System;

namespace ThunderbirdWizardforMac
{
    class Log
    {
        public static void WriteLog(string strMessage)
        {
            Console.Out.WriteLine(strMessage);
        }

        public static void WriteErrorLog(string strMessage)
        {
            Console.Error.WriteLine(strMessage);
        }
    }
}
