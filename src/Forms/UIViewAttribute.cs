using System;

namespace DalnoVan.Forms
{
    /// <summary>
    /// How the Controller treats a view class. SupportHistory false keeps the view out of the
    /// navigation history.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class UIViewAttribute : Attribute
    {
        public UIViewAttribute()
        {
            SupportHistory = true;
        }

        public bool SupportHistory { get; set; }
    }
}
