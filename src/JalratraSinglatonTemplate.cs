/*
 * Lazy singleton for plain classes: the first read of shared builds a T with its parameterless
 * constructor, and every later read returns that same object.
 */
using UnityEngine;

//Singleton Template

public class JalratraSinglatonTemplate<T> where T : class, new()
{
    protected static T _instance;

    public JalratraSinglatonTemplate () 
	{

	}

	public static T shared
	{
		get
		{
			if (_instance == null)
			{
				_instance = new T();
            }
			return _instance;
		
		}

	}
}
