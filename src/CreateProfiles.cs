/*
 * Draws three IMGUI buttons, also in edit mode, to drive the static Profile API. They load the
 * profiles after logging the persistent data path, create an account named "Test user", and log
 * the loaded profile's ID and name before saving it.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CreateProfiles : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 150, 20), "Load Accounts"))
        {
            Debug.Log(Application.persistentDataPath);
            Profile.LoadProfiles();
        }

        if (GUI.Button(new Rect(10, 40, 150, 20), "Create Account"))
        {
            Profile.CreateAccount("Test user");
        }

        if (GUI.Button(new Rect(10, 90, 150, 20), "ReadAccount 1"))
        {
            Profile.PlayerProfile loadedProfile = Profile.LoadedProfile;
            // Nothing is logged or saved until a profile has been loaded or created.
            if (loadedProfile != null)
            {
                Debug.Log(loadedProfile.PlayerID);
                Debug.Log(loadedProfile.PlayerName);
                Profile.Save();
            }
        }

    }
}
