/*
 * Validates a PIN-confirmation form with FluentValidation: each of the four PIN fields must be
 * filled, and the combined entry must match the earlier passcode. Rules are registered only by the
 * constructor that takes a view model, so the parameterless one leaves the validator with no
 * rules.
 */
using System;
using FluentValidation;
using SolveRio.ViewModels.Passcode;

namespace SolveRio.Validator.Passcode
{
    public class ConfirmPinValidator : BaseValidator<ConfirmPinViewModel>
    {
        public string CombinedOTP;
        public ConfirmPinValidator()
        {
            
        }
        public ConfirmPinValidator(ConfirmPinViewModel confirmPinViewModel)
        {
            RuleFor(v => v.OTP1).NotNull().WithMessage("Please Enter Your First Pin");
            RuleFor(v => v.OTP1).NotEmpty().WithMessage("Please Enter Your First Pin");

            RuleFor(v => v.OTP2).NotNull().WithMessage("Please Enter Your Second Pin");
            RuleFor(v => v.OTP2).NotEmpty().WithMessage("Please Enter Your Second Pin");

            RuleFor(v => v.OTP3).NotNull().WithMessage("Please Enter Your Third Pin");
            RuleFor(v => v.OTP3).NotEmpty().WithMessage("Please Enter Your Third Pin");

            RuleFor(v => v.OTP4).NotNull().WithMessage("Please Enter Your Fourth Pin");
            RuleFor(v => v.OTP4).NotEmpty().WithMessage("Please Enter Your Fourth Pin");

            // The comparison yields a bool, and NotEmpty fails on false because false is the bool
            // default, so a mismatch reports Wrong PIN.
            RuleFor(v => v.CombinedOTP.Equals(v.EnteredPasscode)).NotEmpty().WithMessage("Wrong PIN");
        }
    }
}
