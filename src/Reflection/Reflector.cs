using System.Reflection;
using System.Windows.Forms;

namespace DalnoVan.Reflection
{
    /// <summary>
    /// Shows an object's properties in the controls named after them.
    /// </summary>
    public static class Reflector
    {
        /// <summary>
        /// Sets each control under the container whose name is a readable property of the source: a
        /// check box from a bool, any other control's Text from the value's text.
        /// </summary>
        public static void BinToControl(object source, Control container)
        {
            foreach (Control control in container.Controls)
            {
                PropertyInfo property = source.GetType().GetProperty(control.Name);
                if (property != null && property.CanRead)
                {
                    object value = property.GetValue(source, null);
                    CheckBox box = control as CheckBox;
                    if (box != null && value is bool)
                    {
                        box.Checked = (bool)value;
                    }
                    else if (box == null)
                    {
                        control.Text = value == null ? string.Empty : value.ToString();
                    }
                }
                BinToControl(source, control);
            }
        }
    }
}
