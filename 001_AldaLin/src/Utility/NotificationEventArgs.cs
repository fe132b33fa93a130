/*
 * Event arguments carrying a title and a message, both settable strings.
 */
using System;

namespace AldaLin.Utility
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { set; get; }
        public string Message { set; get; }
      
     
    }
}
