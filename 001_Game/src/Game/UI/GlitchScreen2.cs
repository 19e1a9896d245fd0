/*
 * Screen that, while shown, fades out the music over two seconds, loops a glitch sound, and turns
 * on the glitch effect of each camera that has a CameraGlitchController. To turn on the effect it
 * switches the UI canvas to camera rendering. Update adds up the time shown, which MinTimeReady
 * compares with MIN_TIME, and reapplies the glitch every frame. Closing stops the sound, turns the
 * effect off and returns the canvas to overlay rendering.
 */
using System.Linq;
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Sound;
using Game.UI;
using Game.Utils;
using Game.Utils.Collections;
using UnityEngine;

namespace Game.UI
{
public class GlitchScreen2 : UIScreen
{
    public const string SCREEN_NAME = "GlitchScreen2";

    /// <summary>
    /// Static and writable, so one value applies to every instance of this screen.
    /// </summary>
    public static float MIN_TIME = 2;

    float _timeShowingScreen;
    SoundChannel _glitchSound;

    protected override void OnAwake()
    {
        _timeShowingScreen = 0;
    }

    protected override void OnInit(UIBaseParameters parameters)
    {
        MonoBehaviourSingleton<MusicManager>.Instance.StopAllMusic(2f);
        _glitchSound = MonoBehaviourSingleton<SoundManager>.Instance.PlayLoopeableUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "Random_glitch"));
        base.OnInit(parameters);
    }

    void Update()
    {
        _timeShowingScreen += Time.deltaTime;
        Camera.allCameras.Select(camera => camera.GetComponent<CameraGlitchController>()).ForEach(EnableGlitch);
    }

    static void EnableGlitch(CameraGlitchController camGlitch)
    {
        // Cameras without a controller, or whose GlitchEnabled is already true, are left alone, so
        // the canvas lookup is skipped for them.
        if(camGlitch != null && !(camGlitch.GlitchEnabled)) {
            Canvas canvasController = MonoBehaviourSingleton<UIManager>.Instance.transform.Find("Canvas").transform.GetComponent<Canvas>();
            // In ScreenSpaceCamera mode the canvas is drawn by a camera rather than as an overlay,
            // so the camera's effect reaches the UI.
            canvasController.renderMode = RenderMode.ScreenSpaceCamera;
            camGlitch.EnableGlitch = true;
        }
    }

    public bool MinTimeReady
    {
        get
        {
            // Strict comparison: with MIN_TIME 2, the value stays false until more than two
            // seconds have passed.
            return _timeShowingScreen > MIN_TIME;
        }
    }

    protected override void OnClosing()
    {
        if (_glitchSound!=null)
        {
            _glitchSound.Stop();
            _glitchSound = null;
        }
        // Every camera's glitch is turned off, and the canvas is set back to overlay for each
        // camera that has a controller.
        Camera.allCameras.Select(camera => camera.GetComponent<CameraGlitchController>()).ForEach(DisableGlitch);
        base.OnClosing();

    }

    void DisableGlitch(CameraGlitchController camGlitch)
    {
        if (camGlitch == null)
            return;
        Canvas canvasController = MonoBehaviourSingleton<UIManager>.Instance.transform.Find("Canvas").transform.GetComponent<Canvas>();
        canvasController.renderMode = RenderMode.ScreenSpaceOverlay;
        camGlitch.EnableGlitch = false;
    }
}
}
