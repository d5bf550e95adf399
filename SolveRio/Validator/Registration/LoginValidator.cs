/*
 * Checks login input: the email address must be present and shaped like an address, and the
 * password must be present and at least 6 characters long.
 */
namespace SolveRio.Validator.Registration
{
    using FluentValidation;
    using SolveRio.ViewModels.Registration;

    public class LoginValidator : BaseValidator<LoginViewModel>
    {
        public LoginValidator(LoginViewModel loginViewModel)
        {
            RuleFor(v => v.EmailAddress)
                .NotNull()
                .WithMessage("Please Enter Your Email Address")
                .NotEmpty()
                .WithMessage("Please Enter Your Address")
                .EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible)
                .WithMessage("Please Enter a Valid Email Address");

            RuleFor(v => v.Password)
                .NotNull()
                .WithMessage("Please Enter Your Password")
                .NotEmpty()
                .WithMessage("Please Enter Your Password")
                .MinimumLength(6)
                .WithMessage("Password should be at least 6 chars long");
        }
    }
}
