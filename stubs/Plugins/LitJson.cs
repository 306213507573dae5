// Stand-in for LitJson: JsonMapper.ToJson and JsonData as AES256 uses them; System.Text.Json does the work.
using System.Text.Json;

namespace LitJson
{
	public class JsonData
	{
		readonly string m_Value;

		JsonData(string value)
		{
			m_Value = value;
		}

		public static implicit operator JsonData(string value)
		{
			return new JsonData(value);
		}

		public override string ToString()
		{
			return m_Value;
		}
	}

	public static class JsonMapper
	{
		public static string ToJson(object obj)
		{
			return JsonSerializer.Serialize(obj);
		}
	}
}
