/*
 * Holds two names for one column; SqlRequestName is the one written into generated SQL.
 */
namespace Evtaria.Modules.ITMConnector.Core
{
    internal sealed class ITMTableParameter
    {
        public string SqlRequestName
        {
            get;set;
        }
        public string SqlResponseName
        {
            get;set;
        }
    }
}
