/*
 * Reads, writes and lists fields and finds or invokes methods through reflection, mostly on
 * non-public instance members looked up by name on the object's runtime type. The field getters
 * and setter turn lookup failures into default values or false, logging some of them; the listing
 * methods differ in how they match field types and which binding flags they use. Method lookups
 * return null when nothing matches.
 */
using UnityEngine;
using System.Reflection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ReflectionUtils {

    /// <summary>
    /// An unknown field name gives a null FieldInfo, and a null fromObj fails earlier; both raise
    /// NullReferenceException and quietly return default(T).
    /// </summary>
    public static T GetPrivateField<T>(string fieldName, object fromObj, bool showWarning = false)
    {
        try
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            string debugName = fromObj.GetType().Name;
            if (showWarning)
            {
                UnityEngine.Debug.LogWarning("Getting private field: " + fieldName + " from: " + debugName);
            }
            var fieldInfo = fromObj.GetType().GetField(fieldName, flags);
            var value = fieldInfo.GetValue(fromObj);
            return (T)value;
        }
        catch (NullReferenceException )
        {
            return default(T);
        }
        catch (InvalidCastException e)
        {
            UnityEngine.Debug.LogError(e);
            return default(T);
        }
    }

    public static bool SetPrivateField<T>(string fieldName, object fromObj, T value, bool showWarning = false)
    {
        try
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            string debugName = fromObj.GetType().Name;
            if (showWarning)
            {
                UnityEngine.Debug.LogWarning("Setting private field: " + fieldName + " from: " + debugName + " to: " + value);
            }
            var fieldInfo = fromObj.GetType().GetField(fieldName, flags);
            fieldInfo.SetValue(fromObj, value);
            return true;
        }
        catch(Exception e)
        {
            UnityEngine.Debug.LogError(e);
            return false; 
        }
    }

    /// <summary>
    /// Returns T's own public static fields declared as exactly T, for example the static instances
    /// of a class that lists its values as fields of itself.
    /// </summary>
    public static List<T> GetAllPublicStaticFieldsInType<T>()
    {
        Type type = typeof(T);

        return type.GetFields()
            .Where(FieldIsOfType<T>)
            .Select(field => 
                (T)field.GetValue(null)
            ).ToList();
    }

	/// <summary>
	/// Unlike GetAllStaticFields, matching uses IsAssignableFrom, so fields typed as a subclass or
	/// implementer of T are included.
	/// </summary>
	public static List<T> GetAllFields<T>(object fromObj)
    {
		var bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy;
		Type searchType = typeof(T);
		List<T> fields = fromObj.GetType ().GetFields (bindingFlags)
			.Where (field => searchType.IsAssignableFrom(field.FieldType))
            .Select (field => 
				field.GetValue(fromObj))
				.Cast<T>().ToList ();
    	return fields;
	}

	/// <summary>
	/// Returns a deferred query; fields are filtered when the result is enumerated, not when this
	/// is called.
	/// </summary>
	public static IEnumerable<FieldInfo> GetAllFieldInfos<T>(object fromObj)
	{
		var bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		Type searchType = typeof(T);
		return fromObj.GetType ().GetFields (bindingFlags)
			.Where (field => searchType.IsAssignableFrom(field.FieldType));
	}

    /// <summary>
    /// Matches exact field type only and reads values with a null target, which static fields
    /// allow.
    /// </summary>
    public static List<T> GetAllStaticFields<T>(Type fromType)
    {
        BindingFlags publicStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        return fromType.GetFields(publicStatic)
            .Where(field => field.FieldType == typeof(T))
            .Select(field =>
                field.GetValue(null)
            ).Cast<T>().ToList();
    }

    private static bool FieldIsOfType<T>(FieldInfo field)
    {
        return field.FieldType == typeof(T) && field.IsPublic && field.IsStatic;
    } 

    public static MethodInfo GetPrivateMethod(object fromObj, string methodName) {
        return fromObj.GetType().GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance);
    }
    
    /// <summary>
    /// The types array selects one overload when several private methods share the name.
    /// </summary>
    public static MethodInfo GetPrivateMethod(object fromObj, string methodName, Type[] types) {
        return fromObj.GetType()
            .GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance, null,
                types, new ParameterModifier[0]);
    }
    
    /// <summary>
    /// Uses the name-only lookup, so a name with several overloads makes GetMethod throw
    /// AmbiguousMatchException; the result is cast to T.
    /// </summary>
    public static T InvokePrivateMethod<T>(object fromObject, string methodName, object[] parameters)
    {
        MethodInfo info = GetPrivateMethod(fromObject, methodName);
        return (T)info.Invoke(fromObject, parameters);
    }
    
}
