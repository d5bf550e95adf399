/*
 * Requires each of the four pin fields, OTP1 to OTP4, to be non-null and non-empty. Both checks on
 * a field share one message that names the pin's position, first to fourth.
 */
using SolveRio.ViewModels.Dashboard;

namespace SolveRio.Validator.Passcode
{
    public class VerifyPinCommonValidator : BaseValidator<VerifyPinCommonViewModel>
    {
        public VerifyPinCommonValidator(VerifyPinCommonViewModel verifyPinCommonViewModel)
        {
            // Each pin has its own property, so each gets its own pair of rules. A message names
            // exactly which pin is missing.
            RuleFor(v => v.OTP1).NotNull().WithMessage("Please Enter Your First Pin");
            RuleFor(v => v.OTP1).NotEmpty().WithMessage("Please Enter Your First Pin");

            RuleFor(v => v.OTP2).NotNull().WithMessage("Please Enter Your Second Pin");
            RuleFor(v => v.OTP2).NotEmpty().WithMessage("Please Enter Your Second Pin");

            RuleFor(v => v.OTP3).NotNull().WithMessage("Please Enter Your Third Pin");
            RuleFor(v => v.OTP3).NotEmpty().WithMessage("Please Enter Your Third Pin");

            RuleFor(v => v.OTP4).NotNull().WithMessage("Please Enter Your Fourth Pin");
            RuleFor(v => v.OTP4).NotEmpty().WithMessage("Please Enter Your Fourth Pin");
        }
    }
}
