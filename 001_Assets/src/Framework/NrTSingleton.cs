/*
 * Lazily creates one shared T on the first Instance read and returns that same object on every
 * later read.
 */
using System;

/////////////////////////////////////////////////////////////////////////// class : NrTSingleton
public class NrTSingleton<T> where T : class
{
    static T s_instance = null;

    public static T Instance
    {
        get
        {
            if (null == s_instance)
            {
                // Passing true lets a private or protected parameterless constructor of T be used.
                s_instance = (T)Activator.CreateInstance(typeof(T), true);
            }
            return s_instance;
        }
    }
}
