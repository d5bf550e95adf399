/*
 * Generic FluentValidation base with no rules; T must have a parameterless constructor.
 */
using FluentValidation;
using SolveRio.Utility;
using SolveRio.ViewModels;

namespace SolveRio.Validator
    {
    public class BaseValidator<T> : AbstractValidator<T> where T : new()
    {

        public BaseValidator()
        {
        }
      
    }
}
