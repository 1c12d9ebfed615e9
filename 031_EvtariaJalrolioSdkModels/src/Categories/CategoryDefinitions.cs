/*
 * Constants for the built-in categories: the default and emergency ids, a default weight, and a
 * read-only list of both ids.
 */
using System.Collections.ObjectModel;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    public static class CategoryDefinitions
    {
        public const string DefaultCategoryId = "default";

        public const string EmergencyCategoryId = "emergency";

        public const int DefaultCategoryWeight = 1000;

        /// <summary>
        /// Wrapped in ReadOnlyCollection so callers cannot add or remove ids; it holds exactly the
        /// two ids above.
        /// </summary>
        public static readonly ReadOnlyCollection<string> BuildInCategoryIds = new ReadOnlyCollection<string>(
            new[]
            {
                DefaultCategoryId, 
                EmergencyCategoryId, 
            });
    }
}
