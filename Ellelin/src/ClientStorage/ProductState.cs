using System;

namespace Ellelin.ClientStorage
{
    /// <summary>
    /// The states that DataStore.GetProductState reports.
    /// </summary>
    public enum ProductState
    {
        Trial,
        ExpiredTrial,
        Activated,
        Error
    }
}
