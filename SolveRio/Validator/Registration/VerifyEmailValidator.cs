/*
 * The verification code must be present and exactly six characters long.
 */
using FluentValidation;
using SolveRio.ViewModels.Registration;

namespace SolveRio.Validator.Registration
{
    public class VerifyEmailValidator : BaseValidator<VerifyEmailViewModel>
    {
        public VerifyEmailValidator(VerifyEmailViewModel verifyEmailViewModel)
        {
            RuleFor(v => v.VerificationCode).NotNull().WithMessage("Please Enter Your Verification Code");
            // NotEmpty also rejects whitespace-only text, so six spaces fail here even though they
            // pass the length rule.
            RuleFor(v => v.VerificationCode).NotEmpty().WithMessage("Please Enter Your Verification Code");
            RuleFor(v => v.VerificationCode).Length(6).WithMessage("Verification Code should be 6 digit");
        }
    }
}
