namespace DalnoVan.Forms
{
    /// <summary>
    /// A navigation task of the main form: a link that opens a view.
    /// </summary>
    public class Task
    {
        internal Task(string view)
        {
            View = view;
        }

        /// <summary>The name of the view the task opens.</summary>
        public string View { get; private set; }
    }
}
