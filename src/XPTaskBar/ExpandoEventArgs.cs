using System;

namespace DalnoVan.XPTaskBar
{
    /// <summary>
    /// Data of an <see cref="Expando"/> event: the Expando and its state.
    /// </summary>
    public class ExpandoEventArgs : EventArgs
    {
        private readonly Expando expando;

        public ExpandoEventArgs(Expando expando)
        {
            this.expando = expando;
        }

        public Expando Expando
        {
            get { return expando; }
        }

        /// <summary>
        /// Whether the Expando is collapsed now.
        /// </summary>
        public bool Collapsed
        {
            get { return expando.Collapsed; }
        }
    }
}
