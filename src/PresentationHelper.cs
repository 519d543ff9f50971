/*
 * Display helpers: a list of schedule types with localised labels, built once and cached, and a
 * file dialog filter of the allowed script extensions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DalnoVan.Common.Scheduler;

namespace DalnoVan
{
    public static class PresentationHelper
    {
        const long Mega = 1048576;
        const long Kilo = 1024;

        private static List<ScheduleItem> scheduleItems;

        public static List<ScheduleItem> GetScheduleTypeItems()
        {
            // Built once in the order Monthly, Weekly, Once, Daily. Later calls return the same
            // list, with the labels of the language active at the first call.
            if (scheduleItems == null)
            {
                scheduleItems = new List<ScheduleItem>();
                scheduleItems.Add(new ScheduleItem(DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("MONTHLY"), ScheduleType.Monthly));
                scheduleItems.Add(new ScheduleItem(DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("WEEKLY"), ScheduleType.Weekly));
                scheduleItems.Add(new ScheduleItem(DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("ONCE"), ScheduleType.Once));
                scheduleItems.Add(new ScheduleItem(DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("DAILY"), ScheduleType.Daily));
            }

            return scheduleItems;
        }

        public static string GetFilterForAllowedExtensions()
        {
            string filter = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("ALLOWED_FILES");
            // Extensions "bat" and "cmd" give "<label>|*.bat;*.cmd", so the extensions are
            // expected without a leading dot.
            filter += "|*." + String.Join(";*.", RemoteServiceSettings.Settings.AllowedScriptExtensions);
            return filter;
        }
    }
}
