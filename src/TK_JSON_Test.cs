using UnityEngine;
/// <summary>
/// Testing JSON savespace within application.
/// </summary>
public class TK_JSON_Test : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
    {
        TestPostFile();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void TestPostFile()
    {
    }
}

/// <summary>
/// Dummy Blob for testing purpose.
/// </summary>
[System.Serializable]
public class TestBlob
{
    public string name = "testing";
}
