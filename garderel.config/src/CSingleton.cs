/*
 * Registers the first constructed instance of each subclass as Instance; constructing a second one
 * throws until Destroy clears it.
 */
using System;

public abstract class CSingleton<T> where T : CSingleton<T>
{
	public CSingleton()
	{
		if(Instance == null)
		{
			Instance = (T)this;
		}
		else
		{
			throw new Exception("Can't be create twice!");
		}
	}
	public void Destroy()
	{
		Instance = null;
	}
	public static T Instance { get; private set; }
	public static T Inst()
	{
		return Instance;
	}
}
