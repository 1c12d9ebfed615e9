/*
 * Stamps outgoing status messages with the sending service's name and ID before the main module
 * sends them. It also gives user messages that arrive with an Unknown media type a concrete one,
 * taken from the loaded channel's declared capabilities, before the base class sends them.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Modules.Channels;
using Evtaria.Modules.ChannelHost.ChannelTypes.NodeJS;
using Evtaria.Modules.Messages;
using Evtaria.Modules.SubModule;
using Evtaria.Xml;
using System;
using System.Linq;

namespace Evtaria.Modules.ChannelHost.SubModule
{
	class ChannelContext : SubModuleServiceContext, IChannelContext
	{
		public ChannelHostSubService ChannelHostSubService => SubService as ChannelHostSubService;
		public ChannelContext(ChannelHostSubService subService) : base(subService)
		{

		}

		public bool SendStatusMessage(StatusMessage statusMessage)
		{
			CXMLMessage xMessage = statusMessage.XmlMessage;
			// Both sender attributes are written into the message header in place, so the caller's
			// StatusMessage carries them afterwards too.
			xMessage.PutNode("mm_message/mm_header/@service_from", SubService.MainModule.GetServiceFrom(SubService, true));
			xMessage.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());
			return SubService.MainModule.SendMessage(xMessage);
		}

		public override MainModule.SendMessageResult SendUserMessage(UserMessage userMessage, DateTime? dtTimestampForDuplicateCheck)
		{
			if(userMessage.MediaType == MediaType.MediaTypes.Unknown)
			{
				// Any missing link in the chain (sub-service, channel or definition) yields null,
				// and the message then keeps Unknown.
				MediaType.MediaTypes? mediaTypeCapablities = ChannelHostSubService?.Channel?.Definition?.MediaTypes;
				if (mediaTypeCapablities.HasValue && mediaTypeCapablities.Value != MediaType.MediaTypes.Unknown)
				{
					// Takes the first flag other than Unknown that ToEnumerable yields from the
					// capability set.
					userMessage.MediaType = mediaTypeCapablities.Value.ToEnumerable().FirstOrDefault(m => m != MediaType.MediaTypes.Unknown);
				}
			}
			return base.SendUserMessage(userMessage, dtTimestampForDuplicateCheck);
		}

	}
}
