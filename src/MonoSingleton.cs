using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
    private static T m_Instance;

    protected MonoSingleton() {
    }

    public static T Instance {
        get {
            // Unity's overloaded null check also treats a destroyed object as null, so a fresh
            // lookup happens after destruction.
            if( m_Instance == null ) {
                m_Instance = FindObjectOfType( typeof( T ) ) as T;
                if( m_Instance == null ) {
                    Debug.LogWarning( "No instance of " + typeof( T ) + ", a temporary one is created." );
                    // Fallback object is named "_" plus the type name and gets T added as a
                    // component.
                    m_Instance = new GameObject( "_" + typeof( T ), typeof( T ) ).GetComponent<T>();
                    if( m_Instance == null ) {
                        Debug.LogError( "Problem during the creation of " + typeof( T ) );
                    }
                }
            }
            return m_Instance;
        }
    }

    private void Awake() {
        // The first Awake, or that of the instance a lookup already stored, claims the slot and
        // runs Init; later duplicates neither replace it nor run Init.
        if( m_Instance == null || m_Instance == this ) {
            m_Instance = this as T;
            m_Instance.Init();
        }
    }

    public virtual void Init() {
    }

    private void OnApplicationQuit() {
        // Clearing on quit stops Instance from returning an object Unity is tearing down.
        m_Instance = null;
    }
}
