using System;

namespace DalnoVan.Forms
{
    /// <summary>
    /// Names the control of a main form that receives the navigation task links.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class TasksContainerAttribute : Attribute
    {
        public TasksContainerAttribute(string containerName)
        {
            ContainerName = containerName;
        }

        public string ContainerName { get; private set; }
    }
}
