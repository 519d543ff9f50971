using System;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// A time of day (hour and minute) at which a MultipleDaily task runs; shown as "H:mm".
    /// </summary>
    [Serializable]
    public class Time
    {
        public Time(DateTime time)
        {
            Hour = time.Hour;
            Minute = time.Minute;
        }

        public int Hour { get; private set; }

        public int Minute { get; private set; }

        public override bool Equals(object obj)
        {
            Time other = obj as Time;
            return other != null && other.Hour == Hour && other.Minute == Minute;
        }

        public override int GetHashCode()
        {
            return Hour * 60 + Minute;
        }

        public override string ToString()
        {
            return Hour + ":" + Minute.ToString("00");
        }
    }
}
