/*
 * Defines FluentValidation rules for a KYC personal-details model covering first and last name,
 * birth date and nationality, with each check as a separate rule that reports its own message. Two
 * checks compare against values read from the model passed to the constructor.
 */
using FluentValidation;
using System;
using System.Text.RegularExpressions;
using SolveRio.ViewModels.KYC;
namespace SolveRio.Validator.KYC
{
    public class PersonalDetailValidator : BaseValidator<PersonalDetailViewModel>
    {
        public PersonalDetailValidator(PersonalDetailViewModel personalDetailViewModel)
        {
            // Each RuleFor is a separate rule, so an empty first name fails both NotEmpty and
            // Length(3, 30) and yields two messages; Length counts characters.
            RuleFor(v => v.FirstName).NotNull().WithMessage("Please Enter Your First Name");
            RuleFor(v => v.FirstName).NotEmpty().WithMessage("Please Enter Your First Name");
            RuleFor(v => v.FirstName).Length(3, 30).WithMessage("First Name Should Be Between 3 to 30 Letters Only");


            RuleFor(v => v.LastName).NotNull().WithMessage("Please Enter Your Last Name");
            RuleFor(v => v.LastName).NotEmpty().WithMessage("Please Enter Your Last Name");
            RuleFor(v => v.LastName).Length(3, 30).WithMessage("Last Name Should Be Between 3 to 30 Letters Only");


            RuleFor(v => v.Dob).NotNull().WithMessage("Please Enter Your Birth Date");
            RuleFor(v => v.Dob).NotEmpty().WithMessage("Please Enter Your Birth Date");
            RuleFor(v => v.Dob).Must(BeAValidDate).WithMessage("Please Enter A Valid Birth Date");


            RuleFor(v => v.SelectedNationality).NotNull().WithMessage("Please Select Your Nationality");
            RuleFor(v => v.SelectedNationality).NotEmpty().WithMessage("Please Select Your Nationality");

            // Compared against SelectDateLabel as read at construction, so a Dob still equal to
            // that value fails.
            RuleFor(v => v.Dob).NotEqual(personalDetailViewModel.SelectDateLabel).WithMessage("Please Enter A Valid Birth Date");
            // Evaluated once when the validator is built, so the Nationality rule is registered
            // only if SelectedNationality was non-null then.
            if (personalDetailViewModel.SelectedNationality is { })
            {
                try
                {
                    RuleFor(v => v.SelectedNationality.Nationality).NotEqual(personalDetailViewModel.SelectNationality).WithMessage("Please Select Your Nationality");

                }
                catch (Exception e)
                {
                }
            }


        }

        private bool Including(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var regex = new Regex(@"^[0-9]$");
                var match = regex.Match(name);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Null fails; any other value passes unless it equals default(DateTime).
        /// </summary>
        private bool BeAValidDate(object arg)
        {
            if (arg is { })
            {
                return !arg.Equals(new DateTime());
            }
            return false;
        }
    }
}
