namespace DalnoVan.Forms
{
    public static class TaskConstants
    {
        /// <summary>The options task; the main form runs it itself (the options dialog).</summary>
        public const string OPTIONS_TASK = "options";
    }
}
