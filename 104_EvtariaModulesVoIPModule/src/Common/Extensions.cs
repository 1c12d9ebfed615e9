using System;

namespace Evtaria.Modules.VoIPModule.Common
{
    static class Extensions
    {
        /// <summary>
        /// Maps DTMF tone ids: 0 to 9 are the digits, 10 is '*' and 11 is '#'. Any other id gives
        /// null.
        /// </summary>
        internal static string ToneIdToString(int nToneId)
        {
            switch (nToneId)
            {
                case 0: return "0";
                case 1: return "1";
                case 2: return "2";
                case 3: return "3";
                case 4: return "4";
                case 5: return "5";
                case 6: return "6";
                case 7: return "7";
                case 8: return "8";
                case 9: return "9";
                case 10: return "*";
                case 11: return "#";
                default: return null;
            }
        }

        /// <summary>
        /// Keeps an existing ModuleException unchanged, so its original message is not wrapped a
        /// second time.
        /// </summary>
        /// <summary>
        /// The enum value a text names (case ignored); defaultValue for an empty or unknown text.
        /// </summary>
        internal static T ParseToEnum<T>(this string strValue, T defaultValue) where T : struct
        {
            return Evtaria.Common.Conversion.EnumHelper.ParseToEnum(strValue, true, defaultValue);
        }

        internal static ModuleException ToModuleException(this Exception ex, string strMessage)
        {
            if (ex is ModuleException)
                return ex as ModuleException;
            else
                return new ModuleException(strMessage, ex);
        }
    }
}
