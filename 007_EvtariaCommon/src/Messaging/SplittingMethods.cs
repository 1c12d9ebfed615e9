namespace Evtaria.Common.Messaging
{
	public enum SplittingMethods {
		/// <summary>
		/// Undefined is -1, so 0 (No) is a real choice rather than an unset value.
		/// </summary>
		Undefined = -1,
		No = 0,
		Plain = 1,
		WordWrap = 2,
		Enumeration = 3,
		Optimized = 4,
		NBS7 = 5,
		WDP7 = 6,
		NBS8 = 7,
		WDP8 = 8,
		Concatenated = 9,
		Concatenated16Bit = 10,
		Cut = 11,
		Off = 12		/*	The user whishes to split manually */
	};
}
