/*
 * Shows a wizard page on which the user picks a vCenter server, datacenter, folder or cluster for
 * a deploy rule. Each time the page activates, drawTree clears the tree and rebuilds it from
 * Globals.vCenter, and AddChildHosts walks each server's inventory recursively, tagging every node
 * with a wizardFolders record. When the page was built with an existing rule, the two chooseNode
 * overloads then preselect the node that matches the rule's items or its vCenter. ValidateData
 * reads the selection through the wizardFolder property, which also caches it in mFolder for
 * VCenterGuid to read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvteTo.CustomControls;
using VpxClientCommon.WizardFramework;
using VpxClientCommon.Util;

namespace autodeploy.Wizard.AddRules
{
   /// <summary>
   /// TOC page used to select a vCenter Folder
   /// </summary>
   public class TocAddVC : VpxClientCommon.WizardFramework.TocWzPage
   {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Shows one root node per vCenter with its datacenters, folders and clusters beneath;
        /// every node's Tag holds a wizardFolders.
        /// </summary>
        private EvteTo.CustomControls.TreeViewEx _treeViewVCenter;
        /// <summary>
        /// Icons by index: 0 vCenter, 1 datacenter, 2 cluster, 3 closed folder, 4 open folder;
        /// AddChildHosts and drawTree pass these indices when adding nodes.
        /// </summary>
        private ImageList imageListvCenter;
        /// <summary>
        /// The last selection read through wizardFolder; it stays null until that getter has
        /// returned a node's tag.
        /// </summary>
        private wizardFolders mFolder;
        /// <summary>
        /// The rule whose location is preselected on activation; null when the page is used to
        /// create a new rule.
        /// </summary>
        private EvteTo.net.RBDAutomation.Types.DeployRule deployRule;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
      /// <summary>
      /// Designer layout. The sample nodes Node0 to Node2 exist only until drawTree clears the tree
      /// on the first activation.
      /// </summary>
      private void InitializeComponent()
      {
          this.components = new System.ComponentModel.Container();
          System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Node2", 2, 2);
          System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Node1", 1, 1, new System.Windows.Forms.TreeNode[] {
            treeNode1});
          System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Node0", 0, 0, new System.Windows.Forms.TreeNode[] {
            treeNode2});
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TocAddVC));
          this._treeViewVCenter = new EvteTo.CustomControls.TreeViewEx();
          this.imageListvCenter = new System.Windows.Forms.ImageList(this.components);
          this.SuspendLayout();
          // 
          // _treeViewVCenter
          // 
          this._treeViewVCenter.AntiAliasedText = false;
          this._treeViewVCenter.Cursor = System.Windows.Forms.Cursors.Default;
          this._treeViewVCenter.DisplayMessage = "";
          this._treeViewVCenter.Dock = System.Windows.Forms.DockStyle.Fill;
          this._treeViewVCenter.EnableRedrawOptimizations = true;
          this._treeViewVCenter.FireNodeAddedEvent = false;
          this._treeViewVCenter.ImageIndex = 0;
          this._treeViewVCenter.ImageList = this.imageListvCenter;
          this._treeViewVCenter.IsSelectionOnly = false;
          this._treeViewVCenter.Loading = false;
          this._treeViewVCenter.Location = new System.Drawing.Point(0, 0);
          this._treeViewVCenter.MaxLengthInlineEditing = 80;
          this._treeViewVCenter.Name = "_treeViewVCenter";
          treeNode1.ImageIndex = 2;
          treeNode1.Name = "Node2";
          treeNode1.SelectedImageIndex = 2;
          treeNode1.Text = "Node2";
          treeNode2.ImageIndex = 1;
          treeNode2.Name = "Node1";
          treeNode2.SelectedImageIndex = 1;
          treeNode2.Text = "Node1";
          treeNode3.ImageIndex = 0;
          treeNode3.Name = "Node0";
          treeNode3.SelectedImageIndex = 0;
          treeNode3.Text = "Node0";
          this._treeViewVCenter.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode3});
          this._treeViewVCenter.PropagateUp = true;
          this._treeViewVCenter.SelectedImageIndex = 0;
          this._treeViewVCenter.ShowLines = false;
          this._treeViewVCenter.ShowRootLines = false;
          this._treeViewVCenter.Size = new System.Drawing.Size(512, 399);
          this._treeViewVCenter.TabIndex = 0;
          this._treeViewVCenter.TopLevelContextMenu = true;
          // 
          // imageListvCenter
          // 
          this.imageListvCenter.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListvCenter.ImageStream")));
          this.imageListvCenter.TransparentColor = System.Drawing.Color.Transparent;
          this.imageListvCenter.Images.SetKeyName(0, "inventory_VirtualCenter.png");
          this.imageListvCenter.Images.SetKeyName(1, "Datacenter.png");
          this.imageListvCenter.Images.SetKeyName(2, "HomeView_hosts_clusters_16x.png");
          this.imageListvCenter.Images.SetKeyName(3, "Folder.png");
          this.imageListvCenter.Images.SetKeyName(4, "FolderOpen.png");
          this.imageListvCenter.Images.SetKeyName(5, "vcd.png");
          this.imageListvCenter.Images.SetKeyName(6, "pvcd.png");
          // 
          // TocAddVC
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.Controls.Add(this._treeViewVCenter);
          this.Font = new System.Drawing.Font("Tahoma", 8.25F);
          this.Name = "TocAddVC";
          this.Size = new System.Drawing.Size(512, 399);
          this.ResumeLayout(false);

      }
      #region constructors/destructors

      /// <summary>
      /// Default constructor
      /// </summary>
      public TocAddVC()
      {
          this.InitializeComponent();

      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="myBoss">Wizard Engine that contains all the pages</param>
      public TocAddVC(TocWizard myBoss)
      {
          this.InitializeComponent();
          // Turns off inline renaming, so the node labels built from inventory names stay as they
          // were loaded.
          this._treeViewVCenter.LabelEdit = false;
         //
         // Wizard Properties
         //
         mTitle = "vCenter Folders";
         mSubtitle = "Associate folder to Rule";
         mTocEntry = "vCenter Folders";
         deployRule = null;

         //
         // the Boss
         //
         mWizard = myBoss;
         _treeViewVCenter.Dock = DockStyle.Fill;
      }
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="myBoss">Wizard Engine that contains all the pages</param>
      /// <param name="_deployRule">Deploy rule whose location is preselected.</param>
      public TocAddVC(TocWizard myBoss, EvteTo.net.RBDAutomation.Types.DeployRule _deployRule)
          : this(myBoss)
      {
          // The chained constructor runs first and leaves deployRule null, so this assignment is
          // what enables preselection in OnActivate.
          this.deployRule = _deployRule;
      }
      #endregion

      #region Properties

      /// <summary>
      /// Returns the vCenter GUID of the last selected folder.
      /// </summary>
      /// 
      public string VCenterGuid
      {
          get
          {
              // Reads the cached mFolder, so the wizardFolder getter must already have run with a
              // node selected, or this dereferences null.
              return mFolder.vCenterGuid;
          }
      }
      /// <summary>
      /// Returns the folder data of the TreeNode selected by user, maintains
      /// the state of the wizard selections.
      /// </summary>
      public wizardFolders wizardFolder
      {
          get
          {
              try
              {
                   // With no node selected, SelectedNode is null and the exception is caught
                   // before the assignment, so mFolder keeps its earlier value while null is
                   // returned.
                   mFolder = _treeViewVCenter.SelectedNode.Tag as wizardFolders;
                   return mFolder;
              }
              catch
              {
                  return null;
              }
          }
      }

#endregion

        #region PublicMethods
      /// <summary>
      /// Give us a chance to setup the panel
      /// </summary>
      /// 
      public override void OnActivate()
      {
          try
          {
              mWizard.FocusNext();
              // The tree is rebuilt on every activation, so any selection made earlier is lost and
              // has to be restored from deployRule.
              drawTree();
              if (deployRule != null)
              {
                  bool folderSelected = false;
                  // Only items whose exact runtime type is one of the four listed are matched.
                  // Each match calls chooseNode again, so if several items match, the last one
                  // found stays selected.
                  foreach (object obj in this.deployRule.ItemList)
                  {
                      if (obj.GetType() == typeof(Vmomi.ManagedEntity) || obj.GetType() == typeof(Vmomi.ClusterComputeResource)
                          || obj.GetType() == typeof(Vmomi.Datacenter) || obj.GetType() == typeof(Vmomi.Folder))
                      {
                          chooseNode(_treeViewVCenter.Nodes, (Vmomi.ManagedEntity)obj);
                          folderSelected = true;
                      }
                  }
                  // If no item names an inventory entity, the fallback selects the root node of
                  // the vCenter the rule's client belongs to.
                  if(!folderSelected)
                      chooseNode(_treeViewVCenter.Nodes, deployRule.rbdClient.vCenterGuid);
              }
          }
          catch (Exception ex)
          {
              Globals.LogException(ex);
          }
      }

      /// <summary>
      /// Validate?
      /// </summary>
      /// <returns>PageValidationResult indicating result of data validation by thispage</returns>
      public override PageValidationResult ValidateData()
      {
          try
          {
              // Each use of wizardFolder reads SelectedNode again and refreshes mFolder.
              if (wizardFolder != null)
              {
                  // For a vCenter root node the entity is cleared, so only the vCenter GUID
                  // identifies the choice.
                  if (wizardFolder.folder.Type == pxevCenterFolderType.vCenter)
                      wizardFolder.me = null;
                  return PageValidationResult.Success;
              }
              else
              {
                  Dialogs.ShowWarning("Folder not valid", "Invalid Input", MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
                  return PageValidationResult.Error;
              }

          }
          catch (Exception ex)
          {
              Globals.LogException(ex);
              return PageValidationResult.Error;
          }
      }
      #endregion

      #region PrivateMethods
      /// <summary>
      /// Adds one node per cluster, folder or datacenter in meArray under parentNode. It recurses
      /// into folders and into a datacenter's host folder, and treats clusters as leaves. The path
      /// of a new node is its parent's path plus the parent's name, with "." below the vCenter
      /// root. For example, datacenter DC1 under the root gets ".", folder F inside it gets
      /// "./DC1", and cluster C in F gets "./DC1/F".
      /// </summary>
      private void AddChildHosts(pxevCenterFolder parentFolder, TreeNode parentNode,
         Vmomi.ManagedEntityArray meArray, string vCenterGuid)
      {
         foreach (Vmomi.ManagedEntity childEntity in meArray)
         {
            // The cluster test comes before the ComputeResource test, so a cluster is never caught
            // by the ignoring branch.
            if (childEntity is Vmomi.ClusterComputeResource)
            {
               string clusterName = childEntity.GetName();
               wizardFolders wizardFolder = new wizardFolders(childEntity);
               wizardFolder.vCenterGuid = vCenterGuid;
               wizardFolder.folder.Type  = pxevCenterFolderType.ClusterComputeResource;
               wizardFolder.folder.Name  = clusterName;
               if (parentFolder.path == string.Empty)
               {
                   wizardFolder.folder.path = ".";
               }
               else
               {
                   wizardFolder.folder.path = string.Format("{0}/{1}", parentFolder.path, parentFolder.Name);
               }
               wizardFolder.folder.datacenterName = parentFolder.datacenterName;
               TreeNode node = parentNode.Nodes.Add("ClusterComputeResource", clusterName, 2, 2);
               node.Tag = wizardFolder;

            }
            else if (childEntity is Vmomi.ComputeResource)
            {
                //ignore ComputeResource
            }
            else if (childEntity is Vmomi.Folder)
            {
                string groupName = childEntity.GetName();
                wizardFolders wizardFolder = new wizardFolders(childEntity);
                wizardFolder.vCenterGuid = vCenterGuid;
                wizardFolder.folder.Type  = pxevCenterFolderType.Folder;
                wizardFolder.folder.Name  = groupName;
                if (parentFolder.path == string.Empty)
                {
                    wizardFolder.folder.path = ".";
                }
                else
                {
                    wizardFolder.folder.path = string.Format("{0}/{1}", parentFolder.path, parentFolder.Name);
                }
                wizardFolder.folder.datacenterName = parentFolder.datacenterName;
                TreeNode node = parentNode.Nodes.Add("Folder", groupName, 3, 4);
                node.Tag = wizardFolder;

                //Add childs
                AddChildHosts(wizardFolder.folder, node, (childEntity as Vmomi.Folder).GetChildEntity(),
                    vCenterGuid);
            }
            else if (childEntity is Vmomi.Datacenter)
            {
                string groupName = childEntity.GetName();
                wizardFolders wizardFolder = new wizardFolders(childEntity);
                wizardFolder.vCenterGuid = vCenterGuid;
                wizardFolder.folder.Type  = pxevCenterFolderType.Datacenter;
                wizardFolder.folder.Name  = groupName;
                if (parentFolder.path == string.Empty)
                { 
                    wizardFolder.folder.path = ".";
                }
                else
                {
                    wizardFolder.folder.path = string.Format("{0}/{1}", parentFolder.path, parentFolder.Name);
                }
                // A datacenter names itself; every node below it inherits this name through
                // parentFolder.
                wizardFolder.folder.datacenterName = groupName;
                TreeNode node = parentNode.Nodes.Add("Datacenter", groupName, 1, 1);
                node.Tag = wizardFolder;
                // Only the datacenter's host folder is walked, so entities in its other folders
                // never appear.
                AddChildHosts(wizardFolder.folder, node, 
                    (childEntity as Vmomi.Datacenter).GetHostFolder().GetChildEntity(),
                    vCenterGuid);
            }
            else
            {
               continue;
            }
         }
      }
      /// <summary>
      /// Depth-first search that selects the first node whose tagged entity has the same Suid as
      /// me. It returns true as soon as a match is found, so the rest of the tree is not visited.
      /// Every node must carry a wizardFolders tag with a non-null entity, because the cast and the
      /// Suid read are not guarded.
      /// </summary>
      private bool chooseNode(TreeNodeCollection nodes, Vmomi.ManagedEntity me)
      {
          if (nodes == null)
              return false;

          foreach (TreeNode node in nodes)
          {
              if (me.Suid == ((wizardFolders)node.Tag).me.Suid)
              {
                  _treeViewVCenter.SelectedNode = node;
                  return true;
              }
              else
              {
                  if (chooseNode(node.Nodes, me))
                      return true;
              }

          }
          return false;
      }
      /// <summary>
      /// Scans only the top-level nodes, which drawTree reserves for vCenter roots, and selects the
      /// one whose GUID matches and whose type is vCenter.
      /// </summary>
      private bool chooseNode(TreeNodeCollection nodes, string guid)
      {
          if (nodes == null)
              return false;

          foreach (TreeNode node in nodes)
          {
              wizardFolders wFolder = (wizardFolders)node.Tag;
              if (wFolder.vCenterGuid == guid && wFolder.folder.Type == pxevCenterFolderType.vCenter)
              {
                  _treeViewVCenter.SelectedNode = node;
                  return true;
              }
          }
          return false;

      }
      /// <summary>
      /// Builds one root per vCenter, labelled with its instance name and "(No Folder)". The root
      /// is tagged with an empty path and datacenter name, then filled by AddChildHosts from the
      /// root folder's children. An exception is logged and leaves whatever part of the tree was
      /// built before it.
      /// </summary>
      private void drawTree()
      {
         try
         {
            _treeViewVCenter.Nodes.Clear();
            foreach (VCenter vc in Globals.vCenter.Values)
            {
               Vmomi.ManagedEntity rootFolder = vc.serviceInstanceContent.RootFolder;
               TreeNode serverNode = _treeViewVCenter.Nodes.Add("vcenter", vc.InstanceName + " (No Folder)", 0, 0);
               wizardFolders wizardFolder = new wizardFolders(rootFolder);
               wizardFolder.vCenterGuid = vc.GUID;
               wizardFolder.folder.datacenterName = string.Empty;
               wizardFolder.folder.path = string.Empty;
               wizardFolder.folder.Name = vc.InstanceName;
               wizardFolder.folder.Type = pxevCenterFolderType.vCenter;
               serverNode.Tag = wizardFolder;
               this.AddChildHosts(wizardFolder.folder, serverNode,
                  (rootFolder as Vmomi.Folder).GetChildEntity(), wizardFolder.vCenterGuid);
            }
            // Expands every level, so preselected nodes deep in the tree are visible without user
            // action.
            _treeViewVCenter.ExpandAll();

         }
         catch (System.Exception ex)
         {
             Globals.LogException(ex);
         }
      }
      #endregion

   }
}
