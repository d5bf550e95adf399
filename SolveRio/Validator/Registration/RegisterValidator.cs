/*
 * Validates a registration form: the email must be present and well formed, and the password and
 * confirmation must be present, equal and at least six characters. The terms must also be
 * accepted, and each failed rule adds its own message.
 */
using FluentValidation;
using FluentValidation.Validators;
using SolveRio.ViewModels.Registration;

namespace SolveRio.Validator.Registration
{
    public class RegisterValidator : BaseValidator<RegisterViewModel>
    {
        public RegisterValidator(RegisterViewModel registerViewModel)
        {          
            RuleFor(v => v.EmailAddress).NotNull().WithMessage("Please Enter Your Email Address");
            RuleFor(v => v.EmailAddress).NotEmpty().WithMessage("Please Enter Email Address");
            // AspNetCoreCompatible mode only requires a single @ that is neither the first nor the
            // last character, so "a@b" passes.
            RuleFor(v => v.EmailAddress).EmailAddress(EmailValidationMode.AspNetCoreCompatible).WithMessage("Please enter a valid Email address");
            RuleFor(v => v.Password).NotNull().WithMessage("Please Enter Your Password");
            RuleFor(v => v.Password).NotEmpty().WithMessage("Please Enter Your Password");
            RuleFor(v => v.CPassword).NotNull().WithMessage("Please Enter Your Confirm Password");
            RuleFor(v => v.CPassword).NotEmpty().WithMessage("Please Enter Your Confirm Password");
            // Compares the two fields of the same model with case-sensitive string equality, so
            // "Secret1" and "secret1" fail.
            RuleFor(v => v.Password).Equal(v => v.CPassword).WithMessage("Password and confirmed password should be same");
            RuleFor(v => v.Password).MinimumLength(6).WithMessage("Password should be at least 6 chars long");
            RuleFor(v => v.CPassword).MinimumLength(6).WithMessage("Confirmed Password should be at least 6 chars long");
            // Fails only when the value is false.
            RuleFor(v => v.IsTermAgree).NotEqual(false).WithMessage("Please accept Terms and Conditions.");
        }
        
    }
}
