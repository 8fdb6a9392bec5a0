using System;
using System.Text.Json;

// Text form of the saved data: JSON of the public fields.
namespace WWDataSerializer
{
	public static class DataSerializer
	{
		private static readonly JsonSerializerOptions ms_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			WriteIndented = true,
		};

		public static string Serialize(object obj)
		{
			return JsonSerializer.Serialize(obj, obj.GetType(), ms_Options);
		}

		public static object Deserialize(string text, Type type)
		{
			return JsonSerializer.Deserialize(text, type, ms_Options);
		}
	}
}
