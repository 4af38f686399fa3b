using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using autodeploy;
using autodeploy.cltmenu;
using EvteTo.CustomControls;
using EvteTo.VIClient.Plugins2;
using VpxClientCommon.Util;

namespace AutoDeploy.Tests
{
   /// <summary>
   /// The thread that every window of the tests lives on, pumping its messages as the host
   /// client's window thread does (xunit runs tests on pool threads). Tests hand it their steps
   /// and poll it while background work finishes. Dialogs answer OK without showing.
   /// </summary>
   public static class Ui
   {
      private static readonly List<Exception> errors = new List<Exception>();
      // Started on first use, outside the type's initializer, which the new thread's first
      // access to these fields would otherwise wait for.
      private static readonly Lazy<Control> marshal = new Lazy<Control>(Start);

      private static Control Start()
      {
         Dialogs.Silent = true;
         Control control = null;
         ManualResetEvent ready = new ManualResetEvent(false);
         Thread thread = new Thread(() =>
         {
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => { lock (errors) errors.Add(e.Exception); };
            control = new Control();
            control.CreateControl();
            ready.Set();
            Application.Run();
         });
         thread.IsBackground = true;
         thread.SetApartmentState(ApartmentState.STA);
         thread.Start();
         ready.WaitOne();
         return control;
      }

      public static T Run<T>(Func<T> step)
      {
         try
         {
            return (T)marshal.Value.Invoke(step);
         }
         catch (TargetInvocationException e)
         {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
         }
      }

      public static void Run(Action step)
      {
         Run(() => { step(); return true; });
      }

      /// <summary>
      /// Waits until the condition, checked on the UI thread, holds; fails on an exception that
      /// escaped to the message loop.
      /// </summary>
      public static void Until(Func<bool> condition, int seconds = 30)
      {
         DateTime end = DateTime.Now.AddSeconds(seconds);
         while (!Run(condition))
         {
            lock (errors)
               if (errors.Count > 0)
                  throw new Exception("Unhandled in the message loop", errors[0]);
            if (DateTime.Now > end)
               throw new TimeoutException("Condition not met in " + seconds + " s");
            Thread.Sleep(100);
         }
      }

      /// <summary>
      /// The next wizard or message a view shows is shown modeless and handed to fill; the view
      /// gets the form's DialogResult (OK once the wizard finished).
      /// </summary>
      public static void Answer<T>(Action<T> fill) where T : Form
      {
         ucGridView.DialogHook = form =>
         {
            ucGridView.DialogHook = null;
            form.Show();
            fill((T)form);
            return form.DialogResult;
         };
      }

      public static T Field<T>(object owner, string name)
      {
         for (Type type = owner.GetType(); type != null; type = type.BaseType)
         {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
               return (T)field.GetValue(owner);
         }
         throw new MissingFieldException(owner.GetType().Name, name);
      }

      public static DataGridViewRow Row(DataGridView grid, string column, string value)
      {
         return grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Equals(r.Cells[column].Value, value));
      }

      public static string[] Column(DataGridView grid, string column)
      {
         return grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToArray();
      }

      /// <summary>
      /// Clicks a view's button found by its Name, as the user does.
      /// </summary>
      public static void Press(Control view, string name)
      {
         ((Button)view.Controls.Find(name, true).Single()).PerformClick();
      }

      public static void Select(DataGridView grid, string column, params string[] values)
      {
         grid.ClearSelection();
         foreach (string value in values)
            Row(grid, column, value).Selected = true;
      }
   }

   /// <summary>
   /// The plug-in loaded as the example host loads it, for the stand-in servers, with its view
   /// docked in a shown window. Each load gets its own settings folder (XDG_CONFIG_HOME) with the
   /// sample depot and an unreadable file in its depot folder and NetworkDepots in urlDepot.dat,
   /// unless a folder is handed in; the folders stay until the process ends, since the depots of
   /// the first load stay connected.
   /// Dispose unloads the plug-in.
   /// </summary>
   public sealed class LoadedPlugin : IDisposable
   {
      private static readonly string Root = Path.Combine(Path.GetTempPath(), "autodeploy-plugin-" + Guid.NewGuid());
      /// <summary>
      /// A URL of the sample depot and one of a missing file.
      /// </summary>
      public static readonly string[] NetworkDepots = { new Uri(ImageBuilderTests.SampleDepot).AbsoluteUri, new Uri(Path.Combine(Root, "missing.zip")).AbsoluteUri };
      public readonly StandInServers Servers;
      public readonly string ConfigHome;
      public readonly autoDeployPlugin Plugin = new autoDeployPlugin();
      public pvMainPXE View;
      private Form window;

      static LoadedPlugin()
      {
         AppDomain.CurrentDomain.DomainUnload += delegate { Directory.Delete(Root, true); };
      }

      public static string NewConfigHome()
      {
         string home = Path.Combine(Root, Guid.NewGuid().ToString());
         string depots = Path.Combine(home, "EvteTo", "AutoDeployGui", "Depot");
         Directory.CreateDirectory(depots);
         File.Copy(ImageBuilderTests.SampleDepot, Path.Combine(depots, "SampleDepot.zip"));
         File.WriteAllText(Path.Combine(depots, "unreadable.zip"), "not a depot");
         File.WriteAllLines(Path.Combine(home, "EvteTo", "AutoDeployGui", "urlDepot.dat"), NetworkDepots);
         return home;
      }

      public LoadedPlugin() : this(new StandInServers(), NewConfigHome())
      {
      }

      internal LoadedPlugin(StandInServers servers, string configHome)
      {
         Servers = servers;
         ConfigHome = configHome;
         Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
         Ui.Run(() =>
         {
            Plugin.Load(servers.App);
            ExtensionImpl view = (ExtensionImpl)servers.App.GetExtensions(ExtensionPoints.Views.Home.Applications).Single();
            view.Activate();
            View = (pvMainPXE)view.Content;
            window = new Form { Size = new Size(1000, 700) };
            window.Controls.Add(View);
            window.Show();
         });
         Ui.Until(() => Plugin.initialized && Tab("Auto Deploy Server").Enabled);
         ((ManualResetEvent)Global("depotsLoaded")).WaitOne();
      }

      /// <summary>
      /// A member of the plug-in's internal Globals.
      /// </summary>
      public static object Global(string name)
      {
         Type globals = typeof(autoDeployPlugin).Assembly.GetType("autodeploy.Globals");
         FieldInfo field = globals.GetField(name, BindingFlags.Static | BindingFlags.Public);
         return field != null ? field.GetValue(null) : globals.GetProperty(name).GetValue(null);
      }

      public static Dictionary<string, VCenter> VCenters
      {
         get { return (Dictionary<string, VCenter>)Global("vCenter"); }
      }

      public ButtonEx Tab(string text)
      {
         return View.Buttons.Cast<ButtonEx>().Single(b => b.Text == text);
      }

      /// <summary>
      /// Clicks the tab button (on the UI thread) and returns the view it shows once it has
      /// loaded its rows.
      /// </summary>
      public T Show<T>(string tab) where T : ucGridView
      {
         T view = Ui.Run(() =>
         {
            Tab(tab).PerformClick();
            return View.Controls.OfType<T>().Single();
         });
         Ui.Until(() => view.Visible && view.Grid.Enabled);
         return view;
      }

      public void Dispose()
      {
         // Lets background work the last step started (rules refreshed per host) end first.
         Thread.Sleep(300);
         Ui.Run(() =>
         {
            Plugin.Unload();
            window.Dispose();
         });
         Servers.Dispose();
      }
   }
}
