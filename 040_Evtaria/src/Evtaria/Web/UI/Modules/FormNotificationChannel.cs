/*
 * Builds the form for a notification channel configuration item, where the user picks a media and
 * then a type that decides which configuration module's fields are loaded. ConfigSubTypes groups
 * the SMS-capable modules under their media. FieldNcMedia offers a media only when a matching
 * module exists, and FieldNcType lists every subtype tagged with its media, so the type list
 * follows the chosen media. Every field and the subtype map are built lazily and cached in member
 * fields, so each is built once per form instance. UpdateValues acts only while ParentId is null:
 * it resolves the posted media and type to one module, loads that module's fields and puts both
 * drop-downs first in Fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Evtaria.Models.Modules;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Configuration.Items;
using Evtaria.Models.Tenants;
using Evtaria.Web.UI.Tenants;

using StringTable = Resources.StringTable;

namespace Evtaria.Web.UI.Modules
{
    [Serializable]
    public class FormNotificationChannel : FormModuleConfigurationItem
    {
        /// <summary>
        /// Media choices offered by the form; Undefined is the fallback that UpdateValues gets when
        /// the posted media text does not parse.
        /// </summary>
        public enum NcMediaTypes  {Undefined, SMS, Email, Lync, VoIP, Push, Fax, Paging}
        /// <summary>
        /// Bit mask compared with each module media type in FieldTenant; a module counts as inbound
        /// when any of its media types shares a bit with it.
        /// </summary>
        MediaType.MediaTypes MediasInbound = (MediaType.MediaTypes)31;
        /// <summary>
        /// One entry of the type drop-down; Value is the posted text that UpdateValues matches
        /// against ModuleName or LegacyModuleName for SMS.
        /// </summary>
        public class SubType
        {
            public const string INTERNETMAIL = "InternetMail";
            public const string EXCHANGE = "Exchange";
            
            public const string PUSH_IOS = "iOS";
            public const string PUSH_WP = "WP";
            public const string PUSH_ANDROID = "Android";
            public const string PUSH_CISCO = "Cisco";
            public const string PUSH_BB = "BlackBerry";

            public ModuleUIInfo Module { get; set; }
            public string Value { get; set; }
            public string Text { get; set; }
            public string Icon { get; set; }
            public string IconMouseOver { get; set; }
        }

        private FieldTenant m_fieldTenant;
        private FieldConfig m_fieldNcMedia;
        /// <summary>
        /// Cache for ConfigSubTypes, keyed by media, filled on first read.
        /// </summary>
        private Dictionary<NcMediaTypes, List<SubType>> m_dictConfigTypes;
        private FieldConfig m_fieldNcType;

        [ScriptIgnore]
        public override FieldTenant FieldTenant
        {
            get
            {
                // A null result is not cached, so the inbound check runs again on every read until
                // it passes; a null Module or null MediaTypeList also yields null.
                if (m_fieldTenant == null)
                {
                    // Hide tenant selection if ModuleUIInfo doesn't support inbound MediaTypes
                    if (Module?.MediaTypeList?.Any(m => (m & MediasInbound) > 0) != true)
                    {
                        return null;
                    }

                    // Created once, and only after the module supports an inbound media type.
                    m_fieldTenant = FieldTenant.Create(Config?.ConfigItem, ConfigurationTypes.NotificationChannel);
                }
                return m_fieldTenant;
            }
        }

        /// <summary>
        /// Dark file name goes to Icon and light to IconMouseOver; for example ("sms", true) gives
        /// "../images/Media/sms_dark_16x16.png".
        /// </summary>
        private string GetNcMediaIcon(string strIcon, bool bDark)
        {
            return "../images/Media/" + strIcon + (bDark ? "_dark" : "") + "_16x16.png";
        }

        /// <summary>
        /// Same naming as GetNcMediaIcon but under the Menu image folder, used for module and
        /// server style icons.
        /// </summary>
        private string GetNcCompIcon(string strIcon, bool bDark)
        {
            return "../images/Menu/" + strIcon + (bDark ? "_dark" : "") + "_16x16.png";
        }
        
        [ScriptIgnore]
        public FieldConfig FieldNcMedia
        {
            get
            {
                if (m_fieldNcMedia == null)
                {
                    ControlDropDownOptions options = new ControlDropDownOptions();
                    // SMS is offered only when ConfigSubTypes found at least one SMS module, while
                    // every other media needs just one module with a fixed name. The indexer does
                    // not throw because ConfigSubTypes always adds an SMS key.
                    if(ConfigSubTypes[NcMediaTypes.SMS].Count > 0) options.Values.Add(new ListValue{PostChanges = true, Text = StringTable.CONFIG_TYPE_MEDIA_SMS, Value = NcMediaTypes.SMS.ToString(), Icon = GetNcMediaIcon("sms", true), IconMouseOver = GetNcMediaIcon("sms", false)});
                    if(ConfigModules.Any(m => m.ModuleName == "E-mailModule")) options.Values.Add(new ListValue{PostChanges = true, Text = StringTable.CONFIG_TYPE_MEDIA_EMAIL, Value = NcMediaTypes.Email.ToString(), Icon = GetNcMediaIcon("mail2", true), IconMouseOver = GetNcMediaIcon("mail2", false)});
                    if(ConfigModules.Any(m => m.ModuleName == "OCSModule")) options.Values.Add(new ListValue{PostChanges = true, Text = StringTable.CONFIG_TYPE_MEDIA_LYNC, Value = NcMediaTypes.Lync.ToString(), Icon = GetNcCompIcon("server", true), IconMouseOver = GetNcCompIcon("server", false)});
                    if(ConfigModules.Any(m => m.ModuleName == "VOIPModule")) options.Values.Add(new ListValue{PostChanges = true, Text = StringTable.CONFIG_TYPE_MEDIA_VOIP, Value = NcMediaTypes.VoIP.ToString(), Icon = GetNcCompIcon("telephone", true), IconMouseOver = GetNcCompIcon("telephone", false)});
                    if(ConfigModules.Any(m => m.ModuleName == "PushNotificationsModule")) options.Values.Add(new ListValue{PostChanges = true, Text = StringTable.CONFIG_TYPE_MEDIA_PUSH, Value = NcMediaTypes.Push.ToString(), Icon = GetNcMediaIcon("push_notification", true), IconMouseOver = GetNcMediaIcon("push_notification", false)});
                    if(ConfigModules.Any(m => m.ModuleName == "FaxModule")) options.Values.Add(new ListValue{PostChanges = true, Text = StringTable.CONFIG_TYPE_MEDIA_FAX, Value = NcMediaTypes.Fax.ToString(), Icon = GetNcMediaIcon("fax_machine", true), IconMouseOver = GetNcMediaIcon("fax_machine", false)});
                    if(ConfigModules.Any(m => m.ModuleName == "PagingService")) options.Values.Add(new ListValue{PostChanges = true, Text = StringTable.CONFIG_TYPE_MEDIA_PAGING, Value = NcMediaTypes.Paging.ToString(), Icon = GetNcMediaIcon("pager", true), IconMouseOver = GetNcMediaIcon("pager", false)});

                    // Option values are NcMediaTypes names, which FieldNcType uses as
                    // DependentValue and UpdateValues parses back.
                    m_fieldNcMedia = new FieldConfig("NcMedia", StringTable.CONFIG_MEDIA, options);
                    m_fieldNcMedia.ShowFormat = WebShowFormat.ShowFormats.InChoose | WebShowFormat.ShowFormats.InSelect;
                }
                return m_fieldNcMedia;
            }
        }

        /// <summary>
        /// Creates the list for a media on first use. Passing a null subType only registers the
        /// media with an empty list, so lookups by that key succeed later.
        /// </summary>
        private void AddNcType(Dictionary<NcMediaTypes, List<SubType>> dictConfigTypes, NcMediaTypes ncMediaType, SubType subType)
        {
            if (!dictConfigTypes.ContainsKey(ncMediaType))
            {
                dictConfigTypes.Add(ncMediaType, new List<SubType>());
            }
            
            if (subType != null)
            {
                dictConfigTypes[ncMediaType].Add(subType);
            }
        }

        /// <summary>
        /// Maps a module to a drop-down entry: module name as posted value, display name as text,
        /// and the module icon in dark and light form.
        /// </summary>
        private SubType GetSubType(ModuleUIInfo configModule)
        {
            return new SubType
            {
                Module = configModule,
                Text = configModule.DisplayName,
                Value = configModule.ModuleName,
                Icon = GetNcCompIcon(configModule.Icon, true),
                IconMouseOver = GetNcCompIcon(configModule.Icon, false)
            };            
        }

        [ScriptIgnore]
        public Dictionary<NcMediaTypes, List<SubType>> ConfigSubTypes
        {
            get
            {
                if (m_dictConfigTypes == null)
                {
                    var configModules = ConfigModules;

                    // Every media except Undefined gets a key first, even with no modules, so
                    // FieldNcMedia can index SMS without a key check.
                    m_dictConfigTypes = new Dictionary<NcMediaTypes, List<SubType>>();
                    AddNcType(m_dictConfigTypes, NcMediaTypes.SMS, null);
                    AddNcType(m_dictConfigTypes, NcMediaTypes.Email, null);
                    AddNcType(m_dictConfigTypes, NcMediaTypes.Lync, null);
                    AddNcType(m_dictConfigTypes, NcMediaTypes.VoIP, null);
                    AddNcType(m_dictConfigTypes, NcMediaTypes.Push, null);
                    AddNcType(m_dictConfigTypes, NcMediaTypes.Fax, null);
                    AddNcType(m_dictConfigTypes, NcMediaTypes.Paging, null);

                    foreach (var configModule in configModules)
                    {
                        string configKey = configModule.ModuleName;
                        // Skips the two modules chosen by name and any module carrying pager,
                        // e-mail, push or fax media. Those media resolve to a module in
                        // UpdateValues without a subtype, so only pure SMS modules reach the list
                        // below.
                        if (configKey == "OCSModule" || configKey == "VOIPModule" || configModule.MediaTypeList.Contains(MediaType.MediaTypes.Pager) || configModule.MediaTypeList.Contains(MediaType.MediaTypes.Email) || configModule.MediaTypeList.Contains(MediaType.MediaTypes.Push) || configModule.MediaTypeList.Contains(MediaType.MediaTypes.Fax) || configModule.MediaTypeList.Contains(MediaType.MediaTypes.Email))
                        {
                            continue;
                        }

                        // A module with Sms or EADriver media becomes an SMS subtype; for example
                        // a module with only [Sms] is listed, while one with [Sms, Email] was
                        // already skipped above.
                        if (configModule.MediaTypeList.Any(m => m == MediaType.MediaTypes.Sms || m == MediaType.MediaTypes.EADriver))
                        {
                            AddNcType(m_dictConfigTypes, NcMediaTypes.SMS, GetSubType(configModule));
                        }
                    }
                }
                return m_dictConfigTypes;
            }
        }

        [ScriptIgnore]
        public Field FieldNcType
        {
            get
            {
                if (m_fieldNcType == null)
                {
                    ControlDropDownOptions options = new ControlDropDownOptions();

                    // Building the type field also builds FieldNcMedia and links it through
                    // DependentField, so the media choice drives which type options show.
                    m_fieldNcType = new FieldConfig("NcType", StringTable.CONFIG_TYPE, options);
                    FieldNcMedia.DependentField = m_fieldNcType.Name;

                    foreach (var pair in ConfigSubTypes)
                    {
                        // Within each media the subtypes are sorted by their display text.
                        foreach (var subType in pair.Value.OrderBy(c => c.Text).ToList())
                        {
                            // DependentValue is the media name, which matches the Value of the
                            // media option it belongs to.
                            options.Values.Add(new ListValue{PostChanges = true, Text = subType.Text,
                                Value = subType.Value, Icon = subType.Icon, IconMouseOver = subType.IconMouseOver, DependentValue = pair.Key.ToString()});
                        }
                    }

                    m_fieldNcType.ShowFormat = WebShowFormat.ShowFormats.InChoose | WebShowFormat.ShowFormats.InSelect;
                }
                return m_fieldNcType;
            }
        }

        #region Constructors
        public FormNotificationChannel(int? nParentId, int? nId) : base(nParentId, nId, ConfigurationTypes.NotificationChannel)
        {
            // Reads ConfigItem once while constructing and discards the result.
            _ = ConfigItem;
        }
        #endregion

        /// <summary>
        /// Only the media that UpdateValues resolves by media type are mapped; any other value,
        /// such as Lync, VoIP or Undefined, gives Unknown.
        /// </summary>
        private MediaType.MediaTypes GetMediaType(NcMediaTypes ncMediaTypes)
        {
            switch (ncMediaTypes)
            {
                case NcMediaTypes.SMS:
                    return MediaType.MediaTypes.Sms;
                case NcMediaTypes.Email:
                    return MediaType.MediaTypes.Email;
                case NcMediaTypes.Push:
                    return MediaType.MediaTypes.Push;
                case NcMediaTypes.Fax:
                    return MediaType.MediaTypes.Fax;
                case NcMediaTypes.Paging:
                    return MediaType.MediaTypes.Pager;
            }

            return MediaType.MediaTypes.Unknown;
        }

        /// <summary>
        /// Runs only for a new item, with no parent module yet fixed. The posted media and type are
        /// written back into the drop-downs so they keep their selection. If no module is resolved,
        /// SetFields is skipped but the two drop-downs are still inserted.
        /// </summary>
        public override void UpdateValues(FieldNameValue[] formValues)
        {
            if (ParentId == null)
            {
                string strNcMedia = GetValue(FieldNcMedia.Name, formValues);
                FieldNcMedia.Value = strNcMedia;

                string strNcType = GetValue(FieldNcType.Name, formValues);
                FieldNcType.Value = strNcType;

                ModuleUIInfo configModule = null;

                if (!string.IsNullOrEmpty(strNcMedia))
                {
                    // Text that is not an NcMediaTypes name gives Undefined, which matches no case
                    // and leaves configModule null.
                    var ncMediaType = EnumHelper.ParseToEnum<NcMediaTypes>(strNcMedia, NcMediaTypes.Undefined);

                    switch (ncMediaType)
                    {
                        case NcMediaTypes.SMS:
                            if (!string.IsNullOrEmpty(strNcType))
                            {
                                // An empty type leaves the SMS choice without a module until the
                                // user picks a type.
                                configModule = ConfigModules.FirstOrDefault(c => c.ModuleName == strNcType || c.LegacyModuleName == strNcType);
                            }
                            break;

                        case NcMediaTypes.Email:
                         case NcMediaTypes.Push:
                        case NcMediaTypes.Fax:
                        case NcMediaTypes.Paging:
                            // The type selection is ignored here; the first module whose media
                            // list holds the mapped media type is used, so a posted "Fax" picks
                            // the first module with Fax media.
                            configModule = ConfigModules.FirstOrDefault(c => c.MediaTypeList.Contains(GetMediaType(ncMediaType)));
                            
                            break;
                        case NcMediaTypes.Lync:
                            configModule = ConfigModules.FirstOrDefault(c => c.ModuleName == "OCSModule");
                            break;

                        case NcMediaTypes.VoIP:
                            configModule = ConfigModules.FirstOrDefault(c => c.ModuleName == "VOIPModule");
                            break;

                    }
                }

                if (configModule != null)
                {
                    // Loads the resolved module's fields with no configuration id, as for a new
                    // item.
                    SetFields(configModule.Id, null, formValues);
                }

                // Inserting at index 0 and then 1 puts media first and type second, ahead of any
                // fields already in the list.
                Fields.Insert(0, FieldNcMedia);
                Fields.Insert(1, FieldNcType);
            }            
        }
    }
}
