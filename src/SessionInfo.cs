/// <summary>
/// Holds one session's date, hour, student name, scenery and vehicle as strings, each settable only
/// through a constructor, with RowIndex left publicly settable. The parameterless constructor fills
/// those five fields with the "-" placeholder. Both it and the five-argument constructor leave
/// SessionId as an empty string, so only the six-argument form sets an identifier. Note that the
/// constructors take scenery before vehicle.
/// </summary>
public class SessionInfo
{
    public const string EmptyValue = "-";

    public SessionInfo() : this(EmptyValue, EmptyValue, EmptyValue, EmptyValue, EmptyValue) { }

    public SessionInfo(string date, string hour, string studentName, string scenery, string vehicle)
    {
        this.SessionId = string.Empty;
        this.Date = date;
        this.Hour = hour;
        this.StudentName = studentName;
        this.Vehicle = vehicle;
        this.Scenery = scenery;
    }
    public SessionInfo(string sid, string date, string hour, string studentName, string scenery, string vehicle)
    {
        this.SessionId = sid;
        this.Date = date;
        this.Hour = hour;
        this.StudentName = studentName;
        this.Vehicle = vehicle;
        this.Scenery = scenery;
    }
    
    public string SessionId { get; private set; }
    public string Date { get; private set; }
    public string Hour { get; private set; }
    public string StudentName { get; private set; }
    public string Scenery { get; private set; }
    public string Vehicle { get; private set; }
    public int RowIndex { get; set; }
}
