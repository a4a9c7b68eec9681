/*
 * Wraps two calls to the language library so that startup never fails on them: a failed culture
 * switch is ignored and leaves the thread's UI culture as it was, while a failed check reports
 * false.
 */
using System;
using OSIsoft.I18N;

namespace AFExplorer
{
    public static class UILanguageHelper
    {
        public static void SetMyCurrentThreadUICulture()
        {
            try
            {
                SetMyCurrentThreadUICultureImplementation();
            }
            catch (Exception)
            {
                // An exception is occurred. The system might be broken.
                // Shows the message? - No
            }
        }
        /// <summary>
        /// Holds the library call itself; the public wrapper supplies the exception handling.
        /// </summary>
        private static void SetMyCurrentThreadUICultureImplementation()
        {
            LanguageHelper.SetMyCurrentThreadUICulture();
        }

        /// <summary>
        /// Checks whether the language pack for PSE is installed on this machine.
        /// </summary>
        /// <returns>
        ///		true if the language pack for PSE is installed on this machine, otherwise false 
        /// </returns>
        public static Boolean IsLanguagePackInstalledForPSE()
        {
            try
            {
                return IsLanguagePackInstalledForPSEImplementation();
            }
            catch (Exception)
            {
                // An exception occurred while checking whether the language pack for PSE is installed or not. 
                // We assume that the machine does not have MUI language packs.
                // Returns false
                // Shows the message? - No
                return false;
            }
        }
        /// <summary>
        /// Asks the library about the language pack registered under the fixed application name
        /// "PSE".
        /// </summary>
        private static Boolean IsLanguagePackInstalledForPSEImplementation()
        {
            return LanguageHelper.IsLanguagePackInstalledForApplication("PSE");
        }
    }
}
