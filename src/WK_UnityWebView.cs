/*
 * Listens to the UniWebView on this object: a message with path close destroys the listed scene
 * objects and returns to the start screen, while closing the web view loads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WK_UnityWebView : MonoBehaviour {

    private UniWebView messageDelegate;

    [SerializeField]
    private GameObject[] sceneObjects;

	// Use this for initialization
	void Awake () {
        messageDelegate = GetComponent<UniWebView>();

    }

    void Start()
    {
        // Subscribing here relies on Awake having already fetched the web view.
        messageDelegate.OnReceivedMessage += OnReceivedMessage;
        messageDelegate.OnWebViewShouldClose += OnWebViewShouldClose;
        messageDelegate.ShowToolBar(true);
    }

    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        if(!message.path.Equals("close"))
        {
            return;
        }
        
        RemoveScene();
        CallExit();
    }

    private bool OnWebViewShouldClose(UniWebView webView)
    {
        SceneManager.LoadScene("MainMenu");

        // Returning true lets the web view close.
        return true;
    }

    private void RemoveScene()
    {
        foreach(GameObject o in sceneObjects)
        {
            Destroy(o);
        }
    }

    private void CallExit()
    {
        MainMenuManager.Instance.Click_StartScreen();
    }
}
