/*
 * Holds IsVerificationDeclined as a const false, which the compiler inlines into every caller.
 */
using Xamarin.Essentials;
using MvvmCross;
using SolveRio.Utility;
using SolveRio.Helper.HelperInterface;

namespace SolveRio.Helper
{
    public static class KYCHelper
    {
        public const bool IsVerificationDeclined = false;
    }
}
