/*
 * Draws a cognition bar overlay through Unity's immediate-mode GUI and runs a small state machine
 * that moves the game into and out of cognition modes. Scripts register actions per object, per
 * trio of objects or per synergy tag; a click on the bar's main button picks the action matching
 * the current mode and listener selection. Every mode change and result runs behind a full-screen
 * flash driven by the interface screen fader, and a set of boolean flags decides which flash stage
 * OnGUI advances on each call. While a flash is running, clicks are consumed. Camera desaturate
 * and noise effects, a vignette and looping ambience follow the current mode.
 */
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
using System.Collections.Generic;
using UnityEngine;

public class PosRueCognitionBar : MonoBehaviour, ICognitionBar {
    /// <summary>
    /// Groups three objects as one unordered key. Membership tests use List.Contains, so the order
    /// of the three never matters.
    /// </summary>
    private class ProjectionTrio {

        private List<GameObject> gameObjects;
        /// <summary>
        /// Any of the three may repeat or be null; all are stored as given.
        /// </summary>
        public ProjectionTrio(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3) {
            gameObjects = new List<GameObject>();
            gameObjects.Add(gameObject1);
            gameObjects.Add(gameObject2);
            gameObjects.Add(gameObject3);
        }
        /// <summary>
        /// Order-independent match, so (a, b, c) matches a trio built as (c, a, b).
        /// </summary>
        public bool Contains(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3) {
            return (gameObjects.Contains(gameObject1) && gameObjects.Contains(gameObject2) && gameObjects.Contains(gameObject3));
        }
        public bool Contains(GameObject gameObject) {
            return gameObjects.Contains(gameObject);
        }
        /// <summary>
        /// Returns true when every object in the list is one of the three. An empty list returns
        /// true.
        /// </summary>
        public bool Contains(List<GameObject> otherGameObjects) {
            foreach (GameObject otherGameObject in otherGameObjects) {
                if (!gameObjects.Contains(otherGameObject)) {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// An IAction whose Trigger does nothing and whose name properties are unset. CallSubroutine
    /// passes one of these when it is given a null action, so the interface manager always receives
    /// an object.
    /// </summary>
    private class DummyAction : IAction {
        public DummyAction() {
        }
        public string Name {
            get;
            set;
        }
        public string ScriptName {
            get;
            set;
        }
        public void Trigger() {
        }
    }

    public CognitionMode CurrentCognitionMode { get; set; }
    /// <summary>
    /// Instance shared by every Create call; built once per process.
    /// </summary>
    private static PosRueCognitionBar posRueCognitionBar;

    private bool initialized;

    /// <summary>
    /// Set by GetSynergyImage to the tag chosen for the current item set, or null if none matched.
    /// Read on the next button click.
    /// </summary>
    private string currentSynergyTag;
    /// <summary>
    /// Number of items shown when currentSynergyTag was chosen. Compared against that tag's
    /// required total on click.
    /// </summary>
    private int currentSynergyCount;

    private Texture2D vignette;

    private Texture2D normalButton;
    private Texture2D buttonGlow;

    private Texture2D noPowerActive;
    private Texture2D postCogStateActive;
    private Texture2D projectionStateActive;
    private Texture2D regressionStateActive;
    private Texture2D synergyStateActive;

    private Texture2D desaturateRamp;
    private Texture2D blackBackground;
    private Texture2D synergyBackground;

    /// <summary>
    /// Hotspot centres are in pixels of the bar texture at a 1080-pixel screen height. OnGUI scales
    /// them by heightRatio; at 720 lines, buttonHotspot (92, 180) becomes about (61.3, 120).
    /// </summary>
    private Vector2 buttonHotspot;
    private Vector2 exitHotspot;
    private Vector2 helpHotspot;

    /// <summary>
    /// Hit radii in the same unscaled space as the hotspots, scaled by heightRatio before the
    /// distance test.
    /// </summary>
    private float buttonMagnitude;
    private float exitMagnitude;
    private float helpMagnitude;

    /// <summary>
    /// Action chosen on the last button click. The finish flash triggers it directly in stage two
    /// of regression, or passes it to the Cognition_Finished subroutine otherwise.
    /// </summary>
    private IAction currentAction;
    private IAction startEffect;
    private IAction cancelEffect;

    /// <summary>
    /// Seconds for each half of a flash: fade out, then fade in.
    /// </summary>
    private float fadeTime = 0.5f;

    private Dictionary<GameObject, IAction> postCognitionActionMap = new Dictionary<GameObject, IAction>();

    private IAction defaultProjectionAction;
    /// <summary>
    /// Keys use reference equality because ProjectionTrio does not override Equals, so lookups scan
    /// the keys with ProjectionTrio.Contains instead of hashing.
    /// </summary>
    private Dictionary<ProjectionTrio, IAction> projectionActionMap = new Dictionary<ProjectionTrio, IAction>();

    private Dictionary<GameObject, IAction> regressionActionMap = new Dictionary<GameObject, IAction>();
    /// <summary>
    /// The three regression maps are filled and emptied together by SetRegressionActions and
    /// RemoveRegressionActions, so an object has an entry in all three or in none.
    /// </summary>
    private Dictionary<GameObject, IAction> regressionErrorMap = new Dictionary<GameObject, IAction>();
    private Dictionary<GameObject, IAction> regressionFinishedMap = new Dictionary<GameObject, IAction>();
    /// <summary>
    /// True between the first and second regression clicks. While set, the vignette and camera
    /// effects are off, and the finish flash triggers the action directly instead of leaving
    /// cognition.
    /// </summary>
    private bool isStageTwoRegression;
    /// <summary>
    /// Set from outside through RegressionPassed. Only a stage-two click with this flag true picks
    /// the finished action; otherwise that click gets an error flash.
    /// </summary>
    private bool regressionPassed;

    private IAction defaultSynergyAction;
    private IAction synergyErrorAction;
    /// <summary>
    /// Item name to the list of tags that item carries; duplicate tags per item are not stored.
    /// </summary>
    private Dictionary<string, List<string>> synergyItemMap = new Dictionary<string, List<string>>();
    private Dictionary<string, IAction> synergyActionMap = new Dictionary<string, IAction>();
    /// <summary>
    /// Tag to the number of items needed for its action. Tags enabled without a total get
    /// int.MaxValue, which GetSynergyImage can never select.
    /// </summary>
    private Dictionary<string, int> synergyTotalMap = new Dictionary<string, int>();
    /// <summary>
    /// Only tags whose flag is true take part in matching. Every tag that appears in synergyItemMap
    /// must have an entry here, or the indexer in GetSynergyImage throws.
    /// </summary>
    private Dictionary<string, bool> synergyFlagMap = new Dictionary<string, bool>();

    private Dictionary<GameObject, IAction> preCognitionActionMap = new Dictionary<GameObject, IAction>();

    /// <summary>
    /// Flash stages are checked in this order in OnGUI, and only the first set flag is advanced per
    /// call. Each "FadeOut" flag hands over to its "FadeIn" partner once the screen is fully
    /// covered.
    /// </summary>
    private Color errorColor = new Color(0.7f, 0.0f, 0.0f);
    private bool startFlashFadeOut;
    private bool startFlashFadeIn;
    private bool finishFlashFadeOut;
    private bool finishFlashFadeIn;
    private bool cancelFlashFadeOut;
    private bool cancelFlashFadeIn;
    private bool errorFlashFadeOut;
    private bool errorFlashFadeIn;

    /// <summary>
    /// Phase of the glow pulse from 0 to 1; one full cycle takes glowDuration seconds.
    /// </summary>
    private float glowTimeStep;
    private float glowSize = 0.5f;
    private float glowDuration = 5.0f;

    private AudioSource sfxAudioSource;
    private AudioSource ambienceAudioSource;

    private AudioClip enterCogSFX;
    private AudioClip exitCogSFX;
    private AudioClip cogAmbience;

    /// <summary>
    /// Mode to switch to when the start flash has fully faded out. It is reset to NoPowerSelected
    /// after use, so a plain button click enters with no power selected.
    /// </summary>
    private CognitionMode defaultCognitionMode = CognitionMode.NoPowerSelected;

    /// <summary>
    /// Creates the GUI layer once and reuses it after that. Both audio sources sit on the layer's
    /// own object with panLevel 0, so they play without 3D panning.
    /// </summary>
    public static PosRueCognitionBar Create() {
        if (posRueCognitionBar == null) {
            posRueCognitionBar = PosGuiLayers.CreateGUILayer<PosRueCognitionBar>("Rue Cognition Bar");
            posRueCognitionBar.sfxAudioSource = posRueCognitionBar.gameObject.AddComponent<AudioSource>();
            posRueCognitionBar.sfxAudioSource.minDistance = 400.0f;
            posRueCognitionBar.sfxAudioSource.panLevel = 0.0f;
            posRueCognitionBar.ambienceAudioSource = posRueCognitionBar.gameObject.AddComponent<AudioSource>();
            posRueCognitionBar.ambienceAudioSource.minDistance = 500.0f;
            posRueCognitionBar.ambienceAudioSource.panLevel = 0.0f;
        }
        return posRueCognitionBar;
    }

    /// <summary>
    /// Loads textures and clips lazily on the first OnGUI or IsMouseOver call rather than at
    /// creation. A missing resource leaves its field null, because of the "as" casts.
    /// </summary>
    private void InitTextures() {
        vignette = Resources.Load("Interfaces/Cognition/Cognition_Vignette", typeof(Texture2D)) as Texture2D;

        normalButton = Resources.Load("Interfaces/Cognition/Cognition_Button", typeof(Texture2D)) as Texture2D;
        buttonGlow = Resources.Load("Interfaces/Cognition/Cognition_Button_Glow", typeof(Texture2D)) as Texture2D;

        noPowerActive = Resources.Load("Interfaces/Cognition/Cognition_NoPowerActive", typeof(Texture2D)) as Texture2D;
        postCogStateActive = Resources.Load("Interfaces/Cognition/Cognition_PostCogStateActive", typeof(Texture2D)) as Texture2D;
        projectionStateActive = Resources.Load("Interfaces/Cognition/Cognition_ProjectionStateActive", typeof(Texture2D)) as Texture2D;
        regressionStateActive = Resources.Load("Interfaces/Cognition/Cognition_RegressionStateActive", typeof(Texture2D)) as Texture2D;
        synergyStateActive = Resources.Load("Interfaces/Cognition/Cognition_SynergyStateActive", typeof(Texture2D)) as Texture2D;

        desaturateRamp = Resources.Load("Interfaces/Cognition/Cognition_RampPostCognition", typeof(Texture2D)) as Texture2D;
        synergyBackground = Resources.Load("Interfaces/Cognition/Cognition_Synergy_Background", typeof(Texture2D)) as Texture2D;

        enterCogSFX = Resources.Load("Audio/SFX/Common/cognitioninquick") as AudioClip;
        exitCogSFX = Resources.Load("Audio/SFX/Common/cognitionoutquick") as AudioClip;
        cogAmbience = Resources.Load("Audio/SFX/Common/ericapoweramb") as AudioClip;

        buttonHotspot = new Vector2(92.0f, 180.0f);
        exitHotspot = new Vector2(173.0f, 189.0f);
        helpHotspot = new Vector2(41.0f, 113.0f);

        buttonMagnitude = 47.0f;
        exitMagnitude = 26.0f;
        helpMagnitude = 26.0f;

        initialized = true;
    }

    /// <summary>
    /// Reapplies the current SFX volume on every play, so volume preference changes take effect on
    /// the next sound.
    /// </summary>
    private void PlayAudioClip(AudioClip audioClip) {
        sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
        sfxAudioSource.clip = audioClip;
        sfxAudioSource.Play();
    }

    /// <summary>
    /// Mutes the scene ambience while cognition ambience loops. DisableAmbience undoes both.
    /// </summary>
    private void EnableAmbience() {
        PosScript.MuteAmbience(true);
        ambienceAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
        ambienceAudioSource.clip = cogAmbience;
        ambienceAudioSource.loop = true;
        ambienceAudioSource.Play();
    }

    private void DisableAmbience() {
        PosScript.MuteAmbience(false);
        ambienceAudioSource.volume = 0.0f;
        ambienceAudioSource.loop = false;
        ambienceAudioSource.Stop();
    }

    /// <summary>
    /// Runs for every GUI event, not once per frame. Layout and repaint both pass through, so the
    /// state here must tolerate repeated calls.
    /// </summary>
    public virtual void OnGUI() {
        GUI.depth = 20;

        // Effects are refreshed before any early return, so they switch off even while the GUI is
        // busy or hidden.
        UpdateCameraEffects();

        // Scale factors against a 1920x1080 reference; at 1280x720 both are about 0.667. Bar sizes
        // and hotspots use heightRatio only.
        float widthRatio = Screen.width / (16f * 120f);
        float heightRatio = Screen.height / (9f * 120f);

        // The vignette is drawn before the busy and hidden checks, so it stays visible while the
        // rest of the bar is suppressed.
        if (CurrentCognitionMode != CognitionMode.None && !isStageTwoRegression) {
            Rect position = new Rect((Screen.width - Camera.main.pixelWidth) * 0.5f, (Screen.height - Camera.main.pixelHeight) * 0.5f, Camera.main.pixelWidth, Camera.main.pixelHeight);
            GUI.DrawTexture(position, vignette);
        }

        if (PosGuiLayers.IsBusy || PosGuiLayers.HideOverlayGUI) {
            Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(gameObject);
            return;
        }

        if (!initialized) {
            InitTextures();
        }

        bool isPostCognitionUnlocked = PosScript.GetGlobalBool("Unlocked_Post_Cognition");
        bool isProjectionUnlocked = PosScript.GetGlobalBool("Unlocked_Projection");
        bool isRegressionUnlocked = PosScript.GetGlobalBool("Unlocked_Regression");
        bool isSynergyUnlocked = PosScript.GetGlobalBool("Unlocked_Synergy");
        bool isPrecognitionUnlocked = IsPrecognitionUnlocked();
        // With no cognition power unlocked, the bar is not drawn at all and the cursor is told it
        // has left the GUI.
        if (!isPostCognitionUnlocked && !isProjectionUnlocked && !isRegressionUnlocked && !isSynergyUnlocked && !isPrecognitionUnlocked) {
            Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(gameObject);
            return;
        }

        // Synergy mode covers the screen with a 1x1 black texture stretched full size, then
        // centres the background scaled by height. Only on a screen narrower than 16:9 whose
        // scaled texture overflows does it rescale by width; at 1440x1080 (widthRatio 0.75,
        // heightRatio 1) an overflowing texture is drawn at 0.75 scale.
        if (CurrentCognitionMode == CognitionMode.Synergy) {
            if (blackBackground == null) {
                blackBackground = new Texture2D(1, 1);
                blackBackground.SetPixel(0, 0, Color.black);
                blackBackground.Apply();
            }
            GUI.DrawTexture(new Rect(0, 0, (float)Screen.width, (float)Screen.height), blackBackground);
            float textureWidth = (float)synergyBackground.width * heightRatio;
            float textureHeight = (float)synergyBackground.height * heightRatio;
            if (widthRatio < heightRatio) {
                if ((textureWidth > Screen.width) || (textureHeight > Screen.height)) {
                    textureWidth = (float)synergyBackground.width * widthRatio;
                    textureHeight = (float)synergyBackground.height * widthRatio;
                }
            }
            GUI.DrawTexture(new Rect(((Screen.width - textureWidth) / 2), ((Screen.height - textureHeight) / 2), textureWidth, textureHeight), synergyBackground);
        }

        // Mode None keeps the plain button. PreCognition reuses the post-cognition artwork.
        Texture2D mainTexture = normalButton;
        if (CurrentCognitionMode == CognitionMode.NoPowerSelected) {
            mainTexture = noPowerActive;
        } else if (CurrentCognitionMode == CognitionMode.PostCognition) {
            mainTexture = postCogStateActive;
        } else if (CurrentCognitionMode == CognitionMode.Projection) {
            mainTexture = projectionStateActive;
        } else if (CurrentCognitionMode == CognitionMode.Regression) {
            mainTexture = regressionStateActive;
        } else if (CurrentCognitionMode == CognitionMode.Synergy) {
            mainTexture = synergyStateActive;
        } else if (CurrentCognitionMode == CognitionMode.PreCognition) {
            mainTexture = postCogStateActive;
        }

        // Parabola peaking mid-cycle: t = 0 gives 0, t = 0.25 gives 0.75, t = 0.5 gives 1, and it
        // returns to 0 at t = 1.
        glowSize = -Mathf.Pow((glowTimeStep*2.0f) - 1.0f, 2.0f) + 1;
        // Adding deltaTime / glowDuration once per frame, on the repaint pass, moves t from 0 to
        // 1 in glowDuration seconds, whatever the frame rate.
        if (Event.current.type == EventType.Repaint) {
            glowTimeStep += Time.deltaTime * (1.0f / glowDuration);
        }
        if (glowTimeStep >= 1.0f) {
            glowTimeStep = 0.0f;
        }

        float barWidth = (float)mainTexture.width * heightRatio;
        float barHeight = (float)mainTexture.height * heightRatio;
        Rect barRect = new Rect(0.0f, (float)Screen.height - barHeight, barWidth, barHeight);

        // The glow is centred on buttonHotspot after converting it from bar space to screen space,
        // where the bar's top edge is at Screen.height - barHeight.
        float glowTextureWidth = (float)buttonGlow.width * heightRatio * glowSize;
        float glowTextureHeight = (float)buttonGlow.height * heightRatio * glowSize;
        Rect glowPos = new Rect((buttonHotspot.x * heightRatio) - (glowTextureWidth / 2), Screen.height + (buttonHotspot.y * heightRatio) - barHeight - (glowTextureHeight / 2), glowTextureWidth, glowTextureHeight);

        // Outside selection mode the phase is reset, so the pulse restarts from zero size the next
        // time it shows.
        if (PosGuiLayers.SpecialSelectionMode && CurrentCognitionMode != CognitionMode.NoPowerSelected) {
            GUI.DrawTexture(glowPos, buttonGlow);
        } else {
            glowTimeStep = 0.0f;
        }

        GUI.DrawTexture(barRect, mainTexture);

        IScreenFader screenFader = Melnoro.LogicManager.LogicManager.InterfaceManager.ScreenFader;

        // Each flash stage calls FadeOut while the fader reports faded in, and acts only once it
        // reports faded out. The mode change therefore happens while the screen is covered. Every
        // stage returns early and eats clicks so the bar cannot be used mid-flash.
        if (startFlashFadeOut) {
            if (screenFader.IsFadedIn()) {
                screenFader.FadeOut(Color.white, fadeTime);
            } else if (screenFader.IsFadedOut()) {
                // The pending mode from Enable is applied here, under full white, and selection
                // mode is switched on for the listeners.
                CurrentCognitionMode = defaultCognitionMode;
                defaultCognitionMode = CognitionMode.NoPowerSelected;
                PosGuiLayers.SpecialSelectionMode = true;
                screenFader.FadeIn(Color.white, fadeTime);
                startFlashFadeOut = false;
                startFlashFadeIn = true;
            }
            EatMouseClick();
            return;
        } else if (startFlashFadeIn) {
            if (screenFader.IsFadedIn()) {
                // startEffect may be null; CallSubroutine then passes a DummyAction.
                CallSubroutine("Cognition_Started", startEffect);
                startFlashFadeIn = false;
            }
            EatMouseClick();
            return;
        } else if (finishFlashFadeOut) {
            if (screenFader.IsFadedIn()) {
                screenFader.FadeOut(Color.white, fadeTime);
            } else if (screenFader.IsFadedOut()) {
                // In stage one of regression the chosen action is triggered here, under the flash,
                // and cognition mode stays on. Otherwise the mode is left and the action goes to
                // the Cognition_Finished subroutine once the fade-in ends.
                if (!isStageTwoRegression) {
                    PosGuiLayers.SpecialSelectionMode = false;
                    CurrentCognitionMode = CognitionMode.None;
                } else {
                    currentAction.Trigger();
                }
                screenFader.FadeIn(Color.white, fadeTime);
                finishFlashFadeOut = false;
                finishFlashFadeIn = true;
            }
            EatMouseClick();
            return;
        } else if (finishFlashFadeIn) {
            if (screenFader.IsFadedIn()) {
                if (!isStageTwoRegression) {
                    CallSubroutine("Cognition_Finished", currentAction);
                }
                finishFlashFadeIn = false;
            }
            EatMouseClick();
            return;
        } else if (cancelFlashFadeOut) {
            if (screenFader.IsFadedIn()) {
                screenFader.FadeOut(Color.white, fadeTime);
            } else if (screenFader.IsFadedOut()) {
                // Cancelling also drops any regression stage, so the next entry starts at stage
                // one.
                isStageTwoRegression = false;
                regressionPassed = false;
                PosGuiLayers.SpecialSelectionMode = false;
                CurrentCognitionMode = CognitionMode.None;
                screenFader.FadeIn(Color.white, fadeTime);
                cancelFlashFadeOut = false;
                cancelFlashFadeIn = true;
            }
            EatMouseClick();
            return;
        } else if (cancelFlashFadeIn) {
            if (screenFader.IsFadedIn()) {
                CallSubroutine("Cognition_Canceled", cancelEffect);
                cancelFlashFadeIn = false;
            }
            EatMouseClick();
            return;
        } else if (errorFlashFadeOut) {
            if (screenFader.IsFadedIn()) {
                screenFader.FadeOut(errorColor, fadeTime, 0.5f);
            } else if (screenFader.IsFadedOut()) {
                if (isStageTwoRegression && PosScriptCognition_RegressionListener.selectedGameObject != null) {
                    // The error action is looked up by the object the regression listener
                    // currently has selected. It is triggered only in stage two with an object selected, while the red
                    // flash hides the screen.
                    regressionErrorMap[PosScriptCognition_RegressionListener.selectedGameObject].Trigger();
                }
                screenFader.FadeIn(errorColor, fadeTime, 0.5f);
                errorFlashFadeOut = false;
                errorFlashFadeIn = true;
            }
            EatMouseClick();
            return;
        } else if (errorFlashFadeIn) {
            if (screenFader.IsFadedIn()) {
                errorFlashFadeIn = false;
            }
            EatMouseClick();
            return;
        }

        Event e = Event.current;
        Vector2 mousePosition = Input.mousePosition;
        // Input.mousePosition has its origin at the bottom left. The bar is drawn flush with the
        // screen bottom, so its top edge is at GUI y = Screen.height - barHeight. Subtracting
        // gives the mouse y measured down from the top of the bar texture, which is the space the
        // hotspots are defined in.
        mousePosition.y = barHeight - mousePosition.y;

        if ((buttonHotspot * heightRatio - mousePosition).magnitude < buttonMagnitude * heightRatio) {
            Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIEntered(gameObject);
            Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.EnableHoverGUIFlag(gameObject);

            // IsLeftMouseUp(true) is tested on every GUI event; e.Use at the end consumes the
            // click so layers below do not also react to it.
            if (PosGuiLayers.IsLeftMouseUp(true)) {
                if (CurrentCognitionMode == CognitionMode.None) {
                    Enable(CognitionMode.NoPowerSelected);
                } else {
                    // currentAction stays null when nothing matches, and the click then leads to
                    // the error flash instead of the finish flash.
                    currentAction = null;
                    // With pre-cognition unlocked, only PreCognition selections can produce an
                    // action; clicks in every other mode fall through to the error flash.
                    if (isPrecognitionUnlocked) {
                        if (CurrentCognitionMode == CognitionMode.PreCognition && PosScriptCognition_PreCognitionListener.selectedGameObject != null) {
                            // The selected object must have an entry in preCognitionActionMap, or
                            // the dictionary indexer throws KeyNotFoundException.
                            currentAction = preCognitionActionMap[PosScriptCognition_PreCognitionListener.selectedGameObject];
                        }
                    } else {
                        if (isPostCognitionUnlocked && CurrentCognitionMode == CognitionMode.PostCognition && PosScriptCognition_PostCognitionListener.selectedGameObject != null) {
                            currentAction = postCognitionActionMap[PosScriptCognition_PostCognitionListener.selectedGameObject];
                        } else if (isProjectionUnlocked && CurrentCognitionMode == CognitionMode.Projection) {
                            // A trio is matched only when exactly three objects are selected.
                            // Otherwise, or when no trio matches, defaultProjectionAction is used,
                            // and a null default leads to the error flash.
                            if (PosScriptCognition_ProjectionListener.selectedGameObjects.Count == 3) {
                                foreach (ProjectionTrio projectionTrio in projectionActionMap.Keys) {
                                    if (projectionTrio.Contains(PosScriptCognition_ProjectionListener.selectedGameObjects)) {
                                        currentAction = projectionActionMap[projectionTrio];
                                        break;
                                    }
                                }
                            }
                            if (currentAction == null) {
                                currentAction = defaultProjectionAction;
                            }
                        } else if (isRegressionUnlocked && CurrentCognitionMode == CognitionMode.Regression && PosScriptCognition_RegressionListener.selectedGameObject != null) {
                            // First click: enters stage two and picks the triggered action. Second
                            // click: picks the finished action only if RegressionPassed(true) was
                            // called; otherwise the action stays null and the error flash runs,
                            // whose fade-out triggers the object's error action.
                            if (!isStageTwoRegression) {
                                isStageTwoRegression = true;
                                regressionPassed = false;
                                currentAction = regressionActionMap[PosScriptCognition_RegressionListener.selectedGameObject];
                            } else if (regressionPassed) {
                                isStageTwoRegression = false;
                                regressionPassed = false;
                                currentAction = regressionFinishedMap[PosScriptCognition_RegressionListener.selectedGameObject];
                            }
                        } else if (isSynergyUnlocked && CurrentCognitionMode == CognitionMode.Synergy) {
                            // A tag whose count reached its total fires its action, resets the
                            // match and dismisses the inventory window. A tag still short of its
                            // total gets the default action, and no matching tag gets the error
                            // action.
                            if (currentSynergyTag != null) {
                                if (currentSynergyCount >= synergyTotalMap[currentSynergyTag]) {
                                    currentAction = synergyActionMap[currentSynergyTag];
                                    currentSynergyTag = null;
                                    currentSynergyCount = 0;
                                    Melnoro.LogicManager.LogicManager.InterfaceManager.InventoryWindow.Dismiss();
                                } else {
                                    currentAction = defaultSynergyAction;
                                }
                            } else {
                                currentAction = synergyErrorAction;
                            }
                        }
                    }

                    // Any non-null action plays the exit sound and stops the ambience, including
                    // the first regression stage, which stays in cognition.
                    if (currentAction != null) {
                        finishFlashFadeOut = true;
                        PlayAudioClip(exitCogSFX);
                        DisableAmbience();
                    } else {
                        errorFlashFadeOut = true;
                    }
                }
                e.Use();
            }
        } else if (CurrentCognitionMode != CognitionMode.None && (exitHotspot * heightRatio - mousePosition).magnitude < exitMagnitude * heightRatio) {
            Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIEntered(gameObject);
            Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.EnableHoverGUIFlag(gameObject);

            if (PosGuiLayers.IsLeftMouseUp(true)) {
                Disable();
                e.Use();
            }
        } else if ((CurrentCognitionMode != CognitionMode.None) && (CurrentCognitionMode != CognitionMode.NoPowerSelected) && (helpHotspot * heightRatio - mousePosition).magnitude < helpMagnitude * heightRatio) {
            // Synergy and PreCognition have no tooltip key, so tooltip stays empty and nothing is
            // drawn for them.
            string tooltip = string.Empty;
            if (CurrentCognitionMode == CognitionMode.PostCognition) {
                tooltip = "GUI_Cognition_PostCognition_Tooltip";
            } else if (CurrentCognitionMode == CognitionMode.Projection) {
                tooltip = "GUI_Cognition_Projection_Tooltip";
            } else if (CurrentCognitionMode == CognitionMode.Regression) {
                if (isStageTwoRegression) {
                    tooltip = "GUI_Cognition_Regression_Phase2_Tooltip";
                } else {
                    tooltip = "GUI_Cognition_Regression_Phase1_Tooltip";
                }
            }
            if (tooltip != string.Empty) {
                // The key itself is passed as the fallback text when no translation exists.
                PosUiHotspots.DrawHotspot(PosTranslator.GetValue(tooltip, tooltip), new Vector2(5.0f * heightRatio, barRect.y + 50.0f * heightRatio), TextAnchor.LowerLeft, 0, true, barRect.width * 2);
            }
        } else {
            Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(gameObject);
        }
    }

    public bool IsPrecognitionUnlocked() {
        return PosScript.GetGlobalBool("Unlocked_Pre_Cognition");
    }

    /// <summary>
    /// Repeats the hotspot tests from OnGUI without drawing or acting. The bar's top edge is taken
    /// from normalButton's height rather than the height of the mode texture.
    /// </summary>
    public bool IsMouseOver() {
        if (!initialized) {
            InitTextures();
        }
        // Same 1080-line reference scale as heightRatio in OnGUI.
        float heightRatio = (float)Screen.height / (float)(9 * 120);

        Vector2 mousePosition = Input.mousePosition;
        mousePosition.y = ((float)normalButton.height * heightRatio) - mousePosition.y;

        if ((buttonHotspot * heightRatio - mousePosition).magnitude < buttonMagnitude * heightRatio) {
            return true;
        } else if (CurrentCognitionMode != CognitionMode.None && (exitHotspot * heightRatio - mousePosition).magnitude < exitMagnitude * heightRatio) {
            return true;
        } else if ((CurrentCognitionMode != CognitionMode.None) && (CurrentCognitionMode != CognitionMode.NoPowerSelected) && (helpHotspot * heightRatio - mousePosition).magnitude < helpMagnitude * heightRatio) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Consumes both mouse-down and mouse-up during flashes so no other GUI handles them, and
    /// clears the hover state.
    /// </summary>
    private void EatMouseClick() {
        Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(gameObject);
        if (PosGuiLayers.IsLeftMouseDown(true) || PosGuiLayers.IsLeftMouseUp(true)) {
            Event.current.Use();
        }
    }

    /// <summary>
    /// Runs on every OnGUI call. Stage two of regression shows the scene without effects even
    /// though a mode is active.
    /// </summary>
    private void UpdateCameraEffects() {
        if (CurrentCognitionMode != CognitionMode.None && !isStageTwoRegression) {
            EnableCameraEffects();
        } else {
            DisableCameraEffects();
        }
    }

    /// <summary>
    /// The first time it runs, adds both effects to the main camera, copying their shaders and
    /// textures from the matching components on the object named "BlackBarCamera".
    /// </summary>
    private void EnableCameraEffects() {
        Camera mainCamera = Camera.main;
        Camera blackBarCamera = GameObject.Find("BlackBarCamera").GetComponent<Camera>();

        DesaturateEffect desaturateEffect = mainCamera.GetComponent<DesaturateEffect>();
        if (desaturateEffect == null) {
            desaturateEffect = mainCamera.gameObject.AddComponent<DesaturateEffect>();
            desaturateEffect.shader = blackBarCamera.GetComponent<DesaturateEffect>().shader;
        }
        NoiseEffect noiseEffect = mainCamera.GetComponent<NoiseEffect>();
        if (noiseEffect == null) {
            noiseEffect = mainCamera.gameObject.AddComponent<NoiseEffect>();
            noiseEffect.shaderRGB = blackBarCamera.GetComponent<NoiseEffect>().shaderRGB;
            noiseEffect.shaderYUV = blackBarCamera.GetComponent<NoiseEffect>().shaderYUV;
            noiseEffect.grainTexture = blackBarCamera.GetComponent<NoiseEffect>().grainTexture;
            noiseEffect.scratchTexture = blackBarCamera.GetComponent<NoiseEffect>().scratchTexture;
        }

        // Desaturate parameters are written only when the effect goes from disabled to enabled, so
        // they are reapplied on each entry into cognition.
        if (!desaturateEffect.enabled) {
            desaturateEffect.desaturateAmount = 0.5f;
            desaturateEffect.textureRamp = desaturateRamp;
            desaturateEffect.rampOffsetR = 0.0f;
            desaturateEffect.rampOffsetG = 0.0f;
            desaturateEffect.rampOffsetB = 0.0f;
            desaturateEffect.enabled = true;
        }
        noiseEffect.enabled = true;
    }

    private void DisableCameraEffects() {
        Camera mainCamera = Camera.main;
        // Without a main camera there is nothing to switch off.
        if (mainCamera == null) {
            return;
        }
        DesaturateEffect desaturateEffect = mainCamera.GetComponent<DesaturateEffect>();
        if (desaturateEffect != null) {
            desaturateEffect.enabled = false;
        }
        NoiseEffect noiseEffect = mainCamera.GetComponent<NoiseEffect>();
        if (noiseEffect != null) {
            noiseEffect.enabled = false;
        }
    }

    private void CallSubroutine(string subroutineName, IAction action) {
        if (action == null) {
            action = new DummyAction();
        }
        Melnoro.LogicManager.LogicManager.InterfaceManager.CallSubroutine(subroutineName, action);
    }

    /// <summary>
    /// Resets every registered action, map and flash flag. It leaves CurrentCognitionMode, the
    /// audio sources and the camera effects as they are.
    /// </summary>
    public void Clear() {
        defaultCognitionMode = CognitionMode.NoPowerSelected;

        currentAction = null;
        startEffect = null;
        cancelEffect = null;

        postCognitionActionMap.Clear();

        defaultProjectionAction = null;
        projectionActionMap.Clear();

        regressionActionMap.Clear();
        regressionErrorMap.Clear();
        regressionFinishedMap.Clear();
        isStageTwoRegression = false;
        regressionPassed = false;

        defaultSynergyAction = null;
        synergyErrorAction = null;
        synergyItemMap.Clear();
        synergyActionMap.Clear();
        synergyTotalMap.Clear();
        synergyFlagMap.Clear();
        currentSynergyTag = null;
        currentSynergyCount = 0;

        preCognitionActionMap.Clear();

        startFlashFadeOut = false;
        startFlashFadeIn = false;
        finishFlashFadeOut = false;
        finishFlashFadeIn = false;
        cancelFlashFadeOut = false;
        cancelFlashFadeIn = false;
        errorFlashFadeOut = false;
        errorFlashFadeIn = false;
    }

    /// <summary>
    /// The mode is not changed here: it is stored as pending and applied by the start flash once
    /// the screen is fully white.
    /// </summary>
    public void Enable(CognitionMode cognitionMode) {
        defaultCognitionMode = cognitionMode;
        startFlashFadeOut = true;
        PlayAudioClip(enterCogSFX);
        EnableAmbience();
    }

    /// <summary>
    /// Starts the cancel flash; mode and regression state are reset once the screen is covered.
    /// </summary>
    public void Disable() {
        cancelFlashFadeOut = true;
        PlayAudioClip(exitCogSFX);
        DisableAmbience();
    }

    public void SetEffects(IAction triggeredAction, IAction canceledAction) {
        startEffect = triggeredAction;
        cancelEffect = canceledAction;
    }

    public void RemoveEffects() {
        startEffect = null;
        cancelEffect = null;
    }

    /// <summary>
    /// A null action removes the object's entry instead of storing null.
    /// </summary>
    public void SetPostCognitionAction(GameObject gameObject, IAction action) {
        if (action != null) {
            postCognitionActionMap[gameObject] = action;
        } else {
            RemovePostCognitionAction(gameObject);
        }
    }
    public void RemovePostCognitionAction(GameObject gameObject) {
        if (postCognitionActionMap.ContainsKey(gameObject)) {
            postCognitionActionMap.Remove(gameObject);
        }
    }
    /// <summary>
    /// The Has* checks for post-cognition, projection, regression and synergy all report false once
    /// pre-cognition is unlocked. That matches OnGUI, which ignores those modes in that case.
    /// </summary>
    public bool HasPostCognitionAction(GameObject gameObject) {
        bool precognitionPassiveUnlocked = IsPrecognitionUnlocked();
        return !precognitionPassiveUnlocked && postCognitionActionMap.ContainsKey(gameObject);
    }

    public void SetDefaultProjectionAction(IAction action) {
        defaultProjectionAction = action;
    }

    public void RemoveDefaultProjectionAction() {
        defaultProjectionAction = null;
    }

    /// <summary>
    /// Finds an existing trio with the same three objects in any order. A non-null action replaces
    /// its action and a null one removes it. With no match, a null action does nothing. The
    /// dictionary is changed only after the loop has ended.
    /// </summary>
    public void SetProjectionAction(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3, IAction action) {
        ProjectionTrio otherProjectionTrio = null;
        foreach (ProjectionTrio projectionTrio in projectionActionMap.Keys) {
            if (projectionTrio.Contains(gameObject1, gameObject2, gameObject3)) {
                otherProjectionTrio = projectionTrio;
                break;
            }
        }

        if (otherProjectionTrio != null) {
            if (action != null) {
                projectionActionMap[otherProjectionTrio] = action;
            } else {
                projectionActionMap.Remove(otherProjectionTrio);
            }
        } else {
            if (action != null) {
                otherProjectionTrio = new ProjectionTrio(gameObject1, gameObject2, gameObject3);
                projectionActionMap[otherProjectionTrio] = action;
            }
        }
    }

    /// <summary>
    /// Returning right after Remove keeps the foreach from advancing over a changed dictionary,
    /// which would throw.
    /// </summary>
    public void RemoveProjectionAction(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3) {
        foreach (ProjectionTrio projectionTrio in projectionActionMap.Keys) {
            if (projectionTrio.Contains(gameObject1, gameObject2, gameObject3)) {
                projectionActionMap.Remove(projectionTrio);
                return;
            }
        }
    }

    public bool HasProjectionAction() {
        bool precognitionPassiveUnlocked = IsPrecognitionUnlocked();
        return !precognitionPassiveUnlocked && (projectionActionMap.Count > 0 || defaultProjectionAction != null);
    }

    /// <summary>
    /// All three actions must be non-null to register. If any one is null, the object's existing
    /// regression entries are removed.
    /// </summary>
    public void SetRegressionActions(GameObject gameObject, IAction triggered, IAction error, IAction finished) {
        if (triggered != null && error != null && finished != null) {
            regressionActionMap[gameObject] = triggered;
            regressionErrorMap[gameObject] = error;
            regressionFinishedMap[gameObject] = finished;
        } else {
            RemoveRegressionActions(gameObject);
        }
    }

    /// <summary>
    /// Removing a registered object also drops any regression stage in progress, whichever object
    /// it belonged to.
    /// </summary>
    public void RemoveRegressionActions(GameObject gameObject) {
        if (regressionActionMap.ContainsKey(gameObject)) {
            regressionActionMap.Remove(gameObject);
            regressionErrorMap.Remove(gameObject);
            regressionFinishedMap.Remove(gameObject);
            isStageTwoRegression = false;
            regressionPassed = false;
        }
    }

    public bool HasRegressionAction(GameObject gameObject) {
        bool precognitionPassiveUnlocked = IsPrecognitionUnlocked();
        return !precognitionPassiveUnlocked && regressionActionMap.ContainsKey(gameObject);
    }

    /// <summary>
    /// Read only on the next stage-two button click, which then picks the object's finished action.
    /// </summary>
    public void RegressionPassed(bool passed) {
        regressionPassed = passed;
    }

    public bool IsStageTwoRegression() {
        return isStageTwoRegression;
    }

    public void SetDefaultSynergyAction(IAction action) {
        defaultSynergyAction = action;
    }

    public void RemoveDefaultSynergyAction() {
        defaultSynergyAction = null;
    }

    public void SetSynergyErrorAction(IAction action) {
        synergyErrorAction = action;
    }

    /// <summary>
    /// Tags are stored under the item's Name, so items that share a name share tags. Adding the
    /// same tag twice has no effect.
    /// </summary>
    public void TagSynergyItem(string tag, InventoryItem item) {
        if (!synergyItemMap.ContainsKey(item.Name)) {
            synergyItemMap[item.Name] = new List<string>();
        }
        if (!synergyItemMap[item.Name].Contains(tag)) {
            synergyItemMap[item.Name].Add(tag);
        }
    }

    /// <summary>
    /// A new tag starts disabled; it takes part in matching only after ToggleSynergyAction enables
    /// it. Re-setting an existing tag keeps its flag.
    /// </summary>
    public void SetSynergyAction(string tag, int requiredTotal, IAction action) {
        if (action != null) {
            synergyActionMap[tag] = action;
            synergyTotalMap[tag] = requiredTotal;
            if (!synergyFlagMap.ContainsKey(tag)) {
                synergyFlagMap[tag] = false;
            }
        } else {
            RemoveSynergyAction(tag);
        }
    }

    /// <summary>
    /// The flag entry is kept but set to false rather than removed, so the flag lookups in
    /// GetSynergyImage still find the tag.
    /// </summary>
    public void RemoveSynergyAction(string tag) {
        if (synergyActionMap.ContainsKey(tag)) {
            synergyActionMap.Remove(tag);
        }
        if (synergyTotalMap.ContainsKey(tag)) {
            synergyTotalMap.Remove(tag);
        }
        if (synergyFlagMap.ContainsKey(tag)) {
            synergyFlagMap[tag] = false;
        }
    }

    /// <summary>
    /// Fills in a null action and an int.MaxValue total for tags not yet set. An enabled tag with
    /// no SetSynergyAction call therefore never wins selection in GetSynergyImage.
    /// </summary>
    public void ToggleSynergyAction(string tag, bool enable) {
        synergyFlagMap[tag] = enable;
        if (!synergyActionMap.ContainsKey(tag)) {
            synergyActionMap[tag] = null;
        }
        if (!synergyTotalMap.ContainsKey(tag)) {
            synergyTotalMap[tag] = int.MaxValue;
        }
    }

    /// <summary>
    /// True only when synergy is unlocked, at least one tag is enabled and pre-cognition is not
    /// unlocked.
    /// </summary>
    public bool HasSynergyAction() {
        if (PosScript.GetGlobalBool("Unlocked_Synergy")) {
            foreach (string synergyFlagKey in synergyFlagMap.Keys) {
                if (synergyFlagMap[synergyFlagKey]) {
                    bool precognitionPassiveUnlocked = IsPrecognitionUnlocked();
                    return !precognitionPassiveUnlocked;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Also clears the noise list and the current match, so an early return leaves no stale tag for
    /// the next button click.
    /// </summary>
    public Texture2D GetSynergyImage(List<string> items, List<Texture2D> noiseImages) {
        noiseImages.Clear();
        currentSynergyTag = null;
        currentSynergyCount = 0;
        if (items.Count == 0) {
            return Resources.Load("Interfaces/Cognition/Cognition_Synergy_Blank", typeof(Texture2D)) as Texture2D;
        }
        List<string> synergyTags = null;
        // Keeps the enabled tags common to all items in order. Every enabled tag of a later item
        // must already be in the running set, or the whole match fails. Example: A {x, y} then B
        // {x} gives {x}, but A {x} then B {x, y} fails because of y. An item with no tag entry
        // also fails the match.
        foreach (string itemName in items) {
            if (!synergyItemMap.ContainsKey(itemName)) {
                synergyTags = null;
                break;
            }
            if (synergyTags == null) {
                synergyTags = new List<string>();
                foreach (string synergyTag in synergyItemMap[itemName]) {
                    if (synergyFlagMap[synergyTag]) {
                        synergyTags.Add(synergyTag);
                    }
                }
                if (synergyTags.Count == 0) {
                    synergyTags = null;
                    break;
                }
            } else {
                bool allTagsKnown = true;
                List<string> toRemove = new List<string>();
                toRemove.AddRange(synergyTags);
                foreach (string itemTag in synergyItemMap[itemName]) {
                    if (synergyFlagMap[itemTag]) {
                        if (!synergyTags.Contains(itemTag)) {
                            synergyTags = null;
                            allTagsKnown = false;
                            break;
                        } else {
                            toRemove.Remove(itemTag);
                        }
                    }
                }
                if (!allTagsKnown) {
                    break;
                }
                // Tags the current item lacks are dropped, so the set shrinks to the intersection.
                // An item with no enabled tags empties it, and the Count check below then rejects
                // the match.
                foreach (string removeTag in toRemove) {
                    synergyTags.Remove(removeTag);
                }
            }
        }

        if (synergyTags != null && synergyTags.Count > 0) {
            // Prefers the smallest total that is at least the item count. With 3 items and totals
            // x = 4, y = 6, x wins.
            int minCount = int.MaxValue;
            foreach (string synergyTag in synergyTags) {
                int synergyTotal = synergyTotalMap[synergyTag];
                if (items.Count <= synergyTotal && synergyTotal < minCount) {
                    minCount = synergyTotal;
                    currentSynergyTag = synergyTag;
                }
            }
            // If every total is below the item count, the smallest total is taken: 5 items with x
            // = 2, y = 3 gives x. currentSynergyCount then exceeds the total, so the next click
            // fires x.
            if (currentSynergyTag == null) {
                minCount = int.MaxValue;
                foreach (string synergyTag in synergyTags) {
                    int synergyTotal = synergyTotalMap[synergyTag];
                    if (items.Count > synergyTotal && synergyTotal < minCount) {
                        minCount = synergyTotal;
                        currentSynergyTag = synergyTag;
                    }
                }
            }
        }

        Texture2D synergyTexture = null;
        string noisePath = null;
        // No match shows the white image with the full noise set. A match short of its total
        // prefers the "_Blur" image and falls back to the plain tag image, then to black.
        if (currentSynergyTag == null) {
            synergyTexture = Resources.Load("Interfaces/Cognition/Cognition_Synergy_White", typeof(Texture2D)) as Texture2D;
            noisePath = "Interfaces/Cognition/SynergyNoiseFull";
        } else {
            currentSynergyCount = items.Count;
            if (currentSynergyCount < synergyTotalMap[currentSynergyTag]) {
                synergyTexture = Resources.Load("Interfaces/Cognition/Cognition_Synergy_" + currentSynergyTag + "_Blur", typeof(Texture2D)) as Texture2D;
            }
            if (synergyTexture == null) {
                synergyTexture = Resources.Load("Interfaces/Cognition/Cognition_Synergy_" + currentSynergyTag, typeof(Texture2D)) as Texture2D;
            }
            if (synergyTexture == null) {
                synergyTexture = Resources.Load("Interfaces/Cognition/Cognition_Synergy_Black", typeof(Texture2D)) as Texture2D;
            } else if (currentSynergyCount < synergyTotalMap[currentSynergyTag]) {
                // Noise frames come from a folder named by total and count; a tag needing 4 items
                // with 2 shown loads "SynergyNoise4-2". The black fallback and a completed set get
                // no noise.
                noisePath = "Interfaces/Cognition/SynergyNoise" + synergyTotalMap[currentSynergyTag] + "-" + currentSynergyCount;
            }
        }

        if (noisePath != null) {
            // LoadAll returns every asset of the given type under the path; an empty or missing
            // folder yields no frames.
            UnityEngine.Object[] noiseTextures = Resources.LoadAll(noisePath, typeof(Texture2D));
            foreach (UnityEngine.Object noiseTextureObj in noiseTextures) {
                Texture2D noiseTex = noiseTextureObj as Texture2D;
                if (noiseTex != null) {
                    noiseImages.Add(noiseTex);
                }
            }
        }

        return synergyTexture;
    }

    public void SetPreCognitionAction(GameObject gameObject, IAction action) {
        if (action != null) {
            preCognitionActionMap[gameObject] = action;
        } else {
            RemovePreCognitionAction(gameObject);
        }
    }

    public void RemovePreCognitionAction(GameObject gameObject) {
        if (preCognitionActionMap.ContainsKey(gameObject)) {
            preCognitionActionMap.Remove(gameObject);
        }
    }

    /// <summary>
    /// Unlike the other Has* checks, this one does not depend on whether pre-cognition is unlocked.
    /// </summary>
    public bool HasPreCognitionAction(GameObject gameObject) {
        return preCognitionActionMap.ContainsKey(gameObject);
    }

}
