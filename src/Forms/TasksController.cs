/*
 * Keeps one LinkLabel per configured view in links and an optional enabled flag per view in
 * enabled, and draws each link from these and activeTask through Mark. EnableTask, DisableTask and
 * ActivateView may be called before or after Build, because flags are stored even for views
 * without a link and Build marks every new link. Reset clears this state for a fresh Build.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Forms.Configuration;

namespace DalnoVan.Forms
{
    public static partial class Controller
    {
        /// <summary>
        /// The navigation task links of the main form, put into the control its
        /// TasksContainerAttribute names: enabled or not, and the one of the active view in bold.
        /// </summary>
        public static class TasksController
        {
            private static readonly Dictionary<string, LinkLabel> links = new Dictionary<string, LinkLabel>();
            private static readonly Dictionary<string, bool> enabled = new Dictionary<string, bool>();
            private static string activeTask;

            /// <summary>True while the options view holds changes not applied yet.</summary>
            public static bool OptionsDirty { get; set; }

            public static void EnableTask(string view)
            {
                SetEnabled(view, true);
            }

            public static void DisableTask(string view)
            {
                SetEnabled(view, false);
            }

            public static bool IsTaskEnabled(string view)
            {
                bool value;
                // A view never passed to EnableTask or DisableTask counts as enabled; only a
                // stored false disables it.
                return !enabled.TryGetValue(view, out value) || value;
            }

            /// <summary>Marks the task of the view as the active one.</summary>
            public static void ActivateView(string view)
            {
                activeTask = view;
                // Every link is re-marked, so the previously active link loses its bold and the
                // new one gains it.
                foreach (KeyValuePair<string, LinkLabel> pair in links)
                    Mark(pair.Key, pair.Value);
            }

            internal static void Build(Form form)
            {
                TasksContainerAttribute attribute = (TasksContainerAttribute)System.Attribute.GetCustomAttribute(form.GetType(), typeof(TasksContainerAttribute));
                // A form without TasksContainerAttribute gets no links, and no state changes.
                if (attribute == null)
                    return;
                // Find searches nested controls too. A control with the attribute's name must
                // exist, since the first match is taken.
                Control container = form.Controls.Find(attribute.ContainerName, true)[0];
                // Links stack from 6 pixels down in steps of 22 with a height of 20, leaving a
                // 2-pixel gap, so the third link sits at 50. The width is the container's minus
                // 16, which with the left edge at 12 leaves 4 pixels on the right; the right
                // anchor keeps that margin as the container resizes.
                int top = 6;
                foreach (string view in UserInterfaceConfiguration.Tasks)
                {
                    // task is declared inside the loop, so each click handler captures its own
                    // Task rather than the last one.
                    Task task = new Task(view);
                    LinkLabel link = new LinkLabel();
                    link.Tag = task;
                    link.AutoSize = false;
                    link.Location = new Point(12, top);
                    link.Size = new Size(container.ClientSize.Width - 16, 20);
                    link.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    link.LinkBehavior = LinkBehavior.HoverUnderline;
                    link.BackColor = Color.Transparent;
                    link.Text = UserInterfaceConfiguration.GetDescription(view) ?? view;
                    link.LinkClicked += delegate { RunTask(task); };
                    links[view] = link;
                    // Marking right away applies any enable flag or active view set before Build
                    // ran.
                    Mark(view, link);
                    container.Controls.Add(link);
                    top += 22;
                }
            }

            internal static void UpdateText(string view)
            {
                LinkLabel link;
                // A view without a link is ignored.
                if (links.TryGetValue(view, out link))
                    RunOnUi(link, delegate { link.Text = UserInterfaceConfiguration.GetDescription(view) ?? view; });
            }

            internal static void Reset()
            {
                links.Clear();
                enabled.Clear();
                activeTask = null;
                OptionsDirty = false;
            }

            private static void SetEnabled(string view, bool value)
            {
                // The flag is stored even when the view has no link yet, so Build applies it
                // later.
                enabled[view] = value;
                LinkLabel link;
                if (links.TryGetValue(view, out link))
                    RunOnUi(link, delegate { Mark(view, link); });
            }

            private static void Mark(string view, LinkLabel link)
            {
                link.Enabled = IsTaskEnabled(view);
                bool bold = view == activeTask;
                // A new Font is made only when the boldness changes, so re-marking an unchanged
                // link keeps its font object.
                if (link.Font.Bold != bold)
                    link.Font = new Font(link.Font, bold ? FontStyle.Bold : FontStyle.Regular);
            }
        }
    }
}
