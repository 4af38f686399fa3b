/*
 * Runs a wizard that builds or edits an answer template for a host profile. The two-argument
 * constructor sets edit mode when an existing template is passed. AddPages then walks the
 * profile's DNS, Active Directory and host port group policies and creates one parameter page for
 * each user-input hostname, MAC, IPv4 or IPv6 option; no other option produces a page. Each page
 * holds a ProfilePath, prefilled from the existing template when it has a matching entry and
 * otherwise with empty values. The host-numbers page comes first, and BeforeActivate copies its
 * quantity to the parameter pages. DoFinish builds a new template from the host numbers and the
 * valid pages, then closes the form with OK.
 */
using System.Collections.Generic;
using VpxClientCommon.WizardFramework;
using System.Windows.Forms;
using System.Drawing;
using EvteTo.net.RBDAutomation.Types;
using Vmomi.Profile;

namespace autodeploy.Wizard.AddProfileTemplate
{
    public class FormAddProfileTemplate : TocWizard
    {
        /// <summary>
        /// Designer container; it may stay null, which Dispose allows for.
        /// </summary>
        System.ComponentModel.IContainer components;
        /// <summary>
        /// True only when the constructor received an existing template. The prefill checks in
        /// AddPages rely on this to know that hostProfileAnswerTemplate is not null.
        /// </summary>
        bool edit;
        private TocSummary myTocSummaryPage = null;
        /// <summary>
        /// The pages created by AddPages, in the order the policies were found; DoFinish and
        /// BeforeActivate walk the same list.
        /// </summary>
        private List<Parameters> parameterPages = null;
        /// <summary>
        /// Always the first page added; its starting IP and quantity feed the new template and
        /// every parameter page.
        /// </summary>
        private TocHostNumbers myTocHostNumbers = null;
        Vmomi.Profile.Profile hostProfile;
        /// <summary>
        /// In edit mode this holds the template being edited; after DoFinish it holds the newly
        /// built one, which callers read once the dialog returns OK.
        /// </summary>
        public HostProfileAnswerTemplate hostProfileAnswerTemplate;
        // Methods
        #region Dispose
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);            
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Designer-generated layout for the inherited wizard panels and buttons. It also sets the
        /// form's icon from the resources and its Name.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddProfileTemplate));
            ((System.ComponentModel.ISupportInitialize)(this.picWatermark)).BeginInit();
            this.pnlHeading.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.mPnlWait.SuspendLayout();
            this.SuspendLayout();
            // 
            // tocTOC
            // 
            this.tocTOC.LineColor = System.Drawing.Color.Black;
            // 
            // pnlHeading
            // 
            this.pnlHeading.Size = new System.Drawing.Size(768, 72);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(568, 16);
            // 
            // lblSubtitle
            // 
            this.lblSubtitle.Size = new System.Drawing.Size(688, 27);
            // 
            // mGrayText
            // 
            this.mGrayText.Location = new System.Drawing.Point(610, 8);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Size = new System.Drawing.Size(768, 48);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(512, 8);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(593, 8);
            // 
            // BtnCancel
            // 
            this.BtnCancel.Location = new System.Drawing.Point(679, 8);
            // 
            // pnlPage
            // 
            this.pnlPage.Size = new System.Drawing.Size(608, 352);
            // 
            // mPnlWait
            // 
            this.mPnlWait.Location = new System.Drawing.Point(489, 15);
            // 
            // FormAddRules
            // 
            this.ClientSize = new System.Drawing.Size(768, 491);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormAddRules";
            ((System.ComponentModel.ISupportInitialize)(this.picWatermark)).EndInit();
            this.pnlHeading.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.mPnlWait.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion



        /// <summary>
        /// The title shows the profile name in both modes; the page list and the host-numbers page
        /// are built here, but no pages are added until AddPages runs.
        /// </summary>
        public FormAddProfileTemplate(Vmomi.Profile.Profile _hostProfile,HostProfileAnswerTemplate _hostProfileAnswerTemplate) {
            this.InitializeComponent();
            this.edit = (_hostProfileAnswerTemplate != null);
            this.hostProfileAnswerTemplate = _hostProfileAnswerTemplate;
            this.hostProfile = _hostProfile;
            this.myTocSummaryPage = new TocSummary(this);
            this.parameterPages = new List<Parameters>();
            this.myTocHostNumbers = new TocHostNumbers(this);
            if (edit) {
                this.Text = "Edit Host Profile Answer Template ( " + _hostProfile.GetName()+" )";
            } else {
                this.Text = "Add Host Profile Answer Template to "+_hostProfile.GetName();
            }
        }

