/*
 * Builds one model portrait: it renders a blueprint through ModelPreview, fits two cameras to the
 * model size, and offers a spinning live view, touch rotation and square screenshots. BuildModel
 * must run first, since it creates the ModelPreview, caches the camera start values and moves each
 * portrait 100 units further along x so portraits do not overlap. Screenshot size comes from a
 * device performance check made during BuildModel. Thumb generation and sharing run as coroutines,
 * which Build and Remove cancel.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using Garvotor.Tweening;
using System.IO;
using Garvotor.Utils;
using Game.Localization;
using UnityEngine.UI;
using Game.Logic.Gameplay.Constructor;
using Game.UI.Utils;
using Game.GameData;
using Garvotor.Utils.Assets;

public class ModelPortraitManager : Draggable
{
    #region Constants

    private const string MODEL_PORTRAIT_PREFAB = "ModelPortrait";

    private const string FOLDER_NAME = "personal_models_screenshots";
    private const string SCREENSHOT_EXTENSION = "png";

    public const int MODEL_PORTRAIT_MAX_SIZE = 256;

    private const int MODEL_PORTRAIT_SIZE = 256;
    private const int SHARE_PHOTO_SIZE = 512;
    /// <summary>
    /// Memory thresholds are compared with SystemInfo.systemMemorySize in megabytes; screen
    /// thresholds are compared with either screen dimension in pixels.
    /// </summary>
    private const int MIN_MEMORY_REQUIRED = 1000;
    private const int MIN_SCREEN_RES_REQUIRED = 1000;

    private const int MAX_MEMORY_REQUIRED = 1500;
    private const int MAX_SCREEN_RES_REQUIRED = 2200;

    #endregion

    #region Editor Inspector Variables



    public Transform hiddenContainer;
    public Transform previewContainer;
    public Camera myCamera;
    public Camera screenshotCamera;
    public Transform subCamHolder;
    public Transform camHolder;
    public GameObject shadow;

    #endregion

    #region Variables

    public System.Action ModelAutoRotationCompleted;

    private ModelPreview modelPreview;
    private Vector3 cameraStartPosition;
    private float screenshotCameraStartSize;
    private Vector3 screenshotCameraStartPosition;
    private ScreenSpaceAmbientOcclusion occlusion;

    // Used to store a number per model preview instantiated (to position different models preview)
    private static int _modelPreviewCount = 0;
    /// <summary>
    /// Set by CalculateModelPortraitSize during BuildModel: 128 on low-performance devices, 512 on
    /// high-performance ones, otherwise 256.
    /// </summary>
    private int ModelPortraitSize { get; set; }

    #endregion

    #region Constructor

    public static ModelPortraitManager Create()
    {
        GameObject modelPortrait = Instantiate(AssetsManager.LoadPrefab(string.Format("Prefabs/Popups/Common/{0}", MODEL_PORTRAIT_PREFAB)));
        ModelPortraitManager manager = modelPortrait.GetComponent<ModelPortraitManager>();
        return manager;
    }

    #endregion

    #region Build Functions

    private HitArea _hitArea;

    /// <summary>
    /// Camera start values are read here, and SetupCamera offsets from them on each build. When
    /// hitArea is given, it replaces the default touch band in UpdateInput.
    /// </summary>
    public void BuildModel(BlueprintDefinition blueprintDefinition, HitArea hitArea = null)
    {
        CalculateModelPortraitSize();

        _hitArea = hitArea;
        transform.position = Vector3.right * 100 * GetIndexPosition();
        modelPreview = new ModelPreview(hiddenContainer, 0);
        occlusion = screenshotCamera.GetComponent<ScreenSpaceAmbientOcclusion>();
        shadow.SetActive(false);

        cameraStartPosition = myCamera.transform.localPosition;
        screenshotCameraStartSize = screenshotCamera.orthographicSize;
        screenshotCameraStartPosition = screenshotCamera.transform.localPosition;
        Build(blueprintDefinition);
    }

    public void GenerateAndSaveThumb(float delay = 0f, System.Action<Texture2D> callback = null)
    {
        StartCoroutine(WaitGenerateAndSaveThumb(delay, callback));
    }

    public void GenerateAndSharePersonalModelThumb()
    {
        StartCoroutine(WaitGenerateAndShareThumb());
    }

    /// <summary>
    /// The counter is shared by all portraits and goes up to 100 before restarting: after it
    /// returns 100, the next call resets it and returns 0, so portrait positions range from x 0 to
    /// 10000.
    /// </summary>
    private static int GetIndexPosition()
    {
        if (_modelPreviewCount > 100)
        {
            _modelPreviewCount = 0;
        }

        return _modelPreviewCount++;
    }

    /// <summary>
    /// The shadow is shown only when the device is not low performance. Waiting for the end of the
    /// frame lets the scene render before the camera is read into a ModelPortraitSize square
    /// texture with point filtering. The camera and shadow are turned off again before the callback
    /// receives the texture.
    /// </summary>
    private IEnumerator WaitGenerateAndSaveThumb(float delay, System.Action<Texture2D> callback)
    {
        screenshotCamera.gameObject.SetActive(true);
        screenshotCamera.backgroundColor = Color.clear;

        if (!IsLowPerformanceDevice())
        {
            shadow.SetActive(true);
        }

        yield return new WaitForSeconds(delay);
        yield return new WaitForEndOfFrame();


        var texture = ScreenshotUtils.RTImage(screenshotCamera, ModelPortraitSize, ModelPortraitSize);
        texture.filterMode = FilterMode.Point;
        texture.Apply();

        Resources.UnloadUnusedAssets();

        screenshotCamera.gameObject.SetActive(false);
        shadow.SetActive(false);

        if (callback != null)
        {
            callback(texture);
        }
    }

    /// <summary>
    /// Renders a 512-pixel square on white and writes it as a PNG to a fixed file in the temporary
    /// cache folder, overwriting any previous share image. It then restores the clear background
    /// and hands the path to the native share dialog with a localized subject and text.
    /// </summary>
    private IEnumerator WaitGenerateAndShareThumb()
    {
        screenshotCamera.gameObject.SetActive(true);
        screenshotCamera.backgroundColor = Color.white;

        yield return new WaitForEndOfFrame();
        var texture = ScreenshotUtils.RTImage(screenshotCamera, SHARE_PHOTO_SIZE, SHARE_PHOTO_SIZE);
        texture.filterMode = FilterMode.Point;
        texture.Apply();

        string dirPath = string.Format("{0}/{1}", Application.temporaryCachePath, FOLDER_NAME);
        Directory.CreateDirectory(dirPath);

        string _photoPath = string.Format("{0}/temporal_model_thumb.{1}", dirPath, SCREENSHOT_EXTENSION);
        File.WriteAllBytes(_photoPath, texture.EncodeToPNG());

        screenshotCamera.backgroundColor = Color.clear;
        screenshotCamera.gameObject.SetActive(false);

        string subject = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_weldaza_app_name");
        string text = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_popup_ar_share");
        NativeShare.Share(_photoPath, subject, text, true, "com.garvotor.valdelin");
    }
    #endregion

    #region Show/Hide functions

    /// <summary>
    /// The camera renders into the given render texture and the RawImage shows it; the automatic
    /// spin starts afterwards.
    /// </summary>
    public void ShowFromCamera(RenderTexture targetTexture, RawImage destinationImage)
    {
        myCamera.targetTexture = targetTexture;
        destinationImage.texture = targetTexture;
        myCamera.gameObject.SetActive(true);
        StartCoroutine(Rotate());
    }

    #endregion

    void FixedUpdate()
    {
        UpdateInput();
    }

    /// <summary>
    /// Runs on the fixed step. A single touch starts dragging when it is over the hit area, or,
    /// with no hit area, when it is between 30 and 70 percent of the screen height. After that,
    /// dragging continues outside the area until no touch remains. With two or more touches nothing
    /// rotates and the drag state is kept.
    /// </summary>
    void UpdateInput()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            bool isScreenRotativeArea = false;
            if (_hitArea != null)
            {
                isScreenRotativeArea = _hitArea.IsMouseOver;
            }
            else
            {
                isScreenRotativeArea = touch.position.y > Screen.height * 0.3f && touch.position.y < Screen.height * 0.7f;
            }
            
            if (isScreenRotativeArea && !isTouching)
            {
                isTouching = true;
            }

            if (isTouching)
            {
                // Each axis rotates only when its normalized movement exceeds DragThreshold;
                // vertical movement is negated before use.
                float horizontalM = System.Math.Abs(NormalizePosition(touch).x) > DragThreshold ? NormalizePosition(touch).x : 0;

                if (horizontalM != 0)
                {
                    RotateHorizontal(horizontalM);
                }
                float verticalM = System.Math.Abs(NormalizePosition(touch).y) > DragThreshold ? NormalizePosition(touch).y : 0;
                if (verticalM != 0)
                {
                    RotateVertical(-verticalM);
                }
            }
        }
        else if (isTouching && Input.touchCount == 0)
        {
            isTouching = false;
        }
    }

    void RotateHorizontal(float delta)
    {
        // Yaw about world up at half a degree per unit of delta.
        camHolder.transform.Rotate(Vector3.up, delta * 0.5f);

    }

    /// <summary>
    /// Tilts about subCamHolder's forward axis at 0.1 degree per unit. The step is undone if the
    /// local z angle ends between 20 and 340 degrees, which keeps the tilt within 20 degrees each
    /// way; e.g. 19 plus 2 gives 21 and is reverted.
    /// </summary>
    void RotateVertical(float delta)
    {

        var rot = subCamHolder.localRotation;
        subCamHolder.Rotate(subCamHolder.forward, delta * 0.1f);

        if (subCamHolder.localEulerAngles.z > 20f)
        {
            if (subCamHolder.localEulerAngles.z < 340f)
            {
                subCamHolder.localRotation = rot;
            }
        }


    }

    #region Private Methods

    /// <summary>
    /// Stopping coroutines first cancels any pending screenshot or spin from the previous model.
    /// The shadow object doubles as the shadow container, and the yaw is reset so the new model
    /// faces the default way.
    /// </summary>
    private void Build(BlueprintDefinition bpDef)
    {
        StopAllCoroutines();
        SetupCamera(bpDef);
        modelPreview.Clear();
        modelPreview.Create(bpDef, previewContainer, shadow.transform);
        SetVisible(true);
        camHolder.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// After a quarter second the yaw is reset, and an eased one-second tween turns camHolder
    /// through -360 degrees, then calls ModelAutoRotationCompleted.
    /// </summary>
    IEnumerator Rotate()
    {
        yield return new WaitForSeconds(0.25F);

        camHolder.localRotation = Quaternion.identity;

        TweenRotationEuler.Begin(camHolder.gameObject, 1f, new Vector3(0, -360, 0)).SetPlayMethod(Tweener.Method.EaseInOut).SetOnFinished(ModelAutoRotationCompleted);

    }

    /// <summary>
    /// Sizes everything by the largest of height, width and depth. Example: a largest dimension of
    /// 10 gives camHolder y 3, puts the live camera 14 units right of its start, and sets the
    /// orthographic size 9 above its start. A footprint of 5 or less on either side with a height
    /// over 9 shrinks the size by a further 2.
    /// </summary>
    private void SetupCamera(BlueprintDefinition bpDef)
    {
        occlusion.enabled = false;

        int desiredHeigth = System.Math.Max(bpDef.Height, System.Math.Max(bpDef.Width, bpDef.Depth));

        camHolder.transform.localPosition = new Vector3(camHolder.transform.localPosition.x, -(7f) + desiredHeigth * (1f), camHolder.transform.localPosition.z);
        myCamera.transform.localPosition = cameraStartPosition + Vector3.right * (desiredHeigth * 3.0f - 16f);
        screenshotCamera.orthographicSize = screenshotCameraStartSize + desiredHeigth * 1.5f - 6f;

        if (bpDef.Width <= 5 || bpDef.Depth <= 5)
        {
            if (bpDef.Height > 9)
            {
                screenshotCamera.orthographicSize -= 2f;
            }
        }

        // Lifts the screenshot camera by 1.2 per unit minus 7, so a largest dimension of 10 raises
        // it by 5; even widths then shift it half a cell left.
        screenshotCamera.transform.localPosition = screenshotCameraStartPosition + Vector3.up * (desiredHeigth * 1.2f - 7);

        if (bpDef.Width % 2 == 0)
        {
            screenshotCamera.transform.localPosition = screenshotCamera.transform.localPosition + Vector3.left * 0.5f;
        }
    }

    #endregion

    #region Removal functions

    /// <summary>
    /// Detaches the render texture and clears the preview before destroying the whole portrait
    /// object.
    /// </summary>
    public void Remove()
    {
        StopAllCoroutines();
        myCamera.targetTexture = null;
        modelPreview.Clear();
        Destroy(gameObject);
    }
    #endregion

    private void SetVisible(bool visible)
    {
        previewContainer.gameObject.SetActive(visible);
    }

    #region Performance checks

    /// <summary>
    /// Low when memory is under 1000 or either screen side is under 1000 pixels.
    /// </summary>
    public static bool IsLowPerformanceDevice()
    {
        return SystemInfo.systemMemorySize < MIN_MEMORY_REQUIRED ||
            Screen.height < MIN_SCREEN_RES_REQUIRED ||
            Screen.width < MIN_SCREEN_RES_REQUIRED;
    }

    /// <summary>
    /// High when memory is over 1500 or either screen side is over 2200, so one large side is
    /// enough.
    /// </summary>
    public static bool IsHighPerformanceDevice()
    {
        return SystemInfo.systemMemorySize > MAX_MEMORY_REQUIRED ||
            Screen.height > MAX_SCREEN_RES_REQUIRED ||
            Screen.width > MAX_SCREEN_RES_REQUIRED;
    }

    /// <summary>
    /// The low check takes priority: 800 MB of memory with a 2400-pixel screen gives 128, not 512.
    /// </summary>
    private void CalculateModelPortraitSize()
    {
        ModelPortraitSize = MODEL_PORTRAIT_SIZE;

        if (IsLowPerformanceDevice())
        {
            ModelPortraitSize /= 2;
        }
        else if (IsHighPerformanceDevice())
        {
            ModelPortraitSize *= 2;
        }
    }

    #endregion
}
