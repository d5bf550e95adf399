/*
 * Checks the forgot-password form, whose only rule covers the email address: it must be present
 * and must pass a loose format check.
 */
namespace SolveRio.Validator.Registration
{
    using FluentValidation;
    using SolveRio.ViewModels.Registration;

    public class ForgotPasswordValidator : BaseValidator<ForgotPasswordViewModel>
    {
        public ForgotPasswordValidator(ForgotPasswordViewModel forgotPasswordViewModel)
        {
            RuleFor(v => v.EmailAddress)
                .NotNull()
                .WithMessage("Please Enter Your Email Address")
                .NotEmpty()
                .WithMessage("Please Enter Your Email Address")
                .EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible)
                .WithMessage("Please Enter a Valid Email Address");
        }
    }
}
