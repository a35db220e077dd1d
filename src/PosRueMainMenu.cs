/*
 * Draws and drives the game's menu with Unity's immediate-mode GUI. It covers a start or in-game
 * main screen, save and load lists, a tabbed settings page, and yes/no pop-ups. While closed, each
 * OnGUI pass watches for the menu, save or load triggers. While open, each pass samples the left
 * mouse once, lays controls out from a 1920x1080 reference onto an aspect-fit background rect, and
 * tests clicks through InterpretButton, where one control per pass can claim the release. Actions
 * that take time are staged: new game and restart fade out and then call a level loader through
 * Invoke, a load waits in Update for the fade and the level load, and a new save's screenshot is
 * taken in LateUpdate several frames after the menu closes. LoadTextures builds the textures, font
 * and styles, which are rebuilt when the language or resolution changes and released on low memory
 * while the menu is closed.
 */
using UnityEngine;
using System.Collections.Generic;

using Melnoro;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
using Melnoro.Utilities;
using Melnoro.LogicManager;
using System;

/// <summary>
/// Create makes the single instance and keeps it in posRueMainMenu. The fields below are shared by
/// OnGUI, Update and LateUpdate, so a value set during a GUI pass, such as loadGameName or
/// newSaveScreenshotPath, is acted on in a later frame by another callback.
/// </summary>
public class PosRueMainMenu : MonoBehaviour, IMainMenu
{
    #region Ui
    
    /// <summary>
    /// Holds the localized texts and GUI styles for the current language and screen size.
    /// LoadTextures replaces the whole object, OnLanguageChange fills the texts, OnResolutionChange
    /// rebuilds the styles, and OnMemoryLow sets it to null.
    /// </summary>
    internal class UI{
        
        // Texture content
        public GUIContent newGameText, loadGameText, settingsText, quitText;
        public GUIContent newGamePromptText, returnToGameText, saveGameText;
        public GUIContent exitPromptText, yesText, noText;
        
        // Settings
        public GUIContent onText, offText, zeroText, twoText, fourText, eightText;
        
        // Load and Save
        public GUIContent loadText, saveText, deleteText, deletePromptText, overwritePromptText;
        
        // Settings detail
        public GUIContent settingsGameplayText, settingsAudioText, settingsDisplayText;
        public GUIContent settingsGameplayHintsText, settingsGameplaySubtitlesText, settingsGameplayTutorialsText;
        public GUIContent settingsGameplayLanguageText;
        public GUIContent settingsAudioMasterText, settingsAudioMusicText, settingsAudioSFXText, settingsAudioVoicesText;
        public GUIContent settingsDisplayAntiAliasingText, settingsDisplayVSyncText;
        
        // Layout
        public GUIStyle centeredStyle30, centeredStyle32, greyCenteredStyle32;
        public GUIStyle ulStyle26, ulStyle30, ulStyle32, lrStyle32;
        
        // Screen size
        public int screenWidth, screenHeight;
    }
    
    /// <summary>
    /// Selects which page the open menu draws. MAIN uses the main background; the other three share
    /// the random background, the logo and the content panel.
    /// </summary>
    private enum MenuScreen{
        MAIN, SETTINGS, SAVE, LOAD
    }

    /// <summary>
    /// Tab shown on the settings page. Both main-screen Settings buttons reset it to GAMEPLAY.
    /// </summary>
    private enum SettingsScreen{
        DISPLAY, AUDIO, GAMEPLAY
    }
    #endregion
    
    // Constants
    private const float SCREEN_RATIO_WIDTH = 1920f;
    /// <summary>
    /// Reference resolution. Layout numbers in this class are pixels of a 1920x1080 design and are
    /// multiplied by xScaleFactor or yScaleFactor before use.
    /// </summary>
    private const float SCREEN_RATIO_HEIGHT = 1080f;
    private const float MAIN_SCREEN_BG_WIDTH = 1920f;
    private const float MAIN_SCREEN_BG_HEIGHT = 1080f;
    
    // Access
    private static PosRueMainMenu posRueMainMenu;

    // Properties
    private bool isStartMenu;
    /// <summary>
    /// Scene started by new game. If it is null, the new-game buttons log an error instead of
    /// loading.
    /// </summary>
    private string startLevelName;
    private string splashLevelName;
    /// <summary>
    /// Switches OnGUI between watching for triggers and drawing the menu. LateUpdate's screenshot
    /// countdown runs only while this is false.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// Sampled once at the start of each open OnGUI pass, so every control drawn in that pass sees
    /// the same click state.
    /// </summary>
    private Vector2 mousePos;
    private bool isMouseDown, isMouseUp, isMouseHeldDown;
    /// <summary>
    /// Cleared at the start of each open pass. The first control that reacts sets it, so later
    /// controls in the same pass ignore that mouse release.
    /// </summary>
    private bool usedEvent;
    private MenuScreen currentScreen;
    private SettingsScreen currentSettingsScreen;
    private Texture2D randomBackground;
    /// <summary>
    /// DrawWideScreenImage sets backgroundRect. contentRect is the panel of the non-main pages and
    /// is read afterwards by DrawSaveLoad and DrawSettings.
    /// </summary>
    private Rect backgroundRect, contentRect;
    /// <summary>
    /// Set by DrawWideScreenImage to backgroundRect's size over the reference size, so both factors
    /// are equal after any call with a non-null image.
    /// </summary>
    private float xScaleFactor, yScaleFactor;
    /// <summary>
    /// While true, InterpretButton reports no clicks, so nothing can be pressed during a fade to a
    /// new level or a load.
    /// </summary>
    private bool isFading;
    /// <summary>
    /// While overlayVisible is set, only buttons tested with isOverlay react, which blocks the page
    /// beneath a pop-up. Each show flag selects which pop-up is drawn.
    /// </summary>
    private bool overlayVisible, showNewGamePrompt, showExitPrompt, showResolutionPrompt, showDeletePrompt, showSavePrompt, showOverwritePrompt;
    private UniversalFont interfaceFont;
    
    // Textures
    private Texture2D blackBackground, clearBackground, whiteLine;
    private Texture2D mainBackground;
    /// <summary>
    /// Background asset names read one per line from a text asset; SelectRandomBackground picks
    /// from this array.
    /// </summary>
    private string[] randomBackgrounds;
    private Texture2D logo;
    private Texture2D contentFill, selectionFill;
    private Texture2D exitButton;
    private Texture2D horizontalScrollbar, horizontalScrollbarThumb;
    
    private Texture2D saveLoadButton, deleteButton;
    
    // Accessors
    private ICursorManager cursorManager;
    private IScreenFader screenFader;
    
    // Load and Save
    private List<SaveGame.SaveGameInfo> saveGames;
    /// <summary>
    /// Set whenever the save list may have changed. DrawSaveLoad refetches the list on its next
    /// pass and clears the flag.
    /// </summary>
    private bool reloadSavedGamesList;
    /// <summary>
    /// Content height of the list from the previous pass. It sizes the scroll view before the
    /// current pass has counted its rows.
    /// </summary>
    private float saveLoadFullHeight;
    private Vector2 saveLoadScrollbarPosition;
    /// <summary>
    /// Null means no row is selected. In that state the save button creates a new numbered save,
    /// and load and delete do nothing.
    /// </summary>
    private SaveGame.SaveGameInfo selectedSaveGame;
    private Texture2D selectedSaveGameTexture;
    private bool isLoading;
    /// <summary>
    /// The two parts of the name passed to SaveGame.Save, joined with an underscore.
    /// </summary>
    private string saveGameNamePrefix, saveGameNameSuffix;
    /// <summary>
    /// Non-null while a load waits for the screen to finish fading out; Update consumes it.
    /// </summary>
    private string loadGameName;
    /// <summary>
    /// Set after the list was scrolled with the mouse, so the following release is swallowed
    /// instead of acting as a click.
    /// </summary>
    private bool scrollbarChanged;
    /// <summary>
    /// Path returned by SaveGame.Save. LateUpdate writes the screenshot there and then clears it.
    /// </summary>
    private string newSaveScreenshotPath;
    /// <summary>
    /// Counts LateUpdate calls after the menu has closed, before the screenshot is taken.
    /// </summary>
    private int screenshotNextFrame;
    
    // SFX
    private AudioSource sfxAudioSource;
    private AudioClip menuOpenSFX;

    // UI Models
    private UI ui;
    
    // ---------
    // INSTANCE PREPARATION
    // ---------

    public static PosRueMainMenu Create()
    {
        // Only the first call builds the layer and its audio source; later calls return the same
        // instance.
        if (posRueMainMenu == null)
        {
            posRueMainMenu = PosGuiLayers.CreateGUILayer<PosRueMainMenu>("Rue Main Menu");
			// A dedicated AudioSource on the menu's own object plays menu sounds.
			posRueMainMenu.sfxAudioSource = posRueMainMenu.gameObject.AddComponent<AudioSource>();
			posRueMainMenu.sfxAudioSource.minDistance = 400f;
			// A pan level of zero makes the source play as non-positional 2D sound.
			posRueMainMenu.sfxAudioSource.panLevel = 0.0f;
        }

        return posRueMainMenu;
    }

    //--------------------------
    // LIFETIME
    //--------------------------
    
    public void Start()
    {
        // complete load
        LoadTextures();

        // Textures must exist before the first OnGUI pass. Subscribing to low-memory events lets
        // OnMemoryLow free them while the menu is closed.
        menuOpenSFX = Resources.Load("Audio/SFX/Common/interfaceclickopenmenu") as AudioClip;
        
        // register low memory events
        MemoryManager.OnMemoryLow += new MemoryLowDelegate(OnMemoryLow);
    }
    
    private void PlayAudioClip(AudioClip audioClip)
    {
        // Volume is read from the preferences at each play, so changes made on the audio tab apply
        // to the next sound.
        sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
        sfxAudioSource.clip = audioClip;
        sfxAudioSource.Play();
    }

    //--------------------------
    // OPERATING
    //--------------------------
    
