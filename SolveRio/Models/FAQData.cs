using MvvmCross.ViewModels;

namespace SolveRio.Models
{
    /// <summary>
    /// Derives from MvxViewModel, but its auto-properties raise no change notifications, so a
    /// change made after binding does not refresh the view.
    /// </summary>
    public class FAQData: MvxViewModel
    {
        /// <summary>
        /// Gets or sets the question.
        /// </summary>
        /// <value>The question.</value>
        public string Question { get; set; }
        /// <summary>
        /// Gets or sets the answer.
        /// </summary>
        /// <value>The answer.</value>
        public string Answer { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether <see cref="T:SolveRio.Models.FAQData"/> is for SVD.
        /// </summary>
        /// <value><c>true</c> if for SVD; otherwise, <c>false</c>.</value>
        public bool ISForSVD { get; set; }
    }
}
