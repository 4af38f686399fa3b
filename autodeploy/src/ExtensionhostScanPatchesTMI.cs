/*
 * Provides a menu item, shown with the scan image, that a client plugin attaches to one of its
 * extension points. The constructor that takes an Extension and the owning autoDeployPlugin stores
 * both and names and labels the item after the extension; the other two constructors only set the
 * image. The click and paint handlers share one piece of state, the stored extension. Each checks
 * whether the extension's context object is a list whose first element is a
 * ManagedObjectReference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using EvteTo.VIClient.Plugins2;
using System.Windows.Forms;
using System.Drawing;

namespace autodeploy
{
    public class ExtensionhostScanPatchesTMI : ToolStripMenuItem
    {
        #region designer area - necessary for the IDE to work

        // required designer variable
        private const string BASE_NAME = "Plugin MI : {0}";
        /// <summary>
        /// Holds designer-created components; it stays null for items built in code, and Dispose
        /// allows for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The designer container is released only on an explicit dispose; the base item then frees
        /// its own resources in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// sets the menu item's image
        /// </summary>
        private void InitializeComponent()
        {
            this.Image = Properties.Resources.scan;
        }
        #endregion designer area

        // global object : to be use only when the plugin is loaded ( not in designer mode )
        public static VIApp VI_APP;
        private autoDeployPlugin ParentPlugin;

        /// <summary>
        /// basic constructor
        /// </summary>
        public ExtensionhostScanPatchesTMI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// basic constructor
        /// </summary>
        /// <param name="container"></param>
        public ExtensionhostScanPatchesTMI(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Init runs before the name is set and ignores a null extension, but extension.Name is
        /// read right after, so this constructor needs a non-null extension.
        /// </summary>
        public ExtensionhostScanPatchesTMI(Extension extension, autoDeployPlugin lplugin)
        {
            InitializeComponent();
            ParentPlugin = lplugin;
            Init(extension);
            this.Name = extension.Name;
            this.Text = this.Name;
        }

        /// <summary>
        /// The base handler runs first, so Click subscribers are notified even when the context
        /// check below fails.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);


            // A missing extension, context or context object is only logged as an error and ends
            // the click.
            if (_associatedExtension == null || _associatedExtension.Context == null ||
                _associatedExtension.Context.Object == null)
            {
                Globals.log.ErrorFormat("no associated extension on menu {0}", this.Name);
                return;
            }
            if (_associatedExtension.Context.Object is System.Collections.IList)
            {
                System.Collections.IList selectedEntities = (System.Collections.IList)_associatedExtension.Context.Object;
                if (selectedEntities[0] is ManagedObjectReference)
                {
                    ManagedObjectReference mor;

                    foreach (Object item in selectedEntities)
                    {
                        mor = (ManagedObjectReference)item;
                    }
                }
            }

        }

        /// <summary>
        /// The base class paints before the item's state is touched.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // A null extension or context, or an empty list where element 0 does not exist, throws
            // inside this block and is caught below.
            try
            {
                if (_associatedExtension.Context.Object is System.Collections.IList)
                {

                    System.Collections.IList selectedEntities = (System.Collections.IList)_associatedExtension.Context.Object;
                    if (selectedEntities[0] is ManagedObjectReference)
                    {
                        ManagedObjectReference mor;

                        foreach (Object item in selectedEntities)
                        {
                            mor = (ManagedObjectReference)item;
                        }
                    }
                }
                // The item ends up disabled on every path, after the list check and also in the
                // catch.
                this.Enabled = false;

            }
            catch
            {
                this.Enabled = false;
            }

        }

        static ExtensionhostScanPatchesTMI()
        {
            //The static constructor is called automatically to
            //initialize the class before the first instance is created.
        }


        private EvteTo.VIClient.Plugins2.Extension _associatedExtension;

        /// <summary>
        /// Keeps the previous extension when given null; the stored extension is the only context
        /// the click and paint handlers read.
        /// </summary>
        private void Init(Extension extension)
        {
            if (extension != null)
            {
                _associatedExtension = extension;
            }
        }
    }
}
