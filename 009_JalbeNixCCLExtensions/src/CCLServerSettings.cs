/*
 * Holds web server settings as public, writable fields; a new instance, before any field is
 * changed, describes a plain-HTTP server on localhost port 12345 with console logging off.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using AuxiliaryFunctions;
using Newtonsoft.Json;
using NLog;

namespace JalbeNix.CCLExtensions
{
    #region Internal Data Structures

    /// <summary>
    /// Server configuration settings
    /// </summary>
    public class CCLServerSettings
    {
        // Web Server Settings
        public String HostName = "localhost";
        public Int32 Port = 12345;
        public Boolean UseHttps = false;
        public Boolean EnableConsoleLogging = false;
        public String ApiKey = "API_KEY_PLACEHOLDER";
    }

    #endregion
}
