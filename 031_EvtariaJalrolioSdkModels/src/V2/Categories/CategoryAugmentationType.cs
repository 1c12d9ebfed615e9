/*
 * Augmentation types with the same names and numbers as the older Categories copy.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Categories
{
    public enum CategoryAugmentationType
    {
        Parameter                       = 0,
        Subject                         = 1,
        Text                            = 2,
        Location                        = 3
    }
}
