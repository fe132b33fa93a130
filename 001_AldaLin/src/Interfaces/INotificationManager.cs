namespace AldaLin.Interfaces
{
    using System;

    /// <summary>
    /// The notification manager interface
    /// </summary>
    public interface INotificationManager
    {
        /// <summary>
        /// Initialization of the notification
        /// </summary>
        void Initialize();

        /// <summary>
        /// Schedules the notification.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="time">The time.</param>
        int ScheduleNotification(string title, string message, double time);

        /// <summary>
        /// Receive notifications.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        void ReceiveNotification(string title, string message);

        /// <summary>
        /// Stops the notification.
        /// </summary>
        void StopNotification();

        /// <summary>
        /// Occurs when notification is received.
        /// </summary>
        event EventHandler NotificationReceived;
    }
}
