// Stand-in for R2API's reflection helpers (R2API.Utils): not the real library. Only what the
// plug-in calls.
using System;
using System.Reflection;

namespace R2API.Utils
{
	public static class Reflection
	{
		public static T GetFieldValue<T>(this object instance, string fieldName) => (T)Field(instance, fieldName).GetValue(instance);

		public static void SetFieldValue<T>(this object instance, string fieldName, T value) => Field(instance, fieldName).SetValue(instance, value);

		private static FieldInfo Field(object instance, string fieldName)
		{
			return instance.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?? throw new MissingFieldException(instance.GetType().FullName, fieldName);
		}
	}
}
