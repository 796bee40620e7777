// Stand-in for Unity's UnityEngine.ScriptableObject: a data object outside the scene; CreateInstance
// prepares its serialised fields and runs Awake then OnEnable; Destroy runs OnDisable then OnDestroy.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool m_Awoken;
        internal bool m_Live;

        public ScriptableObject() { }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateUninitialised(type);
            Serializer.InitialiseDefaults(so);
            Lifecycle.AwakeScriptableObject(so);
            return so;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            Type type = TypeResolver.Find(className);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
                return null;
            }
            return CreateInstance(type);
        }

        /// <summary>Creates the instance without running its messages (the loader and Instantiate fill fields first).</summary>
        internal static ScriptableObject CreateUninitialised(Type type)
        {
            if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException("Cannot create an instance of " + type.FullName);
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
