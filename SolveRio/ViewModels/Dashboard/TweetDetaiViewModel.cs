/*
 * Declares a view model with no members of its own beyond an empty parameterless constructor, so
 * all its behaviour comes from BaseViewModel.
 */
using MvvmCross.Commands;

namespace SolveRio.ViewModels.Dashboard
{
    /// <summary>
    /// Tweet detai view model.
    /// </summary>
    public class TweetDetaiViewModel : BaseViewModel
    {
        #region Public Properties

        #region Commands
        #endregion

        #endregion

        #region Constructors

        public TweetDetaiViewModel()
        {
        }

        #endregion

        #region Commands
        #endregion

        #region Methods

        #endregion
    }
}
