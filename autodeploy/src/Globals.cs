/*
 * Holds process-wide state: the logger, the vCenter map and main vCenter, the image builder, and
 * the depot-loading flags. InitDepot creates the image builder once, then loads depots on a
 * thread-pool worker. It first loads every file in the default depot folder, then each line of the
 * network depot list file. A depot that fails to connect is recorded in depotErrorList, and
 * loading goes on with the next one. However the worker ends, depotReady becomes true and
 * depotsLoaded is signaled, so other code can wait for loading to finish.
 */
using System;
using System.Collections.Generic;
using EvteTo.net.ImageBuilder;
using EvteTo.net.ImageBuilder.Types;
using EvteTo.net.RBDAutomation;
using Vmomi;
using System.Threading;
using System.Reflection;
using log4net;
using System.IO;




namespace autodeploy {
    static class Globals {

      public const string ExtensionName = "com.evteto.rbd.gui";

      public const string RbdExtensionName = "com.evteto.rbd";

      public static EvteTo.net.ImageBuilder.ImageBuilder imageBuilder;
      public static log4net.ILog log;
      public static Dictionary<string, VCenter> vCenter;
      public static VCenter mainVCenter { get; set; }
      /// <summary>
      /// A ManualResetEvent stays signaled once set, so every wait made after loading ends returns
      /// at once.
      /// </summary>
      public static ManualResetEvent depotsLoaded;
      /// <summary>
      /// Becomes true when loading ends, even when some or all depots failed. It does not mean that
      /// any depot connected.
      /// </summary>
      public static bool depotReady = false;
      /// <summary>
      /// Collects the file paths and list lines whose connection failed. It is filled from the
      /// worker thread.
      /// </summary>
      public static List<string> depotErrorList = new List<string>();
        public static void InitDepot(Dictionary<string, ServiceInstanceContent> serviceContent, string depotAddress)
        {
            // Returns at once when an image builder already exists, so a repeated call neither
            // rebuilds it nor starts a second load.
            if (imageBuilder != null)
                return;
            imageBuilder = new EvteTo.net.ImageBuilder.ImageBuilder(serviceContent);

            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object state) {
                try
                {
                    log.Info("Starting to load Depots");
                    Settings.CheckDir(Settings.defaultSoftwareDepotPath);
                    foreach (string filename in Directory.GetFiles(Settings.defaultSoftwareDepotPath))
                    {
                        try
                        {
                            log.InfoFormat("Loading depot {0}", filename);
                            imageBuilder.ReConnectDepot(filename);
                        }
                        catch (DepotConnectError)
                        {
                            depotErrorList.Add(filename);
                        }
                        catch (Exception e) {
                            LogException(e);
                            depotErrorList.Add(filename);
                        }
                        
                    }

                    // A missing list file is only logged, and folder depots loaded so far are
                    // kept.
                    if (File.Exists(Settings.defaultUrlDepotArchive)) { 
                        try
                        {
                            log.Info("Loading Network depots list");
                            using (StreamReader sr = new StreamReader(Settings.defaultUrlDepotArchive))
                            {
                                String line;
                                // Connect each depot listed in the file, one per line.
                                while ((line = sr.ReadLine()) != null)
                                {
                                    log.InfoFormat("Connecting depot {0}", line);
                                    try
                                    {   
                                            imageBuilder.ReConnectDepot(line);
                                    }
                                    catch (DepotConnectError)
                                    {
                                        depotErrorList.Add(line);
                                    }
                                    catch (Exception e)
                                    {
                                        LogException(e);
                                        depotErrorList.Add(line);
                                    }
                                   
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // An error while reading the list file stops reading the remaining
                            // lines, but the completion message below is still logged.
                            LogException(e);
                        }
                    
                    }
                    else {
                        log.Info("No Network depots list   defined");


                    }

                        log.Info("Loading Depots completed");
                    }
                    catch (Exception e)
                    {
                        LogException(e);

                    }
                finally {
                    // Runs on success and on any exception, so code waiting on depotsLoaded is not
                    // left blocked.
                    depotReady = true;
                    depotsLoaded.Set();
                }


                }));
        }

       


        /// <summary>
        /// Runs before the first use of any member, so log and depotsLoaded exist before InitDepot
        /// queues its work.
        /// </summary>
        static Globals() {

          log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
          log.Info("Initializing Global Variable");
          vCenter = new Dictionary<string, VCenter>();

            depotsLoaded = new ManualResetEvent(false);


        }
        /// <summary>
        /// Drops the vCenter map and the main vCenter, while the image builder, logger and depot
        /// state are kept. Code reading vCenter afterwards gets null.
        /// </summary>
        public static void clean()
        {
            try
            {
                Globals.log.Info("Cleaning Global Variable");
                Globals.vCenter = null;
                Globals.mainVCenter = null;
            }
            catch { }
        }

        /// <summary>
        /// Writes source, message and stack trace as three separate debug entries.
        /// </summary>
        public static void LogDebugException(Exception e)
        {
            log.Debug(e.Source);
            log.Debug(e.Message);
            log.Debug(e.StackTrace);
        }

        /// <summary>
        /// Same as LogDebugException, but at error level.
        /// </summary>
        public static void LogException(Exception e)
        {
            log.Error(e.Source);
            log.Error(e.Message);
            log.Error(e.StackTrace);
        }

    }
}
