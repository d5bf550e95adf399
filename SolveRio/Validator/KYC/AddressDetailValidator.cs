/*
 * Requires street, postcode, city and a selected country to be both non-null and non-empty, with
 * each field's two checks sharing one message. One further rule depends on the view model passed
 * to the constructor.
 */
using System;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.ViewModels.KYC;

namespace SolveRio.Validator.KYC
{
    public class AddressDetailValidator : BaseValidator<AddressDetailViewModel>
    {
        public AddressDetailValidator(AddressDetailViewModel addressDetailViewModel)
        {
            RuleFor(v => v.StreetNumberFlat).NotNull().WithMessage("Please Enter Street, Number, Flat");
            RuleFor(v => v.StreetNumberFlat).NotEmpty().WithMessage("Please Enter Street, Number, Flat");

            RuleFor(v => v.Postcode).NotNull().WithMessage("Please Enter Postcode");
            RuleFor(v => v.Postcode).NotEmpty().WithMessage("Please Enter Postcode");

            RuleFor(v => v.City).NotNull().WithMessage("Please Enter City");
            RuleFor(v => v.City).NotEmpty().WithMessage("Please Enter City");

            RuleFor(v => v.SelectedCountry).NotNull().WithMessage("Please Select Your Country");
            RuleFor(v => v.SelectedCountry).NotEmpty().WithMessage("Please Select Your Country");



            // This is read once, when the validator is built: if no country is selected at that
            // moment, the rule below is never added, even if a country is chosen later.
            if (addressDetailViewModel.SelectedCountry != null)
            {
                try
                {
                    // SelectCountry is read now and fixed into the rule, so a chosen EnName equal
                    // to it fails. Any exception while adding the rule is dropped.
                    RuleFor(v => v.SelectedCountry.EnName).NotEqual(addressDetailViewModel.SelectCountry).WithMessage("Please Select Your Country");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
