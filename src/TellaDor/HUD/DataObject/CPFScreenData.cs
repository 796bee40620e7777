/*
 * Carries a CPF read event name and a string container name from the constructor, plus an
 * IsStudent flag that defaults to false.
 */
namespace TellaDor.HUD.DataObject {
    public class CPFScreenData:ScreenData {
        public CPFScreenData(string cpfReadFsmEventName, string cpfStringContainer) {
            CpfReadFsmEventName = cpfReadFsmEventName;
            CpfStringContainer = cpfStringContainer;
        }

        public string CpfReadFsmEventName { get; set; }
        public string CpfStringContainer { get; set; }
        public bool IsStudent;


    }
}
