using System;
namespace EvteTo.net.RBDAutomation.Types
{
    /// <summary>
    /// Wraps any exception for the console layer. Only the message is kept, so the inner exception
    /// and its stack trace are lost.
    /// </summary>
    public class DeployAutomationError : System.Exception
    {
        /// <summary>
        /// Creates a new <c>DeployAutomationError</c> instance using the specified message.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public DeployAutomationError(String message)
            : base(message)
        {

        }
        /// <summary>
        /// Creates a new <c>DeployAutomationError</c> instance using the specified base
        /// exception.
        /// </summary>
        /// <param name="ex">The base exception.</param>
        public DeployAutomationError(Exception ex)
            : base(ex.Message)
        {
        }
    }
}
