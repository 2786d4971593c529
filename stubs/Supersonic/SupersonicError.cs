// Stand-in for the Supersonic SDK's error: a code and a description.
public class SupersonicError
{
	private readonly int m_code;
	private readonly string m_description;

	public SupersonicError(int code, string description)
	{
		m_code = code;
		m_description = description;
	}

	public int getCode()
	{
		return m_code;
	}

	public string getDescription()
	{
		return m_description;
	}

	public override string ToString()
	{
		return m_code + " : " + m_description;
	}
}
