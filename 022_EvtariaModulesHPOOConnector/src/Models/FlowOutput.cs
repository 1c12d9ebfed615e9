/*
 * Holds a run's output values as a plain string dictionary, so deserialization places every output
 * key into it. The typed properties look up four well-known keys and return null when a key is
 * absent. GetItemsExceptResultsAndErrors returns everything else as a new dictionary.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using System.Collections.Generic;
    using System.Linq;

    internal class FlowOutput : Dictionary<string, string>
    {
        /// <summary>
        /// The base Dictionary matches keys case-sensitively, so these keys must appear with
        /// exactly these spellings. For example, Result and returnResult are read as separate keys.
        /// </summary>
        public const string ITEM_KEY_Result = "Result";
        public const string ITEM_KEY_ReturnResult = "returnResult";
        public const string ITEM_KEY_Error = "error";
        public const string ITEM_KEY_Exception = "exception";

        #region Properties

        public string Result
        {
            get
            {
                return this.GetValueOrDefault(ITEM_KEY_Result);
            }
        }

        public string ReturnResult
        {
            get
            {
                return this.GetValueOrDefault(ITEM_KEY_ReturnResult);
            }
        }

        public string Error
        {
            get
            {
                return this.GetValueOrDefault(ITEM_KEY_Error);
            }
        }

        public string Exception
        {
            get
            {
                return this.GetValueOrDefault(ITEM_KEY_Exception);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Wraps TryGetValue so that a missing key yields null instead of the KeyNotFoundException
        /// that the indexer would throw.
        /// </summary>
        private string GetValueOrDefault(string key)
        {
            if (this.TryGetValue(key, out string value))
            {
                return value;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Filters out the four reserved keys and copies the remaining pairs. For example, outputs
        /// value1, returnResult and error give a dictionary holding only value1, and an empty
        /// output gives an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetItemsExceptResultsAndErrors()
        {
            return this.Where(i => i.Key != ITEM_KEY_Result &&
                i.Key != ITEM_KEY_ReturnResult &&
                i.Key != ITEM_KEY_Error &&
                i.Key != ITEM_KEY_Exception)
                .ToDictionary(i => i.Key, i => i.Value);
        }
        #endregion

        //{
        //  "flowInputs" : {
        //    "value1" : "aa"
        //    "value2" : "bbb"
        //  },
        //  "flowOutput" : {
        //    "returnResult" : "br4678avh8sfwigodfw",
        //  }
    }
}
