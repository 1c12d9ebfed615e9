/*
 * Builds the tree items for configuration popup selections and formats module addresses for
 * summary tables. Billing models, routes with dynamic routing prefixes, and northbound or
 * southbound business components with their link services are read from the
 * BusinessComponentManager and RoutingManager singletons. Each item is attached under a
 * caller-given TreeListItem, or directly to the PopupSelectionControl when that item is null.
 * Media type filters are bit masks, and a nullable filter without a value lets everything through.
 * LoadCommunicationInterfaces splits a category mask into a northbound and a southbound pass of
 * LoadItemsBusinessComponentsAndServices, which builds component type nodes first and then fills
 * them with services; the formatting methods turn a module address into "Module (Service)" text
 * cut to MAX_SOURCE_LENGTH characters.
 */
using System;
using System.Collections.Generic;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Configuration.Items;
using Evtaria.Configuration.Components;
using Evtaria.Web;
using Evtaria.Web.Formatting;
using Evtaria.Xml;

using Evtaria.Configuration;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	/// <summary>
    /// Encapsulates helper functions for the BusinessComponent control.
	/// </summary>
	public class BusinessComponentControlHelper
	{
		/// <summary>
		/// Loads routes under a selectable, expanded top-level Routing node with no media type
		/// filter, so every route and all three dynamic prefixes are added.
		/// </summary>
		public static void LoadItemsRouting(PopupSelectionControl popupSelection, TreeListItem rootListItem)
		{
			BusinessComponentControlHelper.LoadItemsRouting(popupSelection, rootListItem, true, true, null);
		}
		/// <summary>
		/// Passes false for bPopulateIdValues, so each billing model item's value is its display
		/// name.
		/// </summary>
		public static void LoadItemsPriceSets(PopupSelectionControl popupSelection, TreeListItem rootListItem, bool bIncludeTopLevelItem)
		{
			LoadItemsPriceSets(popupSelection, rootListItem, bIncludeTopLevelItem, false);
		}
        /// <summary>
        /// Loads the billing models into the popup selection.
        /// </summary>
		public static void LoadItemsPriceSets(PopupSelectionControl popupSelection, TreeListItem rootListItem, bool bIncludeTopLevelItem, bool bPopulateIdValues)
		{
			// Returns without adding anything when the BillingModels component cannot be found;
			// its icon is used for every model item below.
			BusinessComponent bc = BusinessComponentManager.Instance.GetBusinessComponent(true, false, "BillingModels");
			if(null == bc) return;
            BusinessComponentType bcTypeBilliningModels = BusinessComponentTypes.Types["BILLINGMODELS"];
            
            //  A top level  'Billing Models'
            TreeListItem itemBillingModelRoot = null;
            // The root is not selectable and starts collapsed but expandable, so it only groups
            // the models; it goes under rootListItem when one is given, else at the top of the
            // popup.
            if(bIncludeTopLevelItem)
            {
                itemBillingModelRoot = new TreeListItem(BusinessComponentManager.Instance.GetBusinessComponentTypeDisplay("BILLINGMODELS"), String.Empty);
                itemBillingModelRoot.ImageUrl = bcTypeBilliningModels.IconPath;
                itemBillingModelRoot.Tag = RoutingManager.Instance;
                itemBillingModelRoot.Selectable = false;
                itemBillingModelRoot.Expanded = false;
                itemBillingModelRoot.Expandable = true;
                
                
                if ( rootListItem != null )
                    rootListItem.Items.Add( itemBillingModelRoot );
                else
                    popupSelection.Items.Add( itemBillingModelRoot );
            }

			// Each service is one billing model; a null result adds no models but leaves the root
			// node, if one was created, in place.
			BusinessComponentService[] services = BusinessComponentManager.Instance.GetBusinessComponentServices("BillingModels" , false);
			if(null != services)
			{
				foreach(BusinessComponentService bsc in services) 
				{
					string displayValue = bsc.GetParameterValueString("Name", String.Empty);
					string tagValue;
					// With bPopulateIdValues the value is the Id of the service's first
					// configuration list member, so each service is expected to have at least one
					// member; otherwise the value repeats the Name parameter, which falls back to
					// an empty string.
					if(bPopulateIdValues)
					{
						tagValue = bsc.ConfigurationListMembers[0].Id.ToString();
					}
					else
					{
						tagValue = displayValue;
					}
					TreeListItem item = new TreeListItem(displayValue, tagValue);
					item.ImageUrl = bc.IconPath;
                
                    // When the root was created, models go under it; otherwise they follow the
                    // same rootListItem-or-popup rule as the root.
                    if(bIncludeTopLevelItem)
                    {
                        itemBillingModelRoot.Items.Add( item );
                    }
                    else
                    {
                        if (rootListItem != null)
                            rootListItem.Items.Add(item);
                        else
                            popupSelection.Items.Add(item);
                    }
				}
			}
		}
        /// <summary>
        /// Loads the routes and the dynamic routing prefixes into the popup selection.
        /// </summary>
		public static void LoadItemsRouting(PopupSelectionControl popupSelection, TreeListItem rootListItem, bool bIncludeTopLevelItem, bool bTopLevelItemSelectable, MediaType.MediaTypes? mediaTypeFilter)
		{
            RoutingData.MMROUTINGDataTable routingDataSource = RoutingManager.Instance.GetDistinctRoutes();

            BusinessComponentType bcTypeRouting = BusinessComponentTypes.Types["ROUTING"];

            //  A top level  'Routing'
            TreeListItem itemRouteRoot = null;
            // The root's value is "/Routing". A selectable root is shown expanded and cannot be
            // collapsed, while a non-selectable one starts collapsed and can be expanded.
            if(bIncludeTopLevelItem)
            {
                itemRouteRoot = new TreeListItem(BusinessComponentManager.Instance.GetBusinessComponentTypeDisplay("ROUTING"), "/Routing");
                itemRouteRoot.ImageUrl = bcTypeRouting.IconPath;
                itemRouteRoot.Tag = RoutingManager.Instance;
                itemRouteRoot.Selectable = bTopLevelItemSelectable;
                itemRouteRoot.Expanded = bTopLevelItemSelectable;
                itemRouteRoot.Expandable = !bTopLevelItemSelectable;

                
                if ( rootListItem != null )
                    rootListItem.Items.Add( itemRouteRoot );
                else
                    popupSelection.Items.Add( itemRouteRoot );
            }


            //Regular Routes. Fill out the first layer; 
			foreach (RoutingData.MMROUTINGRow row in routingDataSource)
			{
				// The item value is the formatted address of the route name, and the tag wraps the
				// whole data row in a RoutingInfo so that later handlers can read the row.
				string address	= RoutingManager.Instance.FormatAddress(row.NAME);
				string display	= RoutingManager.Instance.FormatText(row);
				string tagValue = address;

				TreeListItem item		= new TreeListItem( display, tagValue );
                RoutingInfo routeInfo   = new RoutingInfo();
                routeInfo.RouteRow      = row;
				item.Tag				= routeInfo;
          
                MediaType.MediaTypes mediaType;
                // A message type that MediaTypesFromString cannot parse is treated as Unknown
                // instead of aborting the whole list.
                try { mediaType = MediaType.MediaTypesFromString(row.MSGTYPE); }
                catch(Exception)
                {
                    mediaType = MediaType.MediaTypes.Unknown;
                }
				
                // A route is kept when there is no filter or when all of its media bits lie inside
                // the filter; for example a filter of Sms|Email keeps an Email route and drops an
                // Mms route. The icon is only set for media types listed in SupportedMediaTypes.
                if(mediaTypeFilter.HasValue == false || (mediaTypeFilter.Value & mediaType) == mediaType)
				{
                    if(SupportedMediaTypes.Types.ContainsKey(mediaType)) {
                        item.ImageUrl = SupportedMediaTypes.Types[mediaType].IconPath;
                    }

                    if(bIncludeTopLevelItem)
                    {
                        itemRouteRoot.Items.Add( item );
                    }
                    else
                    {
                        if (rootListItem != null)
                            rootListItem.Items.Add(item);
                        else
                            popupSelection.Items.Add(item);
                    }
				}
			}

            //  Dynamic Routing Prefixes
            TreeListItem itemRoutePrefix = new TreeListItem(ComponentStringTable.ROUTING_PREFIX_TITLE, "Routing-Prefix", 
                                                            true, BusinessComponentIcons.Icons[BusinessComponentIcons.ROUTING_PREFIX_TITLE].Path);
            // The prefix group is never selectable and starts collapsed; it hangs under the
            // Routing root when that exists, else under rootListItem or the popup itself.
            itemRoutePrefix.Selectable = false;
            itemRoutePrefix.Expandable = true;
            itemRoutePrefix.Expanded = false;
            AddPopupItem(itemRoutePrefix, popupSelection, (bIncludeTopLevelItem ? itemRouteRoot : rootListItem));

            //  SMS Dynamic

            if(CheckMediaType(mediaTypeFilter, MediaType.MediaTypes.Sms)) {
                // Each dynamic prefix is added only if it passes the media filter, with the
                // formatted media name as its value, and always as a child of the prefix group.
                AddPopupItem(new TreeListItem(ComponentStringTable.ROUTING_SMS, RoutingManager.Instance.FormatAddress("SMS"), true,
                             SupportedMediaTypes.Types[MediaType.MediaTypes.Sms].IconPath), popupSelection, itemRoutePrefix);
            }

            //  MMS Dynamic
            if(CheckMediaType(mediaTypeFilter, MediaType.MediaTypes.Mms)) {
                AddPopupItem(new TreeListItem( ComponentStringTable.ROUTING_MMS, RoutingManager.Instance.FormatAddress("MMS"), true, 
                             SupportedMediaTypes.Types[MediaType.MediaTypes.Mms].IconPath ), popupSelection, itemRoutePrefix);
            }

            //  Email Dynamic
            if(CheckMediaType(mediaTypeFilter, MediaType.MediaTypes.Email)) {
                AddPopupItem(new TreeListItem( ComponentStringTable.ROUTING_EMAIL, RoutingManager.Instance.FormatAddress("E-mail"), true, 
                             SupportedMediaTypes.Types[MediaType.MediaTypes.Email].IconPath ), popupSelection, itemRoutePrefix);
            }
		}
        /// <summary>
        /// Applies the same rule as the route filter: true when no filter is given or when every
        /// bit of mediaType is set in the filter.
        /// </summary>
        private static bool CheckMediaType(MediaType.MediaTypes? mediaTypeFilter, MediaType.MediaTypes mediaType)
        { 
            if(mediaTypeFilter.HasValue) {
                if((mediaTypeFilter.Value & mediaType) != mediaType) {
                    return false;
                }
                else {
                    return true;
                }
            }
            else {
                return true; // No Filter specified. Ok
            }
        }
        /// <summary>
        /// Adds listItem under parentItem, or at the top level of the popup when parentItem is
        /// null.
        /// </summary>
        private static void AddPopupItem(TreeListItem listItem, PopupSelectionControl popupSelection, TreeListItem parentItem)
        {
            if (null != parentItem)
                parentItem.Items.Add(listItem);
            else
                popupSelection.Items.Add(listItem);
        }


		/// <summary>
		/// Defaults to including links, southbound components not selectable and northbound
		/// components selectable; the next overload also makes components with links not
		/// selectable.
		/// </summary>
		public static void LoadCommunicationInterfaces(PopupSelectionControl popupSelection, TreeListItem parentItem, ModuleCategories? moduleCategory, MediaType.MediaTypes? mediaTypes, MessageProcessingType? messageProcessingType)
		{
			LoadCommunicationInterfaces(popupSelection, parentItem, moduleCategory, mediaTypes, messageProcessingType, true, false, true);
		}
		public static void LoadCommunicationInterfaces(PopupSelectionControl popupSelection, TreeListItem parentItem, ModuleCategories? moduleCategory, MediaType.MediaTypes? mediaTypes, MessageProcessingType? messageProcessingType, bool bIncludeLinks, bool bSouthboundComponentsSelectable, bool bNorthboundComponentsSelectable)
        {
            LoadCommunicationInterfaces(popupSelection, parentItem, moduleCategory, mediaTypes, messageProcessingType, bIncludeLinks, bSouthboundComponentsSelectable, bNorthboundComponentsSelectable, false);
        }
        /// <summary>
        /// Without a category filter both directions are loaded; with one, the Northbound and
        /// Southbound bits are checked independently, so a mask holding neither adds nothing.
        /// Category nodes are always included, and the northbound pass runs first, so its node
        /// comes before the southbound one.
        /// </summary>
        public static void LoadCommunicationInterfaces(PopupSelectionControl popupSelection, TreeListItem parentItem, ModuleCategories? moduleCategory, MediaType.MediaTypes? mediaTypes, MessageProcessingType? messageProcessingType, bool bIncludeLinks, bool bSouthboundComponentsSelectable, bool bNorthboundComponentsSelectable, bool bComponentsWithLinksSelectable)
		{
			bool bIncludeCategoryNode = true;

			bool bIncludeNorthBoundComponents;
			bool bIncludeSouthBoundComponents;
			// We got no filter
			if(!moduleCategory.HasValue)
			{
				bIncludeNorthBoundComponents		= true;
				bIncludeSouthBoundComponents		= true;
			}
			else
			{
				bIncludeNorthBoundComponents		= (moduleCategory.Value & ModuleCategories.Northbound)		== ModuleCategories.Northbound;
				bIncludeSouthBoundComponents		= (moduleCategory.Value & ModuleCategories.Southbound)		== ModuleCategories.Southbound;
			}
			if(bIncludeNorthBoundComponents)
			{
                LoadItemsBusinessComponentsAndServices(popupSelection, parentItem, ModuleCategories.Northbound, mediaTypes, messageProcessingType, bIncludeLinks, bIncludeCategoryNode, bSouthboundComponentsSelectable, bNorthboundComponentsSelectable, bComponentsWithLinksSelectable);
			}
			if(bIncludeSouthBoundComponents)
			{
                LoadItemsBusinessComponentsAndServices(popupSelection, parentItem, ModuleCategories.Southbound, mediaTypes, messageProcessingType, bIncludeLinks, bIncludeCategoryNode, bSouthboundComponentsSelectable, bNorthboundComponentsSelectable, bComponentsWithLinksSelectable);
			}
		}

        /// <summary>
        /// Starts with a null list so the full overload selects the components itself; the list it
        /// builds is not returned to the caller.
        /// </summary>
        public static void LoadItemsBusinessComponentsAndServices(PopupSelectionControl popupSelection, TreeListItem parentItem, ModuleCategories moduleCategory, MediaType.MediaTypes? mediaTypes, MessageProcessingType? messageProcessingType, bool bIncludeLinks, bool bIncludeCategoryNode, bool bSouthboundComponentsSelectable, bool bNorthboundComponentsSelectable, bool bComponentsWithLinksSelectable)
        {
            List<BusinessComponent> businessComponents = null;
            LoadItemsBusinessComponentsAndServices(popupSelection, parentItem, moduleCategory, mediaTypes, messageProcessingType, bIncludeLinks, bIncludeCategoryNode, bSouthboundComponentsSelectable, bNorthboundComponentsSelectable, ref businessComponents, bComponentsWithLinksSelectable);
        }

		/// <summary>
		/// Adds the category's components, grouped by type when links are included, and then their
		/// link services. When businessComponents is null it is filled through the ref parameter
		/// with the components matching the category and media filter, so a caller can reuse it; a
		/// non-null list is used as given, without media filtering, and its component names become
		/// the filter types.
		/// </summary>
		public static void LoadItemsBusinessComponentsAndServices(PopupSelectionControl popupSelection, TreeListItem parentItem, ModuleCategories moduleCategory, MediaType.MediaTypes? mediaTypes, MessageProcessingType? messageProcessingType, bool bIncludeLinks, bool bIncludeCategoryNode, bool bSouthboundComponentsSelectable, bool bNorthboundComponentsSelectable, ref List<BusinessComponent> businessComponents, bool bComponentsWithLinksSelectable)
		{
			// Component nodes take the selectability flag of their category; any other category,
			// such as System, leaves them selectable.
			bool bCategoryItemSelectable = true;
			if(moduleCategory == ModuleCategories.Southbound)
			{
				bCategoryItemSelectable = bSouthboundComponentsSelectable;
			}
			else if(moduleCategory == ModuleCategories.Northbound)
			{
				bCategoryItemSelectable = bNorthboundComponentsSelectable;
			}
            BusinessComponentManager businessComponentManager = BusinessComponentManager.Instance;
            List<string> filterComponentTypes = new List<string>();
            if(null == businessComponents)
            {
			    if(moduleCategory == ModuleCategories.Northbound)
			    {
                    // A missing processing type counts as both sending and receiving and so takes
                    // the default branch; only exactly Sending narrows the choice.
                    MessageProcessingType curMessageProcessingType = messageProcessingType != null ? (MessageProcessingType)messageProcessingType : MessageProcessingType.Sending | MessageProcessingType.Receiving;
                    switch(curMessageProcessingType)
                    {
                        // Only the SMPP server is a viable option for outbound only systems
                        case MessageProcessingType.Sending:
                            filterComponentTypes.Add("SMPP Server");
                            if (bIncludeLinks)
                                filterComponentTypes.Add("E-Mail");
                            break;
                        default:
                            filterComponentTypes.AddRange(BusinessComponentManager.NORTHBOUND_BUSINESS_COMPONENTS);
                            break;
                    }
			    }

			    else if(moduleCategory == ModuleCategories.Southbound)
			    {
				    filterComponentTypes.AddRange(BusinessComponentManager.SOUTHBOUND_BUSINESS_COMPONENTS);
			    }
                else if(moduleCategory == ModuleCategories.System)
                {
                    filterComponentTypes.AddRange(BusinessComponentManager.SYSTEM_BUSINESS_COMPONENTS);
                }
			    
			    businessComponents = businessComponentManager.GetBusinessComponents(true, false, filterComponentTypes.ToArray());
                List<BusinessComponent> businessComponentsWorkCopy = new List<BusinessComponent>();
			    foreach(BusinessComponent businessComponent in businessComponents)
			    {
				    bool bIsFilteredComponent = true;
				    // A component is dropped only when a non-zero filter is given, the component
				    // has a non-zero media type, and the two share no bit; for example filter Sms
				    // drops an Email component but keeps one whose MediaType is 0.
				    if(mediaTypes.HasValue && (businessComponent.MediaType & ((MediaType.MediaTypes)mediaTypes)) == 0 && (((MediaType.MediaTypes)mediaTypes) != 0) && businessComponent.MediaType != 0)
				    {
					    bIsFilteredComponent = false;
				    }
				    if(bIsFilteredComponent)
				    {
					    businessComponentsWorkCopy.Add(businessComponent);
				    }
			    }
			    businessComponents = businessComponentsWorkCopy;
            }
            else
            {
                foreach(BusinessComponent businessComponent in businessComponents)
                {
                    filterComponentTypes.Add(businessComponent.Name);
                }
            }

			// The category node returned by AddItem becomes parentItem, so every node added below
			// nests under it instead of under the caller's parent.
			if(bIncludeCategoryNode)
			{
				if(moduleCategory == ModuleCategories.Southbound)
				{
                    parentItem = popupSelection.AddItem( ComponentStringTable.CATEGORY_SOUTHBOUND, ModuleCategories.Southbound.ToString(),
                                                        ConfigEventCategories.Categories[ModuleCategories.Southbound].IconPath, false, parentItem );
				}
				else if(moduleCategory == ModuleCategories.Northbound)
				{
                    parentItem = popupSelection.AddItem( ComponentStringTable.CATEGORY_NORTHBOUND, ModuleCategories.Northbound.ToString(),
                                                        ConfigEventCategories.Categories[ModuleCategories.Northbound].IconPath, false, parentItem );
				}
			}

            // Names of components that carry link services; they decide which type nodes may be
            // unselectable and which services are loaded.
            List<string> linkComponents					= new List<string>();
            linkComponents.AddRange(BusinessComponentManager.BUSINESS_COMPONENT_SERVICE_COMPONENTS);

			Dictionary<string, TreeListItem> businessComponentTreeListItems = new Dictionary<string, TreeListItem>();
            // With links and a northbound or southbound category, one node is made per component
            // type; otherwise one flat node is made per component.
            if (bIncludeLinks && (moduleCategory == ModuleCategories.Southbound || moduleCategory == ModuleCategories.Northbound))
			{
				foreach(string businessComponentTypeName in businessComponentManager.GetBusinessComponentTypes(businessComponents))
				{
					List<BusinessComponent> lbcs		= businessComponentManager.GetLicensedAndLoadedBusinessComponents(businessComponentManager.BusinessComponentTypeNameMap[businessComponentTypeName]);
					TreeListItem itemParent				= null;
					string value						= null;
					Object tag							= null;
					// A single licensed and loaded component gives the node that component's first
					// module address as value and the component itself as tag, with MMSEND given
					// the fixed internal database manager address. With several or none, the value
					// is the type name and the tag is the whole list.
					if(lbcs.Count == 1)
					{
						string componentName			= lbcs[0].Components[0].ComponentInformation.ModuleAddress;
						if(lbcs[0].Name.Equals("MMSEND"))
						{
							componentName				= "/Internal DB Manager/";
						}
						value						= componentName;
						tag							= lbcs[0];
					}
					else
					{
						value						= businessComponentTypeName;
						tag							= lbcs;
					}
					itemParent							= new TreeListItem(businessComponentManager.GetBusinessComponentTypeDisplay(businessComponentTypeName), value);
					itemParent.ImageUrl					= businessComponentManager.GetBusinessComponentTypeImageUrl(businessComponentTypeName);
					itemParent.Tag						= tag;

					bool bIsSelectable					= bCategoryItemSelectable;
					// When components with links must not be selectable, a type whose first
					// component is a link component is made unselectable.
					if(bIncludeLinks && !bComponentsWithLinksSelectable && lbcs.Count > 0)
					{
						BusinessComponent bc			= (BusinessComponent) lbcs[0];
						if(linkComponents.Contains(bc.Name))
						{
							bIsSelectable				= false;
						}
					}
					itemParent.Selectable				= bIsSelectable;

                    //  bIsSelectable = true --> Expanded=true, Exapndable=false
                    //  bIsSelectable = false --> Expanded=false, Expandable=true
					itemParent.Expanded					= bIsSelectable;
					itemParent.Expandable				= !bIsSelectable;
					// The node is shown only if the type has a component that is not a link
					// component, or a link component with at least one service; a type holding
					// only link components without services is left out.
					bool isComponentNodeSelected		= false;
					if(lbcs.Count > 0)
					{
                        foreach(BusinessComponent bc in lbcs)
                        {
                            if(linkComponents.Contains(bc.Name))
                            {
                                if(bc.ComponentServices.Count > 0)
                                {
                                    isComponentNodeSelected = true;
                                }
                            }
                            else
                            {
                                isComponentNodeSelected	= true;
                                break;
                            }
                        }
					}
					if(isComponentNodeSelected)
					{
						if(parentItem == null)
						{
							popupSelection.Items.Add(itemParent);
						}
						else
						{
							parentItem.Items.Add(itemParent);
						}
						// Only shown nodes are recorded by type name, and only those can receive
						// services below.
						businessComponentTreeListItems.Add(businessComponentTypeName, itemParent);
					}
				}
			}
			else
			{
				// The constructor's value is the component name, but it is then replaced by the
				// module address of the component's first component.
				foreach(BusinessComponent businessComponent in businessComponents)
				{
                    TreeListItem item					= new TreeListItem(BusinessComponentManager.Instance.GetComponentDisplayName(businessComponent.Name), businessComponent.Name);		
					item.ImageUrl						= businessComponent.IconPath;
                    item.Tag                            = businessComponent;
					if(parentItem != null)
					{
						parentItem.Items.Add(item);
					}
					else
					{
						popupSelection.Items.Add(item);
					}
					string moduleAddress				= businessComponent.Components[0].ComponentInformation.ModuleAddress;
					item.Value							= moduleAddress;
                    item.Tag		                    = businessComponent;
				}

			}

			if(bIncludeLinks)
			{
				// Services are requested only for filter types that are link components, then
				// grouped by type; groups whose type has no recorded node, which is always so
				// after the flat branch, are skipped.
				List<String> serviceForComponents       = new List<String>();
				foreach(string strBusinessComponentName in filterComponentTypes)
				{
					if(linkComponents.Contains(strBusinessComponentName))
					{
						serviceForComponents.Add(strBusinessComponentName);	
					}
				}
				BusinessComponentService[] services				= businessComponentManager.GetBusinessComponentServices (serviceForComponents.ToArray(), false);

				if(services.Length > 0)
				{
					Dictionary<string, List<BusinessComponentService>> businessComponentServicesByType = businessComponentManager.GroupBusinessComponentServicesByType(services);
					foreach(string businessComponentTypeName in businessComponentServicesByType.Keys)
					{
						List<BusinessComponentService> businessComponentServices = businessComponentServicesByType[businessComponentTypeName];
						if (businessComponentTreeListItems.ContainsKey(businessComponentTypeName))
						{
							TreeListItem rootLinkItem = businessComponentTreeListItems[businessComponentTypeName];
                            foreach(BusinessComponentService bcs in businessComponentServices)
                            {								
                                bool bIsFilteredComponentService = true;
                                // Same media rule as for components: dropped only when filter and
                                // service media types are both non-zero and share no bit.
                                if(mediaTypes.HasValue && (bcs.MediaType & ((MediaType.MediaTypes)mediaTypes)) == 0 && (((MediaType.MediaTypes)mediaTypes) != 0) && bcs.MediaType != 0)
                                {
                                    bIsFilteredComponentService			                                = false;
                                }							

                                string strCompName = null;
                                // For receiving only, a service needs a non-empty ReceiveAddress,
                                // which becomes its value; for sending only, a non-empty
                                // SendAddress. The Sending|Receiving combination matches neither
                                // check.
                                if(messageProcessingType != null && messageProcessingType == MessageProcessingType.Receiving)
                                {
                                    if( (strCompName = bcs.ReceiveAddress) == null || strCompName.Length == 0 )
                                    {
                                        bIsFilteredComponentService		                                = false;
                                    }
                                }
                                if(messageProcessingType != null && messageProcessingType == MessageProcessingType.Sending)
                                {
                                    if( ( strCompName = bcs.SendAddress) == null || strCompName.Length == 0 )
                                    {
                                        bIsFilteredComponentService		                                = false;
                                    }
                                }
                                String sendAddress = null, receiveAddress = null;
                                // When no address was picked yet, the value falls back to
                                // SendAddress, then ReceiveAddress, then an empty string.
                                if( bIsFilteredComponentService && strCompName == null )
                                {									
                                    sendAddress = bcs.SendAddress;
                                    receiveAddress = bcs.ReceiveAddress;
                                                        
                                    strCompName													    = sendAddress == null ? (receiveAddress == null ? String.Empty : receiveAddress) : sendAddress;
                                }
                                if(bIsFilteredComponentService)
                                {
                                    // Services are listed by name under their type node, with the
                                    // parent component's icon, its display name as tooltip and the
                                    // service itself as tag.
                                    TreeListItem itemService						            = new TreeListItem(bcs.Name, strCompName);		
                                    itemService.ImageUrl							            = bcs.ParentComponent.IconPath;
                                    itemService.ImageToolTip						            = BusinessComponentManager.Instance.GetComponentDisplayName(bcs.ParentComponent.Name);
                                    itemService.Tag									            = bcs;
                                    rootLinkItem.Items.Add(itemService);
                                }
                            }
						}
					}
				}
			}
        }

        /// <summary>
        /// Used for the Functionality Tests Summary Tables.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="strSource"></param>
        /// <returns></returns>
		public static string GetServiceDisplay(ModuleCategories category, string strSource)
		{
			// The zero value of ModuleCategories means strSource is plain text to shorten; any
			// other category treats it as a module address to turn into a display name, cut at
			// MAX_SOURCE_LENGTH.
			if(category == default(ModuleCategories))
			    return TextFormatter.FormatTextForSummaryDisplay(strSource, MAX_SOURCE_LENGTH);
			else
				return GetServiceNameFromModuleAddress(strSource, MAX_SOURCE_LENGTH, true);
		}
        /// <summary>
        /// Used for the Functionality Tests Summary Tables.
        /// 
        /// Formats a module address to its display form on the Summary Table of Functionality Tests.
        /// </summary>
        /// <param name="strModuleAddress">The module address to be formatted</param>
        /// <param name="nMaxLen">Can be assigned with the MAX_SOURCE_LENGTH in our case 29</param>
        /// <param name="bCutLength">Whether the result should be cut to nMaxLen characters</param>
        /// 
        /// <returns>Formatted String</returns>
		internal static string GetServiceNameFromModuleAddress(string strModuleAddress, int nMaxLen, bool bCutLength)
		{
            // Only text longer than nMaxLen is cut, and the ellipsis is appended after the cut, so
            // with nMaxLen 29 a 35-character name becomes 29 characters plus "..." for 32 in all;
            // without bCutLength the full text is returned.
            strModuleAddress = FormatServiceX(strModuleAddress);

			if(strModuleAddress.Length > nMaxLen) 
			{
				if(bCutLength)
				{
					return (strModuleAddress.Substring(0, nMaxLen) + "...");
				}
				else
				{
					return strModuleAddress;
				}
			}
			else
			{
				return strModuleAddress;
			}
		}
		#region Formatting function for Full Source String

		private static string FormatServiceX(string strServiceX)
		{
			// The address is split into module and service names with CXMLMessage; if neither
			// yields anything, the address is shown unchanged.
			string strModule = GetModuleDisplayName(CXMLMessage.GetModuleName(strServiceX));
			string strService = CXMLMessage.GetServiceName(strServiceX);

			if(string.IsNullOrEmpty(strModule) && string.IsNullOrEmpty(strService))
			{
				return strServiceX;
			}
			return FormatServiceX(strModule, strService);
		}

		private static string FormatServiceX(string strModule, string strService)
		{
			// Only an exactly empty service drops the parentheses; for example module "Gateway"
			// and service "Out" give "Gateway (Out)".
			if( strService == string.Empty )
				return strModule;
			else
				return string.Format( "{0} ({1})", strModule, strService);
            
		}

		private static string GetModuleDisplayName(string strModuleName)
		{
            // Routing is shown as it is, without asking the component manager.
            if(strModuleName == "Routing") {
                return strModuleName;
            }

			ComponentManager componentManager = ComponentManager.GetInstance();
			if(componentManager == null)
			{
				// The component manager cannot be obtained
				return strModuleName;
			}

			// The module is matched against component names one by one; the business component
			// display name is preferred, ComponentInformation.DisplayName is used when that is
			// null, and an empty result, a missing manager or no match all fall back to the raw
			// module name.
			Dictionary<string, ComponentInformation> componentList = componentManager.GetAllComponents(false);
			if(componentList != null)
			{
				foreach(string compID in componentList.Keys)
				{
					ComponentInformation ci = componentList[compID];
					// The modulename should be in app_config as the module is registered upon startup
                    if(strModuleName == ci.Name)
					{	
						String sn = BusinessComponentManager.Instance.GetComponentDisplayName(ci.Name);
						if(sn == null)
							sn = ci.DisplayName;
						if(sn == String.Empty)
						{
							return strModuleName;
						}
						else
						{
							return sn;
						}
					}
				}
			}
		
			return strModuleName;
		}
		#endregion	

		/// <summary>
		/// Default display length for summary sources, used by GetServiceDisplay.
		/// </summary>
		public const int MAX_SOURCE_LENGTH = 29;
		
	}
}
