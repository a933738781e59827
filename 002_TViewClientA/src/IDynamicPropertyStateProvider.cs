using System.Collections.Generic;

namespace TViewClient_A
{
    /// <summary>
    /// Lets a property panel query visibility, read-only state and choice lists by property name.
    /// </summary>
    public interface IDynamicPropertyStateProvider
    {
        bool GetPropertyHasStandardValues(string propertyName);

        bool GetPropertyReadOnly(string propertyName);

        IEnumerable<object> GetPropertyStandardValues(string propertyName);

        bool GetPropertyVisibility(string propertyName);
    }
}
