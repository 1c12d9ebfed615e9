using System;
using System.Messaging;

namespace Evtaria.MessageQueuing
{
	/// <summary>
	/// Mono's RabbitMQ-backed MessageQueue does not implement CanRead. There an opened queue
	/// counts as readable, and a queue that cannot be read fails in the receive itself.
	/// </summary>
	internal static class MessageQueueExtensions
	{
		internal static bool CanReadQueue(this MessageQueue queue)
		{
			try
			{
				return queue.CanRead;
			}
			catch (NotImplementedException)
			{
				return true;
			}
		}
	}
}
