/*
 * Converts between an entity-to-address mapping and an OnCallContactAddressInfo.
 * CreateContactAddressInfo copies the ID, entity, address and code fields and adds the media type,
 * site and address type given by the caller. FromOnCallContactAddressInfo copies the shared fields
 * back. It drops media, site and type, which this class cannot hold.
 */
using System;
using System.Web;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.OnCall;
using static Evtaria.Common.Definitions.MediaType;

public class OnCallNumberMappingInfo
{
    public int ID { get; set; }
    public int EntityID { get; set; }
    public string EntityName { get; set; }    
    public string Address { get; set; }
    public string Code { get; set; }
    public string DisplayAddress { get; set; }
    public EntityTypes EntityType { get; set; }    
    
    public OnCallNumberMappingInfo()
    {
        
    }
    
    /// <summary>
    /// Media, site and type come only from the arguments, so one mapping can yield several contact
    /// addresses that differ in just those fields.
    /// </summary>
    public OnCallContactAddressInfo CreateContactAddressInfo(MediaTypes media, string strSite, OnCallContactAddressTypes type)
    {
        return new OnCallContactAddressInfo
        {
            ID = ID,
            EntityID = this.EntityID,
            EntityName = EntityName,           
            Address = Address,
            DisplayAddress = DisplayAddress,
            Code = Code,
            MediaType = media,
            Site = strSite,
            Type = type,
            EntityType = this.EntityType
            
            };
    }
    
    /// <summary>
    /// A null addressInfo throws NullReferenceException. Calling CreateContactAddressInfo on the
    /// result needs media, site and type supplied again.
    /// </summary>
    public static OnCallNumberMappingInfo FromOnCallContactAddressInfo(OnCallContactAddressInfo addressInfo)
    {
        return new OnCallNumberMappingInfo
        { ID = addressInfo.ID, 
            EntityID = addressInfo.EntityID, 
            EntityType = addressInfo.EntityType,
            EntityName = addressInfo.EntityName, 
            DisplayAddress = addressInfo.DisplayAddress,
            Address = addressInfo.Address,
            Code = addressInfo.Code
            };
    }
}
