/*
 * Pairs a schedule type with its display text. ToString returns the text, so list controls show
 * the label while Type stays available.
 */
using System;
using DalnoVan.Common.Scheduler;

namespace DalnoVan
{
    public class ScheduleItem
    {
        public string Text { get; set; }
        public ScheduleType Type { get; set; }

        public ScheduleItem(string text, ScheduleType type)
        {
            Text = text;
            Type = type;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
