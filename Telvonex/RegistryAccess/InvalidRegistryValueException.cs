using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Telvonex.RegistryAccess
{
    /// <summary>
    /// This exception is thrown by the <see cref="RegistryAccessor.GetString"/>, <see cref="RegistryAccessor.GetInteger"/> and <see cref="RegistryAccessor.GetBoolean"/>.
    /// </summary>
    [Serializable]
    public class InvalidRegistryValueException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidRegistryValueException"/> class.
        /// </summary>
        public InvalidRegistryValueException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidRegistryValueException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public InvalidRegistryValueException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidRegistryValueException"/> class with a specified error message and a reference to the 
        /// inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.</param>
        public InvalidRegistryValueException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidRegistryValueException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected InvalidRegistryValueException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
