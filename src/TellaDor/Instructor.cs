/*
 * Describes an instructor record serialized to XML under BASE_INSTRUCTOR, with a name, an id, a
 * photo string and three fingerprint encodings. It also defines a subclass with no additions and a
 * factory. The factory ignores the product it receives and returns the instructor object held by
 * the configuration's product model.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor
{
    [XmlRoot("BASE_INSTRUCTOR")]
    public class BaseInstructor : IInstructor, IFingerPrintInfo
    {
        private const int pictureSize = 320 * 240 * 4;
        
        public BaseInstructor()
        {
        }

        [XmlElement("INSTRUCTOR_NAME")]
        public string Name { get; set; }

        [XmlElement("INSTRUCTOR_ID")]
        public string ID { get; set; }

        /// <summary>
        /// Always yields null and discards any assignment, so the null write in Reset has no
        /// effect.
        /// </summary>
        public UnityEngine.Texture2D _Photo
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Serialized under the STUDENT_PHOTO element name, so instructor XML must carry the photo
        /// under that name.
        /// </summary>
        [XmlElement("STUDENT_PHOTO")]
        public string Photo { get; set; }

        [XmlElement("INSTRUCTOR_FINGERPRINT_TEXTFIR")]
        public string FingerprintTextFIR { get; set; } //FIR text version

        [XmlElement("INSTRUCTOR_FINGERPRINT_BASE64JPG")]
        public string FingerprintBase64JPG { get; set; } //Fingerprint image encoded in base64 as jpg

        [XmlElement("INSTRUCTOR_FINGERPRINT_BASE64WSQ")]
        public string FingerprintBase64WSQ { get; set; } //Fingerprint image encoded in base64 as wsq

        public virtual void Reset()
        {
            FingerprintTextFIR = string.Empty;
            FingerprintBase64WSQ = string.Empty;
            FingerprintBase64JPG = string.Empty;
            ID = string.Empty;
            _Photo = null;
            Photo = string.Empty;
            Name = string.Empty;
        }
    }

    public class ProSautoInstructor : BaseInstructor
    {
        public ProSautoInstructor()
        {
        }
    }

    public class InstructorFactory
    {
        protected Configuration.IConfiguration configuration;

        public InstructorFactory(Configuration.IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Returns whatever the configuration's product model exposes as InstructorProfileType; the
        /// product argument is not read.
        /// </summary>
        public IInstructor CreateInstructor(IProduct product)
        {
                return configuration.ProductModel.InstructorProfileType;
        }
    }
}
