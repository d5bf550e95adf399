/*
 * Validates a password-reset form: a verification code of exactly six characters, plus a new
 * password and confirmation that are present, identical and at least six characters long.
 */
using FluentValidation;
using SolveRio.ViewModels.Registration;

namespace SolveRio.Validator.Registration
{
    public class ResetPasswordValidator : BaseValidator<ResetPasswordViewModel>
    {
        public ResetPasswordValidator(ResetPasswordViewModel resetPasswordViewModel)
        {
            RuleFor(v => v.VerificationCode).NotNull().WithMessage("Please Enter Your Verification Code");
            RuleFor(v => v.VerificationCode).NotEmpty().WithMessage("Please Enter Your Verification Code");
            // Length(6) means exactly six characters, so a five- or seven-character code fails;
            // null is left to the rules above.
            RuleFor(v => v.VerificationCode).Length(6).WithMessage("Verification Code should be 6 digit");
            RuleFor(v => v.Password).NotNull().WithMessage("Please Enter Your Password");
            RuleFor(v => v.Password).NotEmpty().WithMessage("Please Enter Your Password");
            RuleFor(v => v.CPassword).NotNull().WithMessage("Please Enter Your Confirm Password");
            RuleFor(v => v.CPassword).NotEmpty().WithMessage("Please Enter Your Confirm Password");
            RuleFor(v => v.Password).Equal(v => v.CPassword).WithMessage("Password and confirmed password should be same");
            // Length rules pass null, so the earlier NotNull rules catch it; "abc12" fails at five
            // characters, while "abc123" passes.
            RuleFor(v => v.Password).MinimumLength(6).WithMessage("Password should be at least 6 chars long");
            RuleFor(v => v.CPassword).MinimumLength(6).WithMessage("Confirmed Password should be at least 6 chars long");
        }
    }
}
