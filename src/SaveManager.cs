/*
 * Declares the save, load and delete operations a storage backend must offer and hands out one
 * shared instance. GetInstance creates a SaveManagerLocal on first use and returns that same
 * object afterwards.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using Ralrenix;

public abstract class SaveManager
{
	private const string MANAGERNAME = "SaveManager";
	private static SaveManager _INSTANCE;
    private static GameObject managerObject = null;
    /// <summary>
    /// Finds or creates one scene object named SaveManager and keeps it across scene loads; the
    /// result is cached after the first call.
    /// </summary>
    protected static GameObject GetManagerContainer()
    {
        if (managerObject != null)
            return managerObject;

        managerObject = GameObject.Find(MANAGERNAME);
        if (managerObject == null)
            managerObject = new GameObject(MANAGERNAME);

        Object.DontDestroyOnLoad(managerObject);
        return managerObject;
    }

	public abstract void Save<T>(T classInstance, string fileName, string fileExtension = "dat") where T : class;
	public abstract T Load<T>(string fileName, string fileExtension = "dat") where T:class;
	public abstract void Delete<T>(string fileName, string fileExtension = "dat") where T:class;


	public static SaveManager GetInstance()
	{
		if (_INSTANCE != null)
			return _INSTANCE;

		_INSTANCE = new SaveManagerLocal(false);

		return _INSTANCE;
	}
}
