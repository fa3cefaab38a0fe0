/*
 * Base for a single static instance per derived type. Awake registers the first instance, and any
 * later one removes its component and throws.
 */
using UnityEngine;

public class Singelton<T> : MonoBehaviour where T : Singelton<T> {
    public static T instance { get; protected set; }

    void Awake()
    {
        if(instance != null && instance != this)
        {
            Destroy(this);
            throw new System.Exception("An instance of this already exists!");
            
        }
        // The cast relies on T being the deriving class, as the constraint requires.
        instance = (T)this;
    }
}
