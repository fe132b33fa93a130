
/*
 * Holds fixed web addresses and an enum of preference keys. Both base addresses end with a slash,
 * so a relative path appended to them needs no leading slash. ScanNow ends with 'barcode=', so a
 * scanned code is appended directly. PrefrenceKey values get implicit numbers from zero in
 * declaration order.
 */
namespace AldaLin.Utility
{
    public static class GlobalDefs
    {
        public const string basedevUrl = "https://visits.example/labce/api/";
        public const string ssodevUrl = "https://visits.example/labce/";
        public const string feedback = "https://forms.office.com/Pages/ResponsePage.aspx?id=FEEDBACK_FORM_ID";
        public const string ScanNow = "https://www.catalog.example/INTL/en/ScanNow?barcode=";
    }

    public enum PrefrenceKey
    {
        APP_TOKEN_KEY,
        USER_DETAILS_KEY,
        Expert_DETAILS_KEY,
        RECENT_SEARCH_KEY,
        IS_EXPERT_KEY,
        IS_NOTIFICATION_TRIGGERED,
        TRIGGERED_DATE
    }


}
