/// <summary>
/// Hands out identity tokens from one static counter shared by every instance, so Create gives 0,
/// then 1, then 2; equality and hash code depend only on that number.
/// </summary>
public class NetworkMessageID {
	
	private static int idGenerator=0;
	private int id;
	
	
	private NetworkMessageID(int id){
		this.id = id;
	}
	
	private bool Equals(NetworkMessageID other)
	{
		return id == other.id;
	}
	
	public override bool Equals(object obj)
	{
		if (ReferenceEquals(null, obj)) return false;
		if (ReferenceEquals(this, obj)) return true;
		if (obj.GetType() != GetType()) return false;
		return Equals((NetworkMessageID) obj);
	}
	
	public override int GetHashCode()
	{
		return id;
	}
	
	public static NetworkMessageID Create(){
		return new NetworkMessageID(idGenerator++);
	}

}
