/*
 * Builds the exception for a Rewired action that cannot be found, passing fixed group 20, code 1
 * and a message naming the action to SMKException.
 */
using System;

namespace TellaDor.Exceptions
{
    public class InputActionException : SMKException
    {
        /// <summary>
        /// The parameter is only the action name; the surrounding text is added here.
        /// </summary>
        public InputActionException(string message)
            : base(Group(), Code(), ExceptionMessage(message))
        {
        }

        private static string ExceptionMessage(string actionName)
        {
            return "Action: " + actionName + " could not be found. Make sure the action is defined in Rewired and asigned to a map. Check spelling and whether the action is button or axis";
        }

        private static int Group()
        {
            return 20;
        }

        private static int Code()
        {
            return 1;
        }
    }
}