    public void OnGUI()
    {
        // A depth of -1 makes this layer draw above GUI layers with a higher depth.
        GUI.depth = -1;
        
        Event guiEvent = Event.current;
        
        // get reference to managers
        cursorManager = LogicManager.InterfaceManager.CursorManager;
        // The managers are fetched on every pass instead of being cached once.
        screenFader = LogicManager.InterfaceManager.ScreenFader;

        // render
        if (!isOpen)
        {
            // Triggers are honoured only when no other GUI layer is busy, no selection mode or
            // cognition mode is active, and the cursor manager reports no other GUI open.
            if (!PosGuiLayers.IsBusy &&
                !PosGuiLayers.SpecialSelectionMode &&
                (LogicManager.InterfaceManager as IRueInterfaceManager).CognitionBar.CurrentCognitionMode == CognitionMode.None &&
                !cursorManager.IsGUIOpen())
            {
                if (PosGuiLayers.CheckMainMenuTrigger())
                {
                    // Using the event stops other GUI code in the same pass from also reacting to
                    // the trigger. The save and load triggers below open the in-game menu and then
                    // jump straight to their page.
                    guiEvent.Use();
                    Show(false);
                }
                else if (PosGuiLayers.CheckSaveTrigger())
                {
                    guiEvent.Use();
                    Show(false);
                    OpenSaveScreen();
                }
                else if (PosGuiLayers.CheckLoadTrigger())
                {
                    guiEvent.Use();
                    Show(false);
                    OpenLoadScreen();
                }
            }
            
            // While closed, the menu tells the cursor manager on every pass that it is not
            // hovered.
            cursorManager.NotifyHoverGUIExited(gameObject);
        }
        else
        {
            cursorManager.NotifyHoverGUIEntered(gameObject);
            
            // Completely hide the caption component
            LogicManager.InterfaceManager.Caption.InstantHide();

            // OnMemoryLow sets mainBackground to null when it releases assets, so a null value
            // here means everything must be rebuilt before drawing.
            if (mainBackground == null)
            {
                // reload textures
                LoadTextures();
            }

            // update UI
            if (Screen.width != ui.screenWidth || Screen.height != ui.screenHeight)
            {
                // A stored screen size that differs from the current one means the fonts and
                // styles were built for another resolution.
                OnResolutionChange();
            }

            usedEvent = false;
            mousePos = guiEvent.mousePosition;
            isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
            isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
            isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
            
            // The mouse-up that ends a scroll drag is claimed here, before any button is tested.
            if (isMouseUp && scrollbarChanged)
            {
                scrollbarChanged = false;
                usedEvent = true;
            }

            if (currentScreen == MenuScreen.MAIN)
            {
                // The in-game main screen first covers the game with black. The start menu skips
                // this.
                if (!isStartMenu)
                {
                    // Finish covering game screen
                    GUI.DrawTexture(
                        new Rect(0, 0, Screen.width, Screen.height),
                        blackBackground);
                }

                // On the start menu onlySetRect is true, so mainBackground is not drawn. Only
                // backgroundRect and the scale factors are computed for the layout.
                DrawWideScreenImage(mainBackground, isStartMenu);

                // Buttons are centred on x = 425 reference pixels from the background's left edge
                // and stacked downward.
                float buttonX = backgroundRect.x + 425 * xScaleFactor;
                float buttonSpacingY = 20 * yScaleFactor;
                
                if (isStartMenu)
                {
                    // The start menu has four entries and starts at 460 reference pixels. The
                    // in-game list has six entries and starts higher, at 400.
                    float buttonY = backgroundRect.y + 460 * yScaleFactor;
                    
                    Rect textRect = DisplayLabel(buttonX, buttonY, ui.newGameText, ui.centeredStyle32, true, true);
                    
                    if (InterpretButton(textRect))
                    {
                        // On the start menu, new game starts without the confirmation pop-up used
                        // in game.
                        if (startLevelName != null)
                        {
                            isFading = true;
                            
                            // Save previous scene name
                            PosScript.GlobalContext.Set("PreviousScene", Application.loadedLevelName);
                            // Save scene name for quick return
                            PosScript.GlobalContext.Set("CurrentScene", startLevelName);
                            
                            // LoadNewLevel runs after three seconds, the same length as the fade
                            // started below. isFading blocks every button meanwhile.
                            Invoke("LoadNewLevel", 3.0f);
                            // Start Screen Fade
                            screenFader.FadeOut(Color.black, 3.0f);
                        }
                        else
                        {
                            Debug.LogError("No start level set!");
                        }
                    }
                    
                    // Each next entry starts below the measured height of the previous label plus
                    // the spacing. Larger fonts therefore push later entries down instead of
                    // overlapping.
                    buttonY += textRect.height + buttonSpacingY;
                    
                    textRect = DisplayLabel(buttonX, buttonY, ui.loadGameText, ui.centeredStyle32, true, true);
                    
                    if (InterpretButton(textRect))
                    {
                        // Load Game
                        OpenLoadScreen();
                    }
                    
                    buttonY += textRect.height + buttonSpacingY;
                    
                    textRect = DisplayLabel(buttonX, buttonY, ui.settingsText, ui.centeredStyle32, true, true);
                    
                    if (InterpretButton(textRect))
                    {
                        // Settings menu
                        currentScreen = MenuScreen.SETTINGS;
                        currentSettingsScreen = SettingsScreen.GAMEPLAY;
                        // Each visit to a non-main page loads a freshly chosen random background.
                        SelectRandomBackground();
                    }
                    
                    buttonY += textRect.height + buttonSpacingY;
                    
                    textRect = DisplayLabel(buttonX, buttonY, ui.quitText, ui.centeredStyle32, true, true);
                    
                    if (InterpretButton(textRect))
                    {
                        // Quitting first asks for confirmation through the exit pop-up.
                        overlayVisible = true;
                        showExitPrompt = true;
                    }
                }
                else
                {
                    float buttonY = backgroundRect.y + 400 * yScaleFactor;
                    
                    Rect textRect = DisplayLabel(buttonX, buttonY, ui.newGameText, ui.centeredStyle32, true, true);
                    
                    if (InterpretButton(textRect))
                    {
                        // In game, new game asks first, because it abandons the current session.
                        overlayVisible = true;
                        showNewGamePrompt = true;
                    }
                    
                    buttonY += textRect.height + buttonSpacingY;
                    
                    textRect = DisplayLabel(buttonX, buttonY, ui.returnToGameText, ui.centeredStyle32, true, true);
                    
                    // only if escape key or select button
                    if (InterpretButton(textRect) || PosGuiLayers.CheckMainMenuTrigger())
                    {
                        // The main-menu trigger also returns to the game, so the same key toggles
                        // the menu.
                        Dismiss();
                    }
                    
                    buttonY += textRect.height + buttonSpacingY;
                    
                    // When saving is disabled, the entry is drawn grey and never tested for
                    // clicks. y still advances by its height, so the entries below stay in place.
                    if (!PosGuiLayers.IsSavingDisabled)
                    {
                        textRect = DisplayLabel(buttonX, buttonY, ui.saveGameText, ui.centeredStyle32, true, true);
                        
                        if (InterpretButton(textRect))
                        {
                            OpenSaveScreen();
                        }
                        
                        buttonY += textRect.height + buttonSpacingY;
                    }
                    else
                    {
                        Rect greyScreenRect = DisplayLabel(buttonX, buttonY, ui.saveGameText, ui.greyCenteredStyle32, true, true);
                        buttonY += greyScreenRect.height + buttonSpacingY;
                    }
                    
                    textRect = DisplayLabel(buttonX, buttonY, ui.loadGameText, ui.centeredStyle32, true, true);
                    
                    if (InterpretButton(textRect))
                    {
                        OpenLoadScreen();
                    }
                    
                    buttonY += textRect.height + buttonSpacingY;
                    
                    textRect = DisplayLabel(buttonX, buttonY, ui.settingsText, ui.centeredStyle32, true, true);
                    
                    if (InterpretButton(textRect))
                    {
                        // Settings menu
                        currentScreen = MenuScreen.SETTINGS;
                        currentSettingsScreen = SettingsScreen.GAMEPLAY;
                        SelectRandomBackground();
                    }
                    
                    buttonY += textRect.height + buttonSpacingY;
                    
                    textRect = DisplayLabel(buttonX, buttonY, ui.quitText, ui.centeredStyle32, true, true);
                    
                    if (InterpretButton(textRect))
                    {
                        overlayVisible = true;
                        showExitPrompt = true;
                    }
                }
            }
            else
            {
                // Finish covering game screen
                GUI.DrawTexture(
                    new Rect(0, 0, Screen.width, Screen.height),
                    blackBackground);
                
                // Non-main pages draw the random background over black. They also recompute
                // backgroundRect and the scale factors from it.
                DrawWideScreenImage(randomBackground, false);

                // Top right button
                float buttonMargin = 10 * yScaleFactor;
                // Margins are scaled by yScaleFactor, which equals xScaleFactor after
                // DrawWideScreenImage.
                float positionMargin = 40 * yScaleFactor;
                float logoWidth = logo.width * xScaleFactor;
                float logoHeight = logo.height * yScaleFactor;
                Rect logoRect;
                
                // Variable window
                float contentFillWidth = 755 * xScaleFactor;
                float contentFillHeight = 746 * yScaleFactor;
                
                // Settings puts the logo at the top right and centres the panel between the
                // background's left edge and the logo's left edge. At 1920x1080 with a 400-pixel
                // logo, the logo sits at x=1480 and the panel at x=(0+1480-755)/2=362.5.
                if (currentScreen == MenuScreen.SETTINGS)
                {
                    logoRect = new Rect(
                        backgroundRect.x + backgroundRect.width - logoWidth - positionMargin,
                        backgroundRect.y + positionMargin,
                        logoWidth,
                        logoHeight
                    );

                    contentRect = new Rect(
                        (backgroundRect.x + logoRect.x - contentFillWidth) / 2,
                        backgroundRect.y + (backgroundRect.height - contentFillHeight) / 2,
                        contentFillWidth,
                        contentFillHeight
                    );
                }
                else
                {
                    // Save and load put the logo at the top left and centre the panel between the
                    // logo's right edge and the background's right edge.
                    logoRect = new Rect(
                        backgroundRect.x + positionMargin,
                        backgroundRect.y + positionMargin,
                        logoWidth,
                        logoHeight
                    );

                    contentRect = new Rect(
                             (backgroundRect.x + backgroundRect.width + logoRect.x + logoRect.width - contentFillWidth ) / 2,
                    backgroundRect.y + (backgroundRect.height - contentFillHeight) / 2,
                             contentFillWidth,
                             contentFillHeight
                    );
                }

                GUI.DrawTexture(logoRect, logo);
                GUI.DrawTexture(contentRect, contentFill);

                float exitButtonWidth = exitButton.width * xScaleFactor;
                float exitButtonHeight = exitButton.height * yScaleFactor;
                // The exit button sits in the panel's top-right corner, inset by buttonMargin on
                // both sides.
                Rect exitButtonRect = new Rect(contentRect.x + contentRect.width - exitButtonWidth - buttonMargin, contentRect.y + buttonMargin, exitButtonWidth, exitButtonHeight);
                GUI.DrawTexture(exitButtonRect, exitButton);

                if (InterpretButton(exitButtonRect))
                {
                    // Going back to MAIN keeps the list selection and the settings tab. Opening a
                    // page resets what it needs.
                    currentScreen = MenuScreen.MAIN;
                }
            }

            // Show special menus
            
            // new game?
            if (showNewGamePrompt)
            {
                // Pop-ups are centred in the field backgroundRect. The local variable of the same
                // name shadows it, so the field is reached through this.
                float backgroundWidth = 750 * xScaleFactor;
                float backgroundHeight = 175 * yScaleFactor;
                
                Rect backgroundRect = new Rect(
                    this.backgroundRect.x + (this.backgroundRect.width - backgroundWidth) / 2,
                    this.backgroundRect.y + (this.backgroundRect.height - backgroundHeight) / 2,
                    backgroundWidth,
                    backgroundHeight
                );

                GUI.DrawTexture(backgroundRect, contentFill);
                
                DisplayLabel(backgroundRect.x + backgroundWidth / 2, backgroundRect.y + 50 * yScaleFactor, ui.newGamePromptText, ui.centeredStyle32, true, true);
                
                float textY = backgroundRect.y + backgroundHeight - 40 * yScaleFactor;
                Rect yesRect = DisplayLabel(backgroundRect.x + backgroundWidth * 0.35f, textY, ui.yesText, ui.centeredStyle30, true, true);
                Rect noRect = DisplayLabel(backgroundRect.x + backgroundWidth * 0.65f, textY, ui.noText, ui.centeredStyle30, true, true);
                
                // isOverlay is true so these buttons still react while overlayVisible blocks the
                // page underneath.
                if (InterpretButton(yesRect, true))
                {
                    if (startLevelName != null)
                    {
                        showNewGamePrompt = false;
                        overlayVisible = false;
                        
                        // IsNewGame is set on this confirmed path and in RestartGame, but not by
                        // the start-menu new-game button.
                        SaveGame.IsNewGame = true;
                        
                        isFading = true;
                        
                        // Save previous scene name
                        PosScript.GlobalContext.Set("PreviousScene", Application.loadedLevelName);
                        // Save scene name for quick return
                        PosScript.GlobalContext.Set("CurrentScene", startLevelName);
                        
                        Invoke("LoadNewLevel", 3.0f);
                        // Start Screen Fade
                        screenFader.FadeOut(Color.black, 3.0f);
                    }
                    else
                    {
                        Debug.LogError("No start level set!");
                    }
                }
                
                if (InterpretButton(noRect, true))
                {
                    showNewGamePrompt = false;
                    overlayVisible = false;
                }
            }
            
            // Exit?
            if (showExitPrompt)
            {
                float backgroundWidth = 581 * xScaleFactor;
                float backgroundHeight = 175 * yScaleFactor;
                
                Rect backgroundRect = new Rect(
                    this.backgroundRect.x + (this.backgroundRect.width - backgroundWidth) / 2,
                    this.backgroundRect.y + (this.backgroundRect.height - backgroundHeight) / 2,
                    backgroundWidth,
                    backgroundHeight
                );

                GUI.DrawTexture(backgroundRect, contentFill);
                
                DisplayLabel(backgroundRect.x + backgroundWidth / 2, backgroundRect.y + 50 * yScaleFactor, ui.exitPromptText, ui.centeredStyle32, true, true);
                
                float textY = backgroundRect.y + backgroundHeight - 50 * yScaleFactor;
                Rect yesRect = DisplayLabel(backgroundRect.x + backgroundWidth * 0.35f, textY, ui.yesText, ui.centeredStyle30, true, true);
                Rect noRect = DisplayLabel(backgroundRect.x + backgroundWidth * 0.65f, textY, ui.noText, ui.centeredStyle30, true, true);
                
                // Yes quits the application directly, with no fade.
                if (InterpretButton(yesRect, true))
                {
                    // Total Exit
                    Application.Quit();
                }
                
                if (InterpretButton(noRect, true))
                {
                    showExitPrompt = false;
                    overlayVisible = false;
                }
            }
            
            // Page contents are drawn after the panel and after the main-page pop-ups. Save and
            // load draw their own pop-ups last, inside DrawSaveLoad.
            if (currentScreen == MenuScreen.LOAD)
            {
                DrawSaveLoad(false);
            }
            else if (currentScreen == MenuScreen.SAVE)
            {
                DrawSaveLoad(true);
            }
            else if (currentScreen == MenuScreen.SETTINGS)
            {
                DrawSettings();
            }

            if (isMouseDown || isMouseUp)
            {
                // Consuming the mouse event while the menu is open keeps later GUI code in the
                // same pass from also handling the click.
                guiEvent.Use();
            }
        }
    }

