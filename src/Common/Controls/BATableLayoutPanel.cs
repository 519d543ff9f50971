/*
 * Hides and shows a child of the table by taking it out of the panel's Controls and putting it
 * back into the cell it held before. ControlVisible hands out one ControlHolder per control,
 * cached in holdersDict, and that holder keeps the cell it read when it was created.
 */
using System;
using System.Collections.Generic;
using DalnoVan.Common.Controls;
using System.Windows.Forms;

namespace DalnoVan.Common.Controls
{
    public class BATableLayoutPanel : TableLayoutPanel
    {
        public ControlHolder ControlVisible( Control control )
        {
            ControlHolder holder;
            // Later calls return the cached holder, so the cell is read only on the first request,
            // while the control still sits in the panel.
            if( !holdersDict.TryGetValue( control, out holder ) )
            {
                holder = new ControlHolder( control, this );
                holdersDict[ control ] = holder;
            }

            return holder;
        }

        public class ControlHolder
        {
            protected Control control;
            protected TableLayoutPanel panel;
            protected TableLayoutPanelCellPosition position;

            internal ControlHolder( Control control, TableLayoutPanel panel )
            {
                this.control = control;
                this.panel = panel;
                position = panel.GetPositionFromControl( control );
            }

            public bool Visible
            {
                // Visible here means membership in panel.Controls, not the control's own Visible
                // property.
                get{ return panel.Controls.Contains( control ); }

                set
                {
                    // Off the UI thread the setter runs itself again through Invoke, so the
                    // collection is only changed on the panel's thread.
                    if ( panel.InvokeRequired )
                    {
                        panel.Invoke( ( MethodInvoker ) delegate()
                        {
                            Visible = value;
                        } );
                    }
                    else
                    {
                        // An unchanged value returns without touching the collection.
                        if( Visible != value )
                        {
                            if( value )
                                panel.Controls.Add( control, position.Column, position.Row );
                            else
                            {
                                int index = panel.Controls.GetChildIndex( control );
                                panel.Controls.RemoveAt( index );
                            }
                        }
                    }

                    
                }
            }
        }

        private IDictionary<Control, ControlHolder> holdersDict = new Dictionary<Control, ControlHolder>();
    }
}
