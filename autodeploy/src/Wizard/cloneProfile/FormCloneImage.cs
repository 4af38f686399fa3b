/*
 * Wizard form with two pages: a clone-image page built from a given image profile, and a summary
 * page. The public properties forward to the clone-image page. The parameterless constructor
 * leaves both page fields null, so those properties and AddPages depend on the profile
 * constructor. AddPages registers the two pages in order, then initializes the page list. DoFinish
 * closes the dialog with OK. BeforeActivate copies the entered image name onto the summary page as
 * it is entered.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using autodeploy;
using EvteTo.net.ImageBuilder.Types;

namespace autodeploy.Wizard.cloneProfile
{
	/// <summary>
	/// Wizard that clones an image profile.
	/// </summary>
	public class FormCloneImage : TocWizard
	{
		private TocCloneImagePage myTocCloneImagePage;
        private TocCloneSummary myTocSummaryPage;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;


        public String imageName
        {
            set
            {
                this.myTocCloneImagePage.imageName = value;
            }

            get { return this.myTocCloneImagePage.imageName; }
        }

		public string Vendor
		{
			get{return this.myTocCloneImagePage.Vendor;}
			set{this.myTocCloneImagePage.Vendor = value;}
		}

		public string Description
		{
			get{return this.myTocCloneImagePage.Description;}
			set{this.myTocCloneImagePage.Description = value;}
		}

        public bool ReadOnly
        {
            get { return this.myTocCloneImagePage.ReadOnly; }
            set { this.myTocCloneImagePage.ReadOnly = value;}
        }

        public AcceptanceLevels AcceptanceLevel
        {
            get
            {
                return this.myTocCloneImagePage.AcceptanceLevel;
            }
            set
            {
                this.myTocCloneImagePage.AcceptanceLevel = value;
            }

        }

		public FormCloneImage()
		{
            InitializeComponent();
          }

        public FormCloneImage(ImageProfile lImageProfile)
            : this()
        {
            // Both pages are built after InitializeComponent has run through this(), and each
            // receives this form as its host.
            this.myTocCloneImagePage = new TocCloneImagePage(this, lImageProfile);
            this.myTocSummaryPage = new TocCloneSummary(this);
            // Replaces the caption that InitializeComponent set.
            this.Text = "Clone Image ";
        }

        public override void AddPages()
        {
           
           // The order of AddPage calls sets the page order: clone page first, summary last.
           this.mPages.AddPage(this.myTocCloneImagePage);
           this.mPages.AddPage(this.myTocSummaryPage);
           mPages.Initialize();
        }

        public override void DoFinish()
        {
            DialogResult = DialogResult.OK;
        }

        protected override void BeforeActivate()
        {
            // When no page is being left, the method returns before any name is copied.
            if (mPageLeaving == null)
            {
                return;
            }

            // Pages are matched by their control Name, so the copy happens only for a page whose
            // Name is "TocSummary".
            switch (mPageEntering.Name)
            {

                case "TocSummary":

                   // Update the summary page to reflect the image name that was entered
                   this.myTocSummaryPage.imageName = this.imageName;
                    break;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCloneImage));
            ((System.ComponentModel.ISupportInitialize)(this.picWatermark)).BeginInit();
            this.pnlHeading.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.mPnlWait.SuspendLayout();
            this.SuspendLayout();
            // 
            // picWatermark
            // 
            this.picWatermark.Location = new System.Drawing.Point(64, 81);
            // 
            // tocTOC
            // 
            this.tocTOC.LineColor = System.Drawing.Color.Black;
            this.tocTOC.Size = new System.Drawing.Size(168, 307);
            // 
            // pnlHeading
            // 
            this.pnlHeading.Size = new System.Drawing.Size(609, 72);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(409, 16);
            // 
            // lblSubtitle
            // 
            this.lblSubtitle.Size = new System.Drawing.Size(529, 27);
            // 
            // mGrayText
            // 
            this.mGrayText.Location = new System.Drawing.Point(451, 8);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Location = new System.Drawing.Point(0, 398);
            this.pnlButtons.Size = new System.Drawing.Size(609, 48);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(353, 8);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(434, 8);
            // 
            // BtnCancel
            // 
            this.BtnCancel.Location = new System.Drawing.Point(520, 8);
            // 
            // pnlPage
            // 
            this.pnlPage.Location = new System.Drawing.Point(174, 80);
            this.pnlPage.Size = new System.Drawing.Size(435, 307);
            // 
            // mPnlWait
            // 
            this.mPnlWait.Location = new System.Drawing.Point(330, 15);
            // 
            // FormCloneImage
            // 
            this.ClientSize = new System.Drawing.Size(609, 446);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormCloneImage";
            this.Text = "Add EvteTo Cloud Directory ";
            ((System.ComponentModel.ISupportInitialize)(this.picWatermark)).EndInit();
            this.pnlHeading.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.mPnlWait.ResumeLayout(false);
            this.ResumeLayout(false);
        }
	
	}
}
