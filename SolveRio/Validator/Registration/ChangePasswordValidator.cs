/*
 * Sets the rules for a password change form. All three password fields must be present and at
 * least 6 characters long. The new password must match its confirmation and must differ from the
 * old password. Each RuleFor adds its own rule, so one bad model can break several rules at once.
 */
namespace SolveRio.Validator.Registration
{
    using FluentValidation;
    using SolveRio.ViewModels.Registration;

    public class ChangePasswordValidator : BaseValidator<ChangePasswordViewModel>
    {
        public ChangePasswordValidator(ChangePasswordViewModel changePasswordViewModel)
        {
            RuleFor(v => v.OldPassword)
                .NotNull()
                .WithMessage("Please enter your Old Password")
                .NotEmpty()
                .WithMessage("Please enter your Old Password");

            RuleFor(v => v.NewPassword)
                .NotNull()
                .WithMessage("Please enter your New Password")
                .NotEmpty()
                .WithMessage("Please enter your New Password");

            RuleFor(v => v.CnewPassword)
                .NotNull()
                .WithMessage("Please enter your Confirm Password")
                .NotEmpty()
                .WithMessage("Please enter your Confirm Password");

            // Strings are compared with default equality, which is case-sensitive, so "Secret1"
            // against "secret1" fails this rule.
            RuleFor(v => v.NewPassword)
                .Equal(v => v.CnewPassword)
                .WithMessage("New Password and confirmed password should be same");

            // Length rules pass a null value and leave it to the presence checks above, while a
            // 5-character value such as "abcde" fails here.
            RuleFor(v => v.OldPassword)
                .MinimumLength(6)
                .WithMessage("Old Password should be at least 6 chars long");

            RuleFor(v => v.NewPassword)
                .MinimumLength(6)
                .WithMessage("New Password should be at least 6 chars long");

            RuleFor(v => v.CnewPassword)
                .MinimumLength(6)
                .WithMessage("Confirmed Password should be at least 6 chars long");

            // This rule blocks reuse of the current password and runs apart from the match rule,
            // so a reused password that also differs from its confirmation breaks two rules.
            RuleFor(v => v.NewPassword).NotEqual(v => v.OldPassword)
                .WithMessage("Old Password and New password should not be same");
        }
    }
}
