/*
 * Abstracts biometric checks: the authentication type, whether fingerprint is enabled, and the
 * authentication itself.
 */
using System.Threading.Tasks;

namespace SolveRio.Helper.HelperInterface
{
    public interface IBiometricAuthenticateService
    {
        string GetAuthenticationType();
        Task<bool> AuthenticateUserIDWithTouchID();
		bool fingerprintEnabled();

	}
}
