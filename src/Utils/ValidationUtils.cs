using System.Reflection;

namespace Utils
{
    public static class ValidationUtils
    {
        /// <summary>
        /// Checks the [NotNull] fields of the object, public or not. Engine objects count as null
        /// once destroyed. Each null field adds a line naming it to message; a null object is
        /// reported as such.
        /// </summary>
        public static bool AreThereNullFields(object obj, out string message)
        {
            message = string.Empty;
            if (obj == null)
            {
                message = "\n - The object to check is null";
                return true;
            }

            bool nullFields = false;
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (FieldInfo field in fields)
            {
                if (field.IsDefined(typeof(NotNullAttribute), true) && IsNull(field.GetValue(obj)))
                {
                    message += "\n - " + obj.GetType().Name + "." + field.Name + " is null";
                    nullFields = true;
                }
            }
            return nullFields;
        }

        private static bool IsNull(object value)
        {
            return value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null);
        }
    }
}