        /// <summary>
        /// Only runs the layout. AddPages needs the two-argument constructor, because it reads
        /// hostProfile and parameterPages.
        /// </summary>
        public FormAddProfileTemplate() {
            this.InitializeComponent();
        }


        public Vmomi.Profile.Profile getHostProfile() { return this.hostProfile; }

        /// <summary>
        /// Casts the profile's config to the host profile ConfigInfo, so hostProfile must be a host
        /// profile. The Active Directory and port group sections are read without a null check,
        /// unlike the DNS section.
        /// </summary>
        public override void AddPages() {
            // Add all necessary pages

            Vmomi.Profile.Host.HostProfile.ConfigInfo configInfo = (Vmomi.Profile.Host.HostProfile.ConfigInfo)hostProfile.GetConfig();
            Vmomi.Profile.Host.NetworkProfile.DnsConfigProfile dnsProfile = configInfo.ApplyProfile.Network.DnsConfig;
            // A profile without a DNS config simply gets no hostname page.
            if (dnsProfile != null) {    //dns config hostname
                foreach (Vmomi.Profile.Policy policy in dnsProfile.Policy) {
                    // Declared inside the loop, so each policy starts with false.
                    bool useDefault = false;
                    switch (policy.Id) {
                        case "DnsConfigPolicy":
                            switch (policy.PolicyOption.Id) {
                                case "FixedDnsConfig":
                                    break;
                                case "NoDefaultOption":
                                    break;
                                default:
                                    break;
                            }
					        break;
                        case "HostNamePolicy":
                            switch (policy.PolicyOption.Id) {
                                case "UserInputHostName":
                                    useDefault = true;
                                    // The plain UserInputHostName option sets useDefault to true
                                    // and then runs the same code as UserInputHostName_UseDefault,
                                    // where useDefault stays false; the flag is stored in the
                                    // ProfilePath and so is part of its state.
                                    goto case "UserInputHostName_UseDefault";
                                case "UserInputHostName_UseDefault":
                                    var TempProfilePath = new ProfilePath(ProfilePathType.hostname, "network.dnsConfig",policy.Id, useDefault);
                                    // When editing, the saved hostName value is reused only if the
                                    // template has an entry under this path's key that contains
                                    // hostName. Otherwise an empty hostname value is created.
                                    if (edit && hostProfileAnswerTemplate.profilePath.ContainsKey(TempProfilePath.getKey()) && hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters.ContainsKey("hostName")) {
                                        TempProfilePath.parameters.Add("hostName", hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters["hostName"]);
                                    } else {
                                        TempProfilePath.parameters.Add("hostName", new ProfileParameter("hostName", new ProfileParameterValueHostName()));
                                    }
                                    this.parameterPages.Add(new TocHostNameParameter(this, TempProfilePath));
                                    break;
                                case "DhcpHostName":
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "DnsVirtualNicPolicy":
                            switch (policy.PolicyOption.Id) {
                                case "DnsVirtualNicSpecified":
                                    break;
                                case "DnsVirtualNicConnectedToPortgroup":
                                    break;
                                case "DnsVirtualNicConnectedToDvPort":
                                    break;
                                case "NoDefaultOption":
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }





            #region ActiveDirectory
            {
                Vmomi.Profile.Host.ActiveDirectoryProfile ad = configInfo.ApplyProfile.Authentication.ActiveDirectory;
                // Every Active Directory option only breaks, so this loop never adds a page.
                foreach (Vmomi.Profile.Policy policy in ad.Policy) {
                    switch (policy.Id) {
                        case "JoinedDomainPolicy":
                            switch (policy.PolicyOption.Id) {
                                case "FixedJoinedDomainOption":
                                    break;
                                case "NoDefaultOption":
                                    break;
                                default:
                                    break;
                            }
					        break;
                        case "DnsVirtualNicPolicy":
                            switch (policy.PolicyOption.Id) {
                                case "DnsVirtualNicSpecified":
                                    break;
                                case "DnsVirtualNicConnectedToPortgroup":
                                    break;
                                case "DnsVirtualNicConnectedToDvPort":
                                    break;
                                case "NoDefaultOption":
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            #endregion
            #region HostPortGroup
            Vmomi.Profile.Host.HostPortGroupProfileArray pgp = configInfo.ApplyProfile.Network.HostPortGroup;

            // Each port group is handled in two passes: its own policies, which can produce a MAC
            // page, then its IP config policies, which can produce IPv4 or IPv6 pages. So a
            // group's MAC page comes before its IP pages.
            foreach (Vmomi.Profile.Host.HostPortGroupProfile p in pgp) {
                foreach (Vmomi.Profile.Policy policy in p.Policy) {
                    bool useDefault = false;
                    switch (policy.Id) {
                        case "PortgroupCreatePolicy":
                            switch (policy.PolicyOption.Id) {
                                case "CreateAlways":
                                    break;
                                default:
                                    break;
                            }
					        break;
                        case "VirtualNICTypePolicy":
                            switch (policy.PolicyOption.Id) {
                                case "FixedNICTypeOption":
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "MacAddressPolicy":
                            switch (policy.PolicyOption.Id) {
                                case "NetworkDeviceMacAddress":
                                    break;
                                case "UserInputMacAddress":
                                    useDefault = true;
                                    // Same pattern as the hostname case: useDefault ends up true
                                    // only for the plain UserInputMacAddress option.
                                    goto case "UserInputMacAddress_UseDefault";
                                case "UserInputMacAddress_UseDefault":
                                    // For the management network port group, the
                                    // UserInputMacAddress_UseDefault option gets no page; the
                                    // plain option still does.
                                    if ((p.Key == "key-vim-profile-host-HostPortgroupProfile-ManagementNetwork") && !useDefault)
                                        break;
                                    var TempProfilePath = new ProfilePath(ProfilePathType.mac, p.Key, policy.Id, useDefault);
                                    // A saved mac value is reused only when the template has this
                                    // path's key with a mac entry; otherwise the page starts with
                                    // an empty MAC range.
                                    if (edit && hostProfileAnswerTemplate.profilePath.ContainsKey(TempProfilePath.getKey()) && hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters.ContainsKey("mac")) {
                                        TempProfilePath.parameters.Add("mac", hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters["mac"]);
                                    } else {
                                        TempProfilePath.parameters.Add("mac", new ProfileParameter("mac", new ProfileParameterValueMacRange()));
                                    }
                                    this.parameterPages.Add(new TocMacParameter(this, TempProfilePath));
                                    break;
                                case "NoDefaultOption":
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "MtuPolicy":
                            switch (policy.PolicyOption.Id) {
                                case "FixedMtuOption":
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
                
                // A second useDefault is declared for this loop, so the MAC pass leaves no value
                // behind for the IP options.
                foreach (Vmomi.Profile.Policy policy in p.IpConfig.Policy) {
                    bool useDefault = false;
                    switch (policy.Id) {
                        case "IpAddressPolicy":
                            switch (policy.PolicyOption.Id) {
                                case "FixedDhcpOption":
                                    break;
                                case "NoDefaultOption":
                                    break;
                                case "UserInputIPAddress":
                                    useDefault = true;
                                    // useDefault is true only for the plain UserInputIPAddress
                                    // option.
                                    goto case "UserInputIPAddress_UseDefault";
                                case "UserInputIPAddress_UseDefault":
                                    var TempProfilePath = new ProfilePath(ProfilePathType.ip, p.Key, policy.Id, useDefault);
                                    // Saved values are reused only when the entry has both address
                                    // and subnetmask. If either is missing, both are created fresh
                                    // by the branches below.
                                    if (edit && hostProfileAnswerTemplate.profilePath.ContainsKey(TempProfilePath.getKey()) && hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters.ContainsKey("address") && hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters.ContainsKey("subnetmask")) {
                                        TempProfilePath.parameters.Add("address", hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters["address"]);
                                        TempProfilePath.parameters.Add("subnetmask", hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters["subnetmask"]);
                                    } else if (p.Key == "key-vim-profile-host-HostPortgroupProfile-ManagementNetwork" && hostProfileAnswerTemplate != null) {
                                        TempProfilePath.parameters.Add("address", new ProfileParameter("address", new ProfileParameterValueIpRange(hostProfileAnswerTemplate.startingIp)));
                                        TempProfilePath.parameters.Add("subnetmask", new ProfileParameter("subnetmask", new ProfileParameterValueIpMask("255.255.255.0")));
                                    }
                                    else {
                                        // For every other case, such as a new template or a
                                        // non-management port group, the address range and mask
                                        // start empty.
                                        TempProfilePath.parameters.Add("address", new ProfileParameter("address", new ProfileParameterValueIpRange()));
                                        TempProfilePath.parameters.Add("subnetmask", new ProfileParameter("subnetmask", new ProfileParameterValueIpMask()));
                                    }
                                    this.parameterPages.Add(new TocIpParameter(this, TempProfilePath));
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "StatelessAutoconfPolicy":
                            switch (policy.PolicyOption.Id) {
                                case "StatelessAutoconfOption":
                                    break;
                                default:
                                    break;
                            }
					        break;
                        case "FixedDhcp6Policy":
                            switch (policy.PolicyOption.Id) {
                                case "FixedDhcp6Option":
                                    break;
                                default:
                                    break;
                            }
					        break;
                        case "Ip6AddressPolicy":
                            switch (policy.PolicyOption.Id) {
                                case "UserInputIP6Address":
                                    useDefault = true;
                                    // useDefault is true only for the plain UserInputIP6Address
                                    // option.
                                    goto case "UserInputIP6Address_UseDefault";
                                case "UserInputIP6Address_UseDefault":
                                    var TempProfilePath = new ProfilePath(ProfilePathType.ipv6, p.Key, policy.Id, useDefault);
                                    // As with IPv4, saved values are reused only when both address
                                    // and prefixlen are present; otherwise both start empty.
                                    if (edit && hostProfileAnswerTemplate.profilePath.ContainsKey(TempProfilePath.getKey()) && hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters.ContainsKey("address") && hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters.ContainsKey("prefixlen")) {
                                        TempProfilePath.parameters.Add("address", hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters["address"]);
                                        TempProfilePath.parameters.Add("prefixlen", hostProfileAnswerTemplate.profilePath[TempProfilePath.getKey()].parameters["prefixlen"]);
                                    } else {
                                        TempProfilePath.parameters.Add("address", new ProfileParameter("address", new ProfileParameterValueIpV6Range()));
                                        TempProfilePath.parameters.Add("prefixlen", new ProfileParameter("prefixlen", new ProfileParameterValueIpV6Prefixlen()));
                                    }
                                    this.parameterPages.Add(new TocIpV6Parameter(this, TempProfilePath));
                                    break;
                                case "NoDefaultOption":
                                    break;
                                default:
                                    break;
                            }
					        break;
                        default:
                            break;
                    }
                }
                }
            #endregion
            // Pages are added in display order: host numbers first, then the parameter pages in
            // the order they were found. Initialize runs only after all pages are in place.
            this.mPages.AddPage(this.myTocHostNumbers);
            foreach (TocParameter p in this.parameterPages) {
                this.mPages.AddPage(p);
            }
            this.mPages.Initialize();
        }
        /// <summary>
        /// Always builds a new template, even in edit mode, from the host-numbers page's starting
        /// IP and quantity.
        /// </summary>
        public override void DoFinish() {
            hostProfileAnswerTemplate = new HostProfileAnswerTemplate(hostProfile, myTocHostNumbers.startingIp, myTocHostNumbers.quantity);
            foreach (TocParameter param in parameterPages) {
                // Pages whose isValid returns false are left out, so their paths are missing from
                // the result.
                if (param.isValid()) {
                    hostProfileAnswerTemplate.profilePath.Add(param.getKey(), param.getProfilePath());
                }
            }
            // Setting DialogResult to OK closes the modal form and tells the caller to read
            // hostProfileAnswerTemplate.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Runs before a page is shown, with mPageLeaving naming the page being left.
        /// </summary>
        protected override void BeforeActivate() {
            // With no page being left, the host-numbers page is seeded from the existing
            // template's size and starting IP, if there is a template, and nothing else happens.
            if (mPageLeaving == null) {
                if (hostProfileAnswerTemplate != null) {
                    this.myTocHostNumbers.quantity = this.hostProfileAnswerTemplate.size;
                    this.myTocHostNumbers.startingIp = this.hostProfileAnswerTemplate.startingIp;
                }
                return;
            }
            
            // Each time the user leaves the host-numbers page, its current quantity is copied to
            // every parameter page, so later changes there reach the pages too.
            if (mPageLeaving.Name == "TocHostNumbers") {
            foreach (TocParameter param in parameterPages) {
                param.quantity = this.myTocHostNumbers.quantity;
            }
            }
        }

    }
}
