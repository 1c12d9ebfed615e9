/*
 * Holds the state of one channel row in a media chain editor and builds the ASP.NET control that
 * shows or edits its address. An instance comes from a manifest through FromMediaTypesManifest or
 * from the public constructors, and CreateMediaInfoControls then puts a Label, HyperLink or
 * TextBox into EditControl. Value and GetCurrentValue read the address back. Text carried across
 * postbacks is kept in page view state under ContactMedia, so ContactMedia must be set before
 * controls are built or values read. Page comes from HttpContext.Current, so most members need a
 * live request, and the control fields are NonSerialized, so a deserialized copy keeps only plain
 * values.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Common.Conversion;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using Evtaria.Web.UI.Controls.Validators;
using ADSyncItems = Evtaria.Common.Definitions.EnterpriseAlert.ADSyncItems;
using Evtaria.Web.Http;

namespace Evtaria.Web.UI
{
    [Serializable]
    public class MediaChainMediaTypeInfo
    {
        #region Fields

        /// <summary>
        /// Not serialized; after deserialization only the MediaTypeManifestID auto-property still
        /// identifies the manifest.
        /// </summary>
        [NonSerialized]
        private MediaTypesManifest m_manifest;

        [NonSerialized]
        private MediaChainPositionControl m_mediaPositionControl;

        [NonSerialized]
        private Control m_editControl;

        [NonSerialized]
        private object[] m_validators;

        [NonSerialized]
        private HtmlTableRow m_row;

        /// <summary>
        /// Explicit value that overrides the derived one in Value; null means fall back to
        /// InitialValue or the edit control's text.
        /// </summary>
        private string m_strValue;
        private bool m_bEnabled = true;

        /// <summary>
        /// Stored device; the Device getter may prefer the posted drop-down value over this.
        /// </summary>
        private string m_strDevice;
        [NonSerialized]
        private DropDownList m_drpDeviceDropDown;


        #endregion Fields

        #region Properties

        public MediaTypesManifest Manifest
        {
            get { return m_manifest; }
            set
            {
                m_manifest = value;
                // Setting null keeps the previous MediaTypeManifestID rather than clearing it.
                if (value != null)
                {
                    this.MediaTypeManifestID = m_manifest.ID;
                }
            }
        }

        public string UniqueID
        {
            get
            {
                // Needs Manifest set; for manifest ID 12 and ContactMedia "abc" the key is
                // "12_abc".
                return Manifest.ID.ToString() + "_" + ContactMedia;
            }
        }

        BasePage Page
        {
            // Null when the current handler is not a BasePage, and members that use Page then
            // fail.
            get { return HttpContext.Current.CurrentHandler as BasePage; }
        }

        public int MaxLength { get; set; }

        public bool NotAvailableForTenants { get; set; }

        public int DisplayOrder { get; set; }

        public bool MediaTypePositionReadonly { get; set; }
        public int MediaTypePosition { get; set; }
        public MediaTypes MediaType { get; set; }
        public string MediaTypeString { get; set; }
        public string MediaTypeAndSiteDisplay { get; set; }
        public string MediaTypeTooltip { get; set; }
        public string MediaTypeImageUrl { get; set; }

        public string TextAddress { get; set; }

        public MediaChainPositionControl MediaPositionControl
        {
            get { return m_mediaPositionControl; }
            set { m_mediaPositionControl = value; }
        }

        public Control EditControl
        {
            get { return m_editControl; }
            set { m_editControl = value; }
        }

        public object[] Validators
        {
            get { return m_validators; }
            set { m_validators = value; }
        }

        public HtmlTableRow Row
        {
            get { return m_row; }
            set { m_row = value; }
        }

        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }

        public string Value
        {
            get
            {
                // Precedence: an explicit value, then InitialValue for read-only rows or rows
                // without a control, otherwise the text of the TextBox built by
                // CreateMediaInfoControls.
                if (m_strValue == null)
                {
                    if (Readonly)
                    {
                        return InitialValue;
                    }
                    else if (EditControl == null)
                    {
                        return InitialValue;
                    }

                    return (EditControl as TextBox).Text;
                }

                return m_strValue;
            }
            set
            {
                m_strValue = value;
            }
        }
        public string InitialValue { get; set; }

        public bool Readonly { get; set; }
        public string ContactMedia { get; set; }

        public bool IsDynamic { get; set; }

        public bool Link { get; set; }

        public string Site { get; set; }

        public int InfoID { get; set; }

        public string Device
        {
            get
            {
                // On a postback the drop-down's posted value wins; a missing or empty posted
                // value, or a first request, falls back to the stored device.
                if (DeviceDropDown != null && Page.IsPostBack )
                {
                    string strDevice =HttpFormHelper.GetFormValue(this.DeviceDropDown.ID, this.DeviceDropDown.ID);

                    if (!string.IsNullOrEmpty(strDevice))
                    {
                        return strDevice;
                    }
                }

                return m_strDevice;
            }
            set { m_strDevice = value; }
        }

        public DropDownList DeviceDropDown
        {
            get { return m_drpDeviceDropDown; }
            set { m_drpDeviceDropDown = value; }
        }

        public int? ProfileId { get; set; }
        #endregion Properties

        public MediaChainMediaTypeInfo()
        {
        }

        /// <summary>
        /// Same as the full constructor with Link false and Enabled true.
        /// </summary>
        public MediaChainMediaTypeInfo(MediaTypesManifest manifest, int iMediaTypePosition, bool bMediaTypePositionReadonly, MediaTypes mediaType, string strMediaTypeString, string strMediaTypeImageUrl,
            string strTextAddress, bool bReadonly, string strValue, int iMaxLength, params object[] validators)
            : this(manifest, iMediaTypePosition, bMediaTypePositionReadonly, mediaType, strMediaTypeString, strMediaTypeImageUrl, strTextAddress,
                bReadonly, strValue, iMaxLength, false, true, validators)
        {


        }

        public MediaChainMediaTypeInfo(MediaTypesManifest manifest, int iMediaTypePosition, bool bMediaTypePositionReadonly, MediaTypes mediaType, string strMediaTypeString, string strMediaTypeImageUrl,
            string strTextAddress, bool bReadonly, string strValue, int iMaxLength,  bool bLink, bool bEnabled, params object[] validators)
        {
            // Writes the field directly, so MediaTypeManifestID and Options keep their defaults
            // here, unlike the manifest-based constructor.
            this.m_manifest = manifest;
            this.MediaTypePositionReadonly = bMediaTypePositionReadonly;
            this.MediaType = mediaType;
            this.MediaTypePosition = iMediaTypePosition;
            this.MediaTypeString = strMediaTypeString;
            this.MediaTypeImageUrl = strMediaTypeImageUrl;
            this.TextAddress = strTextAddress;
            this.InitialValue = strValue;
            this.Validators = validators;
            this.MaxLength = iMaxLength;
            this.Readonly = bReadonly;
            this.Link = bLink;
            this.Enabled = bEnabled;
        }

        public void CreateMediaInfoControls()
        {
            CreateMediaInfoControls(false);
        }

        public void CreateMediaInfoControls(bool bUseInitialValue)
        {
            {
                // Read-only rows show InitialValue as text, a HyperLink when Link is set and a
                // Label otherwise, and never take view state.
                if (this.Readonly)
                {
                    if (Link)
                    {
                        HyperLink l = new HyperLink();
                        l.ID = this.ContactMedia.ToString() + "_link";
                        // The link carries the resolved Device, which may be the posted drop-down
                        // value.
                        l.NavigateUrl = "RegisterSmartphone.aspx?device=" + Device;
                        l.CssClass = "darkLink";
                        l.Text = this.InitialValue;
                        l.Enabled = this.Enabled;
                        this.EditControl = l;
                    }
                    else
                    {
                        Label l = new Label();
                        l.ID = this.ContactMedia.ToString() + "_label";
                        l.Text = this.InitialValue;
                        l.Enabled = this.Enabled;
                        this.EditControl = l;
                    }
                }
                else
                {
                    TextBox txt = new TextBox()
                    {
                        ID = "MediaChain_" + this.ContactMedia.GetHashCode().ToString() + "_text",
                        Enabled = this.Enabled
                    };

                    // On a first request, or when the caller forces it, the box is seeded from
                    // InitialValue and view state records both the text and an "_IsSet" marker.
                    if (!Page.IsPostBack | bUseInitialValue)
                    {
                        txt.Text = this.InitialValue;
                        Page.SetViewStateString(this.ContactMedia, txt.Text);
                        Page.SetViewStateString(this.ContactMedia + "_IsSet", "1");
                    }
                    else
                    {
                        // Postback precedence: the posted form value, then view state when it
                        // holds text or the marker, and finally InitialValue.
                        if (HttpFormHelper.GetFormValue(txt.ID , txt.ID) != null)
                        {
                            txt.Text = HttpFormHelper.GetFormValue(txt.ID, txt.ID);
                            Page.SetViewStateString(this.ContactMedia, txt.Text);
                        }
                        else if (Page.GetViewStateString(this.ContactMedia) != null || Page.GetViewStateString(this.ContactMedia + "_IsSet") == "1")
                        {
                            txt.Text = Page.GetViewStateString(this.ContactMedia);
                        }
                        else
                        {
                            txt.Text = this.InitialValue;
                        }

                        // Keeps InitialValue equal to what the box shows, so later reads through
                        // Value agree with the control.
                        this.InitialValue = txt.Text;
                    }

                    
                    // A MaxLength of 0 leaves the TextBox without a length limit.
                    txt.MaxLength = this.MaxLength;

                    if (this.Validators != null)
                    {
                        // Only GroupedFieldValidator items with no target yet are bound to this
                        // box; other items and already-bound validators are left as they are, and
                        // none are added to the page here.
                        foreach (var validator in this.Validators)
                        {
                            if (validator is GroupedFieldValidator)
                            {
                                GroupedFieldValidator v = validator as GroupedFieldValidator;
                                if (string.IsNullOrEmpty(v.ControlToValidate))
                                {
                                    v.ControlToValidate = txt.ID;
                                }
                            }
                        }
                    }
                    this.EditControl = txt;
                }
            }
        }
        /// <summary>
        /// Reads the request rather than the control: InitialValue on a first request, then the
        /// posted text of a TextBox, then the view state entry for ContactMedia.
        /// </summary>
        public string GetCurrentValue()
        {
            if (!Page.IsPostBack)
            {
                return InitialValue;
            }

            if (this.EditControl is TextBox)
            {
                if (HttpFormHelper.GetFormValue(this.EditControl.ID, this.EditControl.ID) != null)
                {
                    return HttpFormHelper.GetFormValue(this.EditControl.ID, this.EditControl.ID);
                }
            }

           return Page.GetViewStateString(this.ContactMedia.ToString());
        }


        /// <summary>
        /// Nulls InitialValue, the explicit value, the view state text and the box text, but leaves
        /// the "_IsSet" marker, so the next postback without posted text restores an empty box
        /// instead of the initial value.
        /// </summary>
        public void ClearValue()
        {
            this.InitialValue = null;
            this.Value = InitialValue;
            Page.SetViewStateString(this.ContactMedia.ToString(), InitialValue);
            TextBox txt = EditControl as TextBox;
            if (txt != null)
            {
                txt.Text = InitialValue;
            }

        }

        public string AddressDisplayName { get; set; }

        public string AddressTooltipDisplay { get; set; }

        public ADSyncItems ADSyncItem
        {
            get
            {
                // Non-voice types map only when Site is empty and give 0 otherwise; e.g. Fax with
                // no Site gives Fax, with Site "Work" it gives 0, and both Sms and Pager give
                // Pager.
                switch (this.MediaType)
                {
                    case MediaTypes.Email:
                        if (!String.IsNullOrEmpty(Site))
                        {
                            return 0;
                        }

                        return ADSyncItems.Email;

                    case MediaTypes.Fax:
                        if (!String.IsNullOrEmpty(Site))
                        {
                            return 0;
                        }

                        return ADSyncItems.Fax;

                    case MediaTypes.IM:
                        if (!String.IsNullOrEmpty(Site))
                        {
                            return 0;
                        }

                        return ADSyncItems.SipAddress;

                    case MediaTypes.Pager:
                        if (!String.IsNullOrEmpty(Site))
                        {
                            return 0;
                        }

                        return ADSyncItems.Pager;

                    case MediaTypes.Sms:
                        if (!String.IsNullOrEmpty(Site))
                        {
                            return 0;
                        }

                        return ADSyncItems.Pager;

                    case MediaTypes.Other:
                        if (!String.IsNullOrEmpty(Site))
                        {
                            return 0;
                        }

                        return ADSyncItems.None;

                    case MediaTypes.Push:
                        if (!String.IsNullOrEmpty(Site))
                        {
                            return 0;
                        }

                        return ADSyncItems.Smartphone;

                    case MediaTypes.VTS:
                        // The device test comes first, so a CISCO device gives CiscoIpPhone
                        // whatever its site; otherwise "Mobile" gives MobilePhone and any unlisted
                        // site gives 0.
                        if (Device == @"CISCO")
                        {
                            return ADSyncItems.CiscoIpPhone;
                        }
                        // Other voice rows map by their site.
                        switch (this.Site)
                        {
                            case "Work":
                                return ADSyncItems.TelephoneNumber;
                            case "Mobile":
                                return ADSyncItems.MobilePhone;
                            case "Home":
                                return ADSyncItems.HomePhone;
                        }

                        return 0;

                    default:
                        break;
                }

                return 0;
            }
        }

        public bool IsPushDevice
        {
            get
            {
                return (this.MediaType == MediaTypes.Push);
            }
        }

        /// <summary>
        /// Set only by the manifest constructor and by Clone.
        /// </summary>
        public MediaTypeManifestOptions Options { get; private set; }

        public bool UseNagChannel { get; set; }

        public int MediaTypeManifestID { get; private set; }

        /// <summary>
        /// Has an effect on rendering only for read-only rows, where CreateMediaInfoControls then
        /// builds a HyperLink showing strLink.
        /// </summary>
        public void SetLink(string strLink)
        {
            this.InitialValue = strLink;
            this.Link = true;
        }

        private MediaChainMediaTypeInfo(MediaTypesManifest manifest)
        {
            m_manifest = manifest;

            MediaTypeManifestID = manifest.ID;
            // Type, device and site come from the manifest's strings; DisplayOrder.Value throws if
            // the manifest has no display order.
            MediaType = Evtaria.Common.Definitions.MediaType.MediaTypesFromString(manifest.MediaType);
            Device = manifest.Device;
            Site = manifest.Site;
            DisplayOrder = manifest.DisplayOrder.Value;
            Options = MediaTypeManifestOptions.None;
            ProfileId = manifest.ProfileID;

            if (manifest.Options != null)
            {
                // Options that do not parse fall back to None.
                Options = manifest.Options.Value.ParseToEnum<MediaTypeManifestOptions>(MediaTypeManifestOptions.None);
            }

            // Push rows are always read-only, so they render as a label or link, never a text box.
            if (this.IsPushDevice)
            {
                this.Readonly = true;
            }
        }

        public static MediaChainMediaTypeInfo FromMediaTypesManifest(MediaTypesManifest manifest)
        {
            return new MediaChainMediaTypeInfo(manifest);
        }

        public MediaChainMediaTypeInfo Clone()
        {
            // Shallow copy: the clone shares the manifest, controls, drop-down, row and validators
            // array with this instance.
            MediaChainMediaTypeInfo clone = new MediaChainMediaTypeInfo()
            {
                m_manifest = this.m_manifest,
                ContactMedia = this.ContactMedia,
                Device = this.Device,
                DeviceDropDown = this.DeviceDropDown,
                DisplayOrder = DisplayOrder,
                EditControl = this.EditControl,
                Enabled = this.Enabled,
                InitialValue = this.InitialValue,
                IsDynamic = this.IsDynamic,
                Link = this.Link,
                MaxLength = this.MaxLength,
                MediaPositionControl = this.MediaPositionControl,
                MediaType = this.MediaType,
                MediaTypeAndSiteDisplay = this.MediaTypeAndSiteDisplay,
                MediaTypeImageUrl = this.MediaTypeImageUrl,
                MediaTypeManifestID = this.MediaTypeManifestID,
                MediaTypePosition= this.MediaTypePosition,
                MediaTypePositionReadonly = MediaTypePositionReadonly,
                MediaTypeString = MediaTypeString,
                UseNagChannel = this.UseNagChannel,
                MediaTypeTooltip = this.MediaTypeTooltip,
                AddressDisplayName = this.AddressDisplayName,
                AddressTooltipDisplay = this.AddressTooltipDisplay,
                Options = this.Options,
                Readonly = this.Readonly,
                Row = this.Row,
                Site = this.Site,
                TextAddress = this.TextAddress,
                Validators = this.Validators,
                Value = this.Value
            };

            return clone;
        }

        /// <summary>
        /// Reading Value and Device here can touch the edit control and the current request.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("Media: {0}; ", MediaType);
            builder.AppendFormat("Site: {0}; ", Site);
            builder.AppendFormat("Device: {0}; ", Device);
            builder.AppendFormat("Enabled: {0}; ", Enabled);
            builder.AppendFormat("ContactMedia: {0}; ", ContactMedia);
            builder.AppendFormat("InitialValue: {0}; ", InitialValue);
            builder.AppendFormat("Value: {0}; ", Value);
            builder.AppendFormat("Readonly: {0}; ", Readonly);
            return builder.ToString();
        }
    }
}
