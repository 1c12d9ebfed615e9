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
    }
}
