/*
 * Builds the rows of a web form for viewing and editing a user's media chain, which is stored as a
 * semicolon-joined string of contact media entries. GetMediaChainStrings parses a stored chain and
 * keeps only available media types. LoadMediaChainMediaTypeInfos combines that chain with the
 * media type manifests and stored addresses into MediaChainMediaTypeInfo rows, which are then
 * sorted by chain position. Repeater rows are styled by the DataBind handlers through the
 * per-instance counters m_iVisibleCount and m_iRowIndex, which are never reset. Notification
 * profiles are loaded with a default profile added when needed, and saved back according to each
 * profile's modification indicator. A static constructor sets the shared database connection
 * before the class is first used.
 */
using Evtaria.Common;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.Common.Serialization;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.Profiles;
using Evtaria.Web.Security.EnterpriseAlert;
using EAPortal.Data;
using Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Most media lookups go through static helpers on MediaChannelManager; the only instance state
    /// is the row counters, the label appendix, the default media type and a lazily built cache.
    /// </summary>
    public class MediaChainManager : MediaChannelManager
    {
        /// <summary>
        /// Used only when a subscription user has no stored chain, or the user is null; that chain
        /// then holds just this type's string. Callers may change it before loading.
        /// </summary>
        MediaTypes m_defaultMediaChainMediaType = MediaTypes.VTS;

        public MediaTypes DefaultMediaChainMediaType
        {
            get
            {
                return m_defaultMediaChainMediaType;
            }
            set
            {
                m_defaultMediaChainMediaType = value;
            }
        }

        /// <summary>
        /// Runs once, before the first use of the type. If the named connection string is not
        /// configured, conSettings is null, the initializer throws, and every later use of the
        /// class fails with a TypeInitializationException.
        /// </summary>
        static MediaChainManager()
        {
            System.Configuration.ConnectionStringSettings conSettings = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringMMXSPODBC"];
            BaseDataManager.SetDatabaseConnection(conSettings.ConnectionString, true);
        }

        /// <summary>
        /// Counts rows bound by DataBindTableRowMediaChain. Its parity selects the even or odd row
        /// style, so the first row bound (count 1) is odd.
        /// </summary>
        int m_iVisibleCount = 0;
        /// <summary>
        /// Zero-based index of the row being styled, compared against the items array length to
        /// detect the last row. Neither counter is reset, so binding twice with one instance
        /// carries the counts over.
        /// </summary>
        int m_iRowIndex = 0;

        /// <summary>
        /// Suffix appended to every address label built in GetMediaChainMediaTypeInfo and
        /// LoadMediaChainMediaTypeInfoContactAddress.
        /// </summary>
        string m_strAppendix = FundamentalBasePage.PROPERTY_LABEL_APPENDIX;

        /// <summary>
        /// Cache for GetAvailableMediaChainMediaTypeInfos. It is filled on the first call and
        /// reused for the rest of this instance's life, so later changes to manifests or
        /// availability are not seen.
        /// </summary>
        private List<MediaChainMediaTypeInfo> m_listAvailableMediaChainMediaTypeInfos = null;

        public MediaChainManager() { }

        /// <summary>
        /// Data-bind handler for an HtmlTableCell inside a repeater item. It moves the item's
        /// EditControl into the cell. A sender that is not an HtmlTableCell, or an item whose data
        /// is not a MediaChainMediaTypeInfo, gives null and throws on use.
        /// </summary>
        public void DataBindAddressCell(object sender, EventArgs e)
        {
            var hcAddress = sender as HtmlTableCell;
            // The data item belongs to the naming container (the repeater item), not to the cell
            // itself.
            var mediaInfo = DataBinder.GetDataItem(hcAddress.NamingContainer) as MediaChainMediaTypeInfo;

            string addressText = null;
            // The TextBox text is captured before the control joins the page tree. It is written
            // back after the Add, so whatever the control picks up while joining does not replace
            // the value set during binding.
            if (mediaInfo.EditControl is TextBox)
            {
                addressText = (mediaInfo.EditControl as TextBox).Text;
            }
            // Edit controls that are not TextBoxes are added as they are, with no value restored
            // and no CSS class set.
            hcAddress.Controls.Add(mediaInfo.EditControl);
            //restore current values (from databinder call)
            if (mediaInfo.EditControl is TextBox)
            {
                (mediaInfo.EditControl as TextBox).Text = addressText;
                (mediaInfo.EditControl as TextBox).CssClass = "DefaultTextbox";
            }
        }

        /// <summary>
        /// Data-bind handler for a PlaceHolder in a repeater item. It adds a read-only label that
        /// shows the item's TextAddress.
        /// </summary>
        public void DataBindAddress(object sender, EventArgs e)
        {
            var phAddress = sender as PlaceHolder;
            // As in DataBindAddressCell, the info object is read from the placeholder's naming
            // container.
            var mediaInfo = DataBinder.GetDataItem(phAddress.NamingContainer) as MediaChainMediaTypeInfo;

            MediaChannelManager.GetMediaChannelsForMediaType(mediaInfo.MediaType, false, false);

            // TextAddress is the address label text, normally the display name plus m_strAppendix;
            // it is not the address value.
            var lnAddress = new Label() { Text = mediaInfo.TextAddress };
            phAddress.Controls.Add(lnAddress);
        }

        /// <summary>
        /// Data-bind handler for each table row. It links the row to its info object, gives the row
        /// an even or odd style with a separate "Last" variant, and gives cells without a class a
        /// position-based class. Trace for 3 items: row 1 has count 1 and index 0, giving
        /// TableGeneralRowOdd; row 2 has count 2, giving TableGeneralRowEven; row 3 has count 3 and
        /// index 2, which equals 3-1, giving TableGeneralRowOddLast.
        /// </summary>
        public void DataBindTableRowMediaChain(object sender, EventArgs e, MediaChainMediaTypeInfo[] mediaChainItems) 
        {
            var trRow = sender as HtmlTableRow;
            var hcRowAction = trRow.NamingContainer; // the repeater item whose data item is the row's MediaChainMediaTypeInfo
            var mediaInfo = DataBinder.GetDataItem(hcRowAction) as MediaChainMediaTypeInfo;
            // Storing the row on the info object lets later code reach the rendered row from the
            // data item.
            mediaInfo.Row = trRow;

            // Incremented before the parity test, so the first bound row counts as 1 and is odd.
            m_iVisibleCount++;

            //alternating table row color (css class)
            if (m_iVisibleCount % 2 == 0)
            {
                // The last-row test uses the row index, not the visible count. Both rise by one
                // per call here, so on a single pass they differ only by the starting offset.
                if (m_iRowIndex == mediaChainItems.Length - 1)
                {
                    trRow.Attributes.Add("class", "TableGeneralRowEvenLast");
                }
                else
                {
                    trRow.Attributes.Add("class", "TableGeneralRowEven");
                }
            }
            else
            {
                if (m_iRowIndex == mediaChainItems.Length - 1)
                {
                    trRow.Attributes.Add("class", "TableGeneralRowOddLast");
                }
                else
                {
                    trRow.Attributes.Add("class", "TableGeneralRowOdd");
                }
            }

            // add some special classes for first and last cell
            for (int i = 0; i < trRow.Cells.Count; ++i)
            {
                // Cells that already have a class keep it. Other cells get a class by position:
                // index 0, the final index, or anything in between. A one-cell row matches index 0
                // first.
                var cell = trRow.Cells[i];
                if (cell.Attributes["class"] == null)
                {
                    if (i == 0)
                    {
                        cell.Attributes.Add("class", "TableGeneralCellFirst");
                    }
                    else if (i == trRow.Cells.Count - 1)
                    {
                        cell.Attributes.Add("class", "TableGeneralCellMiddle");
                    }
                    else
                    {
                        cell.Attributes.Add("class", "TableGeneralCellLast");
                    }
                }
            }

            // Advanced only after styling, so the comparison above sees the zero-based position of
            // the current row.
            m_iRowIndex++;
        }

        /// <summary>
        /// Joins the entries with ';'. For example, ["A","B"] gives "A;B". Null or an empty
        /// sequence gives an empty string; a single entry gives that entry alone.
        /// </summary>
        public string GetMediaChainCompleteString(IEnumerable<string> mediaChain)
        {
            // Any() enumerates the sequence once before Join enumerates it again, so a lazily
            // computed sequence is evaluated twice.
            if (mediaChain == null || !mediaChain.Any())
            {
                return string.Empty;
            }
            return String.Join(";", mediaChain);
        }

        /// <summary>
        /// Builds the chain strings from the info rows, drops entries whose media type is not
        /// available, and reports how many remain through iMediaChainItems. When
        /// GetAvailableMediaTypeInfos returns null, the result is an empty string and the count is
        /// 0.
        /// </summary>
        public string GetMediaChainCompleteString(out int iMediaChainItems, params MediaChainMediaTypeInfo[] mediaInfos)
        {
            // Order and membership come from the rows' position controls or their display order;
            // see GetMediaChainStrings(params MediaChainMediaTypeInfo[]).
            var listMediaChainStrings = GetMediaChainStrings(mediaInfos);
            if (GetAvailableMediaTypeInfos() != null)
            {
                // Removal inside an index loop: after RemoveAt(i), i is decremented so the next
                // pass re-reads the same index. Trace for [x,y,z] with y unavailable: at i=1, y is
                // removed and i becomes 0, then i++ brings it back to 1, which is now z.
                for (int i = 0; i < listMediaChainStrings.Count; i++)
                {
                    var strMediaChainString = listMediaChainStrings[i];
                    // The media type is parsed back from the chain string, so this filter works on
                    // the string's format, not on the info objects.
                    if (!MediaChannelManager.IsMediaTypeAvailable(GetMediaTypeFromMediaChannelString(strMediaChainString)))
                    {
                        listMediaChainStrings.RemoveAt(i);
                        i--;
                        continue;
                    }
                }
            }
            else
            {
                // With no available type infos, the whole chain is treated as empty.
                listMediaChainStrings = new List<string>();
            }
            // The count is taken after filtering, so it matches the number of ';'-separated
            // entries in the returned string.
            iMediaChainItems = listMediaChainStrings.Count;
            return GetMediaChainCompleteString(listMediaChainStrings);
        }

        /// <summary>
        /// Turns UI rows into an ordered list of chain entries. Each position control's selected
        /// value is a 1-based chain slot, with "0" meaning not in the chain. Rows without a control
        /// take the slot equal to their rank in display order. Trace for rows A, B, C in display
        /// order selecting "2", "0", "1": slot 1 gets A, slot 0 gets C, and B is left out, giving
        /// [C, A].
        /// </summary>
        public List<string> GetMediaChainStrings(params MediaChainMediaTypeInfo[] mediaInfos)
        {
            //*** prepare order of media chain items
            //MediaChainPositionControl hierarchy as MediaChain
            // additively

            List<string> listMediaChainStrings = new List<string>();

            // Slots 0..n-1 are pre-filled with null so the final loop can index every slot without
            // a missing-key exception, and so empty slots are simply skipped.
            Dictionary<int, string> dictMediaOrder = new Dictionary<int, string>();
            for (int i = 0; i < mediaInfos.Length; i++)
            {
                dictMediaOrder[i] = null;
            }
            // j is the row's rank in display order. It advances for every row, including rows with
            // a position control.
            int j = 0;

            // OrderBy is a stable sort, so rows with equal DisplayOrder keep their array order
            // when they take slots by rank.
            foreach (var mediaInfo in mediaInfos.OrderBy(m => m.DisplayOrder))
            {
                var mediaPositionControl = mediaInfo.MediaPositionControl;
                if (mediaPositionControl != null)
                {
                    // "0" is the not-in-chain choice. Its ContactMedia is never placed, so that
                    // row leaves the chain.
                    if (mediaPositionControl.SelectedValue != "0")
                    {
                        // int.Parse throws a FormatException on a non-numeric selection. When two
                        // controls select the same slot, the later row in display order overwrites
                        // the earlier one.
                        int iMediaChain = int.Parse(mediaPositionControl.SelectedValue);
                        // The entry is taken from the position control's ContactMedia, not from
                        // the row's own ContactMedia.
                        dictMediaOrder[iMediaChain - 1] = mediaPositionControl.ContactMedia;
                    }
                }
                else
                {
                    // Rows without a position control keep their display-order slot, so every one
                    // of them is included unless a controlled row overwrote that slot.
                    dictMediaOrder[j] = mediaInfo.ContactMedia;
                }
                j++;
            }

            // Slots are read in key order 0..n-1, which gives the chain order. Only slots below
            // the row count are read.
            for (int i = 0; i < mediaInfos.Length; i++)
            {
                if (dictMediaOrder[i] != null)
                {
                    listMediaChainStrings.Add(dictMediaOrder[i]);
                }
            }

            return listMediaChainStrings;
        }

        /// <summary>
        /// Parses a normal user's stored chain. A null user or a null or empty chain gives an empty
        /// list, with no default entry, unlike the subscription-user overload. Empty segments are
        /// dropped, so "A;;B" is handled like "A;B".
        /// </summary>
        public List<string> GetMediaChainStrings(UserInfo user)
        {
            List<string> listMediaChain;
            if (user == null ||
                string.IsNullOrEmpty(user.MediaChain))
            {
                listMediaChain = new List<string>();
            }
            else
            {
                listMediaChain = new List<string>();
                // Split with RemoveEmptyEntries skips leading, trailing and doubled separators.
                // Entries are not trimmed.
                foreach (var strMediaChannel in user.MediaChain.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    //update media channel format from besteealert to new MediaChannelManager one; workaround soultion for compability purpose
                    string strMediaChannelNew;
                    // An entry that is exactly the bare VTS type string is rewritten to the VTS
                    // work-site contact media address. Every other entry passes through unchanged.
                    if (strMediaChannel.Equals(MediaTypesToString(MediaTypes.VTS)))
                    {
                        strMediaChannelNew = MediaChannelManager.GetContactMediaAddress(MediaTypes.VTS, MediaChannelManager.CONTACT_MEDIA_WORK_SITE);
                    }
                    else
                    {
                        strMediaChannelNew = strMediaChannel;
                    }

                    // Entries whose media type is not currently available are dropped, so the
                    // returned chain can be shorter than the stored one.
                    if (MediaChannelManager.IsMediaTypeAvailable(GetMediaTypeFromMediaChannelString(strMediaChannelNew)))
                    {
                        listMediaChain.Add(strMediaChannelNew);
                    }
                }
            }
            return listMediaChain;
        }

        /// <summary>
        /// Same parsing as the UserInfo overload, for subscription users. A null row or a null
        /// MediaChain gives a one-entry chain holding DefaultMediaChainMediaType. An empty but
        /// non-null string goes to the split and gives an empty list.
        /// </summary>
        public List<string> GetMediaChainStrings(MMEA.SubscriptionUsersRow user)
        {
            List<string> listMediaChain;
            if (user == null)
            {
                listMediaChain = new List<string>();
                listMediaChain.Add(MediaTypesToString(DefaultMediaChainMediaType));
            }
            else if (user.MediaChain == null)
            {
                // This default entry is not checked for availability, unlike the parsed entries
                // below.
                listMediaChain = new List<string>();
                listMediaChain.Add(MediaTypesToString(DefaultMediaChainMediaType));
            }
            else
            {
                listMediaChain = new List<string>();
                // Duplicates are kept: "A;A" gives two identical entries when A is available.
                foreach (var strMediaChannel in user.MediaChain.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    //update media channel format from besteealert to new MediaChannelManager one; workaround soultion for compability purpose
                    string strMediaChannelNew;
                    // The bare VTS type string is rewritten to the work-site address here as well,
                    // so later IndexOf lookups by work-site address find it.
                    if (strMediaChannel.Equals(MediaTypesToString(MediaTypes.VTS)))
                    {
                        strMediaChannelNew = MediaChannelManager.GetContactMediaAddress(MediaTypes.VTS, MediaChannelManager.CONTACT_MEDIA_WORK_SITE);
                    }
                    else
                    {
                        strMediaChannelNew = strMediaChannel;
                    }

                    // Availability is checked after the rewrite, on the new string's media type.
                    if (MediaChannelManager.IsMediaTypeAvailable(GetMediaTypeFromMediaChannelString(strMediaChannelNew)))
                    {
                        listMediaChain.Add(strMediaChannelNew);
                    }
                }
            }
            return listMediaChain;
        }

        /// <summary>
        /// Returns the first manifest for the type that has no site, or null if there is none. The
        /// fixed rows pass this to the info constructor.
        /// </summary>
        MediaTypesManifest GetDefaultManifest(MediaTypes mediaType, MediaTypesManifest[] mediaTypeManifests)
        {
            return mediaTypeManifests.FirstOrDefault(m => m.Site == null && m.MediaType == MediaTypesToString(mediaType));
        }

        /// <summary>
        /// Returns address labels for a profile: seven fixed resource labels, then each manifest's
        /// resolved AddressDisplayName. A manifest label is added only when it resolves to a
        /// non-empty string that is not already in the list, compared case-insensitively in the
        /// invariant culture.
        /// </summary>
        public List<string> GetContactAddressNames(int? iProfileID)
        {
            var mediaTypesManifests = MediaDataManager.GetMediaTypesManifestsByProfile(iProfileID);

            var names = new List<string>();
            //set the default preset; this is needed because the "intenal" media chain items are not in the MMM
            names.Add(StringTable.PROFILE_PROPERTY_MOBILE_PHONE); //default channel 1
            names.Add(StringTable.USER_PROPERTY_MMS_MOBILE);  //default channel 2
            names.Add(StringTable.PROFILE_PROPERTY_SIP); //default channel 3
            names.Add(StringTable.PROFILE_PROPERTY_FAX); //default channel 4
            names.Add(StringTable.PROFILE_PROPERTY_EMAIL); //default channel 5
            names.Add(StringTable.PROFILE_PROPERTY_PAGER); //default channel 6
            names.Add(StringTable.PROFILE_PROPERTY_SIP); //default channel 9

            // Manifests come from the profile-scoped lookup; a null profile id is passed through
            // to the data manager.
            foreach (var m in mediaTypesManifests)
            {
                if (m.AddressDisplayName != null)
                {
                    var strAddressDisplayName = MediaChannelManager.GetResourceString(m.AddressDisplayName);
                    // The duplicate check uses invariant culture and ignores case, so two labels
                    // that differ only in case appear once, in the first spelling seen.
                    if (!string.IsNullOrEmpty(strAddressDisplayName) && !names.Contains(strAddressDisplayName, StringComparer.InvariantCultureIgnoreCase))
                    {
                        names.Add(strAddressDisplayName);
                    }
                }
            }

            return names;
        }

        /// <summary>
        /// Marked obsolete as an error, so it can be referenced only from obsolete code. It builds
        /// rows for a normal user (bNormalUser true) or a subscription user: fixed rows for VTS
        /// mobile, Mms, IM (normal users only), Fax, Email and Pager, then one row per usable
        /// manifest, sorted by chain position. Each row's chain position is the entry's 1-based
        /// index in the stored chain, or 0 when the entry is absent.
        /// </summary>
        [Obsolete("This was only used for Subscription Users, use the new overloaded method for Subscription Users only.", true)]
        List<MediaChainMediaTypeInfo> LoadMediaChainMediaTypeInfos(UserInfo user, MMEA.SubscriptionUsersRow subscriptionUser, bool bNormalUser, bool bEmailRequired)
        {
            var strAppendix = FundamentalBasePage.PROPERTY_LABEL_APPENDIX;

            // The second flag is true when there is no subscription user or the subscription user
            // is internal. Rows whose type lacks the flag are created in a read-only state through
            // the constructor's third argument.
            var availableMediaTypes = MediaChannelManager.GetLicensedAndLoadedMediaTypes(bNormalUser, subscriptionUser == null || (subscriptionUser != null && subscriptionUser.IsInternal()));

            List<string> listMediaChain;
            if (bNormalUser)
            {
                listMediaChain = GetMediaChainStrings(user);
            }
            else
            {
                listMediaChain = GetMediaChainStrings(subscriptionUser);
            }

            var mediaChainMediaTypeInfos = new List<MediaChainMediaTypeInfo>();

            // Manifests are looked up with the normal user's Id. For subscription users, user is
            // usually null, so null is passed as the profile id.
            var mediaTypeManifests = MediaDataManager.GetMediaTypesManifestsByProfile(user?.Id);

            MediaChainMediaTypeInfo mediaInfo;
            bool bIsADSynchronized;
            string strValue;

            // Each fixed row needs two values per user kind: the AD-sync state of its field and
            // the current address. A null user gives false and an empty string.
            if (bNormalUser)
            {
                bIsADSynchronized = user?.IsFieldADSynchronized(ADSyncItems.MobilePhone) ?? false;
                strValue = user?.Addresses?.Mobile ?? string.Empty;
            }
            else
            {
                // Subscription users keep AD-sync state as bit flags in Options. A field counts as
                // synchronized only when its ADSyncItems bit is set.
                bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.MobilePhone) == (int)ADSyncItems.MobilePhone);
                strValue = subscriptionUser?.MobileNumber ?? string.Empty;
            }
            // IndexOf returns -1 when the entry is absent, so absent entries get 0. For example, a
            // VTS entry at index 2 gives position 3. The sort below puts position 0 last.
            int iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.VTS)) + 1;
            mediaInfo = new MediaChainMediaTypeInfo(
                    GetDefaultManifest(MediaTypes.VTS, mediaTypeManifests),
                    iDisplayOrder,
                    !availableMediaTypes.HasFlag(MediaTypes.VTS),
                    MediaTypes.VTS,
                    MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.VTS),
                    @"~/images/Media/mobilephone3.png",
                    StringTable.PROFILE_PROPERTY_MOBILE_PHONE + strAppendix,
                    bIsADSynchronized,
                    strValue,
                    100
                );
            // This overload copies DisplayOrder, icon, site and device from the first manifest
            // whose type string matches, whatever its site, and then builds the row's controls. It
            // throws when no manifest of that type exists or when its DisplayOrder is null.
            mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
            mediaChainMediaTypeInfos.Add(mediaInfo);

            // The Mms row is always marked synchronized and shows the mobile number, so it is
            // displayed rather than edited.
            if (bNormalUser)
            {
                bIsADSynchronized = true;
                // When there is no mobile number, "&nbsp;" is used so the read-only cell still
                // renders.
                strValue = string.IsNullOrEmpty(user?.Addresses?.Mobile) ? @"&nbsp;" : user.Addresses.Mobile;
            }
            else
            {
                bIsADSynchronized = true;
                strValue = string.IsNullOrEmpty(subscriptionUser?.MobileNumber) ? @"&nbsp;" : subscriptionUser.MobileNumber;
            }
            iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.Mms)) + 1;
            mediaInfo = new MediaChainMediaTypeInfo(
                    GetDefaultManifest(MediaTypes.Mms, mediaTypeManifests),
                    iDisplayOrder,
                    !availableMediaTypes.HasFlag(MediaTypes.Mms),
                    MediaTypes.Mms,
                    MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Mms),
                    @"~/images/Media/photo_landscape2.png",
                    StringTable.USER_PROPERTY_MMS_MOBILE,
                    bIsADSynchronized,
                    strValue,
                    100
                );
            mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
            mediaChainMediaTypeInfos.Add(mediaInfo);

            // The IM row exists only for normal users; subscription users get IM, if at all,
            // through the manifest loop below.
            if (bNormalUser)
            {
                bIsADSynchronized = user?.IsFieldADSynchronized(ADSyncItems.SipAddress) ?? false;
                strValue = user?.Addresses?.InstantMessage ?? string.Empty;

                iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.IM)) + 1;
                mediaInfo = new MediaChainMediaTypeInfo(
                    GetDefaultManifest(MediaTypes.IM, mediaTypeManifests),
                    iDisplayOrder,
                        !availableMediaTypes.HasFlag(MediaTypes.IM),
                        MediaTypes.IM,
                        MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.IM),
                        @"~/images/Media/message.png",
                        StringTable.PROFILE_PROPERTY_SIP + strAppendix,
                        bIsADSynchronized,
                        strValue,
                        50
                    );
                mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                mediaChainMediaTypeInfos.Add(mediaInfo);
            }

            // add fax
            if (bNormalUser)
            {
                bIsADSynchronized = user?.IsFieldADSynchronized(ADSyncItems.Fax) ?? false;
                strValue = user?.Addresses?.Fax ?? string.Empty;
            }
            else
            {
                bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.Fax) == (int)ADSyncItems.Fax);
                // Unlike the other subscription fields, the fax number is not coalesced, so a null
                // FaxNumber passes through as null.
                strValue = subscriptionUser != null ? subscriptionUser.FaxNumber : "";
            }
            iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.Fax)) + 1;
            mediaInfo = new MediaChainMediaTypeInfo(
                GetDefaultManifest(MediaTypes.Fax, mediaTypeManifests),
                    iDisplayOrder,
                    !availableMediaTypes.HasFlag(MediaTypes.Fax),
                    MediaTypes.Fax,
                    MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Fax),
                    @"~/images/Media/fax_machine.png",
                    StringTable.PROFILE_PROPERTY_FAX + strAppendix,
                    bIsADSynchronized,
                    strValue,
                    30
                );
            mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
            mediaChainMediaTypeInfos.Add(mediaInfo);

            if (bNormalUser)
            {
                bIsADSynchronized = user?.IsFieldADSynchronized(ADSyncItems.Email) ?? false;
                strValue = user?.Addresses?.EMail ?? string.Empty;

                iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.Email)) + 1;
                mediaInfo = new MediaChainMediaTypeInfo(
                    GetDefaultManifest(MediaTypes.Email, mediaTypeManifests),
                        iDisplayOrder,
                        !availableMediaTypes.HasFlag(MediaTypes.Email),
                        MediaTypes.Email,
                        MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Email),
                        @"~/images/Media/mail2.png",
                        StringTable.PROFILE_PROPERTY_EMAIL + strAppendix,
                        bIsADSynchronized,
                        strValue,
                        100
                    );
                mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                mediaChainMediaTypeInfos.Add(mediaInfo);
            }
            else
            {
                // A validator in the "ValidateContacts" group, and a bold label, are used only
                // when email is required. Otherwise the plain constructor without a validator is
                // used.
                Controls.Validators.GroupedFieldValidator validatorMail = null;
                if (bEmailRequired)
                {
                    validatorMail = new Controls.Validators.GroupedFieldValidator();
                    validatorMail.ValidationGroup = @"ValidateContacts";
                    validatorMail.ErrorMessage = string.Format(StringTable.ERROR_VALIDATION_FIELD, StringTable.PROFILE_PROPERTY_EMAIL);
                }

                bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.Email) == (int)ADSyncItems.Email);
                strValue = subscriptionUser?.EmailAddress ?? string.Empty;

                iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.Email)) + 1;
                // The two branches differ only in the bold label and the extra validator argument.
                if (bEmailRequired)
                {
                    mediaInfo = new MediaChainMediaTypeInfo(
                        GetDefaultManifest(MediaTypes.Email, mediaTypeManifests),
                            iDisplayOrder,
                            !availableMediaTypes.HasFlag(MediaTypes.Email),
                            MediaTypes.Email,
                            MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Email),
                            @"~/images/Media/mail2.png",
                            @"<span style='font-weight: bold'>" + StringTable.PROFILE_PROPERTY_EMAIL + strAppendix + @"</span>",
                            bIsADSynchronized,
                            strValue,
                            100,
                            validatorMail
                        );
                }
                else
                {
                    mediaInfo = new MediaChainMediaTypeInfo(
                        GetDefaultManifest(MediaTypes.Email, mediaTypeManifests),
                            iDisplayOrder,
                            !availableMediaTypes.HasFlag(MediaTypes.Email),
                            MediaTypes.Email,
                            MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Email),
                            @"~/images/Media/mail2.png",
                            StringTable.PROFILE_PROPERTY_EMAIL + strAppendix,
                            bIsADSynchronized,
                            strValue,
                            100
                        );
                }
                mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                mediaChainMediaTypeInfos.Add(mediaInfo);
            }

            if (bNormalUser)
            {
                bIsADSynchronized = user?.IsFieldADSynchronized(ADSyncItems.Pager) ?? false;
                strValue = user?.Addresses?.Pager ?? string.Empty;
            }
            else
            {
                bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.Pager) == (int)ADSyncItems.Pager);
                strValue = subscriptionUser?.PagerNumber ?? string.Empty;
            }
            iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.Pager)) + 1;
            mediaInfo = new MediaChainMediaTypeInfo(
                    GetDefaultManifest(MediaTypes.Pager, mediaTypeManifests),
                    iDisplayOrder,
                    !availableMediaTypes.HasFlag(MediaTypes.Pager),
                    MediaTypes.Pager,
                    MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Pager),
                    @"~/images/Media/pager.png",
                    StringTable.PROFILE_PROPERTY_PAGER + strAppendix,
                    bIsADSynchronized,
                    strValue,
                    20
                );
            mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
            mediaChainMediaTypeInfos.Add(mediaInfo);

            // Before the manifest loop, contact addresses are prepared. A normal user's
            // ContactAddresses is replaced with a fresh load, or with an empty list when Id <= 0.
            // A subscription user gets an array that is empty when the row is missing or its ID is
            // -1.
            SubscriptionUserContactAddress[] addresses = null;
            if (bNormalUser)
            {
                // update with DB items; if not then we convert the old fixed items to the new strings
                if (user != null)
                {
                    // Ids of 0 or less are treated as not yet stored, so no database read is made
                    // for them.
                    if (user.Id <= 0)
                    {
                        user.ContactAddresses = new List<ContactAddressInfo>();
                    }
                    else
                    {
                        user.ContactAddresses = MediaDataManager.GetContactAddresses(user.Id);
                    }
                }
            } 
            else
            {
                // An ID of -1 marks a subscription user that is not saved; other IDs, including 0,
                // are read from the database.
                if (subscriptionUser != null && subscriptionUser.ID != -1)
                {
                    addresses = MediaDataManager.GetSubscriptionContactAddresses(subscriptionUser.ID);
                }
                else
                {
                    addresses = new SubscriptionUserContactAddress[0];
                }
            }

            // One dynamic row per manifest that passes the filters below. Manifests of unknown
            // type are skipped.
            foreach (var mediaTypeManifest in mediaTypeManifests)
            {
                var mediaType = MediaTypesFromString(mediaTypeManifest.MediaType);
                if (mediaType == MediaTypes.Unknown)
                {
                    continue;
                }
                // Push rows are skipped in subscription-user mode.
                if (!bNormalUser && mediaType == MediaTypes.Push)
                {
                    continue;
                }

                // For a null subscription user, IsInternal() is not called and the comparison sees
                // null, which is not false, so nothing is skipped. Only a non-internal
                // subscription user loses IM and Push.
                if (subscriptionUser?.IsInternal() == false)
                {
                    // we don't want to show the chat and mobile app push media type option for subscription users because we don't know
                    // if the users are synchronized or not
                    // mobile app / device because we know the connection status of a user/device
                    if (mediaType == MediaTypes.IM || mediaType == MediaTypes.Push)
                    {
                        continue;
                    }
                }

                // Manifests of unavailable types produce no row at all, unlike the fixed rows,
                // which are kept and made read-only.
                if (MediaChannelManager.IsMediaTypeAvailable(mediaType))
                {
                    string strMediaTypeDisplay = null;
                    string strMediaTypeTooltipDisplay = null;
                    string strAddressDisplay = null;
                    string strAddressTooltipDisplay = null;
                    // Resource strings are resolved only when the manifest names a display
                    // resource. Otherwise the labels stay null and the address label below becomes
                    // just the appendix, because null plus a string yields the string.
                    if (mediaTypeManifest.MediaTypeDisplay != null)
                    {
                        strMediaTypeDisplay = MediaChannelManager.GetResourceString(mediaTypeManifest.MediaTypeDisplay);
                        strMediaTypeTooltipDisplay = MediaChannelManager.GetResourceString(mediaTypeManifest.MediaTypeTooltipDisplay);
                        strAddressDisplay = MediaChannelManager.GetResourceString(mediaTypeManifest.AddressDisplayName);
                        strAddressTooltipDisplay = MediaChannelManager.GetResourceString(mediaTypeManifest.AddressTooltipDisplay);
                    }

                    // A VTS manifest at the work site becomes a row filled from the user's work
                    // phone field, the same way as the fixed rows.
                    if (mediaType == MediaTypes.VTS && mediaTypeManifest.Site == MediaChannelManager.CONTACT_MEDIA_WORK_SITE) // call work
                    {
                        if (bNormalUser)
                        {
                            bIsADSynchronized = user?.IsFieldADSynchronized(ADSyncItems.TelephoneNumber) ?? false;
                            strValue = user?.Addresses?.VoiceWork ?? string.Empty;
                        }
                        else
                        {
                            bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.TelephoneNumber) == (int)ADSyncItems.TelephoneNumber);
                            strValue = subscriptionUser?.PhoneNumber ?? string.Empty;
                        }

                        string strContactMedia;
                        strContactMedia = MediaChannelManager.GetContactMediaAddress(MediaTypes.VTS, MediaChannelManager.CONTACT_MEDIA_WORK_SITE);
                        iDisplayOrder = listMediaChain.IndexOf(strContactMedia) + 1;

                        mediaInfo = new MediaChainMediaTypeInfo(
                                mediaTypeManifest,
                                iDisplayOrder,
                                !availableMediaTypes.HasFlag(MediaTypes.VTS),
                                MediaTypes.VTS,
                                strMediaTypeDisplay,
                                @"~/images/Media/phone_speaker.png",
                                strAddressDisplay + strAppendix,
                                bIsADSynchronized,
                                strValue,
                                30
                            );
                        mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                        mediaChainMediaTypeInfos.Add(mediaInfo);
                    }
                    else if (!UsesFixedAddress(mediaType, mediaTypeManifest.Site, subscriptionUser != null)) // dynamic addresses
                    {
                        // Subscription users' IM rows always use the string-table name and SIP
                        // label, ignoring the manifest's resources.
                        if (subscriptionUser != null && mediaType == MediaTypes.IM)
                        {
                            strMediaTypeDisplay = MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.IM);
                            strAddressDisplay = StringTable.PROFILE_PROPERTY_SIP + strAppendix;
                        }

                        // The AD-sync flag is chosen per type and site. A manifest option can
                        // switch it on afterwards, and push devices force it on.
                        bIsADSynchronized = false;
                        // Push manifests for that one device use their own AD flag for either user
                        // kind. Other Push manifests use the Mobile flag, and only for a normal
                        // user.
                        if (mediaType == MediaTypes.Push && "CISCO".Equals(mediaTypeManifest.Device, StringComparison.OrdinalIgnoreCase))
                        {
                            bIsADSynchronized = (user != null && user.IsFieldADSynchronized(ADSyncItems.CiscoIpPhone)) ||
                                (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.CiscoIpPhone) == (int)ADSyncItems.CiscoIpPhone);
                        }
                        else if (mediaType == MediaTypes.Push)
                        {
                            bIsADSynchronized = (user != null && user.IsFieldADSynchronized(ADSyncItems.Mobile));
                        }
                        else if (mediaType == MediaTypes.VTS && mediaTypeManifest.Site == MediaChannelManager.CONTACT_MEDIA_HOME_SITE)
                        {
                            bIsADSynchronized = (user != null && user.IsFieldADSynchronized(ADSyncItems.HomePhone)) ||
                                (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.HomePhone) == (int)ADSyncItems.HomePhone);
                        }
                        else if (mediaType == MediaTypes.VTS && mediaTypeManifest.Site == MediaChannelManager.CONTACT_MEDIA_MOBILE_SITE)
                        {
                            bIsADSynchronized = (user != null && user.IsFieldADSynchronized(ADSyncItems.MobilePhone)) ||
                                (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.MobilePhone) == (int)ADSyncItems.MobilePhone);
                        }
                        else if (mediaType == MediaTypes.IM)
                        {
                            bIsADSynchronized = (user != null && user.IsFieldADSynchronized(ADSyncItems.SipAddress)) ||
                                (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.SipAddress) == (int)ADSyncItems.SipAddress);
                        }

                        // When no user field is synchronized, the manifest's
                        // SyncWithADNotification option bit decides.
                        if (!bIsADSynchronized)
                        {
                            // A null Options value counts as no bits set.
                            bIsADSynchronized = mediaTypeManifest.Options == null ? false : ((mediaTypeManifest.Options.Value & (int)MediaTypeManifestOptions.SyncWithADNotification) == (int)MediaTypeManifestOptions.SyncWithADNotification);
                        }

                        // Addresses come from GetUserAddress: for a normal user from the contact
                        // addresses loaded above, for a subscription user from the addresses
                        // array.
                        if (bNormalUser)
                        {
                            ContactAddressInfo contactAddress;
                            strValue = this.GetUserAddress(user, mediaType, mediaTypeManifest.Site, out contactAddress);
                            // Both UseDeviceId and NagNotification must be set. Then the row shows
                            // the contact address's DeviceId, or null when no contact address was
                            // found.
                            if (mediaTypeManifest.Options != null && ((mediaTypeManifest.Options.Value & (int)(MediaTypeManifestOptions.UseDeviceId | MediaTypeManifestOptions.NagNotification)) == (int)(MediaTypeManifestOptions.UseDeviceId | MediaTypeManifestOptions.NagNotification)))
                            {
                                strValue = contactAddress?.DeviceId;
                            }
                        }
                        else
                        {
                            SubscriptionUserContactAddress contactAddress;
                            strValue = this.GetUserAddress(subscriptionUser, mediaType, mediaTypeManifest.Site, addresses, out contactAddress);
                        }

                        // The chain position is looked up by the full type-and-site contact media
                        // address, so each site of a type gets its own position.
                        iDisplayOrder = listMediaChain.IndexOf(MediaChannelManager.GetContactMediaAddress(mediaType, mediaTypeManifest.Site)) + 1;

                        string device = mediaTypeManifest.Device;
                        // Manifests with these device codes count as push devices and are always
                        // marked synchronized, whatever the checks above found.
                        bool isPushDevice = device != null && (device.Equals(@"BB", StringComparison.InvariantCultureIgnoreCase) || device.Equals(@"WP", StringComparison.InvariantCultureIgnoreCase) || device.Equals(@"IOS", StringComparison.InvariantCultureIgnoreCase));
                        if (isPushDevice)
                        {
                            bIsADSynchronized = true;
                        }

                        if (strValue != null)
                        {
                            strValue = strValue.Trim();
                        }

                        // A registration link replaces the value only for a push device with no
                        // address, when the row belongs to the currently signed-in identity.
                        bool usePusherAppLink = isPushDevice && string.IsNullOrEmpty(strValue) && user != null && user.Id == MMIdentity.Current.ID;
                        bool allowModifications = true;

                        if (usePusherAppLink)
                        {
                            strValue = StringTable.REG_SMARTPHONE_CONTACT_ADDRESS_LINK;
                        }

                        mediaInfo = new MediaChainMediaTypeInfo(
                                mediaTypeManifest,
                                iDisplayOrder,
                                !availableMediaTypes.HasFlag(mediaType),
                                mediaType,
                                strMediaTypeDisplay,
                                mediaTypeManifest.Icon,
                                strAddressDisplay + strAppendix,
                                bIsADSynchronized,
                                strValue,
                                255,
                                usePusherAppLink,
                                allowModifications
                            );
                        // The single-manifest overload is used, so site and device come from this
                        // exact manifest rather than the first one of the same type.
                        mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifest);
                        mediaInfo.Device = device;
                        mediaInfo.MediaTypeTooltip = strMediaTypeTooltipDisplay;
                        mediaInfo.IsDynamic = true;
                        mediaChainMediaTypeInfos.Add(mediaInfo);
                    }
                }
            }

            // Rows in the chain (position > 0) come first in ascending position. Rows not in the
            // chain (0) follow. Equal positions fall back to DisplayOrder. Example: positions [0,
            // 2, 1] sort to 1, 2, 0.
            Comparison<MediaChainMediaTypeInfo> comparer = (x, y) =>
            {
                if (x.MediaTypePosition == 0 && y.MediaTypePosition > 0)
                { //Empty first
                    return 1;
                }
                if (x.MediaTypePosition > 0 && y.MediaTypePosition == 0)
                { //Empty last
                    return -1;
                }
                else if (x.MediaTypePosition == y.MediaTypePosition)
                {
                    return x.DisplayOrder.CompareTo(y.DisplayOrder);
                }
                else
                {
                    return x.MediaTypePosition.CompareTo(y.MediaTypePosition);
                }
            };

            // List.Sort is not stable, so rows that tie on both position and DisplayOrder can come
            // out in any order.
            mediaChainMediaTypeInfos.Sort(comparer);

            return mediaChainMediaTypeInfos;
        }
        
        /// <summary>
        /// Subscription-user version of the loader above. It always uses the subscription chain,
        /// loads manifests with a null profile id, skips Push outright, has no fixed IM row, and
        /// never shows the registration link. Row shape and sorting match the other overload.
        /// </summary>
        List<MediaChainMediaTypeInfo> LoadMediaChainMediaTypeInfos(MMEA.SubscriptionUsersRow subscriptionUser, bool bEmailRequired)
        {
            var strAppendix = FundamentalBasePage.PROPERTY_LABEL_APPENDIX;

            // Normal-user mode is false here. The second flag is true for a null or internal
            // subscription user.
            var availableMediaTypes = MediaChannelManager.GetLicensedAndLoadedMediaTypes(false, subscriptionUser == null || (subscriptionUser != null && subscriptionUser.IsInternal()));

            List<string> listMediaChain;
            // A null row or null chain gives a chain holding only DefaultMediaChainMediaType, so
            // only that type gets a non-zero position.
            listMediaChain = GetMediaChainStrings(subscriptionUser);

            var mediaChainMediaTypeInfos = new List<MediaChainMediaTypeInfo>();

            MediaTypesManifest[] mediaTypeManifests;
            {
                int? profileId = null;
                // A typed null is passed so the profile-scoped manifest lookup runs without a
                // profile.
                mediaTypeManifests = MediaDataManager.GetMediaTypesManifestsByProfile(profileId);
            }

            MediaChainMediaTypeInfo mediaInfo;
            bool bIsADSynchronized;
            string strValue;
            {
                bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.MobilePhone) == (int)ADSyncItems.MobilePhone);
                strValue = subscriptionUser?.MobileNumber ?? string.Empty;
            
                int iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.VTS)) + 1;
                mediaInfo = new MediaChainMediaTypeInfo(
                        GetDefaultManifest(MediaTypes.VTS, mediaTypeManifests),
                        iDisplayOrder,
                        !availableMediaTypes.HasFlag(MediaTypes.VTS),
                        MediaTypes.VTS,
                        MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.VTS),
                        @"~/images/Media/mobilephone3.png",
                        StringTable.PROFILE_PROPERTY_MOBILE_PHONE + strAppendix,
                        bIsADSynchronized,
                        strValue,
                        100
                    );
                mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                mediaChainMediaTypeInfos.Add(mediaInfo);
            }

            {
                bIsADSynchronized = true;
                strValue = string.IsNullOrEmpty(subscriptionUser?.MobileNumber) ? @"&nbsp;" : subscriptionUser.MobileNumber;

                int iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.Mms)) + 1;
                mediaInfo = new MediaChainMediaTypeInfo(
                        GetDefaultManifest(MediaTypes.Mms, mediaTypeManifests),
                        iDisplayOrder,
                        !availableMediaTypes.HasFlag(MediaTypes.Mms),
                        MediaTypes.Mms,
                        MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Mms),
                        @"~/images/Media/photo_landscape2.png",
                        StringTable.USER_PROPERTY_MMS_MOBILE,
                        bIsADSynchronized,
                        strValue,
                        100
                    );
                mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                mediaChainMediaTypeInfos.Add(mediaInfo);
            }

            // add fax
            {
                bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.Fax) == (int)ADSyncItems.Fax);
                strValue = subscriptionUser != null ? subscriptionUser.FaxNumber : "";
                int iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.Fax)) + 1;
                mediaInfo = new MediaChainMediaTypeInfo(
                    GetDefaultManifest(MediaTypes.Fax, mediaTypeManifests),
                        iDisplayOrder,
                        !availableMediaTypes.HasFlag(MediaTypes.Fax),
                        MediaTypes.Fax,
                        MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Fax),
                        @"~/images/Media/fax_machine.png",
                        StringTable.PROFILE_PROPERTY_FAX + strAppendix,
                        bIsADSynchronized,
                        strValue,
                        30
                    );
                mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                mediaChainMediaTypeInfos.Add(mediaInfo);
            }

            {
                Controls.Validators.GroupedFieldValidator validatorMail = null;
                if (bEmailRequired)
                {
                    validatorMail = new Controls.Validators.GroupedFieldValidator();
                    validatorMail.ValidationGroup = @"ValidateContacts";
                    validatorMail.ErrorMessage = string.Format(StringTable.ERROR_VALIDATION_FIELD, StringTable.PROFILE_PROPERTY_EMAIL);
                }

                bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.Email) == (int)ADSyncItems.Email);
                strValue = subscriptionUser?.EmailAddress ?? string.Empty;

                int iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.Email)) + 1;
                if (bEmailRequired)
                {
                    mediaInfo = new MediaChainMediaTypeInfo(
                        GetDefaultManifest(MediaTypes.Email, mediaTypeManifests),
                            iDisplayOrder,
                            !availableMediaTypes.HasFlag(MediaTypes.Email),
                            MediaTypes.Email,
                            MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Email),
                            @"~/images/Media/mail2.png",
                            @"<span style='font-weight: bold'>" + StringTable.PROFILE_PROPERTY_EMAIL + strAppendix + @"</span>",
                            bIsADSynchronized,
                            strValue,
                            100,
                            validatorMail
                        );
                }
                else
                {
                    mediaInfo = new MediaChainMediaTypeInfo(
                        GetDefaultManifest(MediaTypes.Email, mediaTypeManifests),
                            iDisplayOrder,
                            !availableMediaTypes.HasFlag(MediaTypes.Email),
                            MediaTypes.Email,
                            MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Email),
                            @"~/images/Media/mail2.png",
                            StringTable.PROFILE_PROPERTY_EMAIL + strAppendix,
                            bIsADSynchronized,
                            strValue,
                            100
                        );
                }
                mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                mediaChainMediaTypeInfos.Add(mediaInfo);
            }

            {
                bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.Pager) == (int)ADSyncItems.Pager);
                strValue = subscriptionUser?.PagerNumber ?? string.Empty;

                int iDisplayOrder = listMediaChain.IndexOf(MediaTypesToString(MediaTypes.Pager)) + 1;
                mediaInfo = new MediaChainMediaTypeInfo(
                        GetDefaultManifest(MediaTypes.Pager, mediaTypeManifests),
                        iDisplayOrder,
                        !availableMediaTypes.HasFlag(MediaTypes.Pager),
                        MediaTypes.Pager,
                        MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.Pager),
                        @"~/images/Media/pager.png",
                        StringTable.PROFILE_PROPERTY_PAGER + strAppendix,
                        bIsADSynchronized,
                        strValue,
                        20
                    );
                mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                mediaChainMediaTypeInfos.Add(mediaInfo);
            }

            SubscriptionUserContactAddress[] addresses = null;
            if (subscriptionUser != null && subscriptionUser.ID != -1)
            {
                addresses = MediaDataManager.GetSubscriptionContactAddresses(subscriptionUser.ID);
            }
            else
            {
                addresses = new SubscriptionUserContactAddress[0];
            }

            // Same filtering as the other loader, but Push is rejected by the switch before any
            // other check.
            foreach (var mediaTypeManifest in mediaTypeManifests)
            {
                var mediaType = MediaTypesFromString(mediaTypeManifest.MediaType);
                // continue inside the switch moves to the next manifest in the foreach, not just
                // out of the switch.
                switch (mediaType)
                {
                    case MediaTypes.Unknown:
                        {
                            continue;
                        }
                    case MediaTypes.Push:
                    {
                        continue;
                    }
                }

                // Push never reaches this check, so for a non-internal subscription user only IM
                // is removed here.
                if (subscriptionUser?.IsInternal() == false)
                {
                    // we don't want to show the chat and mobile app push media type option for subscription users because we don't know
                    // if the users are synchronized or not
                    // mobile app / device because we know the connection status of a user/device
                    if (mediaType == MediaTypes.IM || mediaType == MediaTypes.Push)
                    {
                        continue;
                    }
                }

                if (MediaChannelManager.IsMediaTypeAvailable(mediaType))
                {
                    string strMediaTypeDisplay = null;
                    string strMediaTypeTooltipDisplay = null;
                    string strAddressDisplay = null;
                    string strAddressTooltipDisplay = null;
                    if (mediaTypeManifest.MediaTypeDisplay != null)
                    {
                        strMediaTypeDisplay = MediaChannelManager.GetResourceString(mediaTypeManifest.MediaTypeDisplay);
                        strMediaTypeTooltipDisplay = MediaChannelManager.GetResourceString(mediaTypeManifest.MediaTypeTooltipDisplay);
                        strAddressDisplay = MediaChannelManager.GetResourceString(mediaTypeManifest.AddressDisplayName);
                        strAddressTooltipDisplay = MediaChannelManager.GetResourceString(mediaTypeManifest.AddressTooltipDisplay);
                    }

                    // Work-site VTS uses the subscription user's PhoneNumber and the
                    // TelephoneNumber AD bit.
                    if (mediaType == MediaTypes.VTS && mediaTypeManifest.Site == MediaChannelManager.CONTACT_MEDIA_WORK_SITE) // call work
                    {
                        bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.TelephoneNumber) == (int)ADSyncItems.TelephoneNumber);
                        strValue = subscriptionUser?.PhoneNumber ?? string.Empty;

                        string strContactMedia;
                        strContactMedia = MediaChannelManager.GetContactMediaAddress(MediaTypes.VTS, MediaChannelManager.CONTACT_MEDIA_WORK_SITE);
                        var iDisplayOrder = listMediaChain.IndexOf(strContactMedia) + 1;

                        mediaInfo = new MediaChainMediaTypeInfo(
                                mediaTypeManifest,
                                iDisplayOrder,
                                !availableMediaTypes.HasFlag(MediaTypes.VTS),
                                MediaTypes.VTS,
                                strMediaTypeDisplay,
                                @"~/images/Media/phone_speaker.png",
                                strAddressDisplay + strAppendix,
                                bIsADSynchronized,
                                strValue,
                                30
                            );
                        mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifests);
                        mediaChainMediaTypeInfos.Add(mediaInfo);
                    }
                    else if (!UsesFixedAddress(mediaType, mediaTypeManifest.Site, subscriptionUser != null)) // dynamic addresses
                    {
                        if (subscriptionUser != null && mediaType == MediaTypes.IM)
                        {
                            strMediaTypeDisplay = MediaChannelManager.GetMediaTypeNameFromStringTable(MediaTypes.IM);
                            strAddressDisplay = StringTable.PROFILE_PROPERTY_SIP + strAppendix;
                        }

                        // The AD flag comes only from the subscription user's Options bits, then
                        // from the manifest option, then from the push-device codes below.
                        bIsADSynchronized = false;
                        if (mediaType == MediaTypes.Push && "CISCO".Equals(mediaTypeManifest.Device, StringComparison.OrdinalIgnoreCase))
                        {
                            bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.CiscoIpPhone) == (int)ADSyncItems.CiscoIpPhone);
                        }
                        else if (mediaType == MediaTypes.Push)
                        {
                            bIsADSynchronized = false;
                        }
                        else if (mediaType == MediaTypes.VTS && mediaTypeManifest.Site == MediaChannelManager.CONTACT_MEDIA_HOME_SITE)
                        {
                            bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.HomePhone) == (int)ADSyncItems.HomePhone);
                        }
                        else if (mediaType == MediaTypes.VTS && mediaTypeManifest.Site == MediaChannelManager.CONTACT_MEDIA_MOBILE_SITE)
                        {
                            bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.MobilePhone) == (int)ADSyncItems.MobilePhone);
                        }
                        else if (mediaType == MediaTypes.IM)
                        {
                            bIsADSynchronized = (subscriptionUser != null && (subscriptionUser.Options & (int)ADSyncItems.SipAddress) == (int)ADSyncItems.SipAddress);
                        }

                        if (!bIsADSynchronized)
                        {
                            bIsADSynchronized = mediaTypeManifest.Options == null ? false : ((mediaTypeManifest.Options.Value & (int)MediaTypeManifestOptions.SyncWithADNotification) == (int)MediaTypeManifestOptions.SyncWithADNotification);
                        }

                        SubscriptionUserContactAddress contactAddress;
                        // Reads the address from the addresses array loaded before the loop, which
                        // is empty for unsaved or missing users.
                        strValue = this.GetUserAddress(subscriptionUser, mediaType, mediaTypeManifest.Site, addresses, out contactAddress);

                        var iDisplayOrder = listMediaChain.IndexOf(MediaChannelManager.GetContactMediaAddress(mediaType, mediaTypeManifest.Site)) + 1;

                        string device = mediaTypeManifest.Device;
                        if (device != null && (device.Equals(@"BB", StringComparison.InvariantCultureIgnoreCase) || device.Equals(@"WP", StringComparison.InvariantCultureIgnoreCase) || device.Equals(@"IOS", StringComparison.InvariantCultureIgnoreCase)))
                        {
                            bIsADSynchronized = true;
                        }

                        if (strValue != null)
                        {
                            strValue = strValue.Trim();
                        }

                        // Subscription rows never show the registration link, and every row stays
                        // modifiable.
                        bool usePusherAppLink = false;
                        bool allowModifications = true;

                        mediaInfo = new MediaChainMediaTypeInfo(
                                mediaTypeManifest,
                                iDisplayOrder,
                                !availableMediaTypes.HasFlag(mediaType),
                                mediaType,
                                strMediaTypeDisplay,
                                mediaTypeManifest.Icon,
                                strAddressDisplay + strAppendix,
                                bIsADSynchronized,
                                strValue,
                                255,
                                usePusherAppLink,
                                allowModifications
                            );
                        // Site and device come from this manifest; the tooltip and dynamic flag
                        // are set after the controls are built.
                        mediaInfo = GetMediaChainMediaTypeInfo(mediaInfo, mediaTypeManifest);
                        mediaInfo.Device = device;
                        mediaInfo.MediaTypeTooltip = strMediaTypeTooltipDisplay;
                        mediaInfo.IsDynamic = true;
                        mediaChainMediaTypeInfos.Add(mediaInfo);
                    }
                }
            }

            // Same ordering as the other loader: chain positions ascending, rows not in the chain
            // last, ties broken by DisplayOrder.
            Comparison<MediaChainMediaTypeInfo> comparer = (x, y) =>
            {
                if (x.MediaTypePosition == 0 && y.MediaTypePosition > 0)
                { //Empty first
                    return 1;
                }
                if (x.MediaTypePosition > 0 && y.MediaTypePosition == 0)
                { //Empty last
                    return -1;
                }
                else if (x.MediaTypePosition == y.MediaTypePosition)
                {
                    return x.DisplayOrder.CompareTo(y.DisplayOrder);
                }
                else
                {
                    return x.MediaTypePosition.CompareTo(y.MediaTypePosition);
                }
            };

            // The sort is unstable here as well, so rows tied on position and DisplayOrder have no
            // fixed order.
            mediaChainMediaTypeInfos.Sort(comparer);

            return mediaChainMediaTypeInfos;
        }

        /// <summary>
        /// Builds the profile view models for a user. Media types usable for the user are
        /// licensed-and-loaded types, narrowed by the tenants' routes when tenantIds is given. Each
        /// profile's chain items become info objects, split into available and unavailable lists
        /// and then sorted.
        /// </summary>
        public List<NotificationProfileInfo> GetNotificationProfileInfos(UserInfo user, int[] tenantIds)
        {
            var availableMediaTypes = MediaChannelManager.GetLicensedAndLoadedMediaTypes(true);

            // A null tenantIds array skips the route filter entirely, while an empty array still
            // applies it.
            if (tenantIds != null)
            {
                // Bitwise AND keeps only types present in both sets. For example, licensed
                // Email|Fax AND routed Email leaves Email.
                availableMediaTypes &= RoutingManager.GetAvailableMediaTypesByRoutes(tenantIds);
            }

            var listNotificationProfileInfos = new List<NotificationProfileInfo>();

            List<NotificationProfile> notificationProfiles = null;
            // Profiles are read only for stored users (Id > 0). Otherwise, or on a null result, an
            // empty list is used.
            if (user != null && user.Id > 0)
            {
                notificationProfiles = NotificationProfilesDataManager.GetNotificationProfiles(user.Id);
            }
            if (notificationProfiles == null)
            {
                notificationProfiles = new List<NotificationProfile>();
            }

            bool bNewInserted = false;

            //ensure param..
            if (!notificationProfiles.Exists(p => p.TimeFrameProfile == null))
            { //insert fictional default notification profile
                // The profile without a time frame acts as the default. When none exists, one is
                // built from the user's stored chain and put first.
                var notificationProfileDefault = this.CreateDefaultNotificationProfile(user, tenantIds);
                // Inserting at index 0 keeps the default profile first in the returned list.
                notificationProfiles.Insert(0, notificationProfileDefault);
                bNewInserted = true;
            }

            foreach (var notificationProfile in notificationProfiles)
            {
                // The conversion happens before the chain items are added, so the info starts with
                // empty media lists.
                var notificationProfileInfo = NotificationProfileInfo.FromNotificationProfile(notificationProfile);
                // Only the inserted default is marked New, so SaveNotificationProfileInfos will
                // insert it. Stored profiles keep their indicator.
                if (bNewInserted && notificationProfileInfo.IsDefault)
                {
                    notificationProfileInfo.ModificationIndicator = ModificationIndicators.New;
                }

                // Chain items are processed in their stored order; the order sent to the UI comes
                // from SortMedias below.
                foreach (var mediaChainItem in notificationProfile.MediaChain.MediaChainItems)
                {
                    var mediaTypeManifest = mediaChainItem.MediaTypesManifest;
                    // Returns null for unknown or unavailable media types; those items are left
                    // out of both lists.
                    var mediaInfo = GetMediaChainMediaTypeInfo(mediaTypeManifest);
                    int iOrder = mediaChainItem.Order;
                    if (mediaInfo != null)
                    {
                        // IsNagChannel is read from the item's own Options bits, and a null
                        // Options counts as not set.
                        if (mediaChainItem.Options != null && (mediaChainItem.Options.Value & (int)Evtaria.DataAccess.EA.Profiles.MediaChainItemOptions.IsNagChannel) == (int)Evtaria.DataAccess.EA.Profiles.MediaChainItemOptions.IsNagChannel)
                        {
                            mediaInfo.UseNagChannel = true;
                        }
                        if (user != null)
                        {
                            this.LoadMediaChainMediaTypeInfoContactAddress(mediaInfo, user);
                        }
                        // The item's Order becomes the row's chain position.
                        mediaInfo.MediaTypePosition = iOrder;
                        // The position can be edited only when the type is usable for these
                        // tenants. The row is read-only and enabled in every case.
                        mediaInfo.MediaTypePositionReadonly = !availableMediaTypes.HasFlag(mediaInfo.MediaType);
                        mediaInfo.Readonly = true;
                        mediaInfo.Enabled = true;
                        // Items whose type is no longer usable go to the unavailable list, so they
                        // can be shown separately rather than dropped.
                        if (!availableMediaTypes.HasFlag(MediaTypesFromString(mediaTypeManifest.MediaType)))
                        { //media configured within notification profile is not available anymore, move to unavailable media types
                            notificationProfileInfo.MediaTypeInfosUnavailable.Add(mediaInfo);
                        }
                        else
                        { //move to available media types
                            notificationProfileInfo.MediaTypeInfos.Add(mediaInfo);
                        }
                    }
                }
                notificationProfileInfo.SortMedias();

                // The flag is true when only one profile exists, including a freshly inserted
                // default alone.
                notificationProfileInfo.CreateUIControlValues(notificationProfiles.Count == 1);

                listNotificationProfileInfos.Add(notificationProfileInfo);
            }

            return listNotificationProfileInfos;
        }

        /// <summary>
        /// Builds an in-memory default profile with no time frame. Its chain is derived from the
        /// user's stored chain, keeping only entries that have an address (or all, for a
        /// synchronized user) and a matching manifest. Trace for chain "A;B;C" where B has no
        /// address: A gets Order 1 and C gets Order 2.
        /// </summary>
        NotificationProfile CreateDefaultNotificationProfile(UserInfo user, int[] tenantIds)
        {
            var notificationProfile = new NotificationProfile()
            {
                ProfileID = (user == null) ? -1 : user.Id,
                TimeFrameProfileID = null,
                TimeFrameProfile = null,
                Options = 0,
                MediaChain = new MediaChain()
            };
            notificationProfile.MediaChain.Options = 0;

            // A null user or a negative Id returns the profile with an empty chain. Id 0 continues
            // and is looked up.
            if (user == null || user.Id < 0)
            {
                return notificationProfile;
            }

            // Manifests are read per profile so the manifest for each chain entry can be found by
            // type and site.
            var mediaTypeManifests = MediaDataManager.GetMediaTypesManifestsByProfile(user.Id);
            // Passing false keeps read-only rows. A synchronized user keeps every row even with an
            // empty value.
            var mediaChainMediaTypeInfos = GetAvailableMediaChainMediaTypeInfosWithAddresses(user, false, tenantIds)
                .Where(m => !string.IsNullOrEmpty(m.Value) || user.IsSynchronized)
                .ToList();

            int iOrder = 1;
            // A null chain is treated as empty, and empty segments are skipped.
            foreach (var item in (user.MediaChain ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                MediaTypes mediaType;
                string strSite;
                // Splits an entry into media type and site so that it can be matched against rows
                // and manifests.
                ParseMediaChannelString(item, out mediaType, out strSite);
                // The entry is kept only when an addressed row with the same type and site exists.
                if (mediaChainMediaTypeInfos.Exists(mi => mi.MediaType == mediaType && mi.Site == strSite))
                {
                    // SingleOrDefault throws when two manifests share the same type and site.
                    // Order is incremented only when an item is actually added, so positions stay
                    // consecutive.
                    var mediaTypeManifest = mediaTypeManifests.Where(m => MediaTypesToString(mediaType) == m.MediaType && strSite == m.Site).SingleOrDefault();
                    if (mediaTypeManifest != null)
                    {
                        var mediaChainItem = new MediaChainItem()
                        {
                            Options = 0,
                            MediaTypesManifest = mediaTypeManifest,
                            Order = iOrder++
                        };
                        notificationProfile.MediaChain.MediaChainItems.Add(mediaChainItem);
                    }
                }
            }

            return notificationProfile;
        }

        /// <summary>
        /// Writes profile changes for a user. Negative user ids write nothing. Profiles marked
        /// Deleted are gathered and removed in one batch after the loop. New profiles, or any with
        /// ID &lt;= 0, are inserted and get their new ID. Changed profiles are updated, and
        /// unchanged ones are skipped.
        /// </summary>
        public void SaveNotificationProfileInfos(int nUserID, IEnumerable<NotificationProfileInfo> listProfileInfos)
        {
            // Id 0 is not rejected here, only negative ids.
            if (nUserID < 0)
            {
                return;
            }

            var listDeletes = new List<int>();

            // Indicators are read but not reset, so calling this again with the same objects
            // repeats the writes.
            foreach (var profileInfo in listProfileInfos)
            {
                if (profileInfo.ModificationIndicator != ModificationIndicators.None)
                {
                    // Deleted is checked first, so a deleted profile with ID <= 0 goes to the
                    // delete list rather than being inserted.
                    if (profileInfo.ModificationIndicator == ModificationIndicators.Deleted)
                    {
                        listDeletes.Add(profileInfo.ID);
                    }
                    else if (profileInfo.ID <= 0 || profileInfo.ModificationIndicator == ModificationIndicators.New)
                    {
                        // Both inserts and updates go through UpdateNotificationProfile; the new
                        // ID is read back from the profile object afterwards.
                        var notificationProfile = profileInfo.ToNotificationProfile(nUserID);
                        NotificationProfilesDataManager.UpdateNotificationProfile(notificationProfile);
                        // Writing the ID back lets a later save treat this profile as stored.
                        profileInfo.ID = notificationProfile.ID;
                    }
                    else if (profileInfo.ModificationIndicator == ModificationIndicators.Changed)
                    {
                        NotificationProfilesDataManager.UpdateNotificationProfile(profileInfo.ToNotificationProfile(nUserID));
                    }
                }
            }

            // Deletes run after all inserts and updates, in a single call.
            if (listDeletes.Count > 0)
            {
                NotificationProfilesDataManager.DeleteNotificationProfiles(listDeletes);
            }
        }

        /// <summary>
        /// Returns a required-field validator for an editable row with an edit control, or null.
        /// The validator points at the edit control's ID, so that control must have an ID before
        /// the validator is used.
        /// </summary>
        public Control GetFieldValidatorControl(MediaChainMediaTypeInfo mediaTypeInfo, string strValidationGroup)
        {
            // Read-only rows, such as AD-synchronized addresses, never get a validator.
            if (mediaTypeInfo.Readonly)
            {
                //do not validate; this contact address is readonly (synchronized etc.)
                return null;
            }

            // The error message names the media type's address label from the string table.
            if (mediaTypeInfo.EditControl != null)
            {
                return new Controls.Validators.GroupedFieldValidator()
                    { 
                        SkinID = "Validator",
                        ValidationGroup = strValidationGroup,
                        ErrorMessage = string.Format(StringTable.ERROR_VALIDATION_CONTACT_ADDRESS_REQUIRED, MediaChannelManager.GetMediaTypeAddressDisplayNameFromStringTable(mediaTypeInfo.MediaType)),
                        ControlToValidate = mediaTypeInfo.EditControl.ID
                    };
            }
            return null;
        }

        /// <summary>
        /// Marked obsolete as an error. Its call to the obsolete loader compiles because C# does
        /// not report obsolete use inside an obsolete member.
        /// </summary>
        [Obsolete("This is not used anymore for normal users.", true)]
        public List<MediaChainMediaTypeInfo> GetMediaChainMediaTypeInfos(UserInfo user)
        {
            return LoadMediaChainMediaTypeInfos(user, null, true /*bNormalUser*/, true /*not used anymore*/);
        }

        /// <summary>
        /// Delegates to the subscription-user loader. bEmailRequired adds the email validator and
        /// bold label.
        /// </summary>
        public List<MediaChainMediaTypeInfo> GetMediaChainMediaTypeInfos(MMEA.SubscriptionUsersRow user, bool bEmailRequired)
        {
            return LoadMediaChainMediaTypeInfos(user, bEmailRequired);
        }

        /// <summary>
        /// Lists one enabled info per manifest of an available type. The list is cached on this
        /// instance, so later calls return the same list object.
        /// </summary>
        public List<MediaChainMediaTypeInfo> GetAvailableMediaChainMediaTypeInfos()
        {
            // The cache is built only while the field is null; nothing here clears it.
            if (m_listAvailableMediaChainMediaTypeInfos == null)
            {
                m_listAvailableMediaChainMediaTypeInfos = new List<MediaChainMediaTypeInfo>();
                var mediaTypesManifests = MediaDataManager.GetMediaTypesManifests();
                foreach (var mediaTypesManifest in mediaTypesManifests)
                {
                    if (MediaChannelManager.IsMediaTypeAvailable(mediaTypesManifest.MediaType))
                    {
                        var mediaInfo = GetMediaChainMediaTypeInfo(mediaTypesManifest);
                        mediaInfo.Enabled = true;
                        m_listAvailableMediaChainMediaTypeInfos.Add(mediaInfo);
                    }
                }
            }
            return m_listAvailableMediaChainMediaTypeInfos;
        }

        /// <param name="tenantIds">in profile edit, when an admin doesn't select any tenant and only one tenant is available, tenantIds is null but should be checked anyway</param>
        public List<MediaChainMediaTypeInfo> GetAvailableMediaChainMediaTypeInfosWithAddresses(UserInfo user, bool bSkipReadOnly, int[] tenantIds)
        {
            // Builds enabled rows for every manifest of an available type, with the user's
            // addresses filled in when a user is given. Rows can be limited to editable ones with
            // bSkipReadOnly. Types without tenant routes are flagged rather than removed.
            var mediaInfos = new List<MediaChainMediaTypeInfo>();

            // Manifests are requested for the user's profile, or for no profile when user is null;
            // the second argument is false.
            var mediaTypesManifests = MediaDataManager.GetMediaTypesManifestsByProfile(user == null ? (int?)null : user.Id, false);

            // Availability here is a flags value, tested with HasFlag per manifest type.
            var mediaTypesAvailable = MediaChannelManager.GetAvailableMediaTypes();

            // Null means no tenant filter, so NotAvailableForTenants is never set.
            var availableMediaTypesByTenantRoutes = tenantIds != null ? RoutingManager.GetAvailableMediaTypesByRoutes(tenantIds) : (MediaTypes?)null;

            foreach (var mediaTypesManifest in mediaTypesManifests)
            {
                if (mediaTypesAvailable.HasFlag(MediaTypesFromString(mediaTypesManifest.MediaType)))
                {
                    var mediaInfo = GetMediaChainMediaTypeInfo(mediaTypesManifest);
                    // The read-only check happens before addresses are loaded, so a row that
                    // becomes read-only only through AD sync is still kept.
                    if (!bSkipReadOnly || !mediaInfo.Readonly)
                    {
                        // Such rows are still returned, with NotAvailableForTenants set, so
                        // callers can show them as unusable.
                        if(availableMediaTypesByTenantRoutes != null && !availableMediaTypesByTenantRoutes.Value.HasFlag(MediaTypesFromString(mediaTypesManifest.MediaType)))
                        {
                            //no routes were found (no licensing) for this media type, for the tenant the user is assigned to, so indicat we can't use this media in the profile
                            mediaInfo.NotAvailableForTenants = true;
                        }
                        if (user != null)
                        {
                            LoadMediaChainMediaTypeInfoContactAddress(mediaInfo, user);
                        }
                        // Mms rows need both ShowAddressOnProfile and EditableAddressOnProfile to
                        // show an address.
                        if (mediaInfo.MediaType == MediaTypes.Mms /*also applying to smart phone settings, regardless DictionaryManager.IsSmartPushPhone(UserPropertyInfo.Device)*/)
                        {
                            // Both bits must be set. For example, Options with only
                            // ShowAddressOnProfile fails the check, and the row becomes read-only
                            // with an empty value and the "same as" text.
                            if (((int)mediaInfo.Options & (int)(MediaTypeManifestOptions.ShowAddressOnProfile | MediaTypeManifestOptions.EditableAddressOnProfile)) != (int)(MediaTypeManifestOptions.ShowAddressOnProfile | MediaTypeManifestOptions.EditableAddressOnProfile))
                            {
                                mediaInfo.InitialValue = string.Empty;
                                mediaInfo.Readonly = true;
                                mediaInfo.TextAddress = StringTable.USER_SMS_MMS_SAME_AS;
                            }
                        }
                        mediaInfo.Enabled = true;
                        mediaInfos.Add(mediaInfo);
                    }
                }
            }            

            return mediaInfos;
        }

        /// <summary>
        /// Maximum address length per media type. VTS is 100 at the work site and 255 at any other
        /// site or with no site. Unlisted types get 255.
        /// </summary>
        int GetMaxLength(MediaTypes mediaType, string strSite)
        {
            switch (mediaType)
            {
                case MediaTypes.Email:
                    return 100;
                case MediaTypes.Fax:
                    return 100;
                case MediaTypes.IM:
                    return 255;
                case MediaTypes.Mms:
                    return 100;
                case MediaTypes.Other:
                    return 255;
                case MediaTypes.Pager:
                    return 100;
                case MediaTypes.Push:
                    return 255;
                case MediaTypes.Unknown:
                    return 255;
                // The site comparison is ordinal and case-sensitive, and a null site counts as not
                // work.
                case MediaTypes.VTS:
                    {
                        if (strSite != null && strSite.Equals(MediaChannelManager.CONTACT_MEDIA_WORK_SITE))
                        {
                            return 100;
                        }
                        return 255;
                    }
                default:
                    return 255;
            }
        }

        /// <summary>
        /// Builds an info from one manifest. It returns null for unknown types and for types not
        /// currently available. Labels come from the manifest's resource keys when present,
        /// otherwise from string-table defaults. It then sets the address label, max length,
        /// contact media string and dynamic flag.
        /// </summary>
        public MediaChainMediaTypeInfo GetMediaChainMediaTypeInfo(MediaTypesManifest manifest)
        {
            var mediaInfo = MediaChainMediaTypeInfo.FromMediaTypesManifest(manifest);
            // Callers must handle null, as the notification-profile loop does.
            if (mediaInfo.MediaType == MediaTypes.Unknown)
            {
                return null;
            }
            if (!MediaChannelManager.IsMediaTypeAvailable(mediaInfo.MediaType))
            {
                return null;
            }
            // With a MediaTypeDisplay resource, all labels and the icon come from the manifest.
            // Without it, string-table names and the type-and-device image are used.
            if (manifest.MediaTypeDisplay != null)
            {
                mediaInfo.MediaTypeImageUrl = manifest.Icon;
                mediaInfo.MediaTypeString = MediaChannelManager.GetResourceString(manifest.MediaTypeDisplay);
                mediaInfo.MediaTypeTooltip = MediaChannelManager.GetResourceString(manifest.MediaTypeTooltipDisplay);
                mediaInfo.AddressDisplayName = MediaChannelManager.GetResourceString(manifest.AddressDisplayName);
                mediaInfo.AddressTooltipDisplay = MediaChannelManager.GetResourceString(manifest.AddressTooltipDisplay);
                if (string.IsNullOrEmpty(mediaInfo.Site))
                {
                    mediaInfo.MediaTypeAndSiteDisplay = MediaChannelManager.GetResourceString(manifest.MediaTypeDisplay, true);
                }
                else
                {
                    // Sited entries show "type (site)". The raw site name is used when the info
                    // has a ProfileId; otherwise the manifest's localized SiteDisplay is used.
                    mediaInfo.MediaTypeAndSiteDisplay = string.Format("{0} ({1})", MediaChannelManager.GetResourceString(manifest.MediaTypeDisplay, true), mediaInfo.ProfileId.HasValue ? mediaInfo.Site : MediaChannelManager.GetResourceString(manifest.SiteDisplay, true));
                }
            }
            else
            {
                mediaInfo.MediaTypeString = MediaChannelManager.GetMediaTypeNameFromStringTable(mediaInfo.MediaType);
                mediaInfo.MediaTypeImageUrl = MediaChannelManager.GetMediaTypeImage(manifest.MediaType, manifest.Device).ImageUrl;
                mediaInfo.AddressDisplayName = MediaChannelManager.GetMediaTypeAddressDisplayNameFromStringTable(mediaInfo.MediaType);
                mediaInfo.AddressTooltipDisplay = mediaInfo.AddressDisplayName;
                if (string.IsNullOrEmpty(mediaInfo.Site))
                {
                    mediaInfo.MediaTypeAndSiteDisplay = mediaInfo.MediaTypeString;
                }
                else
                {
                    mediaInfo.MediaTypeAndSiteDisplay = string.Format("{0} ({1})", mediaInfo.MediaTypeString, mediaInfo.Site);
                }
            }
            // The address label always gets the appendix.
            // LoadMediaChainMediaTypeInfoContactAddress rebuilds it the same way.
            mediaInfo.TextAddress = mediaInfo.AddressDisplayName + m_strAppendix;
            mediaInfo.MaxLength = GetMaxLength(mediaInfo.MediaType, manifest.Site);
            mediaInfo.ContactMedia = MediaChannelManager.GetContactMediaAddress(mediaInfo.MediaType, manifest.Site);
            // The dynamic flag is computed as for a normal user (false), whatever the caller's
            // user kind.
            mediaInfo.IsDynamic = !UsesFixedAddress(mediaInfo.MediaType, manifest.Site, false);

            return mediaInfo;
        }

        /// <summary>
        /// Fills an info with a user's address. Fields synchronized from AD become read-only. The
        /// value comes from the user's contact addresses, which are loaded once per user object,
        /// with a device name or id for device-based nag channels. A non-empty Value overrides it,
        /// and push devices of the signed-in user with no value get the registration link.
        /// </summary>
        public void LoadMediaChainMediaTypeInfoContactAddress(MediaChainMediaTypeInfo mediaInfo, UserInfo user)
        {
            // The label is reset first, so a null user still gets a consistent label.
            mediaInfo.TextAddress = mediaInfo.AddressDisplayName + m_strAppendix;

            if (user == null)
            {
                return;
            }

            // Only sets Readonly to true; a row already read-only stays so even when the field is
            // not synchronized.
            if (user.IsFieldADSynchronized(mediaInfo.ADSyncItem))
            {
                mediaInfo.Readonly = true;
            }

            // update with DB items; if not then we convert the old fixed items to the new strings
            if (user.ContactAddresses == null)
            {
                // Loaded only when missing, so repeated calls for the same user object read the
                // database once.
                user.ContactAddresses = MediaDataManager.GetContactAddresses(user.Id);
            }

            ContactAddressInfo contactAddress;
            mediaInfo.InitialValue = GetUserAddress(user, mediaInfo.MediaType, mediaInfo.Site, out contactAddress);
            // With both UseDeviceId and NagNotification set, the device name is shown, falling
            // back to the device id, or null when no contact address exists.
            if (((int)mediaInfo.Options & (int)(MediaTypeManifestOptions.UseDeviceId | MediaTypeManifestOptions.NagNotification)) == (int)(MediaTypeManifestOptions.UseDeviceId | MediaTypeManifestOptions.NagNotification))
            {
                mediaInfo.InitialValue = contactAddress != null ? (!string.IsNullOrEmpty(contactAddress.DeviceName) ? contactAddress.DeviceName : contactAddress.DeviceId) : null;
            }

            // A non-empty Value takes precedence over the stored address and is trimmed.
            if (!string.IsNullOrEmpty(mediaInfo.Value))
            {
                mediaInfo.InitialValue = mediaInfo.Value.Trim();
            }

            // The link is set only for push devices with no value when the user is the current
            // identity.
            if (mediaInfo.IsPushDevice && string.IsNullOrEmpty(mediaInfo.Value) && user != null && user.Id == MMIdentity.Current.ID)
            {
                mediaInfo.SetLink(StringTable.REG_SMARTPHONE_CONTACT_ADDRESS_LINK);
            }
        }

        /// <summary>
        /// Copies ordering, icon, site and device from the given manifest, then builds the controls
        /// last so they see the final site and device. A null DisplayOrder throws
        /// InvalidOperationException.
        /// </summary>
        public MediaChainMediaTypeInfo GetMediaChainMediaTypeInfo(MediaChainMediaTypeInfo mediaInfo, MediaTypesManifest mediaTypeManifest)
        {
            mediaInfo.DisplayOrder = mediaTypeManifest.DisplayOrder.Value;
            mediaInfo.MediaTypeImageUrl = mediaTypeManifest.Icon;
            mediaInfo.Site = mediaTypeManifest.Site;
            mediaInfo.Device = mediaTypeManifest.Device;
            mediaInfo.ContactMedia = MediaChannelManager.GetContactMediaAddress(mediaInfo.MediaType, mediaTypeManifest.Site);
            mediaInfo.CreateMediaInfoControls();
            return mediaInfo;
        }

        /// <summary>
        /// Picks the first manifest whose type string matches, whatever its site, so the result
        /// depends on array order. It throws when no manifest of that type exists.
        /// </summary>
        public MediaChainMediaTypeInfo GetMediaChainMediaTypeInfo(MediaChainMediaTypeInfo mediaInfo, MediaTypesManifest[] mediaTypeManifests)
        {
            // Matching is by media type string only; the site is taken from the matched manifest,
            // not from the info.
            var mediaTypeManifest = mediaTypeManifests.Where(m => m.MediaType == MediaTypesToString(mediaInfo.MediaType)).FirstOrDefault();

            mediaInfo.DisplayOrder = mediaTypeManifest.DisplayOrder.Value;
            mediaInfo.MediaTypeImageUrl = mediaTypeManifest.Icon;
            mediaInfo.Site = mediaTypeManifest.Site;
            mediaInfo.Device = mediaTypeManifest.Device;
            mediaInfo.ContactMedia = MediaChannelManager.GetContactMediaAddress(mediaInfo.MediaType, mediaTypeManifest.Site);
            mediaInfo.CreateMediaInfoControls();
            return mediaInfo;
        }

        /// <summary>
        /// Returns the Value of the first row whose ContactMedia matches exactly, compared
        /// ordinally, or null when none matches.
        /// </summary>
        public string GetMediaChainMediaTypeValue(string strContactMedia, params MediaChainMediaTypeInfo[] mediaInfos)
        {
            return mediaInfos.Where(m => string.Equals(m.ContactMedia, strContactMedia)).Select(m => m.Value).FirstOrDefault();
        }

        /// <summary>
        /// Looks up the row with no site and falls back to strDefaultValue when none is found.
        /// </summary>
        public string GetMediaChainMediaTypeValue(MediaTypes mediaType, MediaChainMediaTypeInfo[] mediaInfos, string strDefaultValue)
        {
            return GetMediaChainMediaTypeValue(mediaType, null, mediaInfos, strDefaultValue);
        }

        /// <summary>
        /// Only null triggers the default; an empty string found on a row is returned as it is.
        /// </summary>
        public string GetMediaChainMediaTypeValue(MediaTypes mediaType, string strSite, MediaChainMediaTypeInfo[] mediaInfos, string strDefaultValue)
        {
            var strValue = GetMediaChainMediaTypeValue(mediaType, strSite, mediaInfos);
            // The null case also covers a matching row whose Value is null.
            if (strValue == null)
            {
                return strDefaultValue;
            }
            return strValue;
        }

        /// <summary>
        /// Looks up the row of that type with no site.
        /// </summary>
        public string GetMediaChainMediaTypeValue(MediaTypes mediaType, params MediaChainMediaTypeInfo[] mediaInfos)
        {
            return GetMediaChainMediaTypeValue(mediaType, null, mediaInfos);
        }

        /// <summary>
        /// string.Equals treats null and null as equal, so a null site matches only rows whose Site
        /// is null, not rows with an empty site.
        /// </summary>
        public string GetMediaChainMediaTypeValue(MediaTypes mediaType, string strSite, params MediaChainMediaTypeInfo[] mediaInfos)
        {
            return mediaInfos.Where(m => m.MediaType == mediaType && string.Equals(m.Site, strSite)).Select(m => m.Value).FirstOrDefault();
        }
    }
}
