using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs on a hidden object of its own that survives scene loads and is made again when destroyed.
/// Fades run in unscaled time, so they also work while the game is paused.
/// </summary>
public static class AutoFade
{
    public enum LoadingScreenType
    {
        NoScreen,
        StandardLoadingScreen
    }

    static readonly Color PredefinedColor = Color.white;

    static Runner runner;

    class Runner : MonoBehaviour
    {
        public Image quad;
    }

    static Runner Instance
    {
        get
        {
            if (runner == null)
            {
                GameObject go = new GameObject("AutoFade");
                go.hideFlags = HideFlags.HideInHierarchy;
                Object.DontDestroyOnLoad(go);
                go.AddComponent<Canvas>();
                runner = go.AddComponent<Runner>();
                GameObject quad = new GameObject("Quad");
                quad.transform.SetParent(go.transform, false);
                runner.quad = quad.AddComponent<Image>();
                runner.quad.raycastTarget = false;
                RectTransform rect = quad.GetComponent<RectTransform>();
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                quad.SetActive(false);
            }
            return runner;
        }
    }

    /// <summary>
    /// Fades to the predefined colour over fadeOutTime, shows the standard loading screen if asked,
    /// loads the scene (on top of the open ones when additive) and fades back over fadeInTime.
    /// </summary>
    public static void LoadScenePredefinedColorFade(string scene, float fadeOutTime, float fadeInTime, LoadingScreenType loadingScreen, bool additive = false)
    {
        Instance.StopAllCoroutines();
        Instance.StartCoroutine(LoadSceneCo(scene, fadeOutTime, fadeInTime, loadingScreen, additive));
    }

    static IEnumerator LoadSceneCo(string scene, float fadeOutTime, float fadeInTime, LoadingScreenType loadingScreen, bool additive)
    {
        yield return Instance.StartCoroutine(FadeQuad(0f, 1f, fadeOutTime, PredefinedColor));
        if (loadingScreen == LoadingScreenType.StandardLoadingScreen && LoadingScreen.instance != null)
        {
            LoadingScreen.instance.ActivateSimpleLoadingScreen(true);
        }
        SceneManager.LoadScene(scene, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        yield return null;
        yield return Instance.StartCoroutine(FadeQuad(1f, 0f, fadeInTime, PredefinedColor));
    }

    /// <summary>
    /// Shows the full-screen quad in color and fades its alpha from start to end over duration; a
    /// quad faded to 0 is hidden again.
    /// </summary>
    public static IEnumerator FadeQuad(float start, float end, float duration, Color color)
    {
        Image quad = Instance.quad;
        quad.gameObject.SetActive(true);
        for (float t = 0f; t < duration && quad != null; t += Time.unscaledDeltaTime)
        {
            color.a = Mathf.Lerp(start, end, t / duration);
            quad.color = color;
            yield return null;
        }
        if (quad != null)
        {
            color.a = end;
            quad.color = color;
            quad.gameObject.SetActive(end > 0f);
        }
    }
}
