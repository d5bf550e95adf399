namespace SolveRio.Models.PinData
{
    /// <summary>
    /// Pairs a user ID and email with a PIN held as a string, so leading zeros are kept.
    /// </summary>
    public class UserPinData
    {
        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public long UserID { get; set; }
        /// <summary>
        /// Gets or sets the user pin.
        /// </summary>
        /// <value>The user pin.</value>
        public string UserPIN { get; set; }
        /// <summary>
        /// Gets or sets the user email.
        /// </summary>
        /// <value>The user email.</value>
        public string UserEmail { get; set; }
    }
}
