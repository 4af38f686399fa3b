using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using autodeploy;
using autodeploy.cltmenu;
using EvteTo.CustomControls;
using EvteTo.net.ImageBuilder;
using EvteTo.net.RBDAutomation.Types;
using VpxClientCommon.Util;

namespace autodeploy.cltmenu
{
  /// <summary>
  /// Overview page for the Auto Deploy GUI: six tab buttons switch between six docked detail views.
  /// Only one view is shown and only one button is Down at a time, and tab clicks do nothing useful
  /// until loaded() has run.
  /// </summary>
  public class pvMainPXE : AutoPropViewBase
  {
    private EvteTo.CustomControls.ButtonEx _lnSoftwareDepot;
    private EvteTo.CustomControls.ButtonEx _lnEsxHostMatchingRules;
    private EvteTo.CustomControls.ButtonEx _lnDeployRule;
    private EvteTo.CustomControls.ButtonEx _lnImageProfile;
    private EvteTo.CustomControls.ButtonEx _lnAutodeployServer;
    private EvteTo.CustomControls.ButtonEx _lnAnswerTemplate;
    private System.ComponentModel.IContainer components = null;
    private static autoDeployPlugin ParentPlugin;
    private ucDeployRule _ucDeployRule;

    /// <summary>
    /// Static, so each new plugin-built instance replaces it. It is only set by this control's Load
    /// event.
    /// </summary>
    public static ManualResetEvent pvMainLoaded;
    private ucImageProfiles _ucImageProfiles;
    private ucSoftwareDepot _ucSoftwareDepot;
    private ucDownloader _ucDownloader;
    private EvteTo.CustomControls.ListViewEx mLoadingList;
    private bool _Initialized;
    private ucAutoDeployServer _ucAutoDeployServer;
    private ucEsxHostMatchingRules _ucEsxHostMatchingRules;
    private bool _loaded;
    private ucHostProfileAnswer _ucHostProfileAnswer;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._lnSoftwareDepot = new EvteTo.CustomControls.ButtonEx();
      this._lnEsxHostMatchingRules = new EvteTo.CustomControls.ButtonEx();
      this._lnDeployRule = new EvteTo.CustomControls.ButtonEx();
      this._lnImageProfile = new EvteTo.CustomControls.ButtonEx();
      this._lnAutodeployServer = new EvteTo.CustomControls.ButtonEx();
      this._lnAnswerTemplate = new EvteTo.CustomControls.ButtonEx();
      this.SuspendLayout();
      // 
      // _lnSoftwareDepot
      // 
      this._lnSoftwareDepot.AcceptButton = true;
      this._lnSoftwareDepot.AntiAliasedText = false;
      this._lnSoftwareDepot.AutoArrange = true;
      this._lnSoftwareDepot.BackgroundImageEx = null;
      this._lnSoftwareDepot.BorderColor = System.Drawing.SystemColors.ControlDark;
      this._lnSoftwareDepot.ButtonTextOptions = EvteTo.CustomControls.ButtonTextOptions.Center;
      this._lnSoftwareDepot.DownArrowImage = null;
      this._lnSoftwareDepot.DownStateColor = System.Drawing.Color.White;
      this._lnSoftwareDepot.DropDownHitTestAll = false;
      this._lnSoftwareDepot.DXRgn = 16;
      this._lnSoftwareDepot.Enabled = false;
      this._lnSoftwareDepot.ForeColor = System.Drawing.Color.White;
      this._lnSoftwareDepot.GapBorder = 4;
      this._lnSoftwareDepot.GapEx = 0;
      this._lnSoftwareDepot.GapParent = 0;
      this._lnSoftwareDepot.GroupID = 0;
      this._lnSoftwareDepot.HasBorder = false;
      this._lnSoftwareDepot.HasRaisedBorder = false;
      this._lnSoftwareDepot.HasSeparator = false;
      this._lnSoftwareDepot.HasText = true;
      this._lnSoftwareDepot.ID = "";
      this._lnSoftwareDepot.ImageCount = 0;
      this._lnSoftwareDepot.ImageResid = null;
      this._lnSoftwareDepot.Location = new System.Drawing.Point(4, 28);
      this._lnSoftwareDepot.Name = "_lnSoftwareDepot";
      this._lnSoftwareDepot.NormalStateColor = System.Drawing.Color.LightSlateGray;
      this._lnSoftwareDepot.RgnStyle = EvteTo.CustomControls.ButtonRgnStyle.Square;
      this._lnSoftwareDepot.Size = new System.Drawing.Size(100, 16);
      this._lnSoftwareDepot.State = EvteTo.CustomControls.ButtonState.Normal;
      this._lnSoftwareDepot.Style = EvteTo.CustomControls.ButtonStyle.StandardButton;
      this._lnSoftwareDepot.StyleEx = 0;
      this._lnSoftwareDepot.TabIndex = 0;
      this._lnSoftwareDepot.TabStyleButton = true;
      this._lnSoftwareDepot.Text = "Software Depot";
      this._lnSoftwareDepot.TextDisableStateColor = System.Drawing.Color.White;
      this._lnSoftwareDepot.TextDownStateColor = System.Drawing.Color.Black;
      this._lnSoftwareDepot.TextOnRight = false;
      this._lnSoftwareDepot.TextOverStateColor = System.Drawing.SystemColors.ControlText;
      this._lnSoftwareDepot.Tooltip = "";
      this._lnSoftwareDepot.TransparentColor = System.Drawing.Color.Empty;
      this._lnSoftwareDepot.UseAlphaOnMouseOver = false;
      this._lnSoftwareDepot.UseVisualStyleBackColor = true;
      this._lnSoftwareDepot.Click += new System.EventHandler(this._lnSoftwareDepot_Click);
      // 
      // _lnEsxHostMatchingRules
      // 
      this._lnEsxHostMatchingRules.AcceptButton = true;
      this._lnEsxHostMatchingRules.AntiAliasedText = false;
      this._lnEsxHostMatchingRules.AutoArrange = true;
      this._lnEsxHostMatchingRules.BackgroundImageEx = null;
      this._lnEsxHostMatchingRules.BorderColor = System.Drawing.SystemColors.ControlDark;
      this._lnEsxHostMatchingRules.ButtonTextOptions = EvteTo.CustomControls.ButtonTextOptions.Center;
      this._lnEsxHostMatchingRules.DownArrowImage = null;
      this._lnEsxHostMatchingRules.DownStateColor = System.Drawing.Color.White;
      this._lnEsxHostMatchingRules.DropDownHitTestAll = false;
      this._lnEsxHostMatchingRules.DXRgn = 16;
      this._lnEsxHostMatchingRules.Enabled = false;
      this._lnEsxHostMatchingRules.ForeColor = System.Drawing.Color.White;
      this._lnEsxHostMatchingRules.GapBorder = 4;
      this._lnEsxHostMatchingRules.GapEx = 0;
      this._lnEsxHostMatchingRules.GapParent = 0;
      this._lnEsxHostMatchingRules.GroupID = 0;
      this._lnEsxHostMatchingRules.HasBorder = false;
      this._lnEsxHostMatchingRules.HasRaisedBorder = false;
      this._lnEsxHostMatchingRules.HasSeparator = false;
      this._lnEsxHostMatchingRules.HasText = true;
      this._lnEsxHostMatchingRules.ID = "";
      this._lnEsxHostMatchingRules.ImageCount = 0;
      this._lnEsxHostMatchingRules.ImageResid = null;
      this._lnEsxHostMatchingRules.Location = new System.Drawing.Point(253, 28);
      this._lnEsxHostMatchingRules.Name = "_lnEsxHostMatchingRules";
      this._lnEsxHostMatchingRules.NormalStateColor = System.Drawing.Color.LightSlateGray;
      this._lnEsxHostMatchingRules.RgnStyle = EvteTo.CustomControls.ButtonRgnStyle.Square;
      this._lnEsxHostMatchingRules.Size = new System.Drawing.Size(51, 16);
      this._lnEsxHostMatchingRules.State = EvteTo.CustomControls.ButtonState.Normal;
      this._lnEsxHostMatchingRules.Style = EvteTo.CustomControls.ButtonStyle.StandardButton;
      this._lnEsxHostMatchingRules.StyleEx = 0;
      this._lnEsxHostMatchingRules.TabIndex = 4;
      this._lnEsxHostMatchingRules.TabStyleButton = true;
      this._lnEsxHostMatchingRules.Text = "Hosts";
      this._lnEsxHostMatchingRules.TextDisableStateColor = System.Drawing.Color.White;
      this._lnEsxHostMatchingRules.TextDownStateColor = System.Drawing.Color.Black;
      this._lnEsxHostMatchingRules.TextOnRight = false;
      this._lnEsxHostMatchingRules.TextOverStateColor = System.Drawing.SystemColors.ControlText;
      this._lnEsxHostMatchingRules.Tooltip = "";
      this._lnEsxHostMatchingRules.TransparentColor = System.Drawing.Color.Empty;
      this._lnEsxHostMatchingRules.UseAlphaOnMouseOver = false;
      this._lnEsxHostMatchingRules.UseVisualStyleBackColor = true;
      this._lnEsxHostMatchingRules.Click += new System.EventHandler(this._lnEsxHostMatchingRules_Click);
      // 
      // _lnDeployRule
      // 
      this._lnDeployRule.AcceptButton = true;
      this._lnDeployRule.AntiAliasedText = false;
      this._lnDeployRule.AutoArrange = true;
      this._lnDeployRule.BackgroundImageEx = null;
      this._lnDeployRule.BorderColor = System.Drawing.SystemColors.ControlDark;
      this._lnDeployRule.ButtonTextOptions = EvteTo.CustomControls.ButtonTextOptions.Center;
      this._lnDeployRule.DownArrowImage = null;
      this._lnDeployRule.DownStateColor = System.Drawing.Color.White;
      this._lnDeployRule.DropDownHitTestAll = false;
      this._lnDeployRule.DXRgn = 16;
      this._lnDeployRule.Enabled = false;
      this._lnDeployRule.ForeColor = System.Drawing.Color.White;
      this._lnDeployRule.GapBorder = 4;
      this._lnDeployRule.GapEx = 0;
      this._lnDeployRule.GapParent = 0;
      this._lnDeployRule.GroupID = 0;
      this._lnDeployRule.HasBorder = false;
      this._lnDeployRule.HasRaisedBorder = false;
      this._lnDeployRule.HasSeparator = false;
      this._lnDeployRule.HasText = true;
      this._lnDeployRule.ID = "";
      this._lnDeployRule.ImageCount = 0;
      this._lnDeployRule.ImageResid = null;
      this._lnDeployRule.Location = new System.Drawing.Point(177, 28);
      this._lnDeployRule.Name = "_lnDeployRule";
      this._lnDeployRule.NormalStateColor = System.Drawing.Color.LightSlateGray;
      this._lnDeployRule.RgnStyle = EvteTo.CustomControls.ButtonRgnStyle.Square;
      this._lnDeployRule.Size = new System.Drawing.Size(84, 16);
      this._lnDeployRule.State = EvteTo.CustomControls.ButtonState.Normal;
      this._lnDeployRule.Style = EvteTo.CustomControls.ButtonStyle.StandardButton;
      this._lnDeployRule.StyleEx = 0;
      this._lnDeployRule.TabIndex = 3;
      this._lnDeployRule.TabStyleButton = true;
      this._lnDeployRule.Text = "Deploy Rule";
      this._lnDeployRule.TextDisableStateColor = System.Drawing.Color.White;
      this._lnDeployRule.TextDownStateColor = System.Drawing.Color.Black;
      this._lnDeployRule.TextOnRight = false;
      this._lnDeployRule.TextOverStateColor = System.Drawing.SystemColors.ControlText;
      this._lnDeployRule.Tooltip = "";
      this._lnDeployRule.TransparentColor = System.Drawing.Color.Empty;
      this._lnDeployRule.UseAlphaOnMouseOver = false;
      this._lnDeployRule.UseVisualStyleBackColor = true;
      this._lnDeployRule.Click += new System.EventHandler(this._lnDeployRule_Click);
      // 
      // _lnImageProfile
      // 
      this._lnImageProfile.AcceptButton = true;
      this._lnImageProfile.AntiAliasedText = false;
      this._lnImageProfile.AutoArrange = true;
      this._lnImageProfile.BackgroundImageEx = null;
      this._lnImageProfile.BorderColor = System.Drawing.SystemColors.ControlDark;
      this._lnImageProfile.ButtonTextOptions = EvteTo.CustomControls.ButtonTextOptions.Center;
      this._lnImageProfile.DownArrowImage = null;
      this._lnImageProfile.DownStateColor = System.Drawing.Color.White;
      this._lnImageProfile.DropDownHitTestAll = false;
      this._lnImageProfile.DXRgn = 16;
      this._lnImageProfile.Enabled = false;
      this._lnImageProfile.ForeColor = System.Drawing.Color.White;
      this._lnImageProfile.GapBorder = 4;
      this._lnImageProfile.GapEx = 0;
      this._lnImageProfile.GapParent = 0;
      this._lnImageProfile.GroupID = 0;
      this._lnImageProfile.HasBorder = false;
      this._lnImageProfile.HasRaisedBorder = false;
      this._lnImageProfile.HasSeparator = false;
      this._lnImageProfile.HasText = true;
      this._lnImageProfile.ID = "";
      this._lnImageProfile.ImageCount = 0;
      this._lnImageProfile.ImageResid = null;
      this._lnImageProfile.Location = new System.Drawing.Point(96, 28);
      this._lnImageProfile.Name = "_lnImageProfile";
      this._lnImageProfile.NormalStateColor = System.Drawing.Color.LightSlateGray;
      this._lnImageProfile.RgnStyle = EvteTo.CustomControls.ButtonRgnStyle.Square;
      this._lnImageProfile.Size = new System.Drawing.Size(89, 16);
      this._lnImageProfile.State = EvteTo.CustomControls.ButtonState.Normal;
      this._lnImageProfile.Style = EvteTo.CustomControls.ButtonStyle.StandardButton;
      this._lnImageProfile.StyleEx = 0;
      this._lnImageProfile.TabIndex = 1;
      this._lnImageProfile.TabStyleButton = true;
      this._lnImageProfile.Text = "Image Profile";
      this._lnImageProfile.TextDisableStateColor = System.Drawing.Color.White;
      this._lnImageProfile.TextDownStateColor = System.Drawing.Color.Black;
      this._lnImageProfile.TextOnRight = false;
      this._lnImageProfile.TextOverStateColor = System.Drawing.SystemColors.ControlText;
      this._lnImageProfile.Tooltip = "";
      this._lnImageProfile.TransparentColor = System.Drawing.Color.Empty;
      this._lnImageProfile.UseAlphaOnMouseOver = false;
      this._lnImageProfile.UseVisualStyleBackColor = true;
      this._lnImageProfile.Click += new System.EventHandler(this._lnImageProfile_Click);
      // 
      // _lnAutodeployServer
      // 
      this._lnAutodeployServer.AcceptButton = true;
      this._lnAutodeployServer.AntiAliasedText = false;
      this._lnAutodeployServer.AutoArrange = true;
      this._lnAutodeployServer.BackgroundImageEx = null;
      this._lnAutodeployServer.BorderColor = System.Drawing.SystemColors.ControlDark;
      this._lnAutodeployServer.ButtonTextOptions = EvteTo.CustomControls.ButtonTextOptions.Center;
      this._lnAutodeployServer.DownArrowImage = null;
      this._lnAutodeployServer.DownStateColor = System.Drawing.Color.White;
      this._lnAutodeployServer.DropDownHitTestAll = false;
      this._lnAutodeployServer.DXRgn = 16;
      this._lnAutodeployServer.Enabled = false;
      this._lnAutodeployServer.ForeColor = System.Drawing.Color.White;
      this._lnAutodeployServer.GapBorder = 4;
      this._lnAutodeployServer.GapEx = 0;
      this._lnAutodeployServer.GapParent = 0;
      this._lnAutodeployServer.GroupID = 0;
      this._lnAutodeployServer.HasBorder = false;
      this._lnAutodeployServer.HasRaisedBorder = false;
      this._lnAutodeployServer.HasSeparator = false;
      this._lnAutodeployServer.HasText = true;
      this._lnAutodeployServer.ID = "";
      this._lnAutodeployServer.ImageCount = 0;
      this._lnAutodeployServer.ImageResid = null;
      this._lnAutodeployServer.Location = new System.Drawing.Point(398, 28);
      this._lnAutodeployServer.Name = "_lnAutodeployServer";
      this._lnAutodeployServer.NormalStateColor = System.Drawing.Color.LightSlateGray;
      this._lnAutodeployServer.RgnStyle = EvteTo.CustomControls.ButtonRgnStyle.Square;
      this._lnAutodeployServer.Size = new System.Drawing.Size(115, 16);
      this._lnAutodeployServer.State = EvteTo.CustomControls.ButtonState.Normal;
      this._lnAutodeployServer.Style = EvteTo.CustomControls.ButtonStyle.StandardButton;
      this._lnAutodeployServer.StyleEx = 0;
      this._lnAutodeployServer.TabIndex = 5;
      this._lnAutodeployServer.TabStyleButton = true;
      this._lnAutodeployServer.Text = "Auto Deploy Server";
      this._lnAutodeployServer.TextDisableStateColor = System.Drawing.Color.White;
      this._lnAutodeployServer.TextDownStateColor = System.Drawing.Color.Black;
      this._lnAutodeployServer.TextOnRight = false;
      this._lnAutodeployServer.TextOverStateColor = System.Drawing.SystemColors.ControlText;
      this._lnAutodeployServer.Tooltip = "";
      this._lnAutodeployServer.TransparentColor = System.Drawing.Color.Empty;
      this._lnAutodeployServer.UseAlphaOnMouseOver = false;
      this._lnAutodeployServer.UseVisualStyleBackColor = true;
      this._lnAutodeployServer.Click += new System.EventHandler(this._lnAutodeployServer_Click);
      // 
      // _lnAnswerTemplate
      // 
      this._lnAnswerTemplate.AcceptButton = true;
      this._lnAnswerTemplate.AntiAliasedText = false;
      this._lnAnswerTemplate.AutoArrange = true;
      this._lnAnswerTemplate.BackgroundImageEx = null;
      this._lnAnswerTemplate.BorderColor = System.Drawing.SystemColors.ControlDark;
      this._lnAnswerTemplate.ButtonTextOptions = EvteTo.CustomControls.ButtonTextOptions.Center;
      this._lnAnswerTemplate.DownArrowImage = null;
      this._lnAnswerTemplate.DownStateColor = System.Drawing.Color.White;
      this._lnAnswerTemplate.DropDownHitTestAll = false;
      this._lnAnswerTemplate.DXRgn = 16;
      this._lnAnswerTemplate.Enabled = false;
      this._lnAnswerTemplate.ForeColor = System.Drawing.Color.White;
      this._lnAnswerTemplate.GapBorder = 4;
      this._lnAnswerTemplate.GapEx = 0;
      this._lnAnswerTemplate.GapParent = 0;
      this._lnAnswerTemplate.GroupID = 0;
      this._lnAnswerTemplate.HasBorder = false;
      this._lnAnswerTemplate.HasRaisedBorder = false;
      this._lnAnswerTemplate.HasSeparator = false;
      this._lnAnswerTemplate.HasText = true;
      this._lnAnswerTemplate.ID = "";
      this._lnAnswerTemplate.ImageCount = 0;
      this._lnAnswerTemplate.ImageResid = null;
      this._lnAnswerTemplate.Location = new System.Drawing.Point(296, 28);
      this._lnAnswerTemplate.Name = "_lnAnswerTemplate";
      this._lnAnswerTemplate.NormalStateColor = System.Drawing.Color.LightSlateGray;
      this._lnAnswerTemplate.RgnStyle = EvteTo.CustomControls.ButtonRgnStyle.Square;
      this._lnAnswerTemplate.Size = new System.Drawing.Size(110, 16);
      this._lnAnswerTemplate.State = EvteTo.CustomControls.ButtonState.Normal;
      this._lnAnswerTemplate.Style = EvteTo.CustomControls.ButtonStyle.StandardButton;
      this._lnAnswerTemplate.StyleEx = 0;
      this._lnAnswerTemplate.TabIndex = 6;
      this._lnAnswerTemplate.TabStyleButton = true;
      this._lnAnswerTemplate.Text = "Answer Template";
      this._lnAnswerTemplate.TextDisableStateColor = System.Drawing.Color.White;
      this._lnAnswerTemplate.TextDownStateColor = System.Drawing.Color.Black;
      this._lnAnswerTemplate.TextOnRight = false;
      this._lnAnswerTemplate.TextOverStateColor = System.Drawing.SystemColors.ControlText;
      this._lnAnswerTemplate.Tooltip = "";
      this._lnAnswerTemplate.TransparentColor = System.Drawing.Color.Empty;
      this._lnAnswerTemplate.UseAlphaOnMouseOver = false;
      this._lnAnswerTemplate.UseVisualStyleBackColor = true;
      this._lnAnswerTemplate.Click += new System.EventHandler(this._lnAnswerTemplate_Click);
      // 
      // pvMainPXE
      // 
      this.Active = true;
      this.AutoScroll = true;
      this.AutoUpdateHeaderText = false;
      this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
      this.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(81)))), ((int)(((byte)(107)))));
      this.BottomSeparator = true;
      this.Buttons.Add(this._lnSoftwareDepot);
      this.Buttons.Add(this._lnImageProfile);
      this.Buttons.Add(this._lnDeployRule);
      this.Buttons.Add(this._lnEsxHostMatchingRules);
      this.Buttons.Add(this._lnAnswerTemplate);
      this.Buttons.Add(this._lnAutodeployServer);
      this.ButtonsStartPosition = new System.Drawing.Point(4, 28);
      this.ButtonTextOptions = EvteTo.CustomControls.ButtonTextOptions.Center;
      this.CanHideToolbar = false;
      this.CanShowButtonsTextOptions = false;
      this.CausesValidation = false;
      this.Controls.Add(this._lnSoftwareDepot);
      this.Controls.Add(this._lnEsxHostMatchingRules);
      this.Controls.Add(this._lnDeployRule);
      this.Controls.Add(this._lnImageProfile);
      this.Controls.Add(this._lnAnswerTemplate);
      this.Controls.Add(this._lnAutodeployServer);
      this.Cursor = System.Windows.Forms.Cursors.Default;
      this.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this.GapBetweenButtons = 6;
      this.HeaderText = "Auto Deploy Gui for vCenter";
      this.Name = "pvMainPXE";
      this.Size = new System.Drawing.Size(704, 471);
      this.Load += new System.EventHandler(this.pvMainPXE_Load);
      this.VisibleChanged += new System.EventHandler(this.pvMainPXE_VisibleChanged);
      this.Controls.SetChildIndex(this._lnAutodeployServer, 0);
      this.Controls.SetChildIndex(this._lnAnswerTemplate, 0);
      this.Controls.SetChildIndex(this._lnImageProfile, 0);
      this.Controls.SetChildIndex(this._lnDeployRule, 0);
      this.Controls.SetChildIndex(this._lnEsxHostMatchingRules, 0);
      this.Controls.SetChildIndex(this._lnSoftwareDepot, 0);
      this.ResumeLayout(false);

    }

    public pvMainPXE()
    {
      // Builds only the designer buttons. The child views, the loading list and pvMainLoaded are
      // created only by the constructor that takes a plugin, so the methods below need that one.
      this.InitializeComponent();
    }

    public pvMainPXE(autoDeployPlugin lplugin)
      : this()
    {
      // Created unsignalled here so that loaded() blocks until pvMainPXE_Load has run and the
      // window handle used by Invoke exists.
      pvMainLoaded = new ManualResetEvent(false);

      ParentPlugin = lplugin;

      _ucDownloader = new ucDownloader();

      _ucSoftwareDepot = new ucSoftwareDepot();
      _ucImageProfiles = new ucImageProfiles();
      _ucDeployRule = new ucDeployRule();
      _ucAutoDeployServer = new ucAutoDeployServer();
      _ucEsxHostMatchingRules = new ucEsxHostMatchingRules();
      _ucHostProfileAnswer = new ucHostProfileAnswer();

      _ucSoftwareDepot.Parent = this;
      _ucImageProfiles.Parent = this;
      _ucDeployRule.Parent = this;
      _ucAutoDeployServer.Parent = this;
      _ucEsxHostMatchingRules.Parent = this;
      _ucHostProfileAnswer.Parent = this;

      this.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ViewType = EvteTo.CustomControls.ViewType.Volatile;
      this.ViewID = EvteTo.CustomControls.ViewID.Overview;

      _ucSoftwareDepot.ViewType = EvteTo.CustomControls.ViewType.Persistent;
      _ucSoftwareDepot.Dock = System.Windows.Forms.DockStyle.Fill;
      _ucSoftwareDepot.ViewID = EvteTo.CustomControls.ViewID.Detail;

      _ucImageProfiles.Dock = System.Windows.Forms.DockStyle.Fill;
      _ucImageProfiles.ViewID = EvteTo.CustomControls.ViewID.Detail;
      _ucImageProfiles.ViewType = EvteTo.CustomControls.ViewType.Persistent;

      _ucDeployRule.ViewID = EvteTo.CustomControls.ViewID.Detail;
      _ucDeployRule.Dock = System.Windows.Forms.DockStyle.Fill;
      _ucDeployRule.ViewType = EvteTo.CustomControls.ViewType.Persistent;

      _ucEsxHostMatchingRules.Dock = System.Windows.Forms.DockStyle.Fill;
      _ucEsxHostMatchingRules.ViewID = EvteTo.CustomControls.ViewID.Detail;
      _ucEsxHostMatchingRules.ViewType = EvteTo.CustomControls.ViewType.Persistent;

      _ucAutoDeployServer.Dock = System.Windows.Forms.DockStyle.Fill;
      _ucAutoDeployServer.ViewID = EvteTo.CustomControls.ViewID.Detail;
      _ucAutoDeployServer.ViewType = EvteTo.CustomControls.ViewType.Persistent;

      _ucHostProfileAnswer.Dock = System.Windows.Forms.DockStyle.Fill;
      _ucHostProfileAnswer.ViewID = EvteTo.CustomControls.ViewID.Detail;
      _ucHostProfileAnswer.ViewType = EvteTo.CustomControls.ViewType.Persistent;

      // Every detail view starts hidden. loaded() chooses the first one to show.
      _ucSoftwareDepot.Hide();
      _ucImageProfiles.Hide();
      _ucDeployRule.Hide();
      _ucEsxHostMatchingRules.Hide();
      _ucAutoDeployServer.Hide();
      _ucHostProfileAnswer.Hide();


      _ucSoftwareDepot.Tag = this.Views.Add(_ucSoftwareDepot);
      _ucImageProfiles.Tag = this.Views.Add(_ucImageProfiles);
      _ucDeployRule.Tag = this.Views.Add(_ucDeployRule);
      _ucEsxHostMatchingRules.Tag = this.Views.Add(_ucEsxHostMatchingRules);
      _ucAutoDeployServer.Tag = this.Views.Add(_ucAutoDeployServer);
      _ucHostProfileAnswer.Tag = this.Views.Add(_ucHostProfileAnswer);

      // This list fills the page on top of the views and stays up until Initialize or loaded hides
      // it.
      mLoadingList = new EvteTo.CustomControls.ListViewEx();
      mLoadingList.Loading = true;
      mLoadingList.Font = new System.Drawing.Font("Tahoma", 12F);
      mLoadingList.HeaderControlHeight = 0;
      Controls.Add(mLoadingList);
      mLoadingList.Dock = DockStyle.Fill;
      mLoadingList.Parent = this;
      mLoadingList.Visible = true;



      // Deploy rule and host edits re-read every vCenter through refreshView. Answer template
      // edits only redraw the views through forcedRefresh.
      _ucDeployRule.refreshMessage = new RefreshMessageEventHandler(refreshView);
      _ucEsxHostMatchingRules.refreshMessage = new RefreshMessageEventHandler(refreshView);
      _ucHostProfileAnswer.refreshMessage = new RefreshMessageEventHandler(forcedRefresh);
    }


    public bool IsInitialized { get { return _Initialized; } }

    /// <summary>
    /// Write-only. It flags only the three vCenter-backed views. The depot, image profile and
    /// server views are never flagged here.
    /// </summary>
    public bool needRefresh
    {
      set
      {
        _ucDeployRule.needRefresh = value;
        _ucEsxHostMatchingRules.needRefresh = value;
        _ucHostProfileAnswer.needRefresh = value;

      }
    }

    /// <summary>
    /// The flag is set on the calling thread. The redraw happens only when the depot is ready, and
    /// it is marshalled through Parent, so Parent must not be null.
    /// </summary>
    public void forcedRefresh()
    {
      SetNoArgsDelegate act;
      this.needRefresh = true;
      
      if (Globals.depotReady)
      {
        act = delegate
        {
          _ucDeployRule.visibleChanged();
          _ucEsxHostMatchingRules.visibleChanged();
        };
        this.Parent.Invoke(act);
      }
    }

    /// <summary>
    /// Callable from any thread. The row change is run on Parent's UI thread, and a null host is
    /// ignored.
    /// </summary>
    public void removeHost(pxeHostSystem hostSystem)
    {
    
      if (hostSystem != null)
      {
        SetNoArgsDelegate act = delegate
        {
          _ucEsxHostMatchingRules.RemoveRow(hostSystem);
        };
        this.Parent.Invoke(act);
      }
    }



    public void addHost(pxeHostSystem hostSystem)
    {
      if (hostSystem != null)
      {
        SetNoArgsDelegate act = delegate
        {
          _ucEsxHostMatchingRules.AddRow(hostSystem);
        };
        this.Parent.Invoke(act);
      }
     
    }

    public void refreshHost(pxeHostSystem hostSystem)
    {
      if (hostSystem != null)
      {
        SetNoArgsDelegate act = delegate
        {
          _ucEsxHostMatchingRules.RefreshRow(hostSystem);
        };
        this.Parent.Invoke(act);
      }

    }

    public bool loadingMode
    {
      set
      {
        _ucDeployRule.loadingMode = value;
        _ucEsxHostMatchingRules.loadingMode = value;
      }
    }

    /// <summary>
    /// vCenter refreshes can be slow, so they run on a pool thread. Only the UI updates before and
    /// after are sent back through Parent.Invoke.
    /// </summary>
    public void refreshView()
    {
      ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object b)
      {
        try
        {
          SetNoArgsDelegate act = delegate
          {
            loadingMode = true;
          };
          this.Parent.Invoke(act);

          foreach (VCenter vc in Globals.vCenter.Values)
          {
            vc.refresh();
          }
          // needRefresh must be set before visibleChanged so that both views reload instead of
          // keeping their cached rows.
          act = delegate
          {
            needRefresh = true;
            _ucDeployRule.visibleChanged();
            _ucEsxHostMatchingRules.visibleChanged();

          };
          this.Parent.Invoke(act);

        }
        catch (Exception ex)
        {
          Globals.LogException(ex);
          this.Parent.Invoke(new SetNoArgsDelegate(delegate
          {
            Dialogs.ShowException(ex);
          }));
        }

      }));

    }


    /// <summary>
    /// After this, every show method and hideButtons would throw a NullReferenceException, because
    /// they use the child views directly.
    /// </summary>
    public void Close()
    {
      try
      {
        _ucSoftwareDepot = null;
        _ucImageProfiles = null;
        _ucDeployRule = null;
        _ucAutoDeployServer = null;
        _ucEsxHostMatchingRules = null;
        _ucHostProfileAnswer = null;
      }
      catch (Exception ex)
      {
        Globals.LogException(ex);
      }


    }

    public Form getForm()
    {
      return ParentForm;
    }

    /// <summary>
    /// Exceptions from base.Init are logged and then swallowed, so callers cannot tell that it
    /// failed.
    /// </summary>
    public void Init()
    {
      try
      {
        base.Init();
      }
      catch (Exception ex)
      {
        Globals.LogException(ex);      
      }
    }

    /// <summary>
    /// This hides the loading list but leaves the buttons disabled and _loaded false, so tab clicks
    /// still show only the loading list.
    /// </summary>
    public void Initialize()
    {
      this.Invoke(new SetNoArgsDelegate(delegate
      {
        mLoadingList.Hide();
        showLoadingText(false);
        _Initialized = true;
        
      }));
    }



    public void OnActivate()
    {
    }

    void hideButtons(bool loading)
    {
      mLoadingList.Loading = loading;
      mLoadingList.Visible = loading;


      _lnDeployRule.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnEsxHostMatchingRules.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnSoftwareDepot.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnImageProfile.State = EvteTo.CustomControls.ButtonState.Normal;
      _ucSoftwareDepot.Hide();
      _ucImageProfiles.Hide();
      _ucDeployRule.Hide();
      _ucEsxHostMatchingRules.Hide();
      _ucAutoDeployServer.Hide();
      _ucHostProfileAnswer.Hide();

    }


    /// <summary>
    /// Blocks until Load has fired. Calling this on the UI thread before Load would hang forever,
    /// because Load runs on that same thread.
    /// </summary>
    public void loaded(bool partial)
    {

      pvMainLoaded.WaitOne();


      this.Invoke(new SetNoArgsDelegate(delegate
      {

        mLoadingList.Hide();
        showLoadingText(false);
        // A partial load allows only the depot, image profile and server tabs.
        _lnEsxHostMatchingRules.Enabled = !partial;
        _lnSoftwareDepot.Enabled = true;
        _lnImageProfile.Enabled = true;
        _lnDeployRule.Enabled = !partial;
        _lnAutodeployServer.Enabled = true;
        _lnAnswerTemplate.Enabled = !partial;
        this.needRefresh = true;
          
        if (partial)
        {
          _lnDeployRule.Visible = false;
          _lnEsxHostMatchingRules.Visible = false;
          _lnAnswerTemplate.Visible = false;
          // The server button moves into the hidden Deploy Rule slot at (177, 28), which closes
          // the gap left by the three hidden buttons.
          _lnAutodeployServer.Location = _lnDeployRule.Location;
       
          showSoftwareDepot();
        }
        else
        {
          showAutodeployServer();
        }
        // This is set last, inside the UI call, so a click can never reach a show method before
        // the starting view has been chosen.
        _loaded = true;
      }));

    }

    /// <summary>
    /// While the plugin is still initialising, the loading list covers the page each time it
    /// becomes visible. Any exception here is ignored.
    /// </summary>
    private void pvMainPXE_VisibleChanged(object sender, EventArgs e)
    {
      try
      {
        if (Visible)
        {
          if (!ParentPlugin.initialized)
          {
            mLoadingList.Show();
            showLoadingText(true);
          }
          else
          {
            mLoadingList.Hide();
            showLoadingText(false);
          }
        }
      }
      catch
      {
      }
    }

    void showLoadingText(bool visible)
    {
      mLoadingList.Loading = visible;
      mLoadingList.Visible = visible;
    }

    /// <summary>
    /// Each show method sets all six button states and all six view visibilities. A new tab must be
    /// added to every one of them.
    /// </summary>
    void showDeployRule()
    {
      _lnEsxHostMatchingRules.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnSoftwareDepot.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnImageProfile.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnDeployRule.State = EvteTo.CustomControls.ButtonState.Down;
      _lnAutodeployServer.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnAnswerTemplate.State = EvteTo.CustomControls.ButtonState.Normal;
      _ucSoftwareDepot.Hide();
      _ucImageProfiles.Hide();
      _ucHostProfileAnswer.Hide();
      _ucEsxHostMatchingRules.Hide();
      _ucAutoDeployServer.Hide();
      _ucDeployRule.Show();
    }

    void showEsxHostMatchingRules()
    {
      _lnDeployRule.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnSoftwareDepot.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnImageProfile.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnAutodeployServer.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnEsxHostMatchingRules.State = EvteTo.CustomControls.ButtonState.Down;
      _lnAnswerTemplate.State = EvteTo.CustomControls.ButtonState.Normal;
      _ucSoftwareDepot.Hide();
      _ucImageProfiles.Hide();
      _ucDeployRule.Hide();
      _ucHostProfileAnswer.Hide();
      _ucAutoDeployServer.Hide();
      _ucEsxHostMatchingRules.Show();
    }

    void showImageProfiles()
    {
      _lnDeployRule.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnEsxHostMatchingRules.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnSoftwareDepot.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnAutodeployServer.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnAnswerTemplate.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnImageProfile.State = EvteTo.CustomControls.ButtonState.Down;
      _ucSoftwareDepot.Hide();
      _ucDeployRule.Hide();
      _ucEsxHostMatchingRules.Hide();
      _ucAutoDeployServer.Hide();
      _ucHostProfileAnswer.Hide();
      _ucImageProfiles.Show();
    }

    void showAutodeployServer() 
    {
      _lnDeployRule.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnEsxHostMatchingRules.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnImageProfile.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnAutodeployServer.State = EvteTo.CustomControls.ButtonState.Down;
      _lnSoftwareDepot.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnAnswerTemplate.State = EvteTo.CustomControls.ButtonState.Normal;
      _ucSoftwareDepot.Hide();
      _ucImageProfiles.Hide();
      _ucDeployRule.Hide();
      _ucEsxHostMatchingRules.Hide();
      _ucHostProfileAnswer.Hide();
      _ucAutoDeployServer.Show();

    }

    void showSoftwareDepot()
    {
      _lnDeployRule.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnEsxHostMatchingRules.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnImageProfile.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnAutodeployServer.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnSoftwareDepot.State = EvteTo.CustomControls.ButtonState.Down;
      _lnAnswerTemplate.State = EvteTo.CustomControls.ButtonState.Normal;
      _ucHostProfileAnswer.Hide();
      _ucImageProfiles.Hide();
      _ucDeployRule.Hide();
      _ucEsxHostMatchingRules.Hide();
      _ucAutoDeployServer.Hide();

      _ucSoftwareDepot.Show();
    }

    void showAnswerTemplate()
    {
      _lnDeployRule.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnEsxHostMatchingRules.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnImageProfile.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnAutodeployServer.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnSoftwareDepot.State = EvteTo.CustomControls.ButtonState.Normal;
      _lnAnswerTemplate.State = EvteTo.CustomControls.ButtonState.Down;
      _ucSoftwareDepot.Hide();
      _ucImageProfiles.Hide();
      _ucDeployRule.Hide();
      _ucEsxHostMatchingRules.Hide();
      _ucAutoDeployServer.Hide();
      _ucHostProfileAnswer.Show();
    }

    /// <summary>
    /// Before loaded() finishes, a click only brings the loading list back, and no view is shown.
    /// </summary>
    private void _lnDeployRule_Click(object sender, EventArgs e)
    {
      if (_loaded)
      {
        showDeployRule();
      }
      else
      {
        mLoadingList.Loading = true;
        mLoadingList.Visible = true;
      }
    }

    private void _lnEsxHostMatchingRules_Click(object sender, EventArgs e)
    {
      if (_loaded)
      {
        showEsxHostMatchingRules();
      }
      else
      {
        mLoadingList.Loading = true;
        mLoadingList.Visible = true;
      }
    }

    private void _lnImageProfile_Click(object sender, EventArgs e)
    {
      if (_loaded)
      {
        showImageProfiles();
      }
      else
      {
        mLoadingList.Loading = true;
        mLoadingList.Visible = true;
      }
    }

    private void _lnSoftwareDepot_Click(object sender, EventArgs e)
    {
      if (_loaded)
      {
        showSoftwareDepot();
      }
      else
      {
        mLoadingList.Loading = true;
        mLoadingList.Visible = true;
      }
    }

    private void _lnAutodeployServer_Click(object sender, EventArgs e)
    {
      if (_loaded)
      {
        showAutodeployServer();
      }
      else
      {
        mLoadingList.Loading = true;
        mLoadingList.Visible = true;
      }
    }

    /// <summary>
    /// This releases any thread waiting in loaded().
    /// </summary>
    private void pvMainPXE_Load(object sender, EventArgs e)
    {
      pvMainLoaded.Set();
    }

    private void _lnAnswerTemplate_Click(object sender, EventArgs e)
    {
      if (_loaded)
      {
        showAnswerTemplate();
      }
      else
      {
        mLoadingList.Loading = true;
        mLoadingList.Visible = true;
      }
    }
  }
}
