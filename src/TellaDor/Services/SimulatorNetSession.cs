/*
 * Holds what is known about one simulator session: its address, port, student, status and serial
 * number, plus a row index and last timestamp that callers set.
 */
namespace TellaDor.Services {
	public class SimulatorNetSession {
		/// <summary>
		/// Without a student argument, a new BaseStudent is supplied so Student does not start out
		/// null.
		/// </summary>
		public SimulatorNetSession(string address, string port, string status, string serialNumber)
			: this(address, port, new BaseStudent(), status, serialNumber) {
		}

		public SimulatorNetSession(string address, string port, IStudent student, string status, string serialNumber) {
			Address = address;
			Port = port;
			Student = student;
			Status = status;
			SerialNumber = serialNumber;
		}
		
		public string Address { get; set; }
		
		public string Port { get; set; }
		
		public IStudent Student { get; set; }
		
		public string Status { get; set; }
		
		public string SerialNumber { get; set; }
		
		public int RowIndex { get; set; }

		public float LastTimeStamp = 0;

		public override string ToString()
		{
			// Status, serial number, row index and timestamp are left out of this text.
			return string.Format("[SimulatorNetSession: Address={0}:{1}, Student={2}]", Address, Port, Student);
		}
	}
}
