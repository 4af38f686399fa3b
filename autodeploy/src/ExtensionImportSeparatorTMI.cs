/*
 * A tool-strip separator that can carry an Extension and uses the extension's name as both its
 * Name and Text. The extension constructor runs designer initialization, stores the extension when
 * it is not null and makes the item visible.
 */
using System.Windows.Forms;
using System.ComponentModel;

using EvteTo.VIClient.Plugins2;

namespace autodeploy
{
   public class ExtensionImportSeparatorTMI : ToolStripSeparator
   {
      private Extension _associatedExtension;
      private IContainer components;

      /// <summary>
      /// This static field is shared by every instance, and nothing shown assigns it.
      /// </summary>
      public static VIApp VI_APP;

      public ExtensionImportSeparatorTMI()
      {
         InitializeComponent();
      }

      public ExtensionImportSeparatorTMI(IContainer container)
      {
         // Registering with the container ties this item's disposal to it.
         container.Add(this);
         InitializeComponent();
      }

      public ExtensionImportSeparatorTMI(Extension extension)
      {
         InitializeComponent();
         Init (extension);
         // The extension must not be null, because its Name is read here.
         Name = extension.Name;
         Text = Name;
      }

      private void Init (Extension extension)
      {
         if (extension != null) {
            this._associatedExtension = extension;
         }
         this.Visible = true;
      }

      protected override void Dispose (bool disposing)
      {
         if (disposing && components != null) {
            components.Dispose();
         }
         base.Dispose (disposing);
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
      }

      #endregion
   }
}
