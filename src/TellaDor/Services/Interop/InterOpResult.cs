using System.Xml.Serialization;
using System;
using TellaDor.HUD;

namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Represents a result obtained after a interop method has been invoked.
    /// </summary>
    [XmlRootAttribute("result")]
    public class InterOpResult : IInterOpResult, IToPopupData
    {
        /// <summary>
        /// Result cache object,so it won't Instantiate a new PopUpData object every time.
        /// </summary>
        protected PopUpData cachedPopupData;

        /// <summary>
        /// Element and attribute names must match the XML returned by the call; renaming them
        /// breaks deserialization.
        /// </summary>
        [XmlElement("title")]
        protected string _Title;

        [XmlAttribute("returnCode")]
        protected int _ReturnCode;

        [XmlElement("message")]
        protected string _Message;

        [XmlAttribute("hasToInterrupt")]
        protected bool _HasToInterrupt;

        /// <summary>
        /// Exceptions cannot be XML-serialized, so this field is excluded.
        /// </summary>
        [XmlIgnoreAttribute]
        protected Exception _InnerException;
        /// <summary>
        /// Initializes a new instance of the <see cref="InterOpResult"/> class.
        /// </summary>
        public InterOpResult() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="InterOpResult"/> class.
        /// </summary>
        /// <param name="m_ReturnCode"></param>
        /// <param name="m_Message"></param>
        /// <param name="m_HasToInterrupt"></param>
        public InterOpResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt)
        {
            _ReturnCode = m_ReturnCode;
            _Message = m_Message;
            _HasToInterrupt = m_HasToInterrupt;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="InterOpResult"/> class.
        /// </summary>
        /// <param name="m_ReturnCode"></param>
        /// <param name="m_Message"></param>
        /// <param name="m_HasToInterrupt"></param>
        /// <param name="m_InnerException"></param>
        public InterOpResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException) : this(m_ReturnCode, m_Message, m_HasToInterrupt)
        {
            _InnerException = m_InnerException;
        }

        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        /// <summary>
        /// Gets the return code.
        /// </summary>
        public virtual int ReturnCode
        {
            get { return _ReturnCode; }
        }
        /// <summary>
        /// Gets a value indicating whether this call success.
        /// </summary>
        public virtual bool Success
        {
            // Success depends only on ErrorCode and ErrorGroup, not on ReturnCode. Both are 0
            // unless set, so a deserialized result counts as successful by default.
            get { return ErrorCode == 0 && ErrorGroup == 0; }
        }
        /// <summary>
        /// Gets the message.
        /// </summary>
        public virtual string Message
        {
            get { return _Message; }
        }
        /// <summary>
        /// Gets a value indicating whether a huge error affected the environment and float to interrupt.
        /// </summary>
        public virtual bool HasToInterrupt
        {
            get { return _HasToInterrupt; }
        }
        /// <summary>
        /// Gets the inner exception.
        /// </summary>
        public virtual Exception InnerException
        {
            get { return _InnerException; }
        }


        /// <summary>
        /// These three properties are not part of the XML and must be set in code after
        /// deserialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        /// <summary>
        /// Gets or sets the ErrorGroup
        /// </summary>
        public int ErrorGroup
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnore()]
        /// <summary>
        /// Gets or sets the ErrorCode
        /// </summary>
        public int ErrorCode
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnore()]
        /// <summary>
        /// Gets or sets the PayLoad
        /// </summary>
        public object PayLoad
        {
            get;
            set;
        }

        /// <summary>
        /// Transforms the data of this object into PopUpData.
        /// </summary>
        /// <returns></returns>
        public virtual PopUpData ToPopupData()
        {
            // The same cached instance is filled and returned on each call, so earlier callers see
            // later changes.
            if (cachedPopupData == null) cachedPopupData = UnityEngine.ScriptableObject.CreateInstance<PopUpData>();
            cachedPopupData.title = _Title;
            cachedPopupData.message = _Message;
            // Results that require interruption offer a retry button instead of OK.
            cachedPopupData.buttons = _HasToInterrupt ? PopUpButtonType.RETRY_BUTTON : PopUpButtonType.OK_BUTTON;
            return cachedPopupData;
        }
    }
}
