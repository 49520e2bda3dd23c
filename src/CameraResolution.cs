/*
 * Letterboxes or pillarboxes the main camera so the visible area keeps a fixed aspect ratio of
 * 1.8777778. A single instance survives scene loads. It checks the screen size every frame and
 * recomputes the viewport only when the size has changed. After each scene load it picks up the
 * new main camera and forces a recompute.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraResolution : MonoBehaviour
{
    public static CameraResolution instance;
    private int ScreenSizeX;
    private int ScreenSizeY;
    public Camera camera;
    private float targetAspectRatio = 1.8777778f;

    /// <summary>
    /// r is the screen aspect divided by the target. A narrower screen (r below 1) gets full width,
    /// height r and is centred vertically; otherwise it gets width 1/r and is centred horizontally.
    /// For example, 1600x1200 gives 1.333 / 1.878 ≈ 0.71, so the height is 0.71 with bars of about
    /// 0.145 above and below.
    /// </summary>
    private void RescaleCamera(bool force = false)
    {
        if(UnityEngine.Screen.width == ScreenSizeX && UnityEngine.Screen.height == ScreenSizeY && !force)
        {
            return;
        }
        if(force)
        {
            OnPreCull();
        }

        float currentAspectRatio = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
        currentAspectRatio /= targetAspectRatio;
        if(currentAspectRatio < 1.0f)
        {
            Rect rect = camera.rect;
            rect.width = 1.0f;
            rect.height = currentAspectRatio;
            rect.x = 0;
            rect.y = (1.0f - currentAspectRatio) / 2.0f;
            camera.rect = rect;
        }
        else
        {
            float aspX = 1.0f / currentAspectRatio;
            Rect rect = camera.rect;
            rect.width = aspX;
            rect.height = 1.0f;
            rect.x = (1.0f - aspX) / 2.0f;
            rect.y = 0;
            camera.rect = rect;
        }

        // The cached size lets the next frame return early when nothing has changed.
        ScreenSizeX = UnityEngine.Screen.width;
        ScreenSizeY = UnityEngine.Screen.height;
    }

    private void OnPreCull()
    {
        Rect r = camera.rect;

        // Set main view
        camera.rect = new Rect(0f, 0f, 1f, 1f);

        // Restore camera view
        camera.rect = r;
    }

    private void Awake()
    {
        // Copies created by later scene loads destroy themselves, so the first instance is kept.
        if(instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        DontDestroyOnLoad(gameObject);
        camera = Camera.main;
        if(camera != null)
        {
            RescaleCamera();
        }
    }

    private void Update()
    {
        if(camera != null)
        {
            RescaleCamera();
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("OnSceneLoaded: " + scene.name);

        camera = Camera.main;
        if(camera != null)
        {
            // Forced, because the new camera's rect may need setting even when the screen size has
            // not changed.
            RescaleCamera(true);
        }
    }
}