    private void OpenSaveScreen()
    {
        // This can run right after Show from the closed state, when OnMemoryLow may have released
        // everything. SelectRandomBackground below needs randomBackgrounds to exist.
        if (mainBackground == null)
        {
            LoadTextures();
        }
        
        // Each opening scrolls to the top, clears the selection and asks DrawSaveLoad to refetch
        // the save list.
        saveLoadScrollbarPosition = new Vector2(0.0f, 0.0f);
        selectedSaveGame = null;
        reloadSavedGamesList = true;

        currentScreen = MenuScreen.SAVE;
        SelectRandomBackground();
    }

    private void OpenLoadScreen()
    {
        if (mainBackground == null)
        {
            LoadTextures();
        }
        
        saveLoadScrollbarPosition = new Vector2(0.0f, 0.0f);
        selectedSaveGame = null;
        reloadSavedGamesList = true;

        currentScreen = MenuScreen.LOAD;
        SelectRandomBackground();
    }
    
    /// <summary>
    /// Stores the name, and Update performs the load once the fader reports the screen is faded
    /// out.
    /// </summary>
    public void Load(string saveName)
    {
        this.loadGameName = saveName;
        
        // add delay for screen fading
        LogicManager.InterfaceManager.ScreenFader.FadeOut();
    }

    /// <summary>
    /// A load runs in two stages. After the fade, SaveGame.Load starts it and the menu closes. Once
    /// Unity is no longer loading a level, SaveGame.LoadData runs.
    /// </summary>
    public void Update()
    {
        // check if we will load the new game
        if (loadGameName != null && LogicManager.InterfaceManager.ScreenFader.IsFadedOut())
        {
            // If Load returns false, isLoading stays false and LoadData is skipped.
            isLoading = SaveGame.Load(loadGameName);
            loadGameName = null;

            // exit out of the menu
            Dismiss();
        }
        
        // check if loading has finished
        if (isLoading && !Application.isLoadingLevel)
        {
            // Runs on the first Update after the level load has finished, and only once, because
            // isLoading is cleared.
            SaveGame.LoadData();
            isLoading = false;
        }
    }
    
    public void LateUpdate()
    {
        // The countdown runs only after the menu has closed. The save prompt also hides the
        // overlay GUI, so the capture shows the game without either.
        if (!isOpen && newSaveScreenshotPath != null)
        {
            // The counter rises from 0 by one per call, so the screenshot is taken on the eleventh
            // LateUpdate after closing. It is then reset and the overlay GUI is shown again.
            if (screenshotNextFrame == 10)
            {
                PosGuiLayers.TakeThumbnailedScreenshot(newSaveScreenshotPath, 0.25f);
                newSaveScreenshotPath = null;
                screenshotNextFrame = 0;
                PosGuiLayers.HideOverlayGUI = false;
            }
            else
            {
                ++screenshotNextFrame;
            }
        }
    }
    
    //------------------------------
    // GUI TEXTURE PREPARATION
    //------------------------------

    private static Vector2 CalculateScaleFactors()
    {
        // Fits a 16:9 rect inside the screen. At 1280x1024, horizontal is 0.667 and vertical
        // 0.948. The vertical fit would be 1820 wide, wider than the screen, so the horizontal
        // scale is used: 1280x720 at y=152, giving factors of 0.667.
        float horizontalScale = Screen.width / SCREEN_RATIO_WIDTH;
        float verticalScale = Screen.height / SCREEN_RATIO_HEIGHT;
        
        // When getting the scale based on vertical height, find the widest rect
        // to prevent images from cropping on smaller screen sizes
        float wideScreenWidth = SCREEN_RATIO_WIDTH * verticalScale;
        float wideScreenHeight = SCREEN_RATIO_HEIGHT * verticalScale;
        
        // A wider screen such as 2560x1080 keeps the vertical fit: a 1920x1080 rect at x=320 with
        // factors of 1.
        if (horizontalScale < verticalScale)
        {
            if (wideScreenWidth > Screen.width || wideScreenHeight > Screen.height)
            {
                wideScreenWidth = SCREEN_RATIO_WIDTH * horizontalScale;
                wideScreenHeight = SCREEN_RATIO_HEIGHT * horizontalScale;
            }
        }

        Rect backgroundRect = new Rect(
            (Screen.width - wideScreenWidth) / 2,
            (Screen.height - wideScreenHeight) / 2,
            wideScreenWidth,
            wideScreenHeight
        );

        // Only the factors are returned. OnResolutionChange uses the vertical one, which equals
        // the horizontal one here.
        return new Vector2(backgroundRect.width / SCREEN_RATIO_WIDTH, backgroundRect.height / SCREEN_RATIO_HEIGHT);
    }

