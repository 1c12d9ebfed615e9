using System;
using System.ServiceModel;

namespace Evtaria.ServiceModel
{
    /// <summary>
    /// Base of the clients of a module's WCF service I that the module offers on several
    /// endpoints. ServiceClient builds a client through its RemoteEndpointAddress array
    /// constructor, the local server's endpoint first.
    /// </summary>
    public abstract class MultiClientBase<I> where I : class
    {
        protected MultiClientBase(RemoteEndpointAddress[] endpoints)
        {
            Endpoints = endpoints;
        }

        public RemoteEndpointAddress[] Endpoints { get; private set; }

        /// <summary>
        /// Calls the service on each endpoint in turn until one answers; the error of the last
        /// endpoint is thrown when none does, EndpointNotFoundException when there is none.
        /// </summary>
        protected TResult Invoke<TResult>(Func<I, TResult> call)
        {
            Exception lastError = new EndpointNotFoundException("The module has no WCF endpoint.");
            foreach (RemoteEndpointAddress endpoint in Endpoints ?? new RemoteEndpointAddress[0])
            {
                var factory = new ChannelFactory<I>(new BasicHttpBinding(), new EndpointAddress(endpoint.Address));
                try
                {
                    return call(factory.CreateChannel());
                }
                catch (Exception ex) when ((ex is CommunicationException && !(ex is FaultException)) || ex is TimeoutException)
                {
                    lastError = ex;
                }
                finally
                {
                    factory.Abort();
                }
            }
            throw lastError;
        }
    }
}
