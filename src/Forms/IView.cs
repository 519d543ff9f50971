namespace DalnoVan.Forms
{
    /// <summary>
    /// A view the Controller shows. Steps of a switch, in order: CanDeactivate of the old view,
    /// CanActivate of the new one, Deactivated, BeforeActivate, (shown), Activated.
    /// </summary>
    public interface IView
    {
        /// <param name="onActivation">true when the view is about to be activated, false for a query.</param>
        bool CanActivate(bool onActivation);
        void BeforeActivate();
        void Activated();
        /// <param name="onDeactivation">true when the view is about to be left, false for a query.</param>
        bool CanDeactivate(bool onDeactivation);
        void Deactivated();
    }
}
