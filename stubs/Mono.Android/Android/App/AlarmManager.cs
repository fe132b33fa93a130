// Stand-in for Mono.Android's Android.App.AlarmManager and AlarmType: the device's alarm clock. It keeps the
// alarms set on SystemClock.ElapsedRealtime and, as the device's clock passes them, sends their pending intents
// (a broadcast to the receiver the intent names).
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.App
{
    public enum AlarmType
    {
        ElapsedRealtime = 3
    }

    public class AlarmManager : Java.Lang.Object
    {
        sealed class Alarm
        {
            public long TriggerAt;
            public PendingIntent Operation;
        }

        readonly List<Alarm> alarms = new List<Alarm>();

        internal AlarmManager()
        {
        }

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Add(triggerAtMillis, operation);
        }

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Add(triggerAtMillis, operation);
        }

        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Add(triggerAtMillis, operation);
        }

        public void Cancel(PendingIntent operation)
        {
            lock (alarms)
            {
                alarms.RemoveAll(a => a.Operation.SameAs(operation));
            }
        }

        // An alarm set again for the same pending intent replaces the one set before.
        void Add(long triggerAtMillis, PendingIntent operation)
        {
            lock (alarms)
            {
                alarms.RemoveAll(a => a.Operation.SameAs(operation));
                alarms.Add(new Alarm { TriggerAt = triggerAtMillis, Operation = operation });
            }
        }

        // Moves the clock on to the given time, going off at each alarm due on the way, in time order.
        internal void RunUntil(long time)
        {
            while (true)
            {
                Alarm due;
                lock (alarms)
                {
                    due = alarms.Where(a => a.TriggerAt <= time).OrderBy(a => a.TriggerAt).FirstOrDefault();
                    if (due == null)
                    {
                        break;
                    }
                    alarms.Remove(due);
                }
                if (due.TriggerAt > SystemClock.Now)
                {
                    SystemClock.Now = due.TriggerAt;
                }
                due.Operation.Send();
            }
            if (time > SystemClock.Now)
            {
                SystemClock.Now = time;
            }
        }
    }
}
