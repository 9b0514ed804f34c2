namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    /// <summary>
    /// Authentication result.
    /// </summary>
    public class AuthenticationResult
    {
        /// <summary>
        /// The success.
        /// </summary>
        private readonly bool _success;

        /// <summary>
        /// The gdpr approved.
        /// </summary>
        private readonly bool _gdprApproved;

        /// <summary>
        /// The type of the error.
        /// </summary>
        private readonly AuthenticationErrorType _errorType;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SyraRix.ThinkIterateDeliver.Mobile.Core.Security.AuthenticationResult"/> class.
        /// </summary>
        /// <param name="success">If set to <c>true</c> success.</param>
        /// <param name="gdprApproved">If set to <c>true</c> GDPR approved.</param>
        public AuthenticationResult(bool success, bool gdprApproved)
        {
            _success = success;
            _gdprApproved = gdprApproved;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SyraRix.ThinkIterateDeliver.Mobile.Core.Security.AuthenticationResult"/> class.
        /// </summary>
        /// <param name="errorType">Error type.</param>
        public AuthenticationResult(AuthenticationErrorType errorType)
        {
            _success = false;
            _errorType = errorType;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:SyraRix.ThinkIterateDeliver.Mobile.Core.Security.AuthenticationResult"/> success.
        /// </summary>
        /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
        public bool Success => _success;

        /// <summary>
        /// Gets the user message.
        /// </summary>
        /// <value>The user message.</value>
        public string UserMessage => GetUserMessage();

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:SyraRix.ThinkIterateDeliver.Mobile.Core.Security.AuthenticationResult"/> GDPR approved.
        /// </summary>
        /// <value><c>true</c> if GDPR approved; otherwise, <c>false</c>.</value>
        public bool GdprApproved => _gdprApproved;

        /// <summary>
        /// Gets the user message.
        /// </summary>
        /// <returns>The user message.</returns>
        private string GetUserMessage()
        {
            switch (_errorType)
            {
                case AuthenticationErrorType.InvalidCredentials:
                    return "The email address or password is incorrect.";
                case AuthenticationErrorType.NoPermission:
                    return "Sorry, you do not have permissions.";
                case AuthenticationErrorType.NoAccount:
                    return "Looks like your profile is not set up yet. Please contact your administrator.";
                case AuthenticationErrorType.UserExists:
                    return "Account with such email is already registered. Try using another sign in method.";
                default:
                    return "Temporarily down for maintenance.";
            }
        }
    }
}