    protected void LoadTextures()
    {
        // A fresh UI object replaces any earlier texts and styles. OnLanguageChange and
        // OnResolutionChange below repopulate it.
        ui = new UI();

        interfaceFont = new UniversalFont("Fonts/Komika_display_kaps");
        
        // blank
        blackBackground = new Texture2D(1, 1);
        // These 1x1 textures are stretched by GUI.DrawTexture into full-screen fills, separator
        // lines and underlines.
        blackBackground.SetPixel(0, 0, Color.black);
        blackBackground.Apply();
        
        clearBackground = new Texture2D(1, 1);
        clearBackground.SetPixel(0, 0, Color.clear);
        clearBackground.Apply();
        
        whiteLine = new Texture2D(1, 1);
        whiteLine.SetPixel(0, 0, Color.white);
        whiteLine.Apply();
        
        // images (resources)
        mainBackground = Resources.Load("Interfaces/MainMenu/MainScreenBG", typeof(Texture2D)) as Texture2D;
        logo = Resources.Load("Interfaces/MainMenu/Logo", typeof(Texture2D)) as Texture2D;
        
        contentFill = Resources.Load("Interfaces/MainMenu/ContentFill", typeof(Texture2D)) as Texture2D;
        selectionFill = Resources.Load("Interfaces/MainMenu/SelectionFill", typeof(Texture2D)) as Texture2D;

        exitButton = Resources.Load("Interfaces/MainMenu/ExitButton", typeof(Texture2D)) as Texture2D;
        
        horizontalScrollbar = Resources.Load("Interfaces/MainMenu/HorizontalScrollbar", typeof(Texture2D)) as Texture2D;
        horizontalScrollbarThumb = Resources.Load("Interfaces/MainMenu/HorizontalScrollbarThumb", typeof(Texture2D)) as Texture2D;

        saveLoadButton = Resources.Load("Interfaces/MainMenu/SaveLoadButton", typeof(Texture2D)) as Texture2D;
        deleteButton = Resources.Load("Interfaces/MainMenu/DeleteButton", typeof(Texture2D)) as Texture2D;
        
        //Load the random background names
        TextAsset backgroundNames = (TextAsset)Resources.Load("Interfaces/MainMenu/RandomBGs/BGs", typeof(TextAsset));
        //Parse the background names
        randomBackgrounds = backgroundNames.text.Split(new char[]{'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
        // The background list above is split on both CR and LF with empty entries removed, so CRLF
        // and LF files give the same names. Texts are loaded before styles, and OnResolutionChange
        // relies on interfaceFont created above.
        OnLanguageChange();
        OnResolutionChange();
        
        // Override the default vsync setting
        if (!PosPrefsManager.GetDisplayVSync())
        {
            // Each run of LoadTextures turns vsync on if the stored setting is off.
            PosPrefsManager.SetDisplayVSync(true);
        }
    }
    
    
	/// <summary>
	/// Frees the menu's assets when memory runs low. They are rebuilt by LoadTextures, which OnGUI
	/// and the save/load openers call when mainBackground is null.
	/// </summary>
	public void OnMemoryLow ()
    {
        // MUST have been loaded previously
        
        if (mainBackground == null)
        {
            // A null mainBackground means nothing is loaded, either before Start or after an
            // earlier release.
            return;
        }
        
        // reset loaded models
        if (!isOpen)
        {
            // Runs only while the menu is closed, so assets being drawn are never released.
            interfaceFont.Unload();

            // destroy blank textures
            Destroy(blackBackground);
            Destroy(clearBackground);
            Destroy(whiteLine);
            
            Resources.UnloadAsset(mainBackground);
            Resources.UnloadAsset(logo);
            
            Resources.UnloadAsset(contentFill);
            Resources.UnloadAsset(selectionFill);
            
            Resources.UnloadAsset(exitButton);
            
            Resources.UnloadAsset(horizontalScrollbar);
            Resources.UnloadAsset(horizontalScrollbarThumb);
            
            if (randomBackground != null)
            {
                Resources.UnloadAsset(randomBackground);
            }


            // Clearing the references lets the null checks on mainBackground trigger a rebuild the
            // next time the menu opens.
            interfaceFont = null;
    
            blackBackground = null;
            clearBackground = null;
            whiteLine = null;

            mainBackground = null;
            logo = null;
            
            contentFill = null;
            selectionFill = null;
            
            exitButton = null;
            
            horizontalScrollbar = null;
            horizontalScrollbarThumb = null;

            saveLoadButton = null;
            deleteButton = null;
            
            randomBackgrounds = null;
            randomBackground = null;

            // OnResolutionChange and OnLanguageChange write into ui, which exists again once
            // LoadTextures runs.
            ui = null;
        }
    }
    
    private GUIContent LoadText(string text)
    {
        // Looks up the translation key "GUI_MainMenu_" plus the given name, passing the bare name
        // as the second argument.
        return new GUIContent(PosTranslator.GetValue("GUI_MainMenu_" + text, text));
    }

    /// <summary>
    /// Reloads every menu text for the current language. DrawSettings calls it right after the
    /// language preference changes, so the next pass draws in the new language.
    /// </summary>
    private void OnLanguageChange()
    {
        ui.newGameText = LoadText("New_Game");
        ui.loadGameText = LoadText("Load_Game");
        ui.settingsText = LoadText("Settings");
        ui.quitText = LoadText("Quit");
        
        ui.newGamePromptText = LoadText("New_Game_Prompt");
        ui.returnToGameText = LoadText("Return_To_Game");
        ui.saveGameText = LoadText("Save_Game");
        ui.exitPromptText = LoadText("Exit_Prompt");
        ui.yesText = LoadText("Yes");
        ui.noText = LoadText("No");
        ui.onText = LoadText("On");
        ui.offText = LoadText("Off");
        // The anti-aliasing option labels also go through translation, for example under the key
        // GUI_MainMenu_2.
        ui.zeroText = LoadText("0");
        ui.twoText = LoadText("2");
        ui.fourText = LoadText("4");
        ui.eightText = LoadText("8");
        ui.deleteText = LoadText("Delete");
        ui.loadText = LoadText("Load");
        ui.saveText = LoadText("Save");
        ui.deletePromptText = LoadText("Delete_Prompt");
        ui.overwritePromptText = LoadText("Overwrite_Prompt");

        ui.settingsGameplayText = LoadText("Settings_Gameplay");
        ui.settingsAudioText = LoadText("Settings_Audio");
        ui.settingsDisplayText = LoadText("Settings_Display");
        
        ui.settingsGameplayHintsText = LoadText("Settings_Gameplay_Hints");
        ui.settingsGameplaySubtitlesText = LoadText("Settings_Gameplay_Subtitles");
        ui.settingsGameplayTutorialsText = LoadText("Settings_Gameplay_Tutorials");
        ui.settingsGameplayLanguageText = LoadText("Settings_Gameplay_Language");
        
        ui.settingsAudioMasterText = LoadText("Settings_Audio_Master");
        ui.settingsAudioMusicText = LoadText("Settings_Audio_Music");
        ui.settingsAudioSFXText = LoadText("Settings_Audio_SFX");
        ui.settingsAudioVoicesText = LoadText("Settings_Audio_Voices");
        
        ui.settingsDisplayAntiAliasingText = LoadText("Settings_Display_AntiAliasing");
        ui.settingsDisplayVSyncText = LoadText("Settings_Display_VSync");
    }

    /// <summary>
    /// Rebuilds every style with font sizes matched to the screen, then records the size so OnGUI
    /// can detect the next change.
    /// </summary>
    private void OnResolutionChange()
    {
        // Sizes are reference sizes times the vertical factor, rounded up. At 1280x720 the factor
        // is 0.667, so 32 becomes ceil(21.33) = 22 and 26 becomes ceil(17.33) = 18.
        float scale = CalculateScaleFactors().y; // shared scale factor
        
        ui.centeredStyle30 = new GUIStyle();
        ui.centeredStyle30.alignment = TextAnchor.MiddleCenter;
        ui.centeredStyle30.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.centeredStyle30, Mathf.CeilToInt(30 * scale));
        
        ui.centeredStyle32 = new GUIStyle();
        ui.centeredStyle32.alignment = TextAnchor.MiddleCenter;
        ui.centeredStyle32.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.centeredStyle32, Mathf.CeilToInt(32 * scale));
        
        // A copy of centeredStyle32 with grey text, used for the disabled save entry.
        ui.greyCenteredStyle32 = new GUIStyle(ui.centeredStyle32);
        ui.greyCenteredStyle32.normal.textColor = Color.grey;
        
        ui.ulStyle26 = new GUIStyle();
        ui.ulStyle26.alignment = TextAnchor.UpperLeft;
        ui.ulStyle26.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.ulStyle26, Mathf.CeilToInt(26 * scale));
        
