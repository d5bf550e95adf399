/*
 * Process-wide static settings that any code can read or overwrite; IsFirstTime starts out true.
 */
namespace SolveRio.Helper
{
    public class AppStorageData
    {
        public static double MinPayoutAmount { get; set; }
        public static string SUPPORTEMAIL { get; set; }
        public static double MinPayinAmount { get; set; }
        public static bool IsFirstTime = true;
    }
}
