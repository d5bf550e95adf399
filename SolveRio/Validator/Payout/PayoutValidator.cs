/*
 * Validates the Skrill email of a payout form, which must be present and shaped like an email
 * address.
 */
using FluentValidation;
using SolveRio.ViewModels.Payout;

namespace SolveRio.Validator.Payout
{
    public class PayoutValidator : BaseValidator<PayoutSkrillViewModel>
    {
        public PayoutValidator(PayoutSkrillViewModel payoutSkrillViewModel)
        {
            RuleFor(v => v.SkrillEmail).NotNull().WithMessage("Please Enter Your Email Address");
            RuleFor(v => v.SkrillEmail).NotEmpty().WithMessage("Please Enter Your Email Address");
            // No mode is passed, so the library's default email check applies.
            RuleFor(v => v.SkrillEmail).EmailAddress().WithMessage("Please Enter a Valid Email Address");
        }
    }
}
