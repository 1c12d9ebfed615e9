namespace Microsoft.EnterpriseManagement.Common {
    using System;
    using System.Runtime.Serialization;
    
    // The fault types of the connector framework service, as the service sends them: serializable
    // exceptions (ISerializable), all derived from MonitoringException.
    
    [Serializable]
    public class MonitoringException : Exception {
        public MonitoringException() { }
        public MonitoringException(string message) : base(message) { }
        public MonitoringException(string message, Exception innerException) : base(message, innerException) { }
        protected MonitoringException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class UnknownChannelException : MonitoringException {
        public UnknownChannelException() { }
        public UnknownChannelException(string message) : base(message) { }
        protected UnknownChannelException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class ServerDisconnectedException : MonitoringException {
        public ServerDisconnectedException() { }
        public ServerDisconnectedException(string message) : base(message) { }
        protected ServerDisconnectedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class ServiceNotRunningException : MonitoringException {
        public ServiceNotRunningException() { }
        public ServiceNotRunningException(string message) : base(message) { }
        protected ServiceNotRunningException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class UnknownServiceException : MonitoringException {
        public UnknownServiceException() { }
        public UnknownServiceException(string message) : base(message) { }
        protected UnknownServiceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class UnauthorizedAccessMonitoringException : MonitoringException {
        public UnauthorizedAccessMonitoringException() { }
        public UnauthorizedAccessMonitoringException(string message) : base(message) { }
        protected UnauthorizedAccessMonitoringException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class UnknownAuthorizationStoreException : MonitoringException {
        public UnknownAuthorizationStoreException() { }
        public UnknownAuthorizationStoreException(string message) : base(message) { }
        protected UnknownAuthorizationStoreException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class UnknownDatabaseException : MonitoringException {
        public UnknownDatabaseException() { }
        public UnknownDatabaseException(string message) : base(message) { }
        protected UnknownDatabaseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class InvalidDatabaseDataException : MonitoringException {
        public InvalidDatabaseDataException() { }
        public InvalidDatabaseDataException(string message) : base(message) { }
        protected InvalidDatabaseDataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class ConnectorAlreadyExistsException : MonitoringException {
        public ConnectorAlreadyExistsException() { }
        public ConnectorAlreadyExistsException(string message) : base(message) { }
        protected ConnectorAlreadyExistsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class ConnectorInvalidException : MonitoringException {
        public ConnectorInvalidException() { }
        public ConnectorInvalidException(string message) : base(message) { }
        protected ConnectorInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class ConnectorAlreadyInStateException : MonitoringException {
        public ConnectorAlreadyInStateException() { }
        public ConnectorAlreadyInStateException(string message) : base(message) { }
        protected ConnectorAlreadyInStateException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class ObjectNotFoundException : MonitoringException {
        public ObjectNotFoundException() { }
        public ObjectNotFoundException(string message) : base(message) { }
        protected ObjectNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class DataAccessLayerException : MonitoringException {
        public DataAccessLayerException() { }
        public DataAccessLayerException(string message) : base(message) { }
        protected DataAccessLayerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class QueryDefinitionDoesNotExistException : DataAccessLayerException {
        public QueryDefinitionDoesNotExistException() { }
        protected QueryDefinitionDoesNotExistException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class DataItemDoesNotExistException : DataAccessLayerException {
        public DataItemDoesNotExistException() { }
        protected DataItemDoesNotExistException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class NullConstraintException : DataAccessLayerException {
        public NullConstraintException() { }
        protected NullConstraintException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class UniquenessConstraintException : DataAccessLayerException {
        public UniquenessConstraintException() { }
        protected UniquenessConstraintException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class DatabaseObjectDoesNotExistException : DataAccessLayerException {
        public DatabaseObjectDoesNotExistException() { }
        protected DatabaseObjectDoesNotExistException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    
    [Serializable]
    public class InvalidConnectionException : MonitoringException {
        public InvalidConnectionException() { }
        protected InvalidConnectionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