        ui.ulStyle30 = new GUIStyle();
        ui.ulStyle30.alignment = TextAnchor.UpperLeft;
        ui.ulStyle30.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.ulStyle30, Mathf.CeilToInt(30 * scale));
        
        ui.ulStyle32 = new GUIStyle();
        ui.ulStyle32.alignment = TextAnchor.UpperLeft;
        ui.ulStyle32.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.ulStyle32, Mathf.CeilToInt(32 * scale));
        
        ui.lrStyle32 = new GUIStyle();
        ui.lrStyle32.alignment = TextAnchor.LowerRight;
        ui.lrStyle32.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.lrStyle32, Mathf.CeilToInt(32 * scale));
        
        ui.screenWidth = Screen.width;
        ui.screenHeight = Screen.height;
    }
    
    //------------------------------
    // GUI RENDERING
    //------------------------------
    
    private void UpdateSelectedSaveGameTexture()
    {
        // Runs through Invoke from DrawSaveLoad, so the thumbnail is loaded outside the GUI pass
        // that selected the row.
        selectedSaveGameTexture = PosGuiLayers.LoadThumbnailedScreenshot(selectedSaveGame.screenshotPath);
    }

    /// <summary>
    /// Draws the save or load page inside contentRect. From bottom to top it shows a scrolling list
    /// of manual saves, the delete button, and the save or load button, with the selected save's
    /// timestamp and thumbnail beside them. It then draws the delete, name and overwrite pop-ups on
    /// top. Row clicks, button clicks and deselection all share usedEvent, so their order within
    /// the method decides which one claims a release.
    /// </summary>
    private void DrawSaveLoad(bool isSave)
    {
        // Both horizontal and vertical spacing use yScaleFactor, which equals xScaleFactor after
        // DrawWideScreenImage.
        float buttonSpacingY = 4 * yScaleFactor;
        float insetX = 10 * yScaleFactor;
        float buttonMarginX = 30 * yScaleFactor;
        float suffixX = 120 * yScaleFactor;
        
        GUIContent titleContent = isSave ? ui.saveGameText : ui.loadGameText;
        
        // The page title's measured height becomes the row height for the list below.
        Rect labelRect = DisplayLabel(contentRect.x + insetX, contentRect.y + insetX, titleContent, ui.ulStyle32, false, false);
        
        float slidingWidth = contentRect.width - buttonMarginX * 2;
        // The visible list is ten rows tall. Each row is the title height plus spacing, and the
        // list is anchored to the bottom of the panel.
        float totalButtonHeight = (labelRect.height + buttonSpacingY) * 10;
        Rect scrollbarRect = new Rect(
            contentRect.x + buttonMarginX,
            contentRect.y + contentRect.height - totalButtonHeight - insetX,
            slidingWidth,
            totalButtonHeight
        );
        
        // The content rect is never shorter than the view, which keeps the scroll view from
        // scrolling when there are fewer than ten rows.
        if (saveLoadFullHeight < scrollbarRect.height)
        {
            saveLoadFullHeight = scrollbarRect.height;
        }
        
        // The inner content is narrowed by the vertical scrollbar's thumb width plus a margin, so
        // rows do not run under the scrollbar.
        float scrollbarMargin = GUI.skin.verticalScrollbarThumb.fixedWidth + 15 * xScaleFactor;
        Vector2 newScrollViewPosition = GUI.BeginScrollView(
            scrollbarRect,
            saveLoadScrollbarPosition,
            new Rect(0.0f, 0.0f, scrollbarRect.width - scrollbarMargin, saveLoadFullHeight)
        );
        
        // A position change reported by the scroll view is adopted only if the mouse was pressed,
        // held or released this pass, with no fade, pop-up or earlier claim. Otherwise the change
        // is discarded.
        if (!saveLoadScrollbarPosition.Equals(newScrollViewPosition) && !isFading && !overlayVisible && !usedEvent)
        {
            if (isMouseUp || isMouseDown || isMouseHeldDown)
            {
                cursorManager.EnableHoverGUIFlag(gameObject);
                saveLoadScrollbarPosition = newScrollViewPosition;
                usedEvent = true;
                scrollbarChanged = true;
            }
        }
        
        // A release at the end of a drag is claimed here, so it cannot select a row or press a
        // button.
        if (isMouseUp && scrollbarChanged)
        {
            scrollbarChanged = false;
            usedEvent = true;
        }
        
        float scrollViewY = 0;

        float contentWidth = slidingWidth - scrollbarMargin;
        
        if (reloadSavedGamesList)
        {
            // The freshly fetched list is reversed once per reload, to show the newest saves
            // first.
            saveGames = SaveGame.SaveGames;
            
            // sort from newest to oldest
            saveGames.Reverse();
            reloadSavedGamesList = false;
        }
        
        // Row rects are local to the scroll view, while mousePos is in screen space. The offset
        // converts between them: with the list at y=500 scrolled by 60, a row at local y=0 is
        // tested at screen y=440.
        Vector2 rectOffset = new Vector2(scrollbarRect.x, scrollbarRect.y) - saveLoadScrollbarPosition;
        
        foreach (SaveGame.SaveGameInfo save in saveGames)
        {
            // Autosaves are hidden from the list, so they cannot be selected, overwritten or
            // deleted here.
            if (save.name.StartsWith("AutoSave_"))
            {
                continue;
            }

            // The number is the text before the first underscore. "012_Harbor" shows "#012" in the
            // first column and "Harbor" at suffixX.
            string saveGameNumber = save.name.Split('_')[0];
            string prefixValue = "#" + saveGameNumber;
            string suffixValue = string.Empty;
            
            // A name with no text after the number and underscore keeps an empty suffix.
            if (save.name.StartsWith(saveGameNumber + "_") && save.name.Length > saveGameNumber.Length + 1)
            {
                suffixValue = save.name.Substring(saveGameNumber.Length + 1);
            }
            
            Rect selectionFillRect = new Rect(0, scrollViewY, contentWidth, labelRect.height - 6 * yScaleFactor);
            
            // The selection is matched by name, so it survives a refetch that produces new info
            // objects.
            if (selectedSaveGame != null && selectedSaveGame.name == save.name)
            {
                // draw the "selected" background effect
                GUI.DrawTexture(selectionFillRect, selectionFill);
            }
            
            Rect prefixRect = DisplayLabel(0, scrollViewY, new GUIContent(prefixValue), ui.ulStyle26, false, false);
            DisplayLabel(suffixX, scrollViewY, new GUIContent(suffixValue), ui.ulStyle26, false, false);
            
            // Requiring the mouse inside the visible list area stops rows that are scrolled out of
            // view from being clicked.
            if (scrollbarRect.Contains(mousePos) && InterpretButton(selectionFillRect, false, rectOffset))
            {
                selectedSaveGame = save;
                
                // A save without a screenshot clears the old thumbnail at once. Otherwise the new
                // one is loaded through a zero-delay Invoke.
                if (selectedSaveGame.screenshotPath == null)
                {
                    selectedSaveGameTexture = null;
                }
                else
                {
                    Invoke("UpdateSelectedSaveGameTexture", 0.0f);
                }
            }
            
            scrollViewY += labelRect.height + buttonSpacingY;
        }
        
        // Stores the height just measured for the next pass's content rect.
        saveLoadFullHeight = scrollViewY;
        GUI.EndScrollView();
        
        // draw the delete button
        float backdeleteButtonWidth = deleteButton.width * yScaleFactor;
        float backdeleteButtonHeight = deleteButton.height * yScaleFactor;
        // The delete button sits above the list, separated by buttonMarginX.
        Rect backdeleteButtonRect = new Rect(scrollbarRect.x, scrollbarRect.y - buttonMarginX - backdeleteButtonHeight, backdeleteButtonWidth, backdeleteButtonHeight);
        GUI.DrawTexture(backdeleteButtonRect, deleteButton);
        DisplayLabel(backdeleteButtonRect.x + backdeleteButtonRect.width / 2, backdeleteButtonRect.y + backdeleteButtonRect.height / 2, ui.deleteText, ui.centeredStyle32, true, true);
        
        // Delete only opens a confirmation pop-up, and only when a row is selected.
        if (selectedSaveGame != null && InterpretButton(backdeleteButtonRect))
        {
            overlayVisible = true;
            showDeletePrompt = true;
        }

        // draw the load/save button
        float loadbuttonWidth = saveLoadButton.width * yScaleFactor;
        float loadbuttonHeight = saveLoadButton.height * yScaleFactor;
        // The save or load button sits above the delete button, at the same left edge.
        Rect loadbuttonRect = new Rect(scrollbarRect.x, backdeleteButtonRect.y - insetX - loadbuttonHeight, loadbuttonWidth, loadbuttonHeight);
        GUI.DrawTexture(loadbuttonRect, saveLoadButton);
        
        if (isSave)
        {
            DisplayLabel(loadbuttonRect.x + loadbuttonRect.width / 2, loadbuttonRect.y + loadbuttonRect.height / 2, ui.saveText, ui.centeredStyle32, true, true);
            
            if (InterpretButton(loadbuttonRect))
            {
                // With no selection, a new save gets the next number after the highest numeric
                // prefix among all saves, including those not shown in the list.
                if (selectedSaveGame == null)
                {
                    // determine the highest save number
                    int highestSaveNumber = 0;
                    
                    foreach (SaveGame.SaveGameInfo save in saveGames)
                    {
                        string saveGameNumber = save.name.Split('_')[0];
                        
                        // Autosave names are skipped so their prefix is never parsed.
                        if (saveGameNumber == "AutoSave")
                        {
                            continue;
                        }
                        
                        try
                        {
                            // int.Parse throws on prefixes that are not whole numbers. The catch
                            // below ignores them, so such saves do not affect numbering.
                            int saveGameNumberAsInteger = int.Parse(saveGameNumber);
                            if (saveGameNumberAsInteger > highestSaveNumber)
                            {
                                highestSaveNumber = saveGameNumberAsInteger;
                            }
                        }
                        catch
                        {
                            // ignore invalid values
                        }
                    }
                    
                    // If the highest prefix found is 7, the new save is number 8. With no numbered
                    // saves it is 1.
                    highestSaveNumber++;
                    
                    saveGameNamePrefix = highestSaveNumber + string.Empty;
                    
                    // Numbers are left-padded with zeros to at least three digits, so 8 becomes
                    // "008" and 1234 stays as it is.
                    while (saveGameNamePrefix.Length < 3)
                    {
                        saveGameNamePrefix = "0" + saveGameNamePrefix;
                    }
                }
                else
                {
                    // Saving over a selected row reuses its number, so the replacement takes the
                    // same slot.
                    saveGameNamePrefix = selectedSaveGame.name.Split('_')[0];
                }
                
                // show the name/overwrite prompt
                if (selectedSaveGame == null)
                {
                    // new save name
                    saveGameNameSuffix = PosTranslator.GetValue("GUI_SceneNames_" + Application.loadedLevelName, SaveGame.GetFilesafeSceneName());
                    // A new save first offers the translated current scene name as its editable
                    // label. A selected save goes to the overwrite confirmation instead.
                    showSavePrompt = true;
                }
                else
                {
                    // Keeps the existing label, the text after the number and its underscore.
                    // "004_Harbor" gives "Harbor".
                    saveGameNameSuffix = selectedSaveGame.name.Substring(saveGameNamePrefix.Length + 1);
                    
                    // existing save name
                    showOverwritePrompt = true;
                }
                
                // Opening either prompt blocks the rest of the page until it is answered.
                overlayVisible = true;
            }
        }
        else
        {
            DisplayLabel(loadbuttonRect.x + loadbuttonRect.width / 2, loadbuttonRect.y + loadbuttonRect.height / 2, ui.loadText, ui.centeredStyle32, true, true);
            
            if (selectedSaveGame != null && InterpretButton(loadbuttonRect))
            {
                // The fade is one second long. Update waits for it before calling SaveGame.Load,
                // and isFading blocks every button meanwhile.
                LogicManager.InterfaceManager.ScreenFader.FadeOut(1.0f);
                isFading = true;
                loadGameName = selectedSaveGame.name;
                reloadSavedGamesList = true;
            }
        }
        
        // A release that no pop-up or control claimed clears the selection, so clicking empty
        // space deselects the row.
        if (!overlayVisible && isMouseUp && !usedEvent)
        {
            selectedSaveGame = null;
        }
        
        // show timestamp and screenshot
        if (selectedSaveGame != null)
        {
            // The timestamp spans two lines: the date, then a 12-hour time with its AM/PM
            // designator.
            string saveGameTimestampText = selectedSaveGame.timestamp.ToString("MM/dd/yy\nhh:mmtt");
            // lrStyle32 anchors the label at its bottom-right corner. It ends at the panel's right
            // margin, one row height below the delete button's top.
            Rect timestampRect = DisplayLabel(contentRect.x + contentRect.width - buttonMarginX, backdeleteButtonRect.y + labelRect.height, new GUIContent(saveGameTimestampText), ui.lrStyle32, false, false);
            
            // The thumbnail fills the space between the delete button and the timestamp,
            // bottom-aligned with the delete button and below the title.
            if (selectedSaveGameTexture != null)
            {
                // determine maximum image rect
                float maximumDrawLeft = backdeleteButtonRect.x + backdeleteButtonRect.width + insetX;
                float maximumDrawRight = timestampRect.x - insetX;
                float maximumDrawTop = labelRect.y + labelRect.height + insetX;
                float maximumDrawBottom = backdeleteButtonRect.y + backdeleteButtonRect.height;
                float maximumImageRectWidth = maximumDrawRight - maximumDrawLeft;
                // First fit to width, then clamp to height. A 480x270 image with 400 pixels of
                // width is 225 tall. If only 180 pixels of height are free, it becomes 320x180.
                float maximumImageRectHeight = selectedSaveGameTexture.height * (maximumImageRectWidth / selectedSaveGameTexture.width);
                
                if (maximumImageRectHeight > maximumDrawBottom - maximumDrawTop)
                {
                    maximumImageRectHeight = maximumDrawBottom - maximumDrawTop;
                    maximumImageRectWidth = selectedSaveGameTexture.width * (maximumImageRectHeight / selectedSaveGameTexture.height);
                }
                
                // Centred horizontally in the free span and bottom-aligned at maximumDrawBottom.
                float imageRectX = (maximumDrawRight + maximumDrawLeft - maximumImageRectWidth) / 2f;
                float imageRectY = maximumDrawBottom - maximumImageRectHeight;
                Rect imageRect = new Rect(imageRectX, imageRectY, maximumImageRectWidth, maximumImageRectHeight);
                
                GUI.DrawTexture(imageRect, selectedSaveGameTexture);
            }
        }
        
        // Show overlay pop-up menu
        
        // Delete?
        if (showDeletePrompt)
        {
            // The delete confirmation is centred on the background, like the main-page pop-ups.
            float backgroundWidth = 581 * xScaleFactor;
            float backgroundHeight = 175 * yScaleFactor;
            
            Rect backgroundRect = new Rect(
                this.backgroundRect.x + (this.backgroundRect.width - backgroundWidth) / 2,
                this.backgroundRect.y + (this.backgroundRect.height - backgroundHeight) / 2,
                backgroundWidth,
                backgroundHeight
            );

            GUI.DrawTexture(backgroundRect, contentFill);
            
            DisplayLabel(backgroundRect.x + backgroundWidth / 2, backgroundRect.y + 50 * yScaleFactor, ui.deletePromptText, ui.centeredStyle32, true, true);
            
            float textY = backgroundRect.y + backgroundHeight - 50 * yScaleFactor;
            Rect yesRect = DisplayLabel(backgroundRect.x + backgroundWidth * 0.35f, textY, ui.yesText, ui.centeredStyle30, true, true);
            Rect noRect = DisplayLabel(backgroundRect.x + backgroundWidth * 0.65f, textY, ui.noText, ui.centeredStyle30, true, true);
            
            if (InterpretButton(yesRect, true))
            {
                // Yes deletes the selected save, refetches the list and clears the selection.
                // Either answer closes the pop-up.
                if (selectedSaveGame != null)
                {
                    SaveGame.Delete(selectedSaveGame.name);
                    reloadSavedGamesList = true;
                    selectedSaveGame = null;
                }

                showDeletePrompt = false;
                overlayVisible = false;
            }
            
            if (InterpretButton(noRect, true))
            {
                showDeletePrompt = false;
                overlayVisible = false;
            }
        }
        
        // Save?
        if (showSavePrompt)
        {
            float backgroundWidth = 581 * xScaleFactor;
            float backgroundHeight = 175 * yScaleFactor;
            
            Rect backgroundRect = new Rect(
                this.backgroundRect.x + (this.backgroundRect.width - backgroundWidth) / 2,
                this.backgroundRect.y + (this.backgroundRect.height - backgroundHeight) / 2,
                backgroundWidth,
                backgroundHeight
            );
            
            GUI.DrawTexture(backgroundRect, contentFill);
            
            // The name field spans the pop-up's width inside buttonMarginX, with a height based on
            // one list row.
            Rect textFieldRect = new Rect(
                backgroundRect.x + buttonMarginX,
                backgroundRect.y + buttonMarginX,
                backgroundRect.width - buttonMarginX * 2,
                labelRect.height - 6 * yScaleFactor + insetX
            );

            // A copy of the skin's text field style is changed here, so the shared skin itself is
            // left untouched.
            GUIStyle textFieldStyle = new GUIStyle(GUI.skin.textField);

            textFieldStyle.alignment = TextAnchor.MiddleLeft;
            textFieldStyle.normal.textColor = Color.white;
            interfaceFont.ForSize(textFieldStyle, Mathf.CeilToInt(26 * yScaleFactor));
            
            float textY = backgroundRect.y + backgroundHeight - 50 * yScaleFactor;
            // The centred save label below the field serves as the confirm button.
            Rect textRect = DisplayLabel(backgroundRect.x + backgroundWidth * 0.5f, textY, ui.saveGameText, ui.centeredStyle30, true, true);
            
            // Input is limited to 35 characters, and characters that are invalid in file names are
            // removed on every pass.
            saveGameNameSuffix = GUI.TextField(textFieldRect, saveGameNameSuffix, 35, textFieldStyle);
            saveGameNameSuffix = PosGuiLayers.RemoveInvalidFilenameCharacters(saveGameNameSuffix);
            
            // The confirm button does nothing while the label is empty.
            if (saveGameNameSuffix != string.Empty)
            {
                // SaveGame.Save returns the screenshot path, which LateUpdate uses after the menu
                // has closed.
                if (InterpretButton(textRect, true))
                {
                    // save it
                    newSaveScreenshotPath = SaveGame.Save(saveGameNamePrefix + "_" + saveGameNameSuffix);
                    reloadSavedGamesList = true;
                    showSavePrompt = false;
                    overlayVisible = false;
                    

                    // Hiding the overlay GUI, together with closing the menu, keeps both out of
                    // the screenshot. LateUpdate shows the overlay again after capturing.
                    PosGuiLayers.HideOverlayGUI = true;

                    Dismiss();
                }
            }
        }
        
        // Overwrite?
        if (showOverwritePrompt)
        {
            float backgroundWidth = 581 * xScaleFactor;
            float backgroundHeight = 175 * yScaleFactor;
            
            Rect backgroundRect = new Rect(
                this.backgroundRect.x + (this.backgroundRect.width - backgroundWidth) / 2,
                this.backgroundRect.y + (this.backgroundRect.height - backgroundHeight) / 2,
                backgroundWidth,
                backgroundHeight
            );

            GUI.DrawTexture(backgroundRect, contentFill);
            
            DisplayLabel(backgroundRect.x + backgroundWidth / 2, backgroundRect.y + 50 * yScaleFactor, ui.overwritePromptText, ui.centeredStyle32, true, true);
            
            float textY = backgroundRect.y + backgroundHeight - 50 * yScaleFactor;
            Rect yesRect = DisplayLabel(backgroundRect.x + backgroundWidth * 0.35f, textY, ui.yesText, ui.centeredStyle30, true, true);
            Rect noRect = DisplayLabel(backgroundRect.x + backgroundWidth * 0.65f, textY, ui.noText, ui.centeredStyle30, true, true);
            
            // Yes deletes the old save and moves on to the name prompt. The prefix and suffix keep
            // the old number and label, and overlayVisible stays set.
            if (InterpretButton(yesRect, true))
            {
                if (selectedSaveGame != null)
                {
                    SaveGame.Delete(selectedSaveGame.name);
                    
                    selectedSaveGame = null;
                }

                showOverwritePrompt = false;
                showSavePrompt = true;
            }
            
            if (InterpretButton(noRect, true))
            {
                // No closes the overwrite prompt without deleting or saving.
                showOverwritePrompt = false;
                overlayVisible = false;
            }
        }
    }
    

    

    
    /// <summary>
    /// Draws the settings page. Three tabs sit across the panel under the title, and the selected
    /// tab's controls are drawn below them. Changes are written straight to PosPrefsManager on the
    /// pass where they are clicked.
    /// </summary>
    private void DrawSettings()
    {
        float insetX = 10 * yScaleFactor;
        // One margin value, scaled by yScaleFactor, is used for both vertical and horizontal gaps.
        float buttonMarginY = 40 * yScaleFactor;
        
        Rect labelRect = DisplayLabel(contentRect.x + insetX, contentRect.y + insetX, ui.settingsText, ui.ulStyle32, false, false);
        
        float settingTypeMarginX = buttonMarginY * 2;
        float settingTypeY = labelRect.y + labelRect.height + buttonMarginY * 2;
        
        Rect gameplayRect = DisplayLabel(contentRect.x + buttonMarginY, settingTypeY, ui.settingsGameplayText, ui.ulStyle30, false, false);
        // Tabs are placed left to right, each following the measured width of the previous one.
        Rect audioRect = DisplayLabel(gameplayRect.x + gameplayRect.width + settingTypeMarginX, settingTypeY, ui.settingsAudioText, ui.ulStyle30, false, false);
        Rect displayRect = DisplayLabel(audioRect.x + audioRect.width + settingTypeMarginX, settingTypeY, ui.settingsDisplayText, ui.ulStyle30, false, false);
        
        float lineX = contentRect.x + insetX;
        // Separators sit halfway between adjacent tab labels.
        float gameplayEndLineX = (gameplayRect.x + gameplayRect.width + audioRect.x) / 2;
        float audioEndLineX = (audioRect.x + audioRect.width + displayRect.x) / 2;
        float lineEndX = contentRect.x + contentRect.width - insetX;

        // Line thickness is 3 reference pixels but never under one screen pixel. At 1280x720 that
        // is 2.
        float lineThicknessMargin = Mathf.Max(3 * yScaleFactor, 1);
        
        // draw left line
        Rect leftLineRect = new Rect(lineX, gameplayRect.y, gameplayEndLineX - lineX, lineThicknessMargin);
        
        // Each tab's segment runs along the top of its label when that tab is selected and along
        // the bottom otherwise. Together the segments outline the selected tab.
        if (currentSettingsScreen != SettingsScreen.GAMEPLAY)
        {
            leftLineRect.y += gameplayRect.height;
        }
        
        GUI.DrawTexture(leftLineRect, whiteLine);
        
        // draw center line
        Rect middleLineRect = new Rect(gameplayEndLineX, audioRect.y, audioEndLineX - gameplayEndLineX, lineThicknessMargin);
        
        if (currentSettingsScreen != SettingsScreen.AUDIO)
        {
            middleLineRect.y += audioRect.height;
        }
        
        GUI.DrawTexture(middleLineRect, whiteLine);
        
        // draw right line
        Rect rightLineRect = new Rect(audioEndLineX, displayRect.y, lineEndX - audioEndLineX, lineThicknessMargin);
        
        if (currentSettingsScreen != SettingsScreen.DISPLAY)
        {
            rightLineRect.y += displayRect.height;
        }
        
        GUI.DrawTexture(rightLineRect, whiteLine);

        // draw box around selection
        if (currentSettingsScreen != SettingsScreen.DISPLAY)
        {
            // A separator is drawn only where it forms a side of the selected tab. The one between
            // gameplay and audio is skipped for DISPLAY, and the one between audio and display is
            // skipped for GAMEPLAY.
            GUI.DrawTexture(new Rect(gameplayEndLineX - lineThicknessMargin / 2, settingTypeY, lineThicknessMargin, gameplayRect.height + lineThicknessMargin), whiteLine);
        }
        if (currentSettingsScreen != SettingsScreen.GAMEPLAY)
        {
            GUI.DrawTexture(new Rect(audioEndLineX - lineThicknessMargin / 2, settingTypeY, lineThicknessMargin, displayRect.height + lineThicknessMargin), whiteLine);
        }
        
        // Detect settings menu clicks
        
        if (InterpretButton(gameplayRect))
        {
            // A tab click takes effect from the next pass, because the controls below are drawn
            // for the tab selected before it.
            currentSettingsScreen = SettingsScreen.GAMEPLAY;
        }
        
        if (InterpretButton(audioRect))
        {
            currentSettingsScreen = SettingsScreen.AUDIO;
        }
        
        if (InterpretButton(displayRect))
        {
            currentSettingsScreen = SettingsScreen.DISPLAY;
        }
        
        float x = gameplayRect.x;
        // Setting rows start below the tabs at the gameplay tab's left edge.
        float y = gameplayRect.y + gameplayRect.height + buttonMarginY * 2;
        
        switch (currentSettingsScreen)
        {
            case SettingsScreen.GAMEPLAY:
                Rect hintsRect = DisplayLabel(x, y, ui.settingsGameplayHintsText, ui.ulStyle32, false, false);
                Rect gameplayHintsOnRect = DisplayLabel(hintsRect.x + hintsRect.width + buttonMarginY, y, ui.onText, ui.ulStyle32, false, false);
                Rect gameplayHintsOffRect = DisplayLabel(gameplayHintsOnRect.x + gameplayHintsOnRect.width + buttonMarginY, y, ui.offText, ui.ulStyle32, false, false);
                
                // Underlining the current value marks the active choice. Clicking the other option
                // writes the preference, and the underline moves on the next pass.
                bool gameplayHints = PosPrefsManager.GetGameplayHints();
                
                if (gameplayHints)
                {
                    DrawUnderline(gameplayHintsOnRect);
                }
                else
                {
                    DrawUnderline(gameplayHintsOffRect);
                }
                
                if (InterpretButton(gameplayHintsOnRect))
                {
                    PosPrefsManager.SetGameplayHints(true);
                }
                
                if (InterpretButton(gameplayHintsOffRect))
                {
                    PosPrefsManager.SetGameplayHints(false);
                }
                
                y += hintsRect.height + buttonMarginY;

                Rect subtitlesRect = DisplayLabel(x, y, ui.settingsGameplaySubtitlesText, ui.ulStyle32, false, false);
                Rect gameplaySubtitlesOnRect = DisplayLabel(subtitlesRect.x + subtitlesRect.width + buttonMarginY, y, ui.onText, ui.ulStyle32, false, false);
                Rect gameplaySubtitlesOffRect = DisplayLabel(gameplaySubtitlesOnRect.x + gameplaySubtitlesOnRect.width + buttonMarginY, y, ui.offText, ui.ulStyle32, false, false);
                
                bool gameplaySubtitles = PosPrefsManager.GetGameplaySubtitles();
                
                if (gameplaySubtitles)
                {
                    DrawUnderline(gameplaySubtitlesOnRect);
                }
                else
                {
                    DrawUnderline(gameplaySubtitlesOffRect);
                }
                
                if (InterpretButton(gameplaySubtitlesOnRect))
                {
                    PosPrefsManager.SetGameplaySubtitles(true);
                }
                
                if (InterpretButton(gameplaySubtitlesOffRect))
                {
                    PosPrefsManager.SetGameplaySubtitles(false);
                }
                
                y += subtitlesRect.height + buttonMarginY;
                
                Rect tutorialsRect = DisplayLabel(x, y, ui.settingsGameplayTutorialsText, ui.ulStyle32, false, false);
                Rect gameplayTutorialsOnRect = DisplayLabel(tutorialsRect.x + tutorialsRect.width + buttonMarginY, y, ui.onText, ui.ulStyle32, false, false);
                Rect gameplayTutorialsOffRect = DisplayLabel(gameplayTutorialsOnRect.x + gameplayTutorialsOnRect.width + buttonMarginY, y, ui.offText, ui.ulStyle32, false, false);
                
                bool gameplayTutorials = PosPrefsManager.GetGameplayTutorials();
                
                if (gameplayTutorials)
                {
                    DrawUnderline(gameplayTutorialsOnRect);
                }
                else
                {
                    DrawUnderline(gameplayTutorialsOffRect);
                }
                
                if (InterpretButton(gameplayTutorialsOnRect))
                {
                    PosPrefsManager.SetGameplayTutorials(true);
                }
                
                if (InterpretButton(gameplayTutorialsOffRect))
                {
                    PosPrefsManager.SetGameplayTutorials(false);
                }
                
                // Language
                
                y += tutorialsRect.height + buttonMarginY;
                
                Rect languageRect = DisplayLabel(x, y, ui.settingsGameplayLanguageText, ui.ulStyle32, false, false);
                
                // A new row starts only when the counter equals 3. The fourth language begins a
                // second row, and later languages continue along that row.
                int columnCount = 0;
                x = languageRect.x + languageRect.width + buttonMarginY;
                
                List<string> languages = PosTranslator.GetLanguageKeys();
                
                foreach (string languageKey in languages)
                {
                    if (columnCount == 3)
                    {
                        x = languageRect.x + languageRect.width + buttonMarginY;
                        y += languageRect.height + buttonMarginY;
                    }
                    
                    // Each option label is translated from the language's name through LoadText.
                    Rect languageOptionRect = DisplayLabel(x, y, LoadText(PosTranslator.GetLanguage(languageKey)), ui.ulStyle32, false, false);
                    
                    x += languageOptionRect.width + buttonMarginY;
                    
                    // The current language is underlined and never tested for clicks, so it cannot
                    // be reselected.
                    if (languageKey == PosPrefsManager.GetGameplayLanguage())
                    {
                        // override button response
                        DrawUnderline(languageOptionRect);
                    }
                    else if (InterpretButton(languageOptionRect))
                    {
                        PosPrefsManager.SetGameplayLanguage(languageKey);
                        // Reloading the texts right away makes the next pass draw the whole menu
                        // in the chosen language.
                        OnLanguageChange();
                    }
                    
                    columnCount++;
                }
                
                y += languageRect.height + buttonMarginY;
                
                break;
            case SettingsScreen.AUDIO:
                // prepare horizontal scrollbar thumb with a "nub" so the user can grab at it
                GUIStyle oldHorizontalSlider = new GUIStyle(GUI.skin.horizontalSlider);
                // Copies of the skin's slider styles are kept, because the skin's own style
                // objects are edited below and restored at the end of the tab.
                GUIStyle oldHorizontalSliderThumb = new GUIStyle(GUI.skin.horizontalSliderThumb);
                
                // Slider track and thumb use the menu textures, sized by the scale factors.
                GUI.skin.horizontalSlider.normal.background = horizontalScrollbar;
                GUI.skin.horizontalSlider.fixedHeight = horizontalScrollbar.height * yScaleFactor;
                
                GUI.skin.horizontalSliderThumb.normal.background = horizontalScrollbarThumb;
                GUI.skin.horizontalSliderThumb.hover.background = horizontalScrollbarThumb;
                GUI.skin.horizontalSliderThumb.active.background = horizontalScrollbarThumb;
                GUI.skin.horizontalSliderThumb.fixedWidth = horizontalScrollbarThumb.width * xScaleFactor;
                GUI.skin.horizontalSliderThumb.fixedHeight = horizontalScrollbarThumb.height * yScaleFactor;
                
                // Sliders line up with the audio tab's left edge, and labels with the gameplay
                // tab's.
                float sliderX = audioRect.x;
                float sliderWidth = 350 * xScaleFactor;
                float scrollbarHeight = GUI.skin.horizontalSliderThumb.fixedHeight;
                
                Rect masterRect = DisplayLabel(x, y, ui.settingsAudioMasterText, ui.ulStyle32, false, false);
                // Each slider reads its preference, draws, and writes the result back every pass.
                // The minimum of 0.001 means a volume never reaches zero through the slider.
                PosPrefsManager.SetAudioMaster(GUI.HorizontalSlider(
                    new Rect(sliderX, y + (masterRect.height - scrollbarHeight) / 2, sliderWidth, scrollbarHeight),
                    PosPrefsManager.GetAudioMaster(), 0.001f, 1));
                
                y += masterRect.height + buttonMarginY;
                
                Rect musicRect = DisplayLabel(x, y, ui.settingsAudioMusicText, ui.ulStyle32, false, false);
                PosPrefsManager.SetAudioMusic(GUI.HorizontalSlider(
                    new Rect(sliderX, y + (musicRect.height - scrollbarHeight) / 2, sliderWidth, scrollbarHeight),
                    PosPrefsManager.GetAudioMusic(), 0.001f, 1));
                
                y += musicRect.height + buttonMarginY;
                
                Rect sfxRect = DisplayLabel(x, y, ui.settingsAudioSFXText, ui.ulStyle32, false, false);
                PosPrefsManager.SetAudioSFX(GUI.HorizontalSlider(
                    new Rect(sliderX, y + (sfxRect.height - scrollbarHeight) / 2, sliderWidth, scrollbarHeight),
                    PosPrefsManager.GetAudioSFX(), 0.001f, 1));
                
                y += sfxRect.height + buttonMarginY;
                
                Rect voicesRect = DisplayLabel(x, y, ui.settingsAudioVoicesText, ui.ulStyle32, false, false);
                PosPrefsManager.SetAudioVoices(GUI.HorizontalSlider(
                    new Rect(sliderX, y + (voicesRect.height - scrollbarHeight) / 2, sliderWidth, scrollbarHeight),
                    PosPrefsManager.GetAudioVoices(), 0.001f, 1));
                
                y += voicesRect.height + buttonMarginY;
                
                // Assigning the copies puts back the slider styles from before the tab was drawn.
                GUI.skin.horizontalSlider = oldHorizontalSlider;
                GUI.skin.horizontalSliderThumb = oldHorizontalSliderThumb;
                
                break;
            case SettingsScreen.DISPLAY:
                Rect antiAliasingRect = DisplayLabel(x, y, ui.settingsDisplayAntiAliasingText, ui.ulStyle32, false, false);
                Rect antiAliasingZeroRect = DisplayLabel(antiAliasingRect.x + antiAliasingRect.width + buttonMarginY, y, ui.zeroText, ui.ulStyle32, false, false);
                Rect antiAliasingTwoRect = DisplayLabel(antiAliasingZeroRect.x + antiAliasingZeroRect.width + buttonMarginY, y, ui.twoText, ui.ulStyle32, false, false);
                Rect antiAliasingFourRect = DisplayLabel(antiAliasingTwoRect.x + antiAliasingTwoRect.width + buttonMarginY, y, ui.fourText, ui.ulStyle32, false, false);
                Rect antiAliasingEightRect = DisplayLabel(antiAliasingFourRect.x + antiAliasingFourRect.width + buttonMarginY, y, ui.eightText, ui.ulStyle32, false, false);
                
                // Only 0, 2, 4 and 8 get an underline. Any other stored value shows none.
                int aa = PosPrefsManager.GetDisplayAA();
                
                if (aa == 0)
                {
                    DrawUnderline(antiAliasingZeroRect);
                }
                else if (aa == 2)
                {
                    DrawUnderline(antiAliasingTwoRect);
                }
                else if (aa == 4)
                {
                    DrawUnderline(antiAliasingFourRect);
                }
                else if (aa == 8)
                {
                    DrawUnderline(antiAliasingEightRect);
                }
                
                if (InterpretButton(antiAliasingZeroRect))
                {
                    PosPrefsManager.SetDisplayAA(0);
                }
                
                if (InterpretButton(antiAliasingTwoRect))
                {
                    PosPrefsManager.SetDisplayAA(2);
                }
                
                if (InterpretButton(antiAliasingFourRect))
                {
                    PosPrefsManager.SetDisplayAA(4);
                }
                
                if (InterpretButton(antiAliasingEightRect))
                {
                    PosPrefsManager.SetDisplayAA(8);
                }
                
                y += antiAliasingRect.height + buttonMarginY;
                break;
        }
    }
    
    private void DrawUnderline(Rect textureRect)
    {
        // The underline sits 4 reference pixels below the label, spans its width, and is at least
        // one pixel thick.
        Rect underlineRect = new Rect(textureRect.x, textureRect.y + textureRect.height + 4 * yScaleFactor, textureRect.width, Mathf.Max(3 * yScaleFactor, 1));
        
        GUI.DrawTexture(underlineRect, whiteLine);
    }

    //--------------------------
    // OPERATIONS
    //--------------------------

    public void LoadNewLevel()
    {
        // Closes the menu before the level loads, then clears the GUI layer flags so the new level
        // starts with no busy, sequence or no-walking state left over.
        Dismiss();

        // safety only
        PosGuiLayers.IsBusy = false;
        PosGuiLayers.ExtraSequencePlaying = false;
        PosGuiLayers.NoWalking = false;
        
        // start the game
        PosUI.LoadLevel(startLevelName, true);
    }
    
    public void LoadSplashLevel()
    {
        Dismiss();

        // safety only
        PosGuiLayers.IsBusy = false;
        PosGuiLayers.ExtraSequencePlaying = false;
        PosGuiLayers.NoWalking = false;
        
        // Same as LoadNewLevel, but targets the splash level set through SetSplashLevel.
        PosUI.LoadLevel(splashLevelName, true);
    }
    
    private void SelectRandomBackground()
    {
        // Random.Range with integers excludes the upper bound, so the index is always inside the
        // array. The chosen name is loaded from the RandomBGs folder.
        randomBackground = Resources.Load("Interfaces/MainMenu/RandomBGs/" + randomBackgrounds[UnityEngine.Random.Range(0, randomBackgrounds.Length)], typeof(Texture2D)) as Texture2D;
    }

    /// <summary>
    /// Computes the aspect-fit background rect and the scale factors, and draws the image unless
    /// onlySetRect is set. With a null image, nothing is updated and the previous values remain.
    /// </summary>
    private void DrawWideScreenImage(Texture2D image, bool onlySetRect)
    {
        if (image != null)
        {
            // calculate the aspect-correct rect for the GUI to draw on
            xScaleFactor = Screen.width / SCREEN_RATIO_WIDTH;
            // The first factors are the raw screen ratios. They are replaced at the end by the
            // fitted rect's ratios.
            yScaleFactor = Screen.height / SCREEN_RATIO_HEIGHT;

            // When getting the scale based on vertical height, find the widest rect
            // to prevent images from cropping on smaller screen sizes
            float wideScreenWidth = SCREEN_RATIO_WIDTH * yScaleFactor;
            float wideScreenHeight = SCREEN_RATIO_HEIGHT * yScaleFactor;

            // Applies the same fit as CalculateScaleFactors. The height-based width is used unless
            // it overflows the screen, in which case the width-based fit is used.
            if (xScaleFactor < yScaleFactor)
            {
                if (wideScreenWidth > Screen.width || wideScreenHeight > Screen.height)
                {
                    wideScreenWidth = SCREEN_RATIO_WIDTH * xScaleFactor;
                    wideScreenHeight = SCREEN_RATIO_HEIGHT * xScaleFactor;
                }
            }

            backgroundRect = new Rect(
                (Screen.width - wideScreenWidth) / 2,
                (Screen.height - wideScreenHeight) / 2,
                wideScreenWidth,
                wideScreenHeight
            );
            
            if (!onlySetRect)
            {
                GUI.DrawTexture(backgroundRect, image);
            }
            
            // Both factors become the fitted rect's size over the reference. They are equal
            // because the rect keeps the 16:9 ratio.
            xScaleFactor = backgroundRect.width / SCREEN_RATIO_WIDTH;
            yScaleFactor = backgroundRect.height / SCREEN_RATIO_HEIGHT;
        }
    }

    /// <summary>
    /// Draws one label and returns its rect. The x and y arguments can mean a centre or a right or
    /// bottom edge instead of a top-left corner, depending on the centring flags and the style's
    /// alignment.
    /// </summary>
    private Rect DisplayLabel(float x, float y, GUIContent textContent, GUIStyle textStyle, bool xCentered = false, bool yCentered = false)
    {
        float minimumWidth = 0;
        float maximumWidth = 0;
        textStyle.CalcMinMaxWidth(textContent, out minimumWidth, out maximumWidth); // get the maximumWidth for left-aligned text. Otherwise, the text will be wrapped
        // Height is measured at the unwrapped width, so a label is always one line tall unless its
        // text contains line breaks.
        float height = textStyle.CalcHeight(textContent, maximumWidth);


        // do horizontal offset
        if (xCentered)
        {
            // Centring moves the rect half its width to the left of x. A 200-wide label at x=425
            // starts at 325.
            x -= maximumWidth / 2;
        }
        else if (textStyle.alignment == TextAnchor.LowerRight || textStyle.alignment == TextAnchor.MiddleRight || textStyle.alignment == TextAnchor.UpperRight)
        {
            // Right-aligned styles treat x as the right edge.
            x -= maximumWidth;
        }

        // do vertical offset
        if (yCentered)
        {
            y -= height / 2;
        }
        else if (textStyle.alignment == TextAnchor.LowerCenter || textStyle.alignment == TextAnchor.LowerLeft || textStyle.alignment == TextAnchor.LowerRight)
        {
            // Bottom-aligned styles treat y as the bottom edge. The timestamp uses this with
            // lrStyle32.
            y -= height;
        }

        Rect textRect = new Rect(x, y, maximumWidth, height);

        GUI.Label(textRect, textContent, textStyle);

        return textRect;
    }

    private bool InterpretButton(Rect buttonRect)
    {
        // The plain form is for page controls: it is blocked by pop-ups and applies no scroll
        // offset.
        return InterpretButton(buttonRect, false, new Vector2(0f, 0f));
    }
    
    private bool InterpretButton(Rect buttonRect, bool isOverlay)
    {
        return InterpretButton(buttonRect, isOverlay, new Vector2(0f, 0f));
    }
    
    /// <summary>
    /// Reports a click when the mouse is released over the rect and no other control has claimed
    /// this pass, no fade is running, and no pop-up blocks it. Hovering alone sets the cursor
    /// manager's hover flag.
    /// </summary>
    private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset)
    {
        bool clicked = false;
        
        // The offset moves a scroll-view-local rect into screen coordinates, to match mousePos.
        Rect offsetButtonRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);

        if (!usedEvent && offsetButtonRect.Contains(mousePos) && !isFading)
        {
            if (isOverlay || !overlayVisible)
            {
                cursorManager.EnableHoverGUIFlag(gameObject);
                    
                // Only a release counts as a click. Claiming the event stops any later control in
                // the same pass from also firing.
                if (isMouseUp)
                {
                    clicked = true;
                    usedEvent = true;
                }
            }
        }

        return clicked;
    }

    public void SetStartLevel(string startLevelName)
    {
        this.startLevelName = startLevelName;
    }

    public void SetSplashLevel(string splashLevelName)
    {
        this.splashLevelName = splashLevelName;
    }
    
    /// <summary>
    /// Fades to black for three seconds, then loads the splash level through LoadSplashLevel. It
    /// records the scene names and marks the next game as new, as a confirmed new game does.
    /// </summary>
    public void RestartGame()
    {
        if (splashLevelName != null)
        {
            SaveGame.IsNewGame = true;
            
            isFading = true;
            
            // Save previous scene name
            PosScript.GlobalContext.Set("PreviousScene", Application.loadedLevelName);
            // Save scene name for quick return
            PosScript.GlobalContext.Set("CurrentScene", splashLevelName);

            // isFading is set above, so no menu button reacts while the fade runs.
            Invoke("LoadSplashLevel", 3.0f);
            // Start Screen Fade
            screenFader.FadeOut(Color.black, 3.0f);
        }
        else
        {
            Debug.LogError("No splash level set!");
        }
    }
    
    public void Show(bool isStartMenu)
    {
        // Keeps the current start level.
        Show(isStartMenu, startLevelName);
    }
    
    public void Show(bool isStartMenu, string startLevelName)
    {
        // The opening sound plays only when an in-game menu opens from the closed state.
        if (!isOpen && !isStartMenu)
        {
            PlayAudioClip(menuOpenSFX);
        }
        
        this.isStartMenu = isStartMenu;
        this.startLevelName = startLevelName;
        this.isOpen = true;
        this.isFading = false;

        // Every Show lands on the main page. Callers that want save or load switch pages right
        // after.
        currentScreen = MenuScreen.MAIN;
    }

    public void Dismiss()
    {
        // Clearing isFading re-enables buttons the next time the menu opens.
        isOpen = false;
        isFading = false;
    }
}
