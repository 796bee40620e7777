using System;

namespace TellaDor.Exceptions
{
    /// <summary>
    /// Generix exception class with a group and a code to let us identify the location of the error
    /// </summary>
    public class SMKException : Exception
    {
        public int group;
        public string code;

        /// <summary>
        /// An integer code is stored as its decimal string, so code 7 and code "7" give the same
        /// FullErrorCode.
        /// </summary>
        public SMKException(int group, int code, string message): base(message)
        {
            this.group = group;
            this.code = code.ToString();
        }

        public SMKException(int group, string code, string message) : base(message)
        {
            this.group = group;
            this.code = code;
        }

        public string FullErrorCode
        {
            // Uses the same "group_code" form as the ErrorResolver keys, e.g. group 36 and code
            // "3" give "36_3".
            get { return group + "_" + code; }
        }
    }





    /// <summary>
    /// Generica excepción en la carga de una clase en el factory
    /// </summary>
    public class ClassDefNotFoundException : Exception
    {

        protected string id = null;

        public ClassDefNotFoundException(string classId)
        {
            id = classId;
        }

        /// <summary>
        /// The message is rebuilt from the id on every read. The base constructor receives no
        /// message.
        /// </summary>
        public override string Message
        {
            get { return "Clase [" + id + "] no encontrada o vacia"; }
        }
    }

    /// <summary>
    /// Excepción en la carga de una infracción del exercise 
    /// </summary>
    public class InfractionIdNotValidException : ClassDefNotFoundException
    {

        /// <summary>
        /// Subclasses reuse the stored id and replace only the message text.
        /// </summary>
        public InfractionIdNotValidException(string infractionId) : base(infractionId) { }

        public override string Message
        {
            get { return "Infraction Id [" + id + "] no valido"; }
        }
    }

    /// <summary>
    /// Excepción al volver a instanciar un id que ya existía
    /// </summary>
    public class DuplicatedExerciseInfractionException : ClassDefNotFoundException
    {

        public DuplicatedExerciseInfractionException(string infractionId) : base(infractionId) { }

        public override string Message
        {
            get { return "Infraction Id [" + id + "] ya esta definida"; }
        }
    }
}
