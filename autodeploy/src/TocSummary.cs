/*
 * Wizard page that shows a header label above a read-only rich text box, in a horizontally split
 * container whose top panel is fixed at 26 pixels. The host-wizard constructor sets the page's
 * table-of-contents entry, title and subtitle. Callers then fill Header and summary, where summary
 * is RTF markup for the text box. The Indent helpers produce blank padding or fit a string to a
 * fixed width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvteTo.CustomControls;
using VpxClientCommon.WizardFramework;

namespace autodeploy
{
    /// <summary>
    /// This page will be used in all wizards to summarize
    /// the choices that the user made on the wizard.
    /// </summary>
    public class TocSummary : TocWzPage
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label mHeader;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private RichTextBox _rtbDesc;

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mHeader = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._rtbDesc = new System.Windows.Forms.RichTextBox();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mHeader
            // 
            this.mHeader.AutoSize = true;
            this.mHeader.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mHeader.Location = new System.Drawing.Point(0, 13);
            this.mHeader.Name = "mHeader";
            this.mHeader.Size = new System.Drawing.Size(48, 13);
            this.mHeader.TabIndex = 1;
            this.mHeader.Text = "mheader";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.mHeader);
            this.splitContainer1.Panel1MinSize = 26;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._rtbDesc);
            this.splitContainer1.Size = new System.Drawing.Size(627, 459);
            this.splitContainer1.SplitterDistance = 26;
            this.splitContainer1.TabIndex = 2;
            // 
            // _rtbDesc
            // 
            this._rtbDesc.BackColor = System.Drawing.SystemColors.ButtonFace;
            this._rtbDesc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._rtbDesc.Cursor = System.Windows.Forms.Cursors.Arrow;
            this._rtbDesc.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rtbDesc.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._rtbDesc.Location = new System.Drawing.Point(0, 0);
            this._rtbDesc.Name = "_rtbDesc";
            this._rtbDesc.ReadOnly = true;
            this._rtbDesc.Size = new System.Drawing.Size(627, 429);
            this._rtbDesc.TabIndex = 47;
            this._rtbDesc.Text = "";
            // 
            // TocSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "TocSummary";
            this.Size = new System.Drawing.Size(627, 459);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

       /// <summary>
        /// Constructor
       /// </summary>
       public TocSummary()
       {
           InitializeComponent();
       }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="myBoss">ref to the wizard hosting this page</param>
        public TocSummary(TocWizard myBoss)
            : base(myBoss)
        {
            this.InitializeComponent();
            this.mTocEntry = "Ready to Complete";
            this.mSubtitle = "Review the selected options and click Finish";
            this.mTitle = "Ready to Complete";
            
        }

        public string summary
        {
            // Setting RichTextBox.Rtf with text that isn't valid RTF throws ArgumentException.
            set { this._rtbDesc.Rtf = value; }
            get { return this._rtbDesc.Rtf; }
        }

        public string Header
        {
            set
            {
                this.mHeader.Text = value;
            }

            get
            {
                return this.mHeader.Text;
            }
        }

        public String Indent(int count)
		{
			// A negative count makes PadLeft throw ArgumentOutOfRangeException.
			return "".PadLeft(count);
		}

		public String Indent(String source, int count)
		{
			// pad is how far the length exceeds the width: "Host" with count 6 gives -2 and is
			// padded to "Host  ", while count 2 gives 2 and it is cut to "Ho".
			int pad = source.Length - count;
			if(pad > 0)
			{
				return source.Substring(0, count);
			}
			else if( pad == 0)
			{
				return source;
			}
			else if( pad < 0)
			{
				return source.PadRight(count);
			}

			return string.Empty;
		}
    }
}
