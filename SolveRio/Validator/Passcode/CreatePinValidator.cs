/*
 * Checks the four pin entries of a create-pin form, with each entry's message naming its position
 * from first to fourth.
 */
using FluentValidation;
using SolveRio.ViewModels.Passcode;

namespace SolveRio.Validator.Passcode
{
    public class CreatePinValidator : BaseValidator<CreatePinViewModel>
    {
        public CreatePinValidator(CreatePinViewModel createPinViewModel)
        {
            // NotNull and NotEmpty are separate rules, and NotEmpty also fails on a default value
            // such as empty or whitespace-only text.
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
