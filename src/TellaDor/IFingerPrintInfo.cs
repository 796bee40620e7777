/*
 * Fingerprint data held as three strings: FIR text, plus JPG and WSQ base64.
 */
namespace TellaDor
{
    public interface IFingerPrintInfo
    {
        string FingerprintTextFIR { get; set; }

        string FingerprintBase64JPG { get; set; }

        string FingerprintBase64WSQ { get; set; }       
    }
}
