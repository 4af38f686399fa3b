/*
 * Runs the plug-in's lifecycle inside the vSphere client: Load checks settings, builds the main
 * view and registers a home view extension and host menu items. On a pool thread it also connects
 * to every server in the client's server list. AssignServiceInfo opens each server on its own pool
 * work item, waits on one reset event per server, and prunes invalid servers while keeping at
 * least one. It then tells the main view loading is done and hands the servers' service contents
 * to the depot. Unload and callUnload disconnect the servers; callUnload also asks the host to
 * unload the plug-in later on the thread that loaded it. Menu and view callbacks create their
 * content lazily on first activation and then detach themselves.
 */
[assembly: System.CLSCompliant(false)]
namespace autodeploy
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Net;
    using autodeploy.cltmenu;
    using EvteTo.VIClient.Plugins2;
    using VpxClientCommon.Util;
    
    public class autoDeployPlugin : EvteTo.VIClient.Plugins2.Plugin
    {
        /// <summary>
        /// Gets the Plugin's application context
        /// </summary> 
        public static VIApp VIApplication
        {
            // Set in Load and cleared in Unload; other members reach the host through it.
            get;
            private set;
        }
        /// <summary>
        /// The home view extension registered by AddViewExtension; cleared on Unload.
        /// </summary>
        public Extension mainExtension;
        /// <summary>
        /// Created once per Load; AssignServiceInfo reports loading results to it and the view
        /// extension shows it.
        /// </summary>
        public pvMainPXE mainPvView;
        public bool operative = false;
        private static bool mexitProgram;
        /// <summary>
        /// Home applications extension point, which AddViewExtension uses to register the main
        /// view.
        /// </summary>
        private string extensionPoints = ExtensionPoints.Views.Home.Applications;
        public static bool exitProgram
        {
            get
            {
                return mexitProgram;
            }
            set
            {
                mexitProgram = value;
            }
        }
        /// <summary>
        /// The context Load ran on, captured so callUnload can post the host's Unload back to that
        /// thread.
        /// </summary>
        private SynchronizationContext _loaderSyncContext;
        /// <summary>
        /// When true, OnAnyCallback logs each callback that reaches the plug-in with a stack trace.
        /// </summary>
        private bool _unloaded;
        /// <summary>
        /// Set only after AssignServiceInfo has loaded and pruned the server list.
        /// </summary>
        public bool initialized = false;

        /// <summary>
        /// Loads vCenter data for every server the client knows, blocking until each server's work
        /// item has finished. It returns true on success. An InvalidOperationException restarts the
        /// whole load by a recursive call, which starts again from an empty Globals.vCenter; any
        /// other exception is logged and rethrown.
        /// </summary>
        public bool AssignServiceInfo()
        {
            try
            {
                // Fixed two-second pause before the servers are opened.
                System.Threading.Thread.Sleep(2000);//esperamos a todos los vmomi sean inicializados
                Globals.vCenter = new Dictionary<string, VCenter>();
                Globals.log.Info("Loading vCenter data");

                object locker = new object();
                // One event per server, indexed like ServerList; the wait below depends on every
                // slot being set.
                resetEvents = new System.Threading.ManualResetEvent[VIApplication.ServerList.Count];
                for (int i = 0; i < VIApplication.ServerList.Count; i++)
                {
                    resetEvents[i] = new System.Threading.ManualResetEvent(false);
                    // The loop index goes in as the state argument, not captured, so each work
                    // item gets its own server index.
                    System.Threading.ThreadPool.QueueUserWorkItem((s) =>
                    {
                        int index = (int)s;
                        try
                        {
                            // Host data and property monitoring start only for a valid server, but
                            // invalid ones are still added so the pruning loop can decide on them.
                            VCenter vc = new VCenter(index, VIApplication, VIApplication.ServerList[index], mainPvView);
                            if (vc.valid)
                            {
                                vc.getHostsData();
                                vc.startVCenterPropMonitor();
                            }
                            // Work items finish concurrently, so adds to the shared dictionary are
                            // serialized. A duplicate GUID makes Add throw; the catch logs it and
                            // that server is left out.
                            lock (locker)
                            {
                                Globals.vCenter.Add(vc.GUID, vc);
                            }
                        }
                        catch (Exception exc)
                        {
                            // A server that cannot be connected or added is logged and left out.
                            Globals.LogException(exc);
                        }
                        finally
                        {
                            // Signals by the server's index, also after a failure, so WaitAll
                            // below returns.
                            resetEvents[index].Set();
                        }
                    }, i);
                }
                System.Threading.WaitHandle.WaitAll(resetEvents);
                foreach (System.Threading.ManualResetEvent resetEvent in resetEvents)
                    resetEvent.Close();
                bool noneRemoved;
                bool noValidVCenter = true;
                // Removes one invalid server per pass and restarts the enumeration, since the
                // dictionary cannot be changed while it is being enumerated. The last entry is
                // never removed, even when it is invalid. Example with A invalid, B valid and C
                // invalid in enumeration order: pass 1 removes A; pass 2 sees B valid, clearing
                // noValidVCenter, then removes C; pass 3 finds nothing to remove.
                do
                {
                    noneRemoved = true;

                    foreach (VCenter vc in Globals.vCenter.Values)
                    {
                        if (!vc.valid)
                        {
                            if (Globals.vCenter.Count <= 1)
                            {
                                break;
                            }
                            else
                            {
                                // remover de la lista
                                Globals.vCenter.Remove(vc.GUID);
                                noneRemoved = false;
                                break;
                            }
                        }
                        // Reached only for a valid server, because every invalid case leaves the
                        // loop through a break.
                        noValidVCenter = false;
                    }
                }
                while (!noneRemoved);
                initialized = true;
                // noValidVCenter stays true when the dictionary is empty or only one invalid
                // server remains.
                mainPvView.loaded(noValidVCenter);
                return true;
            }
            catch (InvalidOperationException e)
            {
                Globals.LogException(e);
                Globals.log.Info("Restart");
                return AssignServiceInfo();
            }
            catch (Exception ex)
            {
                Globals.LogException(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Disconnects at once, then waits ten seconds on a pool thread before posting the host's
        /// Unload to the loading thread's context. Any exception there is swallowed.
        /// </summary>
        public void callUnload()
        {
            disconnectServers();
            ThreadPool.QueueUserWorkItem(delegate(object parameter)
            {
                try
                {
                    System.Threading.Thread.Sleep(10000);
                    _loaderSyncContext.Post(delegate(object state)
                    {
                        VIApplication.Unload(VIApplication.ServerList);
                    }, null);
                }
                catch { 
                }
            });
        }

        /// <summary>
        /// Resets the static flags, checks viApp and settings, then builds the view and starts the
        /// server load in the background. Extensions are registered without waiting for that load,
        /// so the view can appear before initialized is true. Any failure calls callUnload and
        /// rethrows.
        /// </summary>
        public void Load(VIApp viApp)
        {
            exitProgram = false;
            operative = false;
            if (viApp == null)
            {
                callUnload();
                throw new Exception("Plugin.Load() viApp is null. Failing load!");
            }
            // Pins the loading thread to en-US formatting and resources, whatever the user's
            // locale.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            VIApplication = viApp;
            // Must be captured here, on the host's loading thread; a pool thread would not give
            // the same context to post back to.
            _loaderSyncContext = SynchronizationContext.Current;
            if (!Settings.Init())
            {
                this.callUnload();
                throw new Exception("Plugin.Load() Init Fail!");
            }

            try
            {
                ExtensionAboutTMI.VI_APP = viApp;

                mainPvView = new pvMainPXE(this);
                mainPvView.Init();

                System.Threading.ThreadPool.QueueUserWorkItem(
                    (b) =>
                    {
                        // Runs only after the blocking load succeeds. The first server in
                        // enumeration order becomes mainVCenter and supplies the depot address,
                        // and every remaining server's service content is passed to the depot too.
                        if (AssignServiceInfo())
                        {
                            Dictionary<string, Vmomi.ServiceInstanceContent> serviceContents = new Dictionary<string, Vmomi.ServiceInstanceContent>();
                            string depotAddress = string.Empty;
                            foreach (VCenter vc in Globals.vCenter.Values)
                            {
                                if (depotAddress == string.Empty)
                                {
                                    Globals.mainVCenter = vc;
                                    depotAddress = vc.HostName;
                                }
                                serviceContents.Add(vc.GUID, vc.serviceInstanceContent);
                            }
                            Globals.InitDepot(serviceContents, depotAddress);
                            Globals.log.Info("Assigned VMomi");
                        }
                    }
                );
                AddViewExtension();
                AddAllInventoryMenus();
            }
            catch (WebException e)
            {
                Globals.LogException(e);
                callUnload();
                throw e;
            }
            catch (Exception e)
            {
                Globals.LogException(e);
                callUnload();
                throw e;
            }
        }

        /// <summary>
        /// Disconnects every loaded server, swallowing each error so one failure does not stop the
        /// others.
        /// </summary>
        private void disconnectServers()
        {
            foreach (VCenter vc in Globals.vCenter.Values)
            {
                try
                {
                    vc.Disconnect();
                }
                catch
                { 
                }
            }
        }

        /// <summary>
        /// Sets exitProgram before disconnecting, then cleans shared state and drops the references
        /// to the host and its extensions.
        /// </summary>
        public void Unload()
        {
            exitProgram = true;
            disconnectServers();
            Globals.log.Info("Clean HostPanel ");
            Globals.clean();
            VIApplication = null;
            _loaderSyncContext = null;
            VIApplication = null;
            ExtensionAboutTMI.VI_APP = null;
            mainExtension = null;
            Globals.log.Info("Plugin Unloaded");
        }
        /// <summary>
        /// Host inventory menus are the only ones registered: a separator followed by the Wake On
        /// Line item.
        /// </summary>
        private void AddAllInventoryMenus()
        {
            AddHostsMenuExtension(VIApplication, "InventoryMenus.HostSystem");
        }
        private void AddHostsMenuExtension(VIApp app, string extensionPoint)
        {
            var extensionMenuImportSeparator = VIApplication.NewExtension();
            extensionMenuImportSeparator.Name = "-";
            extensionMenuImportSeparator.Activated += OnHostMenuSeparatorExtensionActivated;
            VIApplication.AddExtension(extensionPoint, extensionMenuImportSeparator);

            var extensionMenuHostWOL = VIApplication.NewExtension();
            extensionMenuHostWOL.Name = "Wake On Line";
            extensionMenuHostWOL.Activated += OnHostMenuHostWOLActivated;
            VIApplication.AddExtension(extensionPoint, extensionMenuHostWOL);

        }
        private void AddViewExtension()
        {
            mainExtension = VIApplication.NewExtension();
            mainExtension.Id = "com.evteto.rbd";
            mainExtension.Name = "EvteTo Auto Deploy";
            mainExtension.Image = Properties.Resources.autodeploy32;
            mainExtension.SmallImage = Properties.Resources.autodeploy16;
            mainExtension.Activated += OnViewExtensionActivated;
            mainExtension.ContextChanged += OnViewExtensionContextChanged;
            VIApplication.AddExtension(this.extensionPoints, mainExtension);
        }

#region Exit/Unload
        /// <summary>
        /// Skips one frame, so the logged trace starts at the handler that called this, with file
        /// and line information where available.
        /// </summary>
        private void OnAnyCallback()
        {
            if (_unloaded)
            {
                StackTrace trace = new StackTrace(1, true);
                StringBuilder messageText = new StringBuilder("Callback after unload identified in Sample plug-in");
                messageText.AppendLine("");
                messageText.Append(trace.ToString());
                Globals.log.Error(messageText.ToString());
            }
        }
#endregion

#region UgMenu
        private void OnHostMenuHostScanPatchesExtensionActivated(Extension sender)
        {
            OnAnyCallback();
            // Creates the menu item only while Content is not yet a ToolStripItem, then
            // unsubscribes, so the item is built once per extension.
            if (!(sender.Content is System.Windows.Forms.ToolStripItem))
            {
                sender.Content = new ExtensionhostScanPatchesTMI(sender, this);
                sender.Activated -= OnHostMenuHostScanPatchesExtensionActivated;
            }
        }
        private void OnHostMenuHostWOLActivated(Extension sender)
        {
            OnAnyCallback();
            if (!(sender.Content is System.Windows.Forms.ToolStripItem))
            {
                sender.Content = new ExtensionhostWOLTMI(sender, this);
                sender.Activated -= OnHostMenuHostWOLActivated;
            }
        }
        private void OnHostMenuSeparatorExtensionActivated(Extension sender)
        {
            OnAnyCallback();
            if (!(sender.Content is System.Windows.Forms.ToolStripItem))
            {
                sender.Content = new ExtensionImportSeparatorTMI(sender);
                sender.Activated -= OnHostMenuSeparatorExtensionActivated;
            }
        }
        private void OnMenuAboutExtensionActivated(Extension sender)
        {
            OnAnyCallback();
            if (!(sender.Content is System.Windows.Forms.ToolStripItem))
            {
                sender.Content = new ExtensionAboutTMI(sender, this);
                sender.Activated -= OnMenuAboutExtensionActivated;
            }
        }

        private void OnMenuFileImportSeparatorExtensionActivated(Extension sender)
        {
            OnAnyCallback();
            if (!(sender.Content is System.Windows.Forms.ToolStripItem))
            {
                sender.Content = new ExtensionImportSeparatorTMI(sender);
                sender.Activated -= OnMenuFileImportSeparatorExtensionActivated;
            }
        }
#endregion

#region MainView

        private static System.Threading.ManualResetEvent[] resetEvents;
        private void OnViewExtensionActivated(Extension sender)
        {
            try
            {
                OnAnyCallback();
                // Attaches the main view once, docked to fill with a 3D border, and then
                // unsubscribes. A failure is shown to the user, logged and triggers callUnload.
                if (mainPvView != null && !(sender.Content is pvMainPXE))
                {
                    sender.Content = mainPvView;
                    sender.Activated -= OnViewExtensionActivated;
                    (sender.Content as System.Windows.Forms.UserControl).Dock = DockStyle.Fill;
                    (sender.Content as System.Windows.Forms.UserControl).BorderStyle = BorderStyle.Fixed3D;
                }
            }
            catch (Exception ex)
            {
                Dialogs.ShowException(ex);
                Globals.LogException(ex);
                callUnload();
            }
        }


        private void OnViewExtensionContextChanged(Extension sender)
        {
            // Detaches on the first context change, so later changes reach no handler.
            sender.ContextChanged -= OnViewExtensionContextChanged;
        }

        private void OnViewHostExtensionContextChanged(Extension sender)
        {
            sender.ContextChanged -= OnViewExtensionContextChanged;
        }

        /// <summary>
        /// Not read or written by any method in this class.
        /// </summary>
        private static SendOrPostCallback postCallback;

#endregion
    }
}
