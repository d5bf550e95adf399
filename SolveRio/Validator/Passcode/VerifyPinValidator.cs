/*
 * Declares the same non-null and non-empty rules on OTP1 to OTP4 for the pin verification view
 * model, with the same position-named messages as the common pin validator.
 */
using SolveRio.ViewModels.Dashboard;
using SolveRio.ViewModels.Passcode;

namespace SolveRio.Validator.Passcode
{
    public class VerifyPinValidator : BaseValidator<VerifyPinViewModel>
    {
        public VerifyPinValidator(VerifyPinViewModel verifyPinViewModel)
        {
            // These rules repeat the common pin validator word for word. A message changed here is
            // not picked up there unless it is copied across.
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
