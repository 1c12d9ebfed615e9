using Microsoft.Exchange.WebServices.Data;

namespace Evtaria.Modules.EmailModule.Clients.Exchange
{
	/// <summary>
	/// The Exchange client as its reader, poller and push listener see it: the service to call,
	/// with fresh credentials, and whether inbound mails may be handed on now.
	/// </summary>
	public interface IEmailClientExchange
	{
		bool CanHandleInboundEvents { get; }

		ExchangeService GetExchangeService();
	}

	public delegate void ServerResponseDelegate(object sender, ServerResponseArgs e);

	public delegate void NotificationReceivedDelegate(ExchangeItemNotification itemNotification);
}
