namespace DalnoVan.Forms
{
    /// <summary>
    /// What the next view works on: a state name (such as "initialization") and its data.
    /// </summary>
    public class State
    {
        public string Name { get; set; }
        public object Data { get; set; }
    }
}
