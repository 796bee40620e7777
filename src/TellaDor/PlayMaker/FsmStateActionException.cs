namespace TellaDor.PlayMaker
{
    using System;
    /// <summary>
    /// Represents errors that occur in JALTALORFsmStateAction.
    /// </summary>
    public class FsmStateActionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the BaseActions.FsmStateActionException class.
        /// </summary>
        /// <param name="message">Message</param>
        public FsmStateActionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the BaseActions.FsmStateActionException class.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="innerException">Inner exception</param>
        public FsmStateActionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
