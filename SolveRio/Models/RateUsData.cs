using System;
using Newtonsoft.Json;
using SolveRio.Utility;
using MvvmCross.ViewModels;

namespace SolveRio.Models
{
    /// <summary>
    /// Rate-us prompt state as three independent flags plus a time. Nothing here keeps the flags
    /// mutually exclusive, and SavedTime stays DateTime.MinValue until it is set.
    /// </summary>
    public class RateUsData
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is notify later.
        /// </summary>
        /// <value><c>true</c> if this instance is notify later; otherwise, <c>false</c>.</value>
        public bool IsNotifyLater { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is rate us done.
        /// </summary>
        /// <value><c>true</c> if this instance is rate us done; otherwise, <c>false</c>.</value>
        public bool IsRateUsDone { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is no thanks.
        /// </summary>
        /// <value><c>true</c> if this instance is no thanks; otherwise, <c>false</c>.</value>
        public bool IsNoThanks { get; set; }
        /// <summary>
        /// Gets or sets the saved time.
        /// </summary>
        /// <value>The saved time.</value>
        public DateTime SavedTime { get; set; }
    }
}
