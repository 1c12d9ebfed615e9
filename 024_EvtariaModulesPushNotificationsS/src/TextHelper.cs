namespace Evtaria.Modules.PushNotifications
{
	public static class TextHelper
	{
		/// <summary>
		/// Cuts a text to at most nMaxLength characters; with bEllipsis the last three of them
		/// become "...". Null stays null.
		/// </summary>
		public static string ToMaxLengthString(string strText, int nMaxLength, bool bEllipsis)
		{
			if (strText == null || strText.Length <= nMaxLength)
				return strText;

			if (bEllipsis && nMaxLength > 3)
				return strText.Substring(0, nMaxLength - 3) + "...";

			return strText.Substring(0, nMaxLength);
		}
	}
}
