namespace DalnoVan.Forms
{
    /// <summary>
    /// A form that hosts views in its "Views" panel. The Controller tells it which view it
    /// activated or left, and lets it run a task itself instead of switching views.
    /// </summary>
    public interface IMainForm
    {
        void ActivateView(string view);
        void DeactivateView(string view);
        bool CanExecuteTask(Task task);
        void ExecuteTask(Task task);
    }
}
