/*
 * Stores objects as binary files under Unity's persistent data folder, one file per name, with
 * BinaryFormatter converting in both directions. Each call builds the path as
 * folder/fileName.fileExtension, with dat as the default extension.
 */
using UnityEngine;
using Ralrenix;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class SaveManagerLocal : SaveManager
{
	private string _persistentPath = string.Empty;

	public SaveManagerLocal(bool _useTemporyLocalPath)
	{
        if (_useTemporyLocalPath)
        {
            _persistentPath = Application.temporaryCachePath;
        }
        else
        {
            _persistentPath = Application.persistentDataPath;
        }
        
        _persistentPath = Application.persistentDataPath;
    }
	/// <summary>
	/// Null instances are skipped; File.Create replaces any earlier file of the same name, so each
	/// save is a full overwrite.
	/// </summary>
	public override void Save<T>(T classInstance, string fileName, string fileExtension = "dat")
    {
        if (classInstance == null)
            return;
	    
		BinaryFormatter _bf = new BinaryFormatter();
		
		FileStream _file = File.Create(_persistentPath + "/" + fileName  + "."+ fileExtension);
		_bf.Serialize(_file, classInstance);
		_file.Close();
	}

	/// <summary>
	/// A missing file yields null rather than an error; a file holding another type makes the cast
	/// throw.
	/// </summary>
	public override T Load<T>(string fileName, string fileExtension = "dat")
    {
        string path = _persistentPath + "/" + fileName + "." + fileExtension;

        if (!File.Exists(path)) {
            return default(T);
        }

		BinaryFormatter _bf = new BinaryFormatter();
        FileStream _file = File.Open(path, FileMode.Open); //Load
		
		T _container = default(T);
		_container = (T)_bf.Deserialize(_file);
		_file.Close();
		
		return _container;
    }

	/// <summary>
	/// Deleting a file that does not exist does nothing.
	/// </summary>
	public override void Delete<T>(string fileName, string fileExtension = "dat")
    {
        string path = _persistentPath + "/" + fileName + "." + fileExtension;

        if (!File.Exists(path))
        {
            return;
        }

        File.Delete(path);
    }
}
