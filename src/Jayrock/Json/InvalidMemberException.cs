namespace Jayrock.Json {

    #region Imports

    using System;
    using System.Runtime.Serialization;

    #endregion

    /// <summary>
    /// The exception that is thrown when an attempt is made to access a 
    /// non-existent member in a <see cref="JsonObject"/> object.
    /// </summary>

    [ Serializable ]
    public class InvalidMemberException : ApplicationException {
        
        /// <summary>
        /// Fallback text passed to Mask.NullString together with the caller's message.
        /// </summary>
        private const string _defaultMessage = "No element exists at the specified index.";

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InvalidMemberException"/> class.
        /// </summary>

        public InvalidMemberException() :
            this(null) { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InvalidMemberException"/> class with a specified
        /// error message.
        /// </summary>

        public InvalidMemberException(string message) :
            base(Mask.NullString(message, _defaultMessage)) {}

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InvalidMemberException"/> class with a specified
        /// error message and a reference to the inner exception that is 
        /// the cause of this exception.
        /// </summary>

        public InvalidMemberException(string message, Exception innerException) : 
            base(Mask.NullString(message, _defaultMessage), innerException) {}

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InvalidMemberException"/> class with serialized data.
        /// </summary>

        protected InvalidMemberException(
            SerializationInfo info, StreamingContext context) :
            base(info, context) {}
    }
}
