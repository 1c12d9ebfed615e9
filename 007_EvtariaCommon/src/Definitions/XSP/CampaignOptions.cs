/*
 * Single flag bit for an archived campaign; further options need distinct bits.
 */
using System;
namespace Evtaria.Common.Definitions.XSP
{
	[Flags]
	public enum CampaignOptions {
		Archived = 0x01,
	}
}
