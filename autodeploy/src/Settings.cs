/*
 * Loads application settings and sets up logging. Init reads per-user registry values under the
 * product key, falling back to built-in defaults. From them it derives the config, depot and log
 * folders and the log size, backup count and verbosity, then calls ConfigLog, which builds a
 * log4net rolling file appender from those values. Init therefore has to run before anything
 * relies on those statics or on logging. Separately, ReadSetting, WriteSetting and RemoveSetting
 * read and edit the appSettings section of the executing assembly's .config file. CheckDir and
 * deleteDirectory create and remove folders, logging their errors instead of throwing them.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using Microsoft.Win32;

namespace autodeploy
{
    /// <summary>
    /// application settings, stored in the registry and in the assembly config file,
    /// and log configuration
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Passed to log4net as MaximumFileSize when the registry has no LogSegmentMaxMB value, so
        /// it keeps log4net's size syntax, a number followed by KB, MB or GB.
        /// </summary>
        public const string defaultLogSize = "10MB";
        public const string LogName = "AutoDeployGui";
        /// <summary>
        /// Parsed with Convert.ToInt16 in ConfigLog, so it and any registry override must be a
        /// whole number.
        /// </summary>
        public const string defaultMaxSizeRollBackups = "0";
        /// <summary>
        /// Also used as a case label in Init, so it must stay equal to the text that selects
        /// Level.Info.
        /// </summary>
        public const string defaultLogVerbosity = "info";
        public const int Version = 1;
        public const string __PRODUCTNAME = "AutoDeployGui";
        private const string userRoot = "HKEY_CURRENT_USER";
        private const string __REGPATH = "SOFTWARE\\EvteTo\\AutoDeployGui";

        public static string cfgDir;
        public static string defaultLogPath;
        public static string defaultSoftwareDepotPath;
        public static string defaultUrlDepotArchive;
        public static bool Force;

        /// <summary>
        /// Nothing in these methods assigns it, so pluginPath returns an empty string.
        /// </summary>
        private static string _pluginPath = string.Empty;

        public static string logMaxSizeRollBackups { get; set; }
        public static string logPath { get; set; }
        public static string logSize { get; set; }
        public static Level logVerbosity { get; set; }

        public static string pluginPath
        {
            get { return _pluginPath; }
        }

        /// <summary>
        /// Opens the configuration that belongs to the executing assembly's path. The default is
        /// returned when the key is absent or its value is null; an empty value is returned as it
        /// is.
        /// </summary>
        public static string ReadSetting(string key, string defaultValue)
        {
            KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings[key];
            string value = setting == null ? null : setting.Value;
            if (value == null)
            {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Edits the config file as raw XML and saves it straight away, so the change is on disk
        /// but is not in any Configuration object already opened by ReadSetting.
        /// </summary>
        public static void WriteSetting(string key, string value)
        {
            XmlDocument doc = loadConfigDocument();
            XmlNode node = doc.SelectSingleNode("//appSettings");
            if (node == null)
            {
                throw new InvalidOperationException("appSettings section not found in config file.");
            }

            // The leading // makes XPath search the whole document for an add element with this
            // key, not only the children of appSettings.
            XmlElement elem = (XmlElement)node.SelectSingleNode(string.Format("//add[@key='{0}']", key));
            if (elem != null)
            {
                elem.SetAttribute("value", value);
            }
            else
            {
                // New keys are appended as the last add element of the appSettings node found
                // above.
                elem = doc.CreateElement("add");
                elem.SetAttribute("key", key);
                elem.SetAttribute("value", value);
                node.AppendChild(elem);
            }
            doc.Save(getConfigFilePath());
        }

        /// <summary>
        /// A missing appSettings section throws InvalidOperationException, which the catch below
        /// does not handle, so the caller receives it directly.
        /// </summary>
        public static void RemoveSetting(string key)
        {
            XmlDocument doc = loadConfigDocument();
            XmlNode node = doc.SelectSingleNode("//appSettings");
            try
            {
                if (node == null)
                {
                    throw new InvalidOperationException("appSettings section not found in config file.");
                }
                // For a key that is not present, the lookup returns null and RemoveChild fails
                // with a NullReferenceException; the catch turns this into an Exception that names
                // the key.
                node.RemoveChild(node.SelectSingleNode(string.Format("//add[@key='{0}']", key)));
                doc.Save(getConfigFilePath());
            }
            catch (NullReferenceException ex)
            {
                throw new Exception(string.Format("The key {0} does not exist.", key), ex);
            }
        }

        /// <summary>
        /// Only a missing file is wrapped with a clearer message; malformed XML and other load
        /// errors reach the caller unchanged.
        /// </summary>
        private static XmlDocument loadConfigDocument()
        {
            XmlDocument doc = null;
            try
            {
                doc = new XmlDocument();
                doc.Load(getConfigFilePath());
                return doc;
            }
            catch (FileNotFoundException ex)
            {
                throw new Exception("No configuration file found.", ex);
            }
        }

        /// <summary>
        /// Builds the path by appending to the full assembly path, e.g. C:\app\autodeploy.dll
        /// becomes C:\app\autodeploy.dll.config.
        /// </summary>
        private static string getConfigFilePath()
        {
            return Assembly.GetExecutingAssembly().Location + ".config";
        }

        /// <summary>
        /// CreateDirectory also creates any missing parent folders. Failures are logged and
        /// swallowed, so callers cannot tell whether the folder exists afterwards.
        /// </summary>
        public static void CheckDir(string ldir)
        {
            try
            {
                Globals.log.DebugFormat("CheckDirectory existence: {0}", ldir);
                if (!Directory.Exists(ldir))
                {
                    Globals.log.DebugFormat("Directory {0} not Exist", ldir);
                    Directory.CreateDirectory(ldir);
                    Globals.log.InfoFormat("CreateDirectory: {0}", ldir);
                }
                else
                {
                    Globals.log.InfoFormat("Directory {0}  Exist", ldir);
                }
            }
            catch (Exception ex)
            {
                Globals.log.InfoFormat("Creating dir {0}", ldir);
                Globals.LogException(ex);
            }
        }

        /// <summary>
        /// Returns at once for an empty path and does nothing for a path that does not exist. All
        /// errors are logged instead of thrown.
        /// </summary>
        public static void deleteDirectory(string ldir)
        {
            try
            {
                if (ldir == string.Empty)
                {
                    return;
                }
                if (Directory.Exists(ldir))
                {
                    // Files in the immediate subfolders are deleted one by one before the
                    // recursive delete; deeper levels are left to Directory.Delete.
                    foreach (string subDir in Directory.GetDirectories(ldir))
                    {
                        if (Directory.Exists(subDir))
                        {
                            foreach (string file in Directory.GetFiles(subDir))
                            {
                                if (File.Exists(file))
                                {
                                    File.Delete(file);
                                }
                            }
                        }
                    }
                    Directory.Delete(ldir, true);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                Globals.LogException(ex);
            }
            catch (Exception ex)
            {
                Globals.log.ErrorFormat("Delete directory {0} Error", ldir);
                Globals.LogException(ex);
            }
        }

        /// <summary>
        /// Returns false when anything throws, including a log backup count that is not a number,
        /// which makes ConfigLog fail. In that case the statics may be only partly set and logging
        /// may not be configured.
        /// </summary>
        public static bool Init()
        {
            bool result;
            try
            {
                string verbosity = string.Empty;
                string appDataDir = string.Empty;
                string depotRoot = string.Empty;
                // When the product subkey does not exist, key stays on the HKEY_CURRENT_USER root,
                // so every GetValue below falls back to its default.
                RegistryKey key = Registry.CurrentUser;
                if (key.OpenSubKey(__REGPATH) != null)
                {
                    key = key.OpenSubKey(__REGPATH);
                }
                depotRoot = key.GetValue("DefaultSoftwareDepotPath", string.Empty).ToString();
                appDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EvteTo");
                cfgDir = Path.Combine(appDataDir, __PRODUCTNAME);
                // An empty DefaultSoftwareDepotPath keeps everything under the user's roaming
                // application data folder, in EvteTo\AutoDeployGui.
                if (depotRoot == string.Empty)
                {
                    defaultSoftwareDepotPath = Path.Combine(cfgDir, "Depot");
                    defaultLogPath = Path.Combine(cfgDir, "log");
                }
                else
                {
                    defaultLogPath = Path.Combine(cfgDir, "log");
                    cfgDir = depotRoot;
                    defaultSoftwareDepotPath = Path.Combine(cfgDir, "Depot");
                }
                defaultUrlDepotArchive = Path.Combine(cfgDir, "urlDepot.dat");

                // Each registry value overrides its default; it is converted with ToString, so
                // non-string registry types are accepted as text.
                logPath = key.GetValue("LogPath", defaultLogPath).ToString();
                logSize = key.GetValue("LogSegmentMaxMB", defaultLogSize).ToString();
                logMaxSizeRollBackups = key.GetValue("LogMaxSizeRollBackups", defaultMaxSizeRollBackups).ToString();
                verbosity = key.GetValue("LogVerbosity", defaultLogVerbosity).ToString();
                // Matching is case-sensitive, and any unknown text, such as "Info" or "trace",
                // falls through to Level.Info.
                switch (verbosity)
                {
                    case "error":
                        logVerbosity = Level.Error;
                        break;
                    case "warn":
                        logVerbosity = Level.Warn;
                        break;
                    case defaultLogVerbosity:
                        logVerbosity = Level.Info;
                        break;
                    case "verbose":
                        logVerbosity = Level.Verbose;
                        break;
                    case "debug":
                        logVerbosity = Level.Debug;
                        break;
                    default:
                        logVerbosity = Level.Info;
                        break;
                }

                // Must come after the values above, because ConfigLog reads logPath, logSize,
                // logMaxSizeRollBackups and logVerbosity.
                ConfigLog();

                Assembly assembly = Assembly.GetExecutingAssembly();
                AssemblyName name = assembly.GetName();
                Globals.log.Info("*******************************************************");
                Globals.log.InfoFormat("****    {0}", name.FullName);
                Globals.log.InfoFormat("****   Version {0}.{1}  Build {2} Revision {3}",
                    name.Version.Major, name.Version.Minor, name.Version.Build, name.Version.Revision);
                Globals.log.Info("*******************************************************");
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Creates the log folder first so the appender can open its file there.
        /// </summary>
        private static void ConfigLog()
        {
            CheckDir(logPath);
            RollingFileAppender appender = new RollingFileAppender();
            appender.Name = "RollingFileAppender";
            string suffix = string.Empty;
            // When more than one VpxClient process is running, each process writes to its own
            // file. The suffix starts empty, so for process id 1234 the file is
            // AutoDeployGui-_1234.log; otherwise it is AutoDeployGui.log.
            Process[] clients = Process.GetProcessesByName("VpxClient");
            if (clients.Length > 1)
            {
                suffix = string.Format("{0}_{1}", suffix, Process.GetCurrentProcess().Id);
                appender.File = Path.Combine(logPath, string.Format("{0}-{1}.log", LogName, suffix));
            }
            else
            {
                appender.File = Path.Combine(logPath, string.Format("{0}.log", LogName));
            }
            appender.AppendToFile = true;
            // Composite mode rolls the file both by date and by size.
            appender.RollingStyle = RollingFileAppender.RollingMode.Composite;
            // log4net keeps this many size backups; at the default of 0 no backups are kept and
            // the file is truncated when it reaches the size limit.
            appender.MaxSizeRollBackups = Convert.ToInt16(logMaxSizeRollBackups);
            // A non-negative count direction gives newer backups higher numbers instead of
            // renaming the existing ones.
            appender.CountDirection = 1;
            appender.MaximumFileSize = logSize;
            // Keeps the active file under the same fixed name; the rolled files get the suffixes.
            appender.StaticLogFileName = true;
            appender.Layout = new PatternLayout("[%date{yyyy-MM-dd HH:mm:ss}] %thread %level %logger - %message%newline");
            appender.ActivateOptions();
            // Messages below the chosen verbosity are dropped by the appender itself.
            appender.Threshold = logVerbosity;
            // Attaches the appender to the root logger, so every logger, Globals.log included,
            // writes through it.
            BasicConfigurator.Configure(appender);
        }
    }
}
