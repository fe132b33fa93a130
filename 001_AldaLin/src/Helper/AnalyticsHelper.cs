/*
 * Forwards exceptions to App Center Crashes for reporting. The one-argument TrackError sends no
 * extra properties, and the two-argument form attaches category as string key/value properties.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;

namespace AldaLin.Helper
{
    public class AnalyticsHelper
    {
        public static void TrackEvent()
        {

        }

        public static void TrackError(Exception ex)
        {
            Crashes.TrackError(ex, null);
        }

        public static void TrackError(Exception ex, Dictionary<string, string> category)
        {
            Crashes.TrackError(ex, category);
        }
    }
}
