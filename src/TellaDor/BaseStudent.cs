using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor
{
    public class BaseStudent : IStudent, IFingerPrintInfo
    {
        /// <summary>
        /// 320 x 240 x 4 bytes = 307200.
        /// </summary>
        private const int pictureSize = 320 * 240 * 4;

        [XmlIgnore]
        private UnityEngine.Texture2D _PhotoTexture;
        [XmlIgnore]
        private string _Name;
        
        public BaseStudent()
        {
        }

        /// <summary>
        /// Student picture as Texture2D
        /// </summary>
        [XmlIgnore]
        public UnityEngine.Texture2D PhotoTexture
        {
            get { return _PhotoTexture; }
            set { _PhotoTexture = value; }
        }

        /// <summary>
        /// Student picture as base64 string png format
        /// </summary>
        [XmlElement("STUDENT_PICTURE")]
        public string Photo { get; set; }

        /// <summary>
        /// Student name
        /// </summary>
        [XmlElement("STUDENT_NAME")]
        public string Name
        {
            get
            {
                // An empty or null name reads back as "-", so after Reset Name returns "-", not
                // empty.
                if (string.IsNullOrEmpty(_Name))
                {
                    _Name = "-";
                }
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }  

        /// <summary>
        /// El sexo del estudiante
        /// </summary>
        [XmlIgnore]
        public GenderEnum Gender 
        {
            // Unknown or missing codes read as MALE.
            get
            {
                switch (GenderCode)
                {
                    case "0":
                        return GenderEnum.MALE;
                    case "1":
                        return GenderEnum.FEMALE;
                    default:
                        return GenderEnum.MALE;
                }
            }
            set
            {
                // Any value other than 0 or 1 is stored as "1", so such a value reads back as
                // FEMALE while the getter's fallback is MALE.
                switch ((int)value)
                {
                    case 0:
                        this.GenderCode = "0";
                        break;
                    case 1:
                        this.GenderCode = "1";
                        break;
                    default:
                        this.GenderCode = "1";
                        break;
                }
            }
        }

        /// <summary>
        /// Gender as code, used on XML serialization
        /// </summary>
        [XmlElement("STUDENT_GENDER")]
        public string GenderCode { get; set; }

        /// <summary>
        /// La edad del estudiante
        /// </summary>
        [XmlIgnore]
        public int Age
        {
            get
            {
                // A missing age is written back as "0" by the getter; a non-numeric AgeCode makes
                // int.Parse throw.
                if(string.IsNullOrEmpty(AgeCode))
                {
                    AgeCode = "0";
                }
                return int.Parse(AgeCode);
            }
            set
            {
                this.AgeCode = value.ToString();
            }
        } 

        /// <summary>
        /// Age as code, used on XML serialization
        /// </summary>
        [XmlElement("STUDENT_AGE")]
        public string AgeCode { get; set; }

        /// <summary>
        /// El Codigo Postal del estudiante. Solo el Codigo
        /// </summary>
        [XmlElement("STUDENT_POSTAL_CODE")]
        public string ZIP { get; set; }

        /// <summary>
        /// Fingerprint FIR - XML Form
        /// </summary>
        [XmlElement("STUDENT_FINGERPRINT_TEXTFIR")]
        public string FingerprintTextFIR { get; set; }

        /// <summary>
        /// Fingerprint in Base64 with JPG image codification
        /// </summary>
        [XmlElement("STUDENT_FINGERPRINT_BASE64JPG")]
        public string FingerprintBase64JPG { get; set; }

        /// <summary>
        /// Fingerprint in Base64 with WSQ image codification
        /// </summary>
        [XmlElement("STUDENT_FINGERPRINT_BASE64WSQ")]
        public string FingerprintBase64WSQ { get; set; }

        /// <summary>
        /// Documento de identidad del estudiante
        /// </summary>
        [XmlElement("ALUMN_CPF")]
        public string ID { get; set; }

        public virtual void Reset()
        {
            this.FingerprintTextFIR = string.Empty;
            this.FingerprintBase64WSQ = string.Empty;
            this.FingerprintBase64JPG = string.Empty;
            this.ID = string.Empty;
            this.Name = string.Empty;
            this.Age = 0;
            this.Gender = GenderEnum.MALE;
            this.ZIP = string.Empty;
            this.Photo = string.Empty;
            // Texture2D is a Unity object and must be destroyed explicitly to free its memory;
            // dropping the reference alone does not.
            if (PhotoTexture != null)
            {
                UnityEngine.GameObject.Destroy(PhotoTexture);
            }
            PhotoTexture = null;
        }

         public override string ToString()
        {
            // The photo string is replaced by a marker to keep large base64 out of logs;
            // fingerprint strings are printed in full.
            return string.Format ("[StudentProfile: Photo={0}, Name={1}, Gender={2}, Age={3}, ZIP={4}, FingerprintTextFIR={5}, FingerprintBase64JPG={6}, FingerprintBase64WSQ={7}, ID={8}]", string.IsNullOrEmpty(Photo)?"No Foto":"Truncated PNG", Name, Gender, Age, ZIP, FingerprintTextFIR, FingerprintBase64JPG, FingerprintBase64WSQ, ID);
        }
    }
}
