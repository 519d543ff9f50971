using System;

namespace DalnoVan.Common
{
    /// <summary>
    /// Groups asynchronous updates of a view in nested scopes: EndUpdate waits for the calls of
    /// its scope, CancelUpdate drops the scope without waiting.
    /// </summary>
    public interface IViewUpdater
    {
        void AddAsyncResult(IAsyncResult asyncResult);
        void BeginUpdate();
        void EndUpdate();
        void CancelUpdate();
    }
}
