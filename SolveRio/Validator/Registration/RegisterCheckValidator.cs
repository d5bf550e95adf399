/*
 * Registration check validator that adds no rules; its constructor receives the view model and
 * does nothing with it.
 */
using FluentValidation;
using SolveRio.Properties;
using SolveRio.ViewModels.Registration;

namespace SolveRio.Validator.Registration
{
    public class RegisterCheckValidator : BaseValidator<RegisterCheckViewModel>
    {
        public RegisterCheckValidator(RegisterCheckViewModel registerCheckViewModel)
        {
        }
    }
}
