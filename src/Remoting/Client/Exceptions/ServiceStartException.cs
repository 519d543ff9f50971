/*
 * Wraps the error that kept the backup service from starting, with a fixed message and that error
 * as InnerException.
 */
using System;

namespace DalnoVan.Remoting.Client.Exceptions
{
    internal class ServiceStartException : Exception
    {
        public ServiceStartException( Exception causeException ) : base( "Cannot start OnlineBackupService", causeException )
        {
        }  
    }
}
