using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Tags;

namespace Evtaria.DataAccess.EA.Tags
{
    internal static class TagExtensions
    {
        /// <summary>
        /// The stored integer type is parsed back into TagTypes, so a tag row's Type must match a
        /// defined enum value.
        /// </summary>
        public static TagInfo ToTagInfo(this Tag tag)
        {
            return new TagInfo
            { 
                Id = tag.ID, 
                Type = Common.Conversion.EnumHelper.ParseToEnum<global::Evtaria.Models.Tags.TagTypes>(tag.Type, default(global::Evtaria.Models.Tags.TagTypes)), 
                Name = tag.Name 
            };
        }

        /// <summary>
        /// Remote action tags are always reported as TagTypes.RemoteAction, whatever type the linked tag
        /// row holds; Id is the link row's ID, not the tag's.
        /// </summary>
        public static TagInfo ToTagInfo(this RemoteActionTag tag)
        {
            return new TagInfo
            {
                Id = tag.ID,
                Type = global::Evtaria.Models.Tags.TagTypes.RemoteAction,
                Name = tag.Tag.Name
            };
        }
    }
}
