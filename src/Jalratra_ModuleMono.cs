/*
 * Base for persistent singleton modules keyed by their own type T. The first instance to Awake
 * becomes Instance, survives scene loads and runs Initialize; any later copy destroys its
 * GameObject. Linkage runs in Start, after every Awake, and WindowOnGUI draws only while
 * displayOnGUI is set. Log keeps the five newest messages as a text feed, newest first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Jalratra_ModuleMono<T> : MonoBehaviour where T : class
{
	//sample text:

	//OVERVIEW : Short description of what your module do.

	//DETAILS  : Details of what your module do and how its works. dont forget to write how to use it. explain the public method.

	//COLLABORATE : list of your dependencies. JalratraMainpulator(Level Type) For example. 
        
	//How to use : 
	// 1. assign resourcesPath.cs 
	// 2. move module class to Modules_GO folder and make it a prefab and update resourcesPath to the prefab directory.
	// 3. setup link

	private const int MAX_LOG_FEED=5;
	private List<string> logFeedList=new List<string>();
	private string logFeedString=string.Empty;
	public bool displayOnGUI=true;

	private static int logCount=0;
	/// <summary>
	/// Each line is prefixed with a counter and the first eight characters of T's full name (all of a
	/// shorter one). The counter is static in a generic class, so each T counts separately.
	/// </summary>
	protected void Log(string text)
	{
		text=string.Format("{0} {1} : {2}", logCount, typeof(T).ToString().Substring(0,Mathf.Min(8,typeof(T).ToString().Length)), text);
		logCount++;
		logFeedList.Add(text);
		if(logFeedList.Count>MAX_LOG_FEED)
		{
			logFeedList.RemoveAt(0);
		}
		logFeedString=string.Empty;
		// The feed is rebuilt from the end so the newest line comes first.
		for(int i=logFeedList.Count-1;i>=0;i--)
		{
			logFeedString = logFeedString+logFeedList[i]+"\n";
		}
		
		Debug.Log(text);
	}
	
	public string GetLogFeedString()
	{
		return logFeedString;
	}
	//overload Log;

	protected void Log()
	{
		Log("Log");
	}
	
	protected void Log(int num)
	{
		Log(num.ToString());
	}
	protected void Log(float num)
	{
		Log(num.ToString());
	}
	protected void Log(bool _value)
	{
		Log(_value ? "TRUE" : "FALSE");
	}
	
	//Singleton
	private static T _instance;
	public static T Instance
	{
		get
		{
			
			// Stays null until some instance has woken.
			return _instance;
		}
		
	}
	
	protected static T InternalCallInstance
	{
		get
		{
			if (_instance == null) RequestInstance();
			return _instance;
		}
	}

	private static void RequestInstance()
	{
        // Instantiating the loaded prefab runs its Awake, which also stores the instance.
        GameObject moduleObject=Instantiate(Resources.Load(resourcesPath)) as GameObject;
        _instance = moduleObject.GetComponent(typeof(T)) as T;
	}

	protected static string resourcesPath;

	public void Call()
	{
		
	}
	
	protected virtual void Initialize()
	{
		
	}
	
	protected virtual void Linkage()
	{
		
	}
	
	public virtual void Setup()
	{
		
	}

	public virtual void Reset()
	{

	}
	protected virtual void WindowOnGUI()
	{
		
	}
	
	
	private void Awake()
	{
		if (_instance!=null) 
		{
			Destroy(this.gameObject);
			return;
		}
		_instance=this as T;
		DontDestroyOnLoad(this.gameObject);
		Initialize();
	}
	
	private void Start()
	{
		Linkage();
	}
	
	private void OnGUI()
	{
		if(displayOnGUI)
		{
			WindowOnGUI();
		}
	}
	
}
