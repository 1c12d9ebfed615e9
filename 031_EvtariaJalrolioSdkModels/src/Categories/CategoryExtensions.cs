/*
 * Tests whether a category id means the default category.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    public static class CategoryExtensions
    {
        public static bool IsDefaultCategoryId(this string categoryId)
        {
            // Null or empty ids count as default, and the match ignores case. So null, "" and
            // "DEFAULT" give true, while "emergency" gives false.
            return string.IsNullOrEmpty(categoryId) || string.Equals(categoryId, CategoryDefinitions.DefaultCategoryId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
