/*
 * Draws an in-game phone with Unity's immediate-mode GUI. It has a home grid and screens for
 * contacts, web search, calendar, notes, hints, music, photos and an incoming message.
 * LoadResources fills the textures and builds the contact, search-category, music and
 * screen-availability lists from XML documents. OnGUI runs on every GUI event: it takes a snapshot
 * of the mouse, computes the scale factors and calls DrawCommonElements, which sets the shared
 * rects and the middle point that every screen lays itself out against. It then draws the current
 * screen and finally the warning overlays. The fields usedEvent, overlayVisible and
 * waitingOnSubroutine gate all input. A click fires at most one button per event. A script
 * subroutine started through CallSubroutine blocks input until ReturnAction.Trigger or Clear
 * releases it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Utilities;
using Melnoro.Ui;
using Melnoro.Ui.Rue;

/// <summary>
/// A single instance is created through Create and stays alive. All per-screen state lives in
/// fields, so it survives switching screens until an entry button on the home grid resets it.
/// </summary>
public class PosRueCellphone : MonoBehaviour, ICellphone
{
	/// <summary>
	/// Shared instance returned by Create; it is assigned once and never cleared here.
	/// </summary>
	private static PosRueCellphone posRueCellphone;

	/// <summary>
	/// Selects which Draw method OnGUI calls after the common chrome. The Home button, Dismiss and
	/// the hints-warning cancel all set it back to MAIN.
	/// </summary>
	private CellphoneScreen currentScreen;

	/// <summary>
	/// While false, OnGUI only tells the cursor manager the pointer has left and draws nothing.
	/// </summary>
	private bool isOpen;
	/// <summary>
	/// Mouse position and button edges captured once at the top of OnGUI, so every button tested
	/// during one event sees the same input.
	/// </summary>
	private Vector2 mousePos;
	private bool isMouseDown;
	private bool isMouseUp;
	private bool isMouseHeldDown;
	/// <summary>
	/// Set as soon as anything consumes the current click: a button, a scroll drag, a subroutine
	/// call or an overlay dismissal. Later buttons and the click-outside-to-close check then ignore
	/// that click. It is reset to false at the start of every OnGUI.
	/// </summary>
	private bool usedEvent;

	/// <summary>
	/// Ratios of the screen size to a 1920x1080 reference. Nearly all sizes are multiplied by
	/// yScaleFactor only, so the phone keeps its proportions. For example, at 1280x720 both are
	/// about 0.667 and a 300 px texture is drawn 200 px wide.
	/// </summary>
	private float xScaleFactor;
	private float yScaleFactor;
	/// <summary>
	/// Centre of the content area. It is recomputed at the end of DrawCommonElements and used by
	/// the screens and overlays drawn after it in the same event.
	/// </summary>
	private float middleX;
	private float middleY;

	/// <summary>
	/// True from the moment CallSubroutine starts a script until ReturnAction.Trigger or Clear
	/// runs. While true, no button responds and no click can dismiss the phone.
	/// </summary>
	private bool waitingOnSubroutine;
	/// <summary>
	/// Set while a modal element is shown: a warning dialog or a full-screen search image.
	/// InterpretButton then accepts only calls that pass isOverlay, and the scroll views ignore
	/// drags.
	/// </summary>
	private bool overlayVisible;
	private bool externalWarningVisible;
	private bool hintsWarningVisible;
	/// <summary>
	/// Address opened by the Okay button of the external warning. It is assigned by the home-screen
	/// button that raises that warning.
	/// </summary>
	private string externalUrl;

	/// <summary>
	/// Refreshed from the interface manager at the start of every OnGUI. It receives hover
	/// notifications so the game can react to the pointer being over the phone.
	/// </summary>
	private ICursorManager cursorManager;
	/// <summary>
	/// Screen-space rects rebuilt by DrawCommonElements on every event. backgroundRect is also the
	/// area outside which a click closes the phone.
	/// </summary>
	private Rect backgroundRect;
	private Rect topBarRect;
	private Rect homeBarRect;

	private Font interfaceFont;
	private Color paleBlueColor;
	private Texture2D skin;
	private Texture2D background;
	private Texture2D topBar;
	private Texture2D homeBar;

	private Texture2D homeBarButtonShadow;
	private Texture2D homeBarExitButton;
	private Texture2D homeBarHomeButton;
	private Texture2D homeBarBackButton;

	private Texture2D horizontalScrollbar;
	private Texture2D horizontalScrollbarThumb;
	private Texture2D verticalScrollbar;
	private Texture2D verticalScrollbarThumb;

	private Texture2D externalWarningBG;
	private Texture2D externalWarningButtonBG;

	private Texture2D blackUnderlineTexture;
	private Texture2D whiteUnderlineTexture;

	private Texture2D searchBar;
	private Texture2D searchIcon;

	private Texture2D mainTopBar;
	private Texture2D mainContactsButton;
	private Texture2D mainBrowserButton;
	private Texture2D mainCalendarButton;
	private Texture2D mainNotesButton;
	private Texture2D mainHintsButton;
	private Texture2D mainTSLButton;
	private Texture2D mainMusicButton;
	private Texture2D mainBlankButton;

	private Texture2D contactsHeaderIcon;
	private Texture2D contactsBackground;
	private Texture2D contactsTextBox;
	private Texture2D contactsSelection;
	private Texture2D contactsIconPlaceholder;

	private Texture2D browserHeaderIcon;
	private Texture2D browserBackground;
	private Texture2D browserDivider1Column;
	private Texture2D browserDivider2Column;
	private Texture2D browserDropDown1Column;
	private Texture2D browserDropDown2Column;
	private Texture2D browserNoResultsFound;
	private Texture2D browserSelection1Column;
	private Texture2D browserSelection2Column;

	private Texture2D calendarHeaderIcon;
	private Texture2D calendarBackground;

	private Texture2D notesHeaderIcon;
	private Texture2D notesBackground;

	private Texture2D hintsHeaderIcon;
	private Texture2D hintsBackground;
	private Texture2D hintsCategoryArrowCollapse;
	private Texture2D hintsCategoryArrowExpand;
	private Texture2D hintsCategoryBGBar;
	private Texture2D hintsCategoryDivider;
	private Texture2D hintsCategorySelection;
	private Texture2D hintsDadIncomingIcon;
	private Texture2D hintsEricaOutgoingIcon;
	private Texture2D hintsHintPageBG;
	private Texture2D hintsSendButton;
	private Texture2D hintsSending;
	private Texture2D hintsTitleArrowCollapse;
	private Texture2D hintsTitleArrowExpand;

	private Texture2D musicHeaderIcon;
	private Texture2D musicBackground;
	private Texture2D musicArtistHeaderBar;
	private Texture2D musicSetRingtoneButton;
	private Texture2D musicSongBackgroundTop;
	private Texture2D musicSongBackgroundMiddle;
	private Texture2D musicSongBackgroundBottom;
	private Texture2D musicSongSelect;

	private Texture2D photosHeaderIcon;

	private Texture2D newMessagePlaceholder;

	/// <summary>
	/// Save-game state the phone reads and writes: browser selections, the selected ringtone and
	/// whether hints are enabled. It is re-fetched on every OnGUI.
	/// </summary>
	private PosRueSaveElementsObject saveElements;

	/// <summary>
	/// Maps a screen to the script variable and subroutines that decide whether its home button may
	/// open it. A screen with no entry is always available.
	/// </summary>
	private Dictionary<CellphoneScreen, ScreenStatus> screenStatusMap;
	
	private List<CellphoneContact> cellphoneContacts;
	private Vector2 contactsScrollbarPosition;
	/// <summary>
	/// Content height measured on the previous event. It is fed to the scroll view on the next
	/// event, because the height is only known after the rows have been drawn.
	/// </summary>
	private float contactsFullHeight;
	/// <summary>
	/// Name of the contact whose call subroutine is running. Its row is highlighted only while that
	/// subroutine is pending.
	/// </summary>
	private string currentContact;
	
	private List<SearchCategory> browserSearchCategories;
	/// <summary>
	/// Result group being shown. When it is null, the browser shows either sub-category columns or
	/// the category list, depending on the saved search indices.
	/// </summary>
	private SearchResultGroup currentSearchResultGroup;
	/// <summary>
	/// Image drawn full screen over the browser. While it is set, overlayVisible blocks the other
	/// buttons.
	/// </summary>
	private Texture2D currentSearchResultImage;
	/// <summary>
	/// Row of the clicked search result, highlighted while its subroutine runs. -1 means no row.
	/// </summary>
	private int browserSearchResultIndex;
	
	private Vector2 notesScrollbarPosition;
	/// <summary>
	/// Caret position seen on the last key event. The notes view scrolls only when the caret has
	/// moved since then.
	/// </summary>
	private Vector2 notesLastCaretPosition;

	/// <summary>
	/// Hint pages in display order: the list from PosScript.GetHintBook, reversed.
	/// </summary>
	private List<HintPage> hintBook;
	private Vector2 hintsScrollbarPosition;
	private float hintsFullHeight;
	private string currentHintCategory;
	private string currentHintTitle;
	/// <summary>
	/// Set when the send button of a hint page is pressed. After the wait subroutine returns,
	/// DrawHintsScreen reveals that page's answer and clears it.
	/// </summary>
	private string requestedHintUuid;
	
	private List<MusicScreenArtist> musicScreenArtists;
	private Vector2 musicScrollbarPosition;
	private float musicFullHeight;
	
	/// <summary>
	/// Translation key of the text shown on the new-message screen; also used as the fallback text.
	/// </summary>
	private string newMessageLineID;
	
	/// <summary>
	/// Subroutine run once when the external warning is cancelled or clicked away. It is set to
	/// null after running.
	/// </summary>
	private string externalWarningCancelSubroutine;
	
	/// <summary>
	/// Prefix added to every label key before translation lookup; the same prefix is used for
	/// category, sub-category and affix names.
	/// </summary>
	private static string cellphoneTranslatorPrefix = "GUI_Cellphone_";

	/// <summary>
	/// Copies of the skin's scrollbar styles taken by SetScrollbarStyle and written back by
	/// UnsetScrollbarStyle.
	/// </summary>
	private GUIStyle oldHorizontalScrollbarStyle;
	private GUIStyle oldHorizontalScrollbarThumbStyle;
	private GUIStyle oldVerticalScrollbarStyle;
	private GUIStyle oldVerticalScrollbarThumbStyle;
	/// <summary>
	/// Set when a scroll view accepted a drag. The next mouse release is then swallowed, so ending
	/// a drag never presses a button or closes the phone.
	/// </summary>
	private bool scrollbarChanged;

	private AudioSource sfxAudioSource;
	private AudioClip cellphoneOpenSFX;
	private AudioClip cellphoneCloseSFX;
	private AudioClip cellphoneWarningSFX;

	/// <summary>
	/// Creates the GUI layer and its audio source on the first call and returns the same instance
	/// afterwards.
	/// </summary>
	public static PosRueCellphone Create()
	{
		if (posRueCellphone == null)
		{
			posRueCellphone = PosGuiLayers.CreateGUILayer<PosRueCellphone>("Rue Cellphone");
			posRueCellphone.sfxAudioSource = posRueCellphone.gameObject.AddComponent<AudioSource>();
			// A large minimum distance and a pan level of 0 make the phone sounds play as plain 2D
			// audio at full volume regardless of listener position.
			posRueCellphone.sfxAudioSource.minDistance = 400;
			posRueCellphone.sfxAudioSource.panLevel = 0;
		}
		return posRueCellphone;
	}
	
	/// <summary>
	/// Loads every texture, font and sound and rebuilds the XML-driven lists from scratch. It is
	/// called from Start and again from OnGUI after UnloadResources has cleared skin.
	/// </summary>
	protected void LoadResources()
	{
		interfaceFont = Resources.Load("Fonts/Nunito-Regular", typeof(Font)) as Font;
		// Pale blue from 0-255 RGB components 179, 225, 253 divided down to Unity's 0-1 range;
		// used for calendar text and "+" markers.
		paleBlueColor = new Color(179.0f / 255.0f, 225.0f / 255.0f, 253.0f / 255.0f);
		skin = LoadTexture("Skin");
		background = LoadTexture("All_Background");
		topBar = LoadTexture("All_TopBar");
		homeBar = LoadTexture("All_HomeBar");
		homeBarButtonShadow = LoadTexture("All_HomeBar_ButtonShadow");
		homeBarExitButton = LoadTexture("All_HomeBar_ExitButton");
		homeBarHomeButton = LoadTexture("All_HomeBar_HomeButton");
		homeBarBackButton = LoadTexture("All_HomeBar_BackButton");
		horizontalScrollbar = LoadTexture("All_HorizontalScrollbar");
		horizontalScrollbarThumb = LoadTexture("All_HorizontalScrollbarThumb");
		verticalScrollbar = LoadTexture("All_VerticalScrollbar");
		verticalScrollbarThumb = LoadTexture("All_VerticalScrollbarThumb");
		externalWarningBG = LoadTexture("All_ExternalWarningBG");
		externalWarningButtonBG = LoadTexture("All_ExternalWarningButtonBG");

		// One-pixel-wide, two-pixel-tall solid textures created in code. Drawing them stretched
		// into a thin rect gives a plain underline or divider in black or white.
		blackUnderlineTexture = new Texture2D(1, 2);
		blackUnderlineTexture.SetPixel(0, 0, Color.black);
		blackUnderlineTexture.SetPixel(0, 1, Color.black);
		blackUnderlineTexture.Apply();
		whiteUnderlineTexture = new Texture2D(1, 2);
		whiteUnderlineTexture.SetPixel(0, 0, Color.white);
		whiteUnderlineTexture.SetPixel(0, 1, Color.white);
		whiteUnderlineTexture.Apply();

		searchBar = LoadTexture("All_SearchBar");
		searchIcon = LoadTexture("All_SearchIcon");

		mainTopBar = LoadTexture("Main_TopBar");
		mainContactsButton = LoadTexture("Main_ContactsButton");
		mainBrowserButton = LoadTexture("Main_BrowserButton");
		mainCalendarButton = LoadTexture("Main_CalendarButton");
		mainNotesButton = LoadTexture("Main_NotesButton");
		mainHintsButton = LoadTexture("Main_HintsButton");
		mainMusicButton = LoadTexture("Main_MusicButton");
		mainTSLButton = LoadTexture("Main_TSLButton");
		mainBlankButton = LoadTexture("Main_BlankButton");

		// Each child element of the main-screen document is named after a CellphoneScreen value.
		// Enum.Parse throws on a name that is not an exact member, and Dictionary.Add throws if
		// the same screen appears twice.
		screenStatusMap = new Dictionary<CellphoneScreen, ScreenStatus>();

		XmlDocument mainScreenDoc = PosXml.LoadXmlDocument("Interfaces/Cellphone/Phone_Interface-MainScreen");
		if (mainScreenDoc != null)
		{
			foreach (XmlNode child in mainScreenDoc.DocumentElement)
			{
				if (child is XmlElement)
				{
					XmlElement element = child as XmlElement;
					CellphoneScreen screen = (CellphoneScreen)Enum.Parse(typeof(CellphoneScreen), element.Name);
					ScreenStatus status = new ScreenStatus(this);
					// A null default means an element with no IsVisible parameter leaves
					// variableName null, and ScreenStatus.IsAvailable then returns true without
					// running any subroutine.
					status.variableName = PosXml.ReadParameter(element, "IsVisible", null);
					status.availableSubroutine = PosXml.ReadParameter(element, "True", null);
					status.unavailableSubroutine = PosXml.ReadParameter(element, "False", null);
					screenStatusMap.Add(screen, status);
				}
			}
		}

		contactsHeaderIcon = LoadTexture("Contacts_HeaderIcon");
		contactsBackground = LoadTexture("Contacts_CheckerBG");
		contactsTextBox = LoadTexture("Contacts_TextBox");
		contactsSelection = LoadTexture("Contacts_Selection");
		contactsIconPlaceholder = LoadTexture("Contacts_ContactIcon_Placeholder");

		cellphoneContacts = new List<CellphoneContact>();
		
		XmlDocument contactsDoc = PosXml.LoadXmlDocument("Interfaces/Cellphone/Phone_Interface-Contacts");
		if (contactsDoc != null)
		{
			foreach (XmlNode child in contactsDoc.DocumentElement)
			{
				if (child is XmlElement)
				{
					XmlElement element = child as XmlElement;
					CellphoneContact contact = new CellphoneContact();

					contact.name = PosXml.ReadParameter(element, "Name");
					contact.variableName = PosXml.ReadParameter(element, "VariableName");
					contact.callSubroutineName = PosXml.ReadParameter(element, "CallSubroutineName");
					contact.lookSubroutineName = PosXml.ReadParameter(element, "LookSubroutineName");

					string contactsIconTexture = PosXml.ReadParameter(element, "Icon");
					// A contact with no Icon parameter shares the placeholder texture. Otherwise
					// the icon name is appended to a fixed prefix, so "Foo" loads
					// "Contacts_ContactIcon_Foo".
					if (contactsIconTexture == null)
					{
						contact.icon = contactsIconPlaceholder;
					}
					else
					{
						contact.icon = LoadTexture("Contacts_ContactIcon_" + contactsIconTexture);
					}

					cellphoneContacts.Add(contact);
				}
			}
		}

		browserHeaderIcon = LoadTexture("Browser_HeaderIcon");
		browserBackground = LoadTexture("Browser_CheckerBG");
		browserDivider1Column = LoadTexture("Browser_Divider1Column");
		browserDivider2Column = LoadTexture("Browser_Divider2Column");
		browserDropDown1Column = LoadTexture("Browser_DropDown1Column");
		browserDropDown2Column = LoadTexture("Browser_DropDown2Column");
		browserNoResultsFound = LoadTexture("Browser_NoResultsFound");
		browserSelection1Column = LoadTexture("Browser_Selection1Column");
		browserSelection2Column = LoadTexture("Browser_Selection2Column");

		browserSearchCategories = new List<SearchCategory>();

		XmlDocument browserDoc = PosXml.LoadXmlDocument("Interfaces/Cellphone/Phone_Interface-Browser");
		if (browserDoc != null)
		{
			foreach (XmlNode child in browserDoc.DocumentElement)
			{
				if (child is XmlElement)
				{
					XmlElement element = child as XmlElement;
					SearchCategory searchCategory = new SearchCategory();
					
					searchCategory.name = PosXml.ReadParameter(element, "Name");
					searchCategory.subroutineName = PosXml.ReadParameter(element, "SubroutineName");
					searchCategory.variableName = PosXml.ReadParameter(element, "VariableName");

					foreach (XmlNode grandChild in element.ChildNodes)
					{
						if (grandChild is XmlElement)
						{
							XmlElement subElement = grandChild as XmlElement;
							if (subElement.Name.Equals("SubCategoryGroup"))
							{
								SubCategoryGroup subCategoryGroup = new SubCategoryGroup();
								subCategoryGroup.header = PosXml.ReadParameter(subElement, "Header");

								// Group-level prefix and suffix default to empty strings and
								// become the defaults for every SubCategory in the group, so a
								// sub-category can inherit them or override either one.
								string parentPrefix = PosXml.ReadParameter(subElement, "Prefix", string.Empty);
								string parentSuffix = PosXml.ReadParameter(subElement, "Suffix", string.Empty);

								foreach (XmlNode greatGrandChild in subElement)
								{
									if (greatGrandChild is XmlElement)
									{
										XmlElement greatGrandChildElement = greatGrandChild as XmlElement;
										if (greatGrandChildElement.Name.Equals("SubCategory"))
										{
											SubCategory subCategory = new SubCategory();
											subCategory.name = PosXml.ReadParameter(greatGrandChildElement, "Name");
											subCategory.prefix = PosXml.ReadParameter(greatGrandChildElement, "Prefix", parentPrefix);
											subCategory.suffix = PosXml.ReadParameter(greatGrandChildElement, "Suffix", parentSuffix);

											subCategoryGroup.subCategories.Add(subCategory);
										}
									}
								}

								searchCategory.subCategoryGroups.Add(subCategoryGroup);
							}
							else if (subElement.Name.Equals("SearchResultGroup"))
							{
								SearchResultGroup searchResultGroup = new SearchResultGroup();

								searchResultGroup.subroutineName = PosXml.ReadParameter(subElement, "SubroutineName");
								string imageTexture = PosXml.ReadParameter(subElement, "Image");
								// The group image is optional; with no Image parameter the field
								// stays null and no full-screen image opens for this group.
								if (imageTexture != null)
								{
									searchResultGroup.image = LoadTexture(imageTexture);
								}

								foreach (XmlNode greatGrandChild in subElement.ChildNodes)
								{
									if (greatGrandChild is XmlElement)
									{
										XmlElement greatGrandChildElement = greatGrandChild as XmlElement;
										if (greatGrandChildElement.Name.Equals("Index"))
										{
											// Each Index element gives, by position, the option
											// chosen in one column. Int32.Parse throws if the text
											// is not an integer.
											searchResultGroup.searchIndices.Add(Int32.Parse(greatGrandChildElement.InnerText));
										}
										else if (greatGrandChildElement.Name.Equals("SearchResult"))
										{
											SearchResult searchResult = new SearchResult();

											searchResult.name = PosXml.ReadParameter(greatGrandChildElement, "Name");
											searchResult.subroutineName = PosXml.ReadParameter(greatGrandChildElement, "SubroutineName");
											
											imageTexture = PosXml.ReadParameter(greatGrandChildElement, "Image");
											if (imageTexture != null)
											{
												searchResult.image = LoadTexture(imageTexture);
											}

											searchResultGroup.searchResults.Add(searchResult);
										}
									}
								}

								searchCategory.searchResultGroups.Add(searchResultGroup);
							}
						}
					}

					browserSearchCategories.Add(searchCategory);
				}
			}
		}

		calendarHeaderIcon = LoadTexture("Calendar_HeaderIcon");
		calendarBackground = LoadTexture("Calendar_Background");

		notesHeaderIcon = LoadTexture("Notes_HeaderIcon");
		notesBackground = LoadTexture("Notes_CheckerBG");
		
		hintsHeaderIcon = LoadTexture("Hints_HeaderIcon");
		hintsBackground = LoadTexture("Hints_CheckerBG");
		hintsCategoryArrowCollapse = LoadTexture("Hints_Category_ArrowCollapse");
		hintsCategoryArrowExpand = LoadTexture("Hints_Category_ArrowExpand");
		hintsCategoryBGBar = LoadTexture("Hints_Category_BGBar");
		hintsCategoryDivider = LoadTexture("Hints_Category_Divider");
		hintsCategorySelection = LoadTexture("Hints_Category_Selection");
		hintsDadIncomingIcon = LoadTexture("Hints_DadIncomingIcon");
		hintsEricaOutgoingIcon = LoadTexture("Hints_EricaOutgoingIcon");
		hintsHintPageBG = LoadTexture("Hints_HintPage_BG");
		hintsSendButton = LoadTexture("Hints_SendButton");
		hintsSending = LoadTexture("Hints_Sending");
		hintsTitleArrowCollapse = LoadTexture("Hints_Title_ArrowCollapse");
		hintsTitleArrowExpand = LoadTexture("Hints_Title_ArrowExpand");

		musicHeaderIcon = LoadTexture("Music_HeaderIcon");
		musicBackground = LoadTexture("Music_CheckerBG");
		musicArtistHeaderBar = LoadTexture("Music_ArtistHeaderBar");
		musicSetRingtoneButton = LoadTexture("Music_SetRingtoneButton");
		musicSongBackgroundTop = LoadTexture("Music_SongBG_Top");
		musicSongBackgroundMiddle = LoadTexture("Music_SongBG_Middle");
		musicSongBackgroundBottom = LoadTexture("Music_SongBG_Bottom");
		musicSongSelect = LoadTexture("Music_Song_Select");

		musicScreenArtists = new List<MusicScreenArtist>();
		
		XmlDocument musicDoc = PosXml.LoadXmlDocument("Interfaces/Cellphone/Phone_Interface-Music");
		if (musicDoc != null)
		{
			// Music children are tested with "as XmlElement", so comment and text nodes are
			// skipped without a type check first.
			foreach (XmlNode child in musicDoc.DocumentElement)
			{
				XmlElement element = child as XmlElement;
				if (element != null)
				{
					MusicScreenArtist artist = new MusicScreenArtist();
					artist.name = PosXml.ReadParameter(element, "Name");

					// GetElementsByTagName collects Song elements at any depth under the artist,
					// not only direct children.
					foreach (XmlNode grandChild in element.GetElementsByTagName("Song"))
					{
						XmlElement song = grandChild as XmlElement;
						if (song != null)
						{
							MusicScreenSong musicScreenSong = new MusicScreenSong();
							musicScreenSong.name = PosXml.ReadParameter(song, "Name");
							// A song without this parameter keeps null, and its ringtone button
							// then falls back to the default ringtone subroutine.
							musicScreenSong.setRingtoneSubroutine = PosXml.ReadParameter(song, "SetRingtoneSubroutine", null);
							artist.songs.Add(musicScreenSong);
						}
					}
					
					musicScreenArtists.Add(artist);
				}
			}
		}
		
		photosHeaderIcon = LoadTexture("Photos_HeaderIcon");

		newMessagePlaceholder = LoadTexture("NewMessage_Placeholder");
		
		cellphoneOpenSFX = Resources.Load("Audio/SFX/Common/cellphoneinterfaceopen") as AudioClip;
		cellphoneCloseSFX = Resources.Load("Audio/SFX/Common/cellphoneinterfaceclose") as AudioClip;
		cellphoneWarningSFX = Resources.Load("Audio/SFX/Common/cellphoneinterfacewarning") as AudioClip;
	}

	/// <summary>
	/// Releases what LoadResources loaded and nulls the fields. A null skin marks everything as
	/// already unloaded, so repeated calls return at once, and OnGUI reloads on the next event
	/// while open. Textures created in code are destroyed rather than unloaded as assets.
	/// </summary>
	protected void UnloadResources()
	{
		if (skin == null)
		{
			return;
		}

		Resources.UnloadAsset(interfaceFont);
		Resources.UnloadAsset(skin);
		Resources.UnloadAsset(background);
		Resources.UnloadAsset(topBar);
		Resources.UnloadAsset(homeBar);
		Resources.UnloadAsset(homeBarButtonShadow);
		Resources.UnloadAsset(homeBarExitButton);
		Resources.UnloadAsset(homeBarHomeButton);
		Resources.UnloadAsset(homeBarBackButton);
		Resources.UnloadAsset(horizontalScrollbar);
		Resources.UnloadAsset(horizontalScrollbarThumb);
		Resources.UnloadAsset(verticalScrollbar);
		Resources.UnloadAsset(verticalScrollbarThumb);
		Resources.UnloadAsset(externalWarningBG);
		Resources.UnloadAsset(externalWarningButtonBG);
		Destroy(blackUnderlineTexture);
		Destroy(whiteUnderlineTexture);
		
		Resources.UnloadAsset(searchBar);
		Resources.UnloadAsset(searchIcon);
		
		Resources.UnloadAsset(mainTopBar);
		Resources.UnloadAsset(mainContactsButton);
		Resources.UnloadAsset(mainBrowserButton);
		Resources.UnloadAsset(mainCalendarButton);
		Resources.UnloadAsset(mainNotesButton);
		Resources.UnloadAsset(mainHintsButton);
		Resources.UnloadAsset(mainMusicButton);
		Resources.UnloadAsset(mainTSLButton);
		Resources.UnloadAsset(mainBlankButton);
		// The XML-built lists are dropped as well; LoadResources rebuilds them from the documents.
		screenStatusMap = null;

		Resources.UnloadAsset(contactsHeaderIcon);
		Resources.UnloadAsset(contactsBackground);
		Resources.UnloadAsset(contactsTextBox);
		Resources.UnloadAsset(contactsSelection);
		Resources.UnloadAsset(contactsIconPlaceholder);
		cellphoneContacts = null;

		Resources.UnloadAsset(browserHeaderIcon);
		Resources.UnloadAsset(browserBackground);
		Resources.UnloadAsset(browserDivider1Column);
		Resources.UnloadAsset(browserDivider2Column);
		Resources.UnloadAsset(browserDropDown1Column);
		Resources.UnloadAsset(browserDropDown2Column);
		Resources.UnloadAsset(browserNoResultsFound);
		Resources.UnloadAsset(browserSelection1Column);
		Resources.UnloadAsset(browserSelection2Column);
		browserSearchCategories = null;
		
		Resources.UnloadAsset(calendarHeaderIcon);
		Resources.UnloadAsset(calendarBackground);

		Resources.UnloadAsset(notesHeaderIcon);
		Resources.UnloadAsset(notesBackground);
		
		Resources.UnloadAsset(hintsHeaderIcon);
		Resources.UnloadAsset(hintsBackground);
		Resources.UnloadAsset(hintsCategoryArrowCollapse);
		Resources.UnloadAsset(hintsCategoryArrowExpand);
		Resources.UnloadAsset(hintsCategoryBGBar);
		Resources.UnloadAsset(hintsCategoryDivider);
		Resources.UnloadAsset(hintsCategorySelection);
		Resources.UnloadAsset(hintsDadIncomingIcon);
		Resources.UnloadAsset(hintsEricaOutgoingIcon);
		Resources.UnloadAsset(hintsHintPageBG);
		Resources.UnloadAsset(hintsSendButton);
		Resources.UnloadAsset(hintsSending);
		Resources.UnloadAsset(hintsTitleArrowCollapse);
		Resources.UnloadAsset(hintsTitleArrowExpand);
		
		Resources.UnloadAsset(musicHeaderIcon);
		Resources.UnloadAsset(musicBackground);
		Resources.UnloadAsset(musicArtistHeaderBar);
		Resources.UnloadAsset(musicSetRingtoneButton);
		Resources.UnloadAsset(musicSongBackgroundTop);
		Resources.UnloadAsset(musicSongBackgroundMiddle);
		Resources.UnloadAsset(musicSongBackgroundBottom);
		Resources.UnloadAsset(musicSongSelect);
		musicScreenArtists = null;

		Resources.UnloadAsset(photosHeaderIcon);

		interfaceFont = null;
		skin = null;
		background = null;
		topBar = null;
		homeBar = null;
		homeBarButtonShadow = null;
		homeBarExitButton = null;
		homeBarHomeButton = null;
		homeBarBackButton = null;
		horizontalScrollbar = null;
		horizontalScrollbarThumb = null;
		verticalScrollbar = null;
		verticalScrollbarThumb = null;
		externalWarningBG = null;
		externalWarningButtonBG = null;
		blackUnderlineTexture = null;
		whiteUnderlineTexture = null;
		
		searchBar = null;
		searchIcon = null;

		mainTopBar = null;
		mainContactsButton = null;
		mainBrowserButton = null;
		mainCalendarButton = null;
		mainNotesButton = null;
		mainHintsButton = null;
		mainMusicButton = null;
		mainTSLButton = null;
		screenStatusMap = null;
		
		contactsHeaderIcon = null;
		contactsBackground = null;
		contactsTextBox = null;
		contactsSelection = null;
		contactsIconPlaceholder = null;
		cellphoneContacts = null;

		browserHeaderIcon = null;
		browserBackground = null;
		browserDivider1Column = null;
		browserDivider2Column = null;
		browserDropDown1Column = null;
		browserDropDown2Column = null;
		browserNoResultsFound = null;
		browserSelection1Column = null;
		browserSelection2Column = null;
		browserSearchCategories = null;
		browserSearchCategories = null;
		
		calendarHeaderIcon = null;
		calendarBackground = null;

		notesHeaderIcon = null;
		notesBackground = null;

		hintsHeaderIcon = null;
		hintsBackground = null;
		hintsCategoryArrowCollapse = null;
		hintsCategoryArrowExpand = null;
		hintsCategoryBGBar = null;
		hintsCategoryDivider = null;
		hintsCategorySelection = null;
		hintsDadIncomingIcon = null;
		hintsEricaOutgoingIcon = null;
		hintsHintPageBG = null;
		hintsSendButton = null;
		hintsSending = null;
		hintsTitleArrowCollapse = null;
		hintsTitleArrowExpand = null;

		musicHeaderIcon = null;
		musicBackground = null;
		musicArtistHeaderBar = null;
		musicSetRingtoneButton = null;
		musicSongBackgroundTop = null;
		musicSongBackgroundMiddle = null;
		musicSongBackgroundBottom = null;
		musicSongSelect = null;
		musicScreenArtists = null;

		photosHeaderIcon = null;
	}

	/// <summary>
	/// Loads resources before the first OnGUI, subscribes to low-memory notifications and starts on
	/// the home grid.
	/// </summary>
	public void Start()
	{
		LoadResources();
		MemoryManager.OnMemoryLow += OnMemoryLow;
		currentScreen = CellphoneScreen.MAIN;
	}

	/// <summary>
	/// Unsubscribes from the low-memory event before unloading, so no notification reaches this
	/// object after its resources are gone.
	/// </summary>
	public void Destroy()
	{
		MemoryManager.OnMemoryLow -= OnMemoryLow;
		UnloadResources();
	}

	/// <summary>
	/// Frees all phone resources under memory pressure; they reload lazily the next time OnGUI runs
	/// with the phone open.
	/// </summary>
	public void OnMemoryLow()
	{
		UnloadResources();
	}
	
	/// <summary>
	/// All phone textures share one resource folder and name prefix. For example, "Skin" loads
	/// "Interfaces/Cellphone/Phone_Interface-Skin"; a missing resource comes back as null from the
	/// "as" cast.
	/// </summary>
	private Texture2D LoadTexture(string textureName)
	{
		return Resources.Load("Interfaces/Cellphone/Phone_Interface-" + textureName, typeof(Texture2D)) as Texture2D;
	}

	/// <summary>
	/// Volume is read from preferences on every play, so a change to the SFX volume applies to the
	/// next sound. A new clip replaces whatever is playing.
	/// </summary>
	private void PlayAudioClip(AudioClip audioClip)
	{
		sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		
		sfxAudioSource.clip = audioClip;
		sfxAudioSource.Play();
	}
	
	/// <summary>
	/// Replaces the scrollbar backgrounds in the global GUI.skin with the phone's textures, sized
	/// by yScaleFactor. Copies of the old styles are saved first. Every call must be matched by
	/// UnsetScrollbarStyle in the same event, or the phone's look leaks into other GUI code.
	/// </summary>
	private void SetScrollbarStyle()
	{
		oldHorizontalScrollbarStyle = new GUIStyle(GUI.skin.horizontalScrollbar);
		oldHorizontalScrollbarThumbStyle = new GUIStyle(GUI.skin.horizontalScrollbarThumb);
		oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
		oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);

		GUI.skin.horizontalScrollbar.normal.background = horizontalScrollbar;
		GUI.skin.horizontalScrollbar.fixedHeight = horizontalScrollbar.height * yScaleFactor;

		GUI.skin.horizontalScrollbarThumb.normal.background = horizontalScrollbarThumb;
		GUI.skin.horizontalScrollbarThumb.fixedHeight = horizontalScrollbarThumb.height * yScaleFactor;

		GUI.skin.verticalScrollbar.normal.background = verticalScrollbar;
		GUI.skin.verticalScrollbar.fixedWidth = verticalScrollbar.width * yScaleFactor;

		GUI.skin.verticalScrollbarThumb.normal.background = verticalScrollbarThumb;
		GUI.skin.verticalScrollbarThumb.fixedWidth = verticalScrollbarThumb.width * yScaleFactor;
	}

	/// <summary>
	/// Puts back the style copies saved by SetScrollbarStyle.
	/// </summary>
	private void UnsetScrollbarStyle()
	{
		GUI.skin.horizontalScrollbar = oldHorizontalScrollbarStyle;
		GUI.skin.horizontalScrollbarThumb = oldHorizontalScrollbarThumbStyle;
		GUI.skin.verticalScrollbar = oldVerticalScrollbarStyle;
		GUI.skin.verticalScrollbarThumb = oldVerticalScrollbarThumbStyle;
	}

	/// <summary>
	/// Runs once per GUI event (layout, repaint, input). All drawing and hit testing happen in the
	/// same pass, so the input rules below apply in the order things are drawn.
	/// </summary>
	public void OnGUI()
	{
		// Sets this layer's GUI.depth to 1, which decides how it is ordered against other layers'
		// OnGUI output.
		GUI.depth = 1;

		cursorManager = LogicManager.InterfaceManager.CursorManager;

		if (!isOpen)
		{
			cursorManager.NotifyHoverGUIExited(gameObject);
			return;
		}

		cursorManager.NotifyHoverGUIEntered(gameObject);

		// When the GUI layers report busy, the phone closes itself instead of drawing.
		if (PosGuiLayers.IsBusy)
		{
			Dismiss();
			return;
		}

		// A null skin means UnloadResources ran, for example after a low-memory notification, so
		// everything is reloaded before drawing.
		if (skin == null)
		{
			LoadResources();
		}
		
		// The interface manager's custom save elements are expected to be PosRueSaveElements. If
		// the cast fails, the next line throws.
		PosRueSaveElements customSaveElements = LogicManager.InterfaceManager.CustomSaveElements as PosRueSaveElements;
		saveElements = customSaveElements.SaveElements;

		Event evt = Event.current;
		usedEvent = false;
		
		mousePos = evt.mousePosition;
		isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		
		// The release that ends a scroll drag is swallowed here, before any button is tested, so
		// it cannot press a button or count as a click outside.
		if (isMouseUp && scrollbarChanged)
		{
			scrollbarChanged = false;
			usedEvent = true;
		}
		
		// While a subroutine runs, the whole event counts as used, so no button and no click
		// outside the phone responds.
		if (waitingOnSubroutine)
		{
			usedEvent = true;
		}

		xScaleFactor = Screen.width / 1920.0f;
		yScaleFactor = Screen.height / 1080.0f;
		
		// Order matters. The common chrome sets backgroundRect, topBarRect, middleX and middleY
		// for the screen. The overlays are drawn last so they sit on top, and they can test clicks
		// the screen left unused.
		DrawCommonElements();		
		switch (currentScreen)
		{
		case CellphoneScreen.MAIN:
			DrawMainScreen();
			break;
		case CellphoneScreen.CONTACTS:
			DrawContactsScreen();
			break;
		case CellphoneScreen.BROWSER:
			DrawBrowserScreen();
			break;
		case CellphoneScreen.CALENDAR:
			DrawCalendarScreen();
			break;
		case CellphoneScreen.NOTES:
			DrawNotesScreen();
			break;
		case CellphoneScreen.HINTS:
			DrawHintsScreen();
			break;
		case CellphoneScreen.PHOTOS:
			DrawPhotosScreen();
			break;
		case CellphoneScreen.MUSIC:
			DrawMusicScreen();
			break;
		case CellphoneScreen.NEWMESSAGE:
			DrawNewMessageScreen();
			break;
		default:
		    break;
		}
		
		DrawExternalWarning();
		DrawHintsWarning();

		// A mouse release outside the phone's background that nothing else consumed closes the
		// phone.
		if (!waitingOnSubroutine && !usedEvent && isMouseUp && !backgroundRect.Contains(mousePos))
		{
			Dismiss();
			usedEvent = true;
		}

		// Marking press and release events as used keeps other GUI handlers later in the frame
		// from reacting to clicks aimed at the phone.
		if (isMouseDown || isMouseUp)
		{
			evt.Use();
		}
	}
	
	/// <summary>
	/// Modal dialog shown before leaving the game for an address. Okay opens it; Cancel or any
	/// click outside the dialog closes it and runs the pending cancel subroutine once. Its buttons
	/// pass isOverlay, so they work while overlayVisible blocks the screen beneath.
	/// </summary>
	private void DrawExternalWarning()
	{
		if (externalWarningVisible)
		{
			Rect externalWarningRect = DisplayCenteredTexture(externalWarningBG, middleX, middleY);
			
			Rect externalWarningTitleRect = DisplayCenteredLabel(middleX, externalWarningRect.y + 40 * yScaleFactor, "External_Warning_Title", Color.black, 20);
			Rect externalWarningLine1Rect = new Rect(externalWarningTitleRect.x, externalWarningTitleRect.y + externalWarningTitleRect.height + 1, externalWarningTitleRect.width, 2 * yScaleFactor);
			GUI.DrawTexture(externalWarningLine1Rect, blackUnderlineTexture);
			
			Rect externalWarningBody = DisplayLabel(middleX, externalWarningLine1Rect.y + 22 * yScaleFactor, "External_Warning_Body", Color.black, 16, TextAnchor.UpperCenter, true, false);

			// Button centres sit half a button plus 10 reference px on each side of middleX, so
			// their inner edges are 20 reference px apart. At scale 1 with a 200 px button,
			// centres are at middleX-110 and middleX+110 and the edges at -10 and +10.
			float buttonGap = (externalWarningButtonBG.width / 2f + 10) * yScaleFactor;
			// The buttons are centred vertically halfway between the bottom of the body text and
			// the bottom of the dialog.
			float buttonY = (externalWarningBody.y + externalWarningBody.height + externalWarningRect.y + externalWarningRect.height) / 2;
			
			Rect externalWarningOkayButtonRect = DisplayCenteredTexture(externalWarningButtonBG, middleX - buttonGap, buttonY);
			DisplayCenteredLabel(externalWarningOkayButtonRect.x + externalWarningOkayButtonRect.width / 2, externalWarningOkayButtonRect.y + externalWarningOkayButtonRect.height / 2, "External_Warning_Okay", Color.white, 14);

			Rect externalWarningCancelButtonRect = DisplayCenteredTexture(externalWarningButtonBG, middleX + buttonGap, buttonY);
			DisplayCenteredLabel(externalWarningCancelButtonRect.x + externalWarningCancelButtonRect.width / 2, externalWarningCancelButtonRect.y + externalWarningCancelButtonRect.height / 2, "External_Warning_Cancel", Color.white, 14);

			if (InterpretButton(externalWarningOkayButtonRect, true))
			{
				Application.OpenURL(externalUrl);
				externalWarningVisible = false;
				overlayVisible = false;
			}
			
			if (InterpretButton(externalWarningCancelButtonRect, true))
			{
				externalWarningVisible = false;
				overlayVisible = false;
				if (externalWarningCancelSubroutine != null)
				{
					CallSubroutine(externalWarningCancelSubroutine);
					externalWarningCancelSubroutine = null;
				}
			}

			// Reached only if neither button consumed the click, so a release anywhere outside the
			// dialog acts like Cancel.
			if (!waitingOnSubroutine && !usedEvent && isMouseUp && !externalWarningRect.Contains(mousePos))
			{
				externalWarningVisible = false;
				overlayVisible = false;
				usedEvent = true;
				if (externalWarningCancelSubroutine != null)
				{
					CallSubroutine(externalWarningCancelSubroutine);
					externalWarningCancelSubroutine = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Same layout and textures as the external warning, but with the hints body text. Okay sets
	/// hintsEnabled in the save elements, so DrawHintsScreen starts drawing the list. Cancel or a
	/// click outside returns to the home grid.
	/// </summary>
	private void DrawHintsWarning()
	{
		if (hintsWarningVisible)
		{
			Rect hintsWarningRect = DisplayCenteredTexture(externalWarningBG, middleX, middleY);
			
			Rect hintsWarningTitleRect = DisplayCenteredLabel(middleX, hintsWarningRect.y + 40 * yScaleFactor, "External_Warning_Title", Color.black, 20);
			Rect hintsWarningLine1Rect = new Rect(hintsWarningTitleRect.x, hintsWarningTitleRect.y + hintsWarningTitleRect.height + 1, hintsWarningTitleRect.width, 2 * yScaleFactor);
			GUI.DrawTexture(hintsWarningLine1Rect, blackUnderlineTexture);
			
			Rect hintsWarningBody = DisplayLabel(middleX, hintsWarningLine1Rect.y + 22 * yScaleFactor, "Hints_Warning_Body", Color.black, 16, TextAnchor.UpperCenter, true, false);

			float buttonGap = (externalWarningButtonBG.width / 2f + 10) * yScaleFactor;
			float buttonY = (hintsWarningBody.y + hintsWarningBody.height + hintsWarningRect.y + hintsWarningRect.height) / 2;
			
			Rect hintsWarningOkayButtonRect = DisplayCenteredTexture(externalWarningButtonBG, middleX - buttonGap, buttonY);
			DisplayCenteredLabel(hintsWarningOkayButtonRect.x + hintsWarningOkayButtonRect.width / 2, hintsWarningOkayButtonRect.y + hintsWarningOkayButtonRect.height / 2, "External_Warning_Okay", Color.white, 14);

			Rect hintsWarningCancelButtonRect = DisplayCenteredTexture(externalWarningButtonBG, middleX + buttonGap, buttonY);
			DisplayCenteredLabel(hintsWarningCancelButtonRect.x + hintsWarningCancelButtonRect.width / 2, hintsWarningCancelButtonRect.y + hintsWarningCancelButtonRect.height / 2, "External_Warning_Cancel", Color.white, 14);

			if (InterpretButton(hintsWarningOkayButtonRect, true))
			{
				saveElements.hintsEnabled = true;
				hintsWarningVisible = false;
				overlayVisible = false;
			}
			
			if (InterpretButton(hintsWarningCancelButtonRect, true))
			{
				currentScreen = CellphoneScreen.MAIN;
				hintsWarningVisible = false;
				overlayVisible = false;
			}

			if (!waitingOnSubroutine && !usedEvent && isMouseUp && !hintsWarningRect.Contains(mousePos))
			{
				currentScreen = CellphoneScreen.MAIN;
				hintsWarningVisible = false;
				overlayVisible = false;
				usedEvent = true;
			}
		}
	}
	
	/// <summary>
	/// Draws the phone frame, background, carrier label, top bar, and the home bar with its Exit,
	/// Home and Back buttons. It stores the rects and middle point the current screen and the
	/// overlays lay out against.
	/// </summary>
	private void DrawCommonElements()
	{
		// The skin texture is centred on the full screen, and the background is centred on the
		// screen at its texture size times yScaleFactor.
		DisplayCenteredTexture(skin, Screen.width / 2f, Screen.height / 2f);
		
		float bgWidth = background.width * yScaleFactor;
		float bgHeight = background.height * yScaleFactor;
		backgroundRect = new Rect((Screen.width - bgWidth) / 2, (Screen.height - bgHeight) / 2, bgWidth, bgHeight);
		GUI.DrawTexture(backgroundRect, background);
		DisplayCenteredLabel(backgroundRect.x + bgWidth / 2, backgroundRect.y + 20 * yScaleFactor, "Carrier", Color.white, 18);
		
		// The home grid uses its own top-bar texture; every other screen shares the generic one.
		// Both sit 56 reference px below the top of the background.
		if (currentScreen == CellphoneScreen.MAIN)
		{
			float topBarWidth = mainTopBar.width * yScaleFactor;
			float topBarHeight = mainTopBar.height * yScaleFactor;
			topBarRect = new Rect(backgroundRect.x + (bgWidth - topBarWidth) / 2, backgroundRect.y + 56 * yScaleFactor, topBarWidth, topBarHeight);
			GUI.DrawTexture(topBarRect, mainTopBar);
		}
		else
		{
			float topBarWidth = topBar.width * yScaleFactor;
			float topBarHeight = topBar.height * yScaleFactor;
			topBarRect = new Rect(backgroundRect.x + (bgWidth - topBarWidth) / 2, backgroundRect.y + 56 * yScaleFactor, topBarWidth, topBarHeight);
			GUI.DrawTexture(topBarRect, topBar);
		}

		float homeBarWidth = homeBar.width * yScaleFactor;
		float homeBarHeight = homeBar.height * yScaleFactor;
		// The home bar's top edge is placed 78 reference px above the bottom of the background.
		homeBarRect = new Rect(backgroundRect.x + (bgWidth - homeBarWidth) / 2, backgroundRect.y + bgHeight - 78 * yScaleFactor, homeBarWidth, homeBarHeight);
		GUI.DrawTexture(homeBarRect, homeBar);
		
		float homeBarButtonWidth = homeBarButtonShadow.width * yScaleFactor;
		float homeBarButtonHeight = homeBarButtonShadow.height * yScaleFactor;
		// The buttons sit two thirds of the way down the space the bar leaves beyond the button
		// height.
		float homeBarButtonY = homeBarRect.y + (homeBarHeight - homeBarButtonHeight) * 2 / 3;
		// Three button slots with four equal gaps. For example, a 400 px bar with 100 px buttons
		// gives (400-300)/4 = 25 px gaps, so the slots start at 25, 150 and 275.
		float homeBarButtonSpacing = (homeBarWidth - homeBarButtonWidth * 3) / 4;
		
		// Each icon's bottom edge is placed a quarter of the way down its shadow slot, because the
		// icon rects are built with y = homeBarIconY - iconHeight.
		float homeBarIconY = homeBarButtonY + homeBarButtonHeight * 0.25f;
		
		Rect exitHomeBarButtonRect = new Rect(homeBarRect.x + homeBarButtonSpacing, homeBarButtonY, homeBarButtonWidth, homeBarButtonHeight);
		GUI.DrawTexture(exitHomeBarButtonRect, homeBarButtonShadow);
		float homeBarExitButtonWidth = homeBarExitButton.width * yScaleFactor;
		float homeBarExitButtonHeight = homeBarExitButton.height * yScaleFactor;
		Rect exitHomeBarRect = new Rect(exitHomeBarButtonRect.x + (homeBarButtonWidth - homeBarExitButtonWidth) / 2, homeBarIconY - homeBarExitButtonHeight, homeBarExitButtonWidth, homeBarExitButtonHeight);
		if (DisplayButton(exitHomeBarRect, homeBarExitButton))
		{
			Dismiss();
		}
		DisplayCenteredLabel(exitHomeBarRect.x + homeBarExitButtonWidth / 2, exitHomeBarRect.y + homeBarExitButtonHeight / 2, "HomeBar_Exit", Color.white, 20);

		Rect homeHomeBarButtonRect = new Rect(exitHomeBarButtonRect.x + homeBarButtonWidth + homeBarButtonSpacing, homeBarButtonY, homeBarButtonWidth, homeBarButtonHeight);
		GUI.DrawTexture(homeHomeBarButtonRect, homeBarButtonShadow);
		float homeBarHomeButtonWidth = homeBarHomeButton.width * yScaleFactor;
		float homeBarHomeButtonHeight = homeBarHomeButton.height * yScaleFactor;
		Rect homeHomeBarRect = new Rect(homeHomeBarButtonRect.x + (homeBarButtonWidth - homeBarHomeButtonWidth) / 2, homeBarIconY - homeBarHomeButtonHeight, homeBarHomeButtonWidth, homeBarHomeButtonHeight);
		if (DisplayButton(homeHomeBarRect, homeBarHomeButton))
		{
			currentScreen = CellphoneScreen.MAIN;
		}
		
		Rect backHomeBarButtonRect = new Rect(homeHomeBarButtonRect.x + homeBarButtonWidth + homeBarButtonSpacing, homeBarButtonY, homeBarButtonWidth, homeBarButtonHeight);
		GUI.DrawTexture(backHomeBarButtonRect, homeBarButtonShadow);
		float homeBarBackButtonWidth = homeBarBackButton.width * yScaleFactor;
		float homeBarBackButtonHeight = homeBarBackButton.height * yScaleFactor;
		Rect backHomeBarRect = new Rect(backHomeBarButtonRect.x + (homeBarButtonWidth - homeBarBackButtonWidth) / 2, homeBarIconY - homeBarBackButtonHeight, homeBarBackButtonWidth, homeBarBackButtonHeight);
		// In the browser, Back steps out one level at a time. It closes an open image first, then
		// leaves the result list and clears gotoLastSearchResults, then drops the sub-category
		// columns. Only from the category list does it go to the home grid; other screens go
		// straight home.
		if (DisplayButton(backHomeBarRect, homeBarBackButton))
		{
			if (currentScreen == CellphoneScreen.BROWSER)
			{
				if (currentSearchResultImage != null)
				{
					currentSearchResultImage = null;
					overlayVisible = false;
				}
				else if (currentSearchResultGroup != null)
				{
					saveElements.gotoLastSearchResults = false;
					currentSearchResultGroup = null;
					browserSearchResultIndex = -1;
				}
				else if (saveElements.browserSearchIndices.Count > 0)
				{
					saveElements.browserSearchCategoryIndex = -1;
					saveElements.browserSearchIndices = new List<int>();
				}
				else
				{
					currentScreen = CellphoneScreen.MAIN;
				}
			}
			else
			{
				currentScreen = CellphoneScreen.MAIN;
			}
		}

		// middleY lies halfway between the bottom of the top bar and the highest top edge of the
		// three icon rects, i.e. the centre of the free content area.
		float lowestButtonY = Mathf.Max(new float[] { exitHomeBarRect.y, homeHomeBarRect.y, backHomeBarRect.y });
		middleX = backgroundRect.x + backgroundRect.width / 2;
		middleY = (topBarRect.y + topBarRect.height + lowestButtonY) / 2;
	}

	/// <summary>
	/// Lays nine slots out as a 3x3 grid and opens a screen when its button is released. Photos and
	/// the last slot are drawn as blank, inactive tiles. Each entry button first checks
	/// screenStatusMap; a screen with no entry is always allowed.
	/// </summary>
	private void DrawMainScreen()
	{
		float buttonWidth = mainContactsButton.width * yScaleFactor;
		float buttonHeight = mainContactsButton.height * yScaleFactor;
		// Four equal gaps across the background width for three columns. The same gap also
		// separates the rows and the grid from the top bar.
		float spacing = (backgroundRect.width - buttonWidth * 3) / 4;

		// Labels are centred just left of the middle of each tile (0.98 of half its width) and 78%
		// of the way down it.
		Vector2 buttonOffset = new Vector2(buttonWidth / 2 * 0.98f, buttonHeight * 0.78f);
		Color labelColor = Color.white;
		float fontSize = 14;
		
		Rect contactsRect = new Rect(backgroundRect.x + spacing, topBarRect.y + topBarRect.height + spacing, buttonWidth, buttonHeight);
		if (DisplayButton(contactsRect, mainContactsButton))
		{
			// IsAvailable can start a subroutine as a side effect. That sets waitingOnSubroutine
			// and blocks input until the script returns, even though the screen switches in the
			// same event.
			if (!screenStatusMap.ContainsKey(CellphoneScreen.CONTACTS) || screenStatusMap[CellphoneScreen.CONTACTS].IsAvailable())
			{
				contactsScrollbarPosition = new Vector2(0, 0);
				currentContact = string.Empty;
				currentScreen = CellphoneScreen.CONTACTS;
			}
		}
		DisplayCenteredLabel(contactsRect.x + buttonOffset.x, contactsRect.y + buttonOffset.y, "MainScreen_Contacts", labelColor, fontSize);
		
		Rect browserRect = new Rect(contactsRect.x + buttonWidth + spacing, contactsRect.y, buttonWidth, buttonHeight);
		if (DisplayButton(browserRect, mainBrowserButton))
		{
			if (!screenStatusMap.ContainsKey(CellphoneScreen.BROWSER) || screenStatusMap[CellphoneScreen.BROWSER].IsAvailable())
			{
				// The browser opens only if at least one search category is available; otherwise a
				// script reports that there is nothing to search. Opening it clears any shown
				// image, result group and highlighted row.
				bool showBrowser = false;
				foreach (SearchCategory searchCategory in browserSearchCategories)
				{
					if (searchCategory.IsAvailable())
					{
						showBrowser = true;
						break;
					}
				}

				if (showBrowser)
				{
					currentSearchResultImage = null;
					currentSearchResultGroup = null;
					browserSearchResultIndex = -1;
					currentScreen = CellphoneScreen.BROWSER;
				}
				else
				{
					CallSubroutine("Phone_NoSearchOptions");
				}
			}
		}
		DisplayCenteredLabel(browserRect.x + buttonOffset.x, browserRect.y + buttonOffset.y, "MainScreen_WebSearch", labelColor, fontSize);
		
		Rect calendarRect = new Rect(browserRect.x + buttonWidth + spacing, contactsRect.y, buttonWidth, buttonHeight);
		if (DisplayButton(calendarRect, mainCalendarButton))
		{
			if (!screenStatusMap.ContainsKey(CellphoneScreen.CALENDAR) || screenStatusMap[CellphoneScreen.CALENDAR].IsAvailable())
			{
				currentScreen = CellphoneScreen.CALENDAR;
			}
		}
		DisplayCenteredLabel(calendarRect.x + buttonOffset.x, calendarRect.y + buttonOffset.y, "MainScreen_Calendar", labelColor, fontSize);

		Rect notesRect = new Rect(contactsRect.x, contactsRect.y + buttonHeight + spacing, buttonWidth, buttonHeight);
		if (DisplayButton(notesRect, mainNotesButton))
		{
			if (!screenStatusMap.ContainsKey(CellphoneScreen.NOTES) || screenStatusMap[CellphoneScreen.NOTES].IsAvailable())
			{
				notesScrollbarPosition = new Vector2(0, 0);
				notesLastCaretPosition = new Vector2(0, 0);
				currentScreen = CellphoneScreen.NOTES;
			}
		}
		DisplayCenteredLabel(notesRect.x + buttonOffset.x, notesRect.y + buttonOffset.y, "MainScreen_Notes", labelColor, fontSize);

		Rect hintsRect = new Rect(notesRect.x + buttonWidth + spacing, notesRect.y, buttonWidth, buttonHeight);
		if (DisplayButton(hintsRect, mainHintsButton))
		{
			if (!screenStatusMap.ContainsKey(CellphoneScreen.HINTS) || screenStatusMap[CellphoneScreen.HINTS].IsAvailable())
			{
				// With hints disabled, the warning overlay is raised but the screen still switches
				// to hints. DrawHintsScreen draws no list until Okay sets hintsEnabled.
				if (!saveElements.hintsEnabled)
				{
					hintsWarningVisible = true;
					overlayVisible = true;
					PlayAudioClip(cellphoneWarningSFX);
				}
				
				hintBook = PosScript.GetHintBook();
				hintsScrollbarPosition = new Vector2(0, 0);
				currentHintCategory = string.Empty;
				currentHintTitle = string.Empty;
				requestedHintUuid = null;
				
				// Reversed after every fetch so the order matches the one DrawHintsScreen uses
				// after revealing an answer.
				hintBook.Reverse();
				
				currentScreen = CellphoneScreen.HINTS;
			}
		}
		DisplayCenteredLabel(hintsRect.x + buttonOffset.x, hintsRect.y + buttonOffset.y, "MainScreen_MessageDad", labelColor, fontSize);

		Rect musicRect = new Rect(hintsRect.x + buttonWidth + spacing, notesRect.y, buttonWidth, buttonHeight);
		if (DisplayButton(musicRect, mainMusicButton))
		{
			if (!screenStatusMap.ContainsKey(CellphoneScreen.MUSIC) || screenStatusMap[CellphoneScreen.MUSIC].IsAvailable())
			{
				musicScrollbarPosition = new Vector2(0, 0);
				currentScreen = CellphoneScreen.MUSIC;
			}
		}
		DisplayCenteredLabel(musicRect.x + buttonOffset.x, musicRect.y + buttonOffset.y, "MainScreen_Music", labelColor, fontSize);

		Rect tslRect = new Rect(contactsRect.x, notesRect.y + buttonHeight + spacing, buttonWidth, buttonHeight);
		// Raises the external warning with its cancel subroutine, plays the warning sound and runs
		// the click subroutine. That subroutine blocks the dialog's buttons until it returns.
		if (DisplayButton(tslRect, mainTSLButton))
		{
			externalUrl = "http://www.game-site.example/";
			externalWarningVisible = true;
			externalWarningCancelSubroutine = "Phone_TSL_Cancel";
			overlayVisible = true;
			PlayAudioClip(cellphoneWarningSFX);
			CallSubroutine("Phone_TSL_Clicked");
		}
		DisplayCenteredLabel(tslRect.x + buttonOffset.x, tslRect.y + buttonOffset.y, "MainScreen_TSL", labelColor, fontSize);
		
		Rect photosRect = new Rect(tslRect.x + buttonWidth + spacing, tslRect.y, buttonWidth, buttonHeight);
		GUI.DrawTexture(photosRect, mainBlankButton);
		
		Rect blankRect = new Rect(photosRect.x + buttonWidth + spacing, tslRect.y, buttonWidth, buttonHeight);
		GUI.DrawTexture(blankRect, mainBlankButton);
	}

	/// <summary>
	/// Lists the available contacts in a scroll view. Clicking a contact's icon runs its look
	/// subroutine; clicking its name runs its call subroutine and highlights the row while that
	/// runs. Unavailable contacts take no row.
	/// </summary>
	private void DrawContactsScreen()
	{
		float headerWidth = contactsHeaderIcon.width * yScaleFactor;
		float headerHeight = contactsHeaderIcon.height * yScaleFactor;
		Rect headerRect = new Rect(topBarRect.x + 40 * yScaleFactor, topBarRect.y + (topBarRect.height - headerHeight) / 2, headerWidth, headerHeight);
		GUI.DrawTexture(headerRect, contactsHeaderIcon);
		DisplayLeftAlignedLabel(headerRect.x + headerWidth + 20 * yScaleFactor, topBarRect.y + topBarRect.height / 2, "ContactsScreen_Header", Color.white, 28);

		float checkerBGWidth = contactsBackground.width * yScaleFactor;
		float checkerBGHeight = contactsBackground.height * yScaleFactor;
		Rect checkerBGRect = new Rect(middleX - checkerBGWidth / 2, middleY - checkerBGHeight / 2, checkerBGWidth, checkerBGHeight);
		GUI.DrawTexture(checkerBGRect, contactsBackground);
		
		// The content height is raised to at least the viewport height, so a short list gets no
		// scroll range.
		if (contactsFullHeight < checkerBGRect.height)
		{
			contactsFullHeight = checkerBGRect.height;
		}

		SetScrollbarStyle();
		float scrollbarWidth = (verticalScrollbarThumb.width + 5) * yScaleFactor;
		Vector2 newContactsScrollbarPosition = GUI.BeginScrollView(checkerBGRect, contactsScrollbarPosition, new Rect(0, 0, checkerBGRect.width - scrollbarWidth, contactsFullHeight));
		// The scroll view's new offset is kept only when the event also carries a left press,
		// release or hold and nothing else owns the event; otherwise the old position is drawn
		// again. Accepting it sets scrollbarChanged, so the release that ends the drag is
		// swallowed.
		if (!contactsScrollbarPosition.Equals(newContactsScrollbarPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent)
		{
			if (isMouseUp || isMouseDown || isMouseHeldDown)
			{
				cursorManager.EnableHoverGUIFlag(gameObject);
				contactsScrollbarPosition = newContactsScrollbarPosition;
				usedEvent = true;
				scrollbarChanged = true;
			}
		}
		UnsetScrollbarStyle();
		
		if (isMouseUp && scrollbarChanged)
		{
			scrollbarChanged = false;
			usedEvent = true;
		}
		
		// The highlight is cleared on every event unless a subroutine is pending, so it shows only
		// during a call.
		if (!waitingOnSubroutine)
		{
			currentContact = string.Empty;
		}
		
		float horizontalSpacing = 10 * yScaleFactor;
		float x = horizontalSpacing;
		float y = horizontalSpacing;
		// Rows are laid out in scroll-view-local coordinates while mousePos was captured outside
		// the view, so buttons are hit-tested with this offset added. For example, with the view
		// at (500,200) scrolled down 50, a row at local (10,60) is tested at (510,210).
		Vector2 offset = new Vector2(checkerBGRect.x, checkerBGRect.y) - contactsScrollbarPosition;
		foreach (CellphoneContact cellphoneContact in cellphoneContacts)
		{
			if (cellphoneContact.IsAvailable())
			{
				Rect iconRect = DisplayOffsetTexture(cellphoneContact.icon, x, y);
				// Requiring the mouse to be inside the viewport stops clicks on rows scrolled out
				// of view from firing.
				if (checkerBGRect.Contains(mousePos) && InterpretButton(iconRect, offset))
				{
					if (cellphoneContact.lookSubroutineName != null)
					{
						CallSubroutine(cellphoneContact.lookSubroutineName);
					}
				}
				
				float iconMiddleY = iconRect.y + iconRect.height / 2;
				Rect textboxRect = DisplayVerticallyCenteredTexture(contactsTextBox, iconRect.x + iconRect.width - 10 * yScaleFactor, iconMiddleY);
				if (currentContact.Equals(cellphoneContact.name))
				{
					DisplayVerticallyCenteredTexture(contactsSelection, textboxRect.x, iconMiddleY);
				}

				Rect contactNameRect = DisplayLeftAlignedLabel(textboxRect.x + 25 * yScaleFactor, iconMiddleY, cellphoneContact.name, Color.white, 16);
				if (checkerBGRect.Contains(mousePos) && InterpretButton(contactNameRect, offset))
				{
					if (cellphoneContact.callSubroutineName != null)
					{
						currentContact = cellphoneContact.name;
						CallSubroutine(cellphoneContact.callSubroutineName);
					}
				}

				// Each row advances by the icon height plus the spacing. The total becomes next
				// event's content height.
				y += iconRect.height + horizontalSpacing;
			}
		}

		contactsFullHeight = y;
		
		GUI.EndScrollView();
	}

	/// <summary>
	/// Has three states, chosen in this order. If a result group is set, it shows that group's
	/// result list. Otherwise, if the saved search indices are non-empty, it shows one dropdown
	/// column per sub-category group. Otherwise it shows the list of available categories. The
	/// search icon moves forward a step; Back in DrawCommonElements moves back one.
	/// </summary>
	private void DrawBrowserScreen()
	{
		float headerWidth = browserHeaderIcon.width * yScaleFactor;
		float headerHeight = browserHeaderIcon.height * yScaleFactor;
		Rect headerRect = new Rect(topBarRect.x + 40 * yScaleFactor, topBarRect.y + (topBarRect.height - headerHeight) / 2, headerWidth, headerHeight);
		GUI.DrawTexture(headerRect, browserHeaderIcon);
		DisplayLeftAlignedLabel(headerRect.x + headerWidth + 20 * yScaleFactor, topBarRect.y + topBarRect.height / 2, "BrowserScreen_Header", Color.white, 28);
		
		Rect browserBGRect = DisplayCenteredTexture(browserBackground, middleX, middleY + 10 * yScaleFactor);
		// The search bar's top is placed its own height minus 10 reference px above the
		// background, so it overlaps the background by 10 px.
		Rect searchBarRect = DisplayHorizontallyCenteredTexture(searchBar, middleX, browserBGRect.y - (searchBar.height - 10) * yScaleFactor);
		Rect searchIconRect = DisplayVerticallyCenteredTexture(searchIcon, searchBarRect.x + searchBarRect.width - searchIcon.width * yScaleFactor, searchBarRect.y + searchBarRect.height / 2);
		string searchBarLabel = string.Empty;
		Color searchBarColor = Color.black;
		
		if (currentSearchResultGroup != null)
		{
			searchBarLabel = "BrowserScreen_SearchResultsLabel";
			// An empty group comes from GetSearchResultGroup when no group matched the chosen
			// indices, and is shown as the no-results panel.
			if (currentSearchResultGroup.searchResults.Count == 0)
			{
				Rect noResultsFoundRect = DisplayCenteredTexture(browserNoResultsFound, middleX, middleY + 10 * yScaleFactor);
				DisplayCenteredLabel(noResultsFoundRect.x + noResultsFoundRect.width * 0.6f, noResultsFoundRect.y + noResultsFoundRect.height / 2, "BrowserScreen_NoSearchResults", Color.white, 16);
			}
			else
			{
				// Unless a subroutine is pending, the highlighted row is reset every event, so a
				// result stays highlighted only while its subroutine runs.
				if (!waitingOnSubroutine)
				{
					browserSearchResultIndex = -1;
				}

				Rect dropdownRect = DisplayCenteredTexture(browserDropDown1Column, middleX, middleY + 10 * yScaleFactor);
				float selectionHeight = 30 * yScaleFactor;
				float optionX = dropdownRect.x + 10 * yScaleFactor;
				float optionY = dropdownRect.y + 20 * yScaleFactor;

				DisplayVerticallyCenteredTexture(browserDivider1Column, dropdownRect.x, optionY);
				// Dividers and entries alternate every 30 reference px. At scale 1 the first
				// divider is at +20, the first entry at +50, the next divider at +80 and the next
				// entry at +110.
				optionY += selectionHeight;
				for (int searchResultIndex = 0; searchResultIndex < currentSearchResultGroup.searchResults.Count; searchResultIndex++)
				{
					SearchResult searchResult = currentSearchResultGroup.searchResults[searchResultIndex];
					if (browserSearchResultIndex == searchResultIndex)
					{
						DisplayVerticallyCenteredTexture(browserSelection1Column, dropdownRect.x, optionY);
					}

					Rect addRect = DisplayLeftAlignedLabel(optionX, optionY, "+", paleBlueColor, 20);
					Rect labelRect = DisplayLeftAlignedLabel(optionX + addRect.width + 5 * yScaleFactor, optionY, searchResult.name, Color.white, 20);
					GUI.DrawTexture(new Rect(labelRect.x, labelRect.y + labelRect.height + 1, labelRect.width, 2 * yScaleFactor), whiteUnderlineTexture);
					// A result may open an image, run a subroutine, or both. The image's
					// overlayVisible flag blocks the other buttons until it is closed.
					if (InterpretButton(labelRect))
					{
						browserSearchResultIndex = searchResultIndex;
						if (searchResult.image != null)
						{
							currentSearchResultImage = searchResult.image;
							overlayVisible = true;
						}
						if (searchResult.subroutineName != null)
						{
							CallSubroutine(searchResult.subroutineName);
						}
					}
					
					optionY += selectionHeight;
					DisplayVerticallyCenteredTexture(browserDivider1Column, dropdownRect.x, optionY);
					optionY += selectionHeight;
				}
			}
		}
		else if (saveElements.browserSearchIndices.Count > 0)
		{
			// browserSearchCategoryIndex must point into browserSearchCategories here; it was set
			// before the indices were filled at the search icon.
			SearchCategory searchCategory = browserSearchCategories[saveElements.browserSearchCategoryIndex];
			
			Texture2D dropdownTexture = browserDropDown1Column;
			Texture2D selectionTexture = browserSelection1Column;
			Texture2D dividerTexture = browserDivider1Column;
			// Exactly two columns use the narrower two-column textures; any other count uses the
			// one-column set.
			if (saveElements.browserSearchIndices.Count == 2)
			{
				dropdownTexture = browserDropDown2Column;
				selectionTexture = browserSelection2Column;
				dividerTexture = browserDivider2Column;
			}
			
			float columnWidth = dropdownTexture.width * yScaleFactor;
			// Equal gaps around and between the columns. For example, a 600 px background with two
			// 250 px columns leaves 100 px, split into three gaps of about 33.3 px.
			float columnSpacing = (browserBGRect.width - saveElements.browserSearchIndices.Count * columnWidth) / (saveElements.browserSearchIndices.Count + 1);
			
			float currentX = browserBGRect.x + columnSpacing + columnWidth / 2;
			float currentY = middleY + 10 * yScaleFactor;
			
			for (int subCategoryIndex = 0; subCategoryIndex < saveElements.browserSearchIndices.Count; subCategoryIndex++)
			{
				Rect dropdownRect = DisplayCenteredTexture(dropdownTexture, currentX, currentY);
				currentX += dropdownRect.width + columnSpacing;
				
				float padding = 10 * yScaleFactor;
				float textX = dropdownRect.x + padding;
				float textY = dropdownRect.y + 30 * yScaleFactor;
				
				// Column i uses sub-category group i. The indices list is built with one entry per
				// group, so the two counts match.
				SubCategoryGroup subCategoryGroup = searchCategory.subCategoryGroups[subCategoryIndex];
				Rect subCategoryHeaderRect = DisplayLeftAlignedLabel(textX, textY, subCategoryGroup.header, Color.white, 20);
				// The divider is drawn halfway between the header and the first option. The
				// options then start a full header height plus padding below the header.
				textY += (subCategoryHeaderRect.height + padding) / 2;
				DisplayVerticallyCenteredTexture(dividerTexture, dropdownRect.x, textY);
				textY += subCategoryHeaderRect.height + padding;
				
				for (int optionIndex = 0; optionIndex < subCategoryGroup.subCategories.Count; optionIndex++)
				{
					SubCategory subCategory = subCategoryGroup.subCategories[optionIndex];
	
					// The chosen option is highlighted and its full name is added to the search
					// bar text followed by a space. Two chosen options "A" and "B" give "A B ".
					if (saveElements.browserSearchIndices[subCategoryIndex] == optionIndex)
					{
						DisplayVerticallyCenteredTexture(selectionTexture, dropdownRect.x, textY);
						searchBarLabel += subCategory.GetFullName() + " ";
					}
	
					Rect optionRect = DisplayLeftAlignedLabel(textX, textY, "+ " + PosTranslator.GetValue(cellphoneTranslatorPrefix + subCategory.name), Color.white, 20);
					if (InterpretButton(optionRect))
					{
						saveElements.browserSearchIndices[subCategoryIndex] = optionIndex;
					}
	
					textY += optionRect.height + padding;
				}
			}

			// gotoLastSearchResults keeps the results open across visits. After one search it
			// stays true until Back leaves the results, so reopening the browser at this state
			// repeats the search and its subroutine at once.
			if (InterpretButton(searchIconRect) || saveElements.gotoLastSearchResults)
			{
				saveElements.gotoLastSearchResults = true;

				// Columns with no choice hold -1. A group matches only if its Index list has the
				// same length and the same values in the same positions.
				currentSearchResultGroup = searchCategory.GetSearchResultGroup(saveElements.browserSearchIndices);

				if (currentSearchResultGroup.searchResults.Count == 0)
				{
					CallSubroutine("Phone_NoSearchResults");
				}
				else
				{
					if (currentSearchResultGroup.image != null)
					{
						currentSearchResultImage = currentSearchResultGroup.image;
						overlayVisible = true;
					}
					if (currentSearchResultGroup.subroutineName != null)
					{
						CallSubroutine(currentSearchResultGroup.subroutineName);
					}
				}
			}
		}
		else
		{
			// Once a category is chosen its name fills the search bar; before that a grey default
			// prompt is shown.
			if (saveElements.browserSearchCategoryIndex > -1)
			{
				searchBarLabel = browserSearchCategories[saveElements.browserSearchCategoryIndex].name;
			}
			else
			{
				searchBarLabel = "BrowserScreen_DefaultSearchLabel";
				searchBarColor = Color.gray;
			}

			Rect dropdownRect = DisplayCenteredTexture(browserDropDown1Column, middleX, middleY + 10 * yScaleFactor);
			float padding = 10 * yScaleFactor;
			float categoryX = dropdownRect.x + padding;
			float categoryY = dropdownRect.y + 30 * yScaleFactor;

			for (int categoryIndex = 0; categoryIndex < browserSearchCategories.Count; categoryIndex++)
			{
				SearchCategory searchCategory = browserSearchCategories[categoryIndex];
				// Unavailable categories are skipped and take no row, but the saved index still
				// refers to the position in the full list.
				if (searchCategory.IsAvailable())
				{
					if (saveElements.browserSearchCategoryIndex == categoryIndex)
					{
						DisplayVerticallyCenteredTexture(browserSelection1Column, dropdownRect.x, categoryY);
					}

					Rect categoryRect = DisplayLeftAlignedLabel(categoryX, categoryY, "+ " + PosTranslator.GetValue(cellphoneTranslatorPrefix + searchCategory.name), Color.white, 20);
					if (InterpretButton(categoryRect))
					{
						saveElements.browserSearchCategoryIndex = categoryIndex;
					}

					categoryY += categoryRect.height + padding;
				}
			}

			// The search icon does nothing until a category is chosen. It then creates one -1
			// entry per sub-category group and runs the category's subroutine. A category with no
			// groups leaves the list empty, so the browser stays on the category list.
			if (InterpretButton(searchIconRect) && saveElements.browserSearchCategoryIndex > -1)
			{
				SearchCategory searchCategory = browserSearchCategories[saveElements.browserSearchCategoryIndex];
				int subCategoryCount = searchCategory.subCategoryGroups.Count;
				
				saveElements.browserSearchIndices = new List<int>();
				for (int i = 0; i < subCategoryCount; i++)
				{
					saveElements.browserSearchIndices.Add(-1);
				}

				if (searchCategory.subroutineName != null)
				{
					CallSubroutine(searchCategory.subroutineName);
				}
			}
		}

		DisplayLeftAlignedLabel(searchBarRect.x + 30 * yScaleFactor, searchBarRect.y + searchBarRect.height / 2, searchBarLabel, searchBarColor, 18);

		// Drawn last so the full-screen image covers the browser's own controls.
		DrawSearchResultImage();
	}
	
	/// <summary>
	/// Shows the selected image full screen. Any mouse release nothing else consumed closes it. The
	/// click that opened it was consumed by its button, so the image survives that event.
	/// </summary>
	private void DrawSearchResultImage()
	{
		if (currentSearchResultImage != null)
		{
			if (!waitingOnSubroutine && !usedEvent && isMouseUp)
			{
				currentSearchResultImage = null;
				overlayVisible = false;
				usedEvent = true;
			}
			else
			{
				float searchResultWidth = currentSearchResultImage.width * yScaleFactor;
				float searchResultHeight = currentSearchResultImage.height * yScaleFactor;
				// The image is scaled by yScaleFactor. On screens narrower than 16:9, if that
				// makes it bigger than the screen, it uses xScaleFactor instead. For example, at
				// 1280x1024 (x 0.667, y 0.948) a 1600x900 image would be about 1517 px wide, so it
				// drops to about 1067x600.
				if (xScaleFactor < yScaleFactor)
				{
					if (searchResultWidth > Screen.width || searchResultHeight > Screen.height)
					{
						searchResultWidth = currentSearchResultImage.width * xScaleFactor;
						searchResultHeight = currentSearchResultImage.height * xScaleFactor;
					}
				}
				GUI.DrawTexture(new Rect((Screen.width - searchResultWidth) / 2, (Screen.height - searchResultHeight) / 2, searchResultWidth, searchResultHeight), currentSearchResultImage);
			}
		}
	}

	/// <summary>
	/// Static calendar page: a month-and-year heading and seven weekday labels 77 reference px
	/// apart, with Wednesday at middleX.
	/// </summary>
	private void DrawCalendarScreen()
	{
		float headerWidth = calendarHeaderIcon.width * yScaleFactor;
		float headerHeight = calendarHeaderIcon.height * yScaleFactor;
		Rect headerRect = new Rect(topBarRect.x + 40 * yScaleFactor, topBarRect.y + (topBarRect.height - headerHeight) / 2, headerWidth, headerHeight);
		GUI.DrawTexture(headerRect, calendarHeaderIcon);
		DisplayLeftAlignedLabel(headerRect.x + headerWidth + 20 * yScaleFactor, topBarRect.y + topBarRect.height / 2, "CalendarScreen_Header", Color.white, 28);

		float calendarWidth = calendarBackground.width * yScaleFactor;
		float calendarHeight = calendarBackground.height * yScaleFactor;
		Rect calendarRect = new Rect(middleX - calendarWidth / 2, middleY - calendarHeight / 2, calendarWidth, calendarHeight);
		GUI.DrawTexture(calendarRect, calendarBackground);

		Color labelColor = paleBlueColor;
		DisplayCenteredLabel(middleX, calendarRect.y + 35 * yScaleFactor, "CalendarScreen_MonthAndYear", labelColor, 24);

		float dayOffset = 77 * yScaleFactor;
		float dayY = calendarRect.y + 90 * yScaleFactor;

		float dayLabelFontSize = 12;
		DisplayCenteredLabel(middleX - 3 * dayOffset, dayY, "CalendarScreen_Sunday", labelColor, dayLabelFontSize);
		DisplayCenteredLabel(middleX - 2 * dayOffset, dayY, "CalendarScreen_Monday", labelColor, dayLabelFontSize);
		DisplayCenteredLabel(middleX - dayOffset, dayY, "CalendarScreen_Tuesday", labelColor, dayLabelFontSize);
		DisplayCenteredLabel(middleX, dayY, "CalendarScreen_Wednesday", labelColor, dayLabelFontSize);
		DisplayCenteredLabel(middleX + dayOffset, dayY, "CalendarScreen_Thursday", labelColor, dayLabelFontSize);
		DisplayCenteredLabel(middleX + 2 * dayOffset, dayY, "CalendarScreen_Friday", labelColor, dayLabelFontSize);
		DisplayCenteredLabel(middleX + 3 * dayOffset, dayY, "CalendarScreen_Saturday", labelColor, dayLabelFontSize);
	}

	/// <summary>
	/// Editable notes kept in a global script string. The text area sits inside a scroll view;
	/// edits are written back only when the text changed. On key events the view scrolls to keep
	/// the caret visible.
	/// </summary>
	private void DrawNotesScreen()
	{
		float headerWidth = notesHeaderIcon.width * yScaleFactor;
		float headerHeight = notesHeaderIcon.height * yScaleFactor;
		Rect headerRect = new Rect(topBarRect.x + 40 * yScaleFactor, topBarRect.y + (topBarRect.height - headerHeight) / 2, headerWidth, headerHeight);
		GUI.DrawTexture(headerRect, notesHeaderIcon);
		DisplayLeftAlignedLabel(headerRect.x + headerWidth + 20 * yScaleFactor, topBarRect.y + topBarRect.height / 2, "NotesScreen_Header", Color.white, 28);

		Rect notesCheckerBGRect = DisplayCenteredTexture(notesBackground, middleX, middleY);
		GUIStyle notesLabelStyle = new GUIStyle();
		notesLabelStyle.font = interfaceFont;
		notesLabelStyle.normal.textColor = Color.white;
		notesLabelStyle.fontSize = Mathf.CeilToInt(18 * yScaleFactor);
		notesLabelStyle.wordWrap = true;
		
		string inventoryPhoneNotesContentVariable = "Inventory_Phone_Notes_Content";
		string notesContent = PosScript.GetGlobalString(inventoryPhoneNotesContentVariable, string.Empty);

		float scrollbarWidth = (verticalScrollbarThumb.width + 5) * yScaleFactor;
		float contentWidth = notesCheckerBGRect.width - scrollbarWidth;
		// The height of one line, measured from a single character at the content width. It sets
		// the minimum content height and the caret margin.
		float lineHeight = notesLabelStyle.CalcHeight(new GUIContent("O"), contentWidth);
		float contentHeight = Mathf.Max(lineHeight, notesLabelStyle.CalcHeight(new GUIContent(notesContent), contentWidth));
		Rect contentRect = new Rect(0, 0, contentWidth, contentHeight);

		SetScrollbarStyle();
		Vector2 newNotesScrollbarPosition = GUI.BeginScrollView(notesCheckerBGRect, notesScrollbarPosition, contentRect);
		if (!notesScrollbarPosition.Equals(newNotesScrollbarPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent && (isMouseUp || isMouseDown || isMouseHeldDown))
		{
			cursorManager.EnableHoverGUIFlag(gameObject);
			notesScrollbarPosition = newNotesScrollbarPosition;
			usedEvent = true;
			scrollbarChanged = true;
		}
		else
		{
			// The text area's editor state, looked up through the control that holds keyboard
			// focus, gives the caret's pixel position inside the content.
			TextEditor textEditor = GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;
			if (textEditor != null)
			{
				Vector2 notesCaretPosition = textEditor.graphicalCursorPos;
				if (!notesLastCaretPosition.Equals(notesCaretPosition) && Event.current.isKey)
				{
					// If the caret is above the view, scroll so its line is at the top; if its
					// line ends below the view, scroll so it sits at the bottom. For example, with
					// a 400 px view, 20 px lines, caret y 450 and scroll 0: 450+20 > 400, so the
					// scroll becomes 450-400+20 = 70.
					if (notesCaretPosition.y - notesScrollbarPosition.y < 0)
					{
						notesScrollbarPosition = new Vector2(0, notesCaretPosition.y);
					}
					else if (notesCaretPosition.y - notesScrollbarPosition.y + lineHeight > notesCheckerBGRect.height)
					{
						notesScrollbarPosition = new Vector2(0, notesCaretPosition.y - notesCheckerBGRect.height + lineHeight);
					}
					
					notesLastCaretPosition = notesCaretPosition;
				}
			}
		}
		UnsetScrollbarStyle();
		
		if (isMouseUp && scrollbarChanged)
		{
			scrollbarChanged = false;
			usedEvent = true;
		}
		
		// The name must be set just before the TextArea so FocusControl can find it. Forcing focus
		// on every event keeps typing in the notes while the screen is open.
		GUI.SetNextControlName("NotesBackgroundArea");
		string newNotesContent = GUI.TextArea(contentRect, notesContent, notesLabelStyle);
		GUI.FocusControl("NotesBackgroundArea");
		if (!newNotesContent.Equals(notesContent))
		{
			PosScript.GlobalContext.Set(inventoryPhoneNotesContentVariable, newNotesContent);
		}
		
		GUI.EndScrollView();
	}

	/// <summary>
	/// Shows hints as collapsible categories. Each category holds untitled pages directly and
	/// titled pages grouped under collapsible titles. At most one category and one title are open
	/// at a time. A pending hint request covers the list with a "sending" panel, and when the
	/// script returns the answer is revealed and the book reloaded.
	/// </summary>
	private void DrawHintsScreen()
	{
		float headerWidth = hintsHeaderIcon.width * yScaleFactor;
		float headerHeight = hintsHeaderIcon.height * yScaleFactor;
		Rect headerRect = new Rect(topBarRect.x + 40 * yScaleFactor, topBarRect.y + (topBarRect.height - headerHeight) / 2, headerWidth, headerHeight);
		GUI.DrawTexture(headerRect, hintsHeaderIcon);
		DisplayLeftAlignedLabel(headerRect.x + headerWidth + 20 * yScaleFactor, topBarRect.y + topBarRect.height / 2, "HintsScreen_Header", Color.white, 28);

		float hintsCheckerBGWidth = hintsBackground.width * yScaleFactor;
		float hintsCheckerBGHeight = hintsBackground.height * yScaleFactor;
		Rect hintsCheckerBGRect = new Rect(middleX - hintsCheckerBGWidth / 2, middleY - hintsCheckerBGHeight / 2, hintsCheckerBGWidth, hintsCheckerBGHeight);

		// Until the hints warning is accepted, only the header is drawn; the warning overlay
		// handles the choice.
		if (!saveElements.hintsEnabled)
		{
			return;
		}

		if (!waitingOnSubroutine || requestedHintUuid == null)
		{
			GUI.DrawTexture(hintsCheckerBGRect, hintsBackground);
		}
		
		// The first event after the wait subroutine returns reveals the requested answer and
		// fetches and reverses the book again, so the new answer appears in the list.
		if (!waitingOnSubroutine && requestedHintUuid != null)
		{
			PosScript.RevealAnswer(requestedHintUuid);
			requestedHintUuid = null;

			hintBook = PosScript.GetHintBook();
			hintBook.Reverse();
		}
		
		if (hintsFullHeight < hintsCheckerBGRect.height)
		{
			hintsFullHeight = hintsCheckerBGRect.height;
		}
		
		SetScrollbarStyle();
		float scrollbarWidth = (verticalScrollbarThumb.width + 5) * yScaleFactor;
		Vector2 newHintsScrollbarPosition = GUI.BeginScrollView(hintsCheckerBGRect, hintsScrollbarPosition, new Rect(0, 0, hintsCheckerBGRect.width - scrollbarWidth, hintsFullHeight));
		if (!hintsScrollbarPosition.Equals(newHintsScrollbarPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent)
		{
			if (isMouseUp || isMouseDown || isMouseHeldDown)
			{
				cursorManager.EnableHoverGUIFlag(gameObject);
				hintsScrollbarPosition = newHintsScrollbarPosition;
				usedEvent = true;
				scrollbarChanged = true;
			}
		}
		UnsetScrollbarStyle();
		
		if (isMouseUp && scrollbarChanged)
		{
			scrollbarChanged = false;
			usedEvent = true;
		}
		
		Vector2 offset = new Vector2(hintsCheckerBGRect.x, hintsCheckerBGRect.y) - hintsScrollbarPosition;
		
		float horizontalSpacing = 10 * yScaleFactor;
		float titleX = 45 * yScaleFactor;
		float arrowSpacing =  5 * yScaleFactor;
		float rowYSpacing = 10 * yScaleFactor;
		
		float rowY = rowYSpacing;
		float rowWidth = hintsCategorySelection.width * yScaleFactor;
		float rowHeight = hintsCategorySelection.height * yScaleFactor;

		// The outer loop walks pages in book order. These lists make each category and each title
		// produce one header row, in first-seen order. The two flags make the open category's, and
		// the open title's, contents be drawn once, right after their header.
		List<String> processedCategories = new List<String>();
		List<String> processedTitles = new List<String>();
		bool hintsAreProcessed = false;
		bool hintTitlesAreProcessed = false;
		
		// When gameplay hints are off in preferences, no rows are drawn and the "none available"
		// panel is shown below.
		if (PosPrefsManager.GetGameplayHints())
		{
			foreach (HintPage hintPage in hintBook)
			{
				string category = hintPage.GetCategory();
				if (!processedCategories.Contains(category))
				{
					Rect categoryRect = DisplayOffsetTexture(hintsCategoryBGBar, horizontalSpacing, rowY);
					Rect arrowRect = new Rect(0, 0, 0, 0);
					
					float middleRowY = rowY + categoryRect.height / 2;
					if (currentHintCategory == category)
					{
						DisplayVerticallyCenteredTexture(hintsCategorySelection, horizontalSpacing * 2, middleRowY);
						arrowRect = DisplayVerticallyCenteredTexture(hintsCategoryArrowExpand, horizontalSpacing, middleRowY);
						DisplayVerticallyCenteredTexture(hintsCategoryDivider, horizontalSpacing, rowY + categoryRect.height + rowYSpacing / 2);
					}
					else
					{
						arrowRect = DisplayVerticallyCenteredTexture(hintsCategoryArrowCollapse, horizontalSpacing * 2, middleRowY);
					}
					DisplayLeftAlignedLabel(arrowRect.x + arrowRect.width + arrowSpacing, middleRowY, category, Color.white, 22);
					
					if (hintsCheckerBGRect.Contains(mousePos) && InterpretButton(categoryRect, offset))
					{
						// Clicking a category opens it and thereby closes any other; clicking the
						// open one closes it. Titles behave the same way.
						if (currentHintCategory != category)
						{
							currentHintCategory = category;
						}
						else
						{
							currentHintCategory = string.Empty;
						}
					}
					
					processedCategories.Add(category);
					rowY += categoryRect.height + rowYSpacing;
				}
		
				if (!hintsAreProcessed && currentHintCategory.Equals(category))
				{
					foreach (HintPage categoryHintPage in hintBook)
					{
						if (currentHintCategory.Equals(categoryHintPage.GetCategory()))
						{
							string title = categoryHintPage.GetTitle();
							// Pages with no title are drawn directly under the category; titled
							// pages are grouped under a header row per title.
							if (title == null || title.Length == 0)
							{
								rowY = DrawHintPage(categoryHintPage, offset, horizontalSpacing, rowWidth, rowY, arrowSpacing, rowYSpacing, hintsCheckerBGRect.Contains(mousePos));
							}
							else
							{
								if (!processedTitles.Contains(title))
								{
									Rect titleRect = new Rect(horizontalSpacing, rowY, rowWidth, rowHeight);
									Rect arrowRect = new Rect(0, 0, 0, 0);
									
									float middleRowY = rowY + titleRect.height / 2;
									if (currentHintTitle == title)
									{
										DisplayVerticallyCenteredTexture(hintsCategorySelection, horizontalSpacing, middleRowY);
										arrowRect = DisplayVerticallyCenteredTexture(hintsTitleArrowExpand, titleX, middleRowY);
										DisplayVerticallyCenteredTexture(hintsCategoryDivider, horizontalSpacing, rowY + titleRect.height + rowYSpacing / 2);
									}
									else
									{
										arrowRect = DisplayVerticallyCenteredTexture(hintsTitleArrowCollapse, titleX, middleRowY);
									}
									DisplayLeftAlignedLabel(arrowRect.x + arrowRect.width + arrowSpacing, middleRowY, title, Color.white, 20);

									if (hintsCheckerBGRect.Contains(mousePos) && InterpretButton(titleRect, offset))
									{
										if (currentHintTitle != title)
										{
											currentHintTitle = title;
										}
										else
										{
											currentHintTitle = string.Empty;
										}
									}
									
									processedTitles.Add(title);
									rowY += titleRect.height + rowYSpacing;
								}
								
								if (!hintTitlesAreProcessed && currentHintTitle.Equals(title))
								{
									foreach (HintPage titledHintPage in hintBook)
									{
										string pageTitle = titledHintPage.GetTitle();
										if (pageTitle != null && pageTitle.Length > 0)
										{
											if (currentHintTitle.Equals(pageTitle))
											{
												rowY = DrawHintPage(titledHintPage, offset, horizontalSpacing, rowWidth, rowY, arrowSpacing, rowYSpacing, hintsCheckerBGRect.Contains(mousePos));
											}
										}
									}
									
									hintTitlesAreProcessed = true;
								}
							}
						}
					}
					
					hintsAreProcessed = true;
				}
			}
		}

		// Total height of all rows, used as next event's content height.
		hintsFullHeight = rowY;
		
		GUI.EndScrollView();

		// While the request is pending, the background is drawn again over the list, with the
		// sending panel on top.
		if (waitingOnSubroutine && requestedHintUuid != null)
		{
			GUI.DrawTexture(hintsCheckerBGRect, hintsBackground);
			DisplayCenteredTexture(hintsSending, middleX, middleY);
			DisplayCenteredLabel(middleX, middleY, "HintsScreen_Sending", Color.white, 20);
		}
		
		if (hintBook.Count == 0 || !PosPrefsManager.GetGameplayHints())
		{
			DisplayCenteredTexture(hintsSending, middleX, middleY);
			DisplayCenteredLabel(middleX, middleY, "HintsScreen_NoneAvailable", Color.white, 20);
		}
	}
	
	/// <summary>
	/// Draws one hint page at rowY and returns the row position below it. The question bubble sits
	/// to the right of the outgoing icon, and each revealed answer sits to the left of the incoming
	/// icon. A send button is added while the page has answers left to reveal.
	/// </summary>
	private float DrawHintPage(HintPage hintPage, Vector2 offset, float hintX, float hintWidth, float rowY, float xSpacing, float rowYSpacing, bool isMouseInside)
	{
		GUIStyle hintLabelStyle = new GUIStyle();
		hintLabelStyle.alignment = TextAnchor.UpperLeft;
		hintLabelStyle.font = interfaceFont;
		hintLabelStyle.normal.textColor = Color.white;
		hintLabelStyle.fontSize = Mathf.CeilToInt(18 * yScaleFactor);
		hintLabelStyle.wordWrap = true;
		// The horizontal spacing, rounded up to whole pixels, is used as padding on all four sides
		// of the text.
		int padding = Mathf.CeilToInt(xSpacing);
		hintLabelStyle.padding = new RectOffset(padding, padding, padding, padding);

		string question = hintPage.GetQuestion();
		if (question != null && question != string.Empty)
		{
			GUIContent questionContent = new GUIContent(question);
			Rect ericaOutgoingIconRect = DisplayOffsetTexture(hintsEricaOutgoingIcon, hintX, rowY);
			float questionWidth = hintWidth - ericaOutgoingIconRect.width - xSpacing;
			// A bubble is as tall as the taller of its icon and its wrapped text. For example, a
			// 60 px icon with 90 px of text gives a 90 px row.
			float questionRowHeight = Mathf.Max(ericaOutgoingIconRect.height, hintLabelStyle.CalcHeight(questionContent, questionWidth));
			Rect questionPageRect = new Rect(hintX + ericaOutgoingIconRect.width + xSpacing, rowY, questionWidth, questionRowHeight);
			GUI.DrawTexture(questionPageRect, hintsHintPageBG);
			GUI.Label(questionPageRect, questionContent, hintLabelStyle);
			rowY += questionRowHeight + rowYSpacing;
		}

		float dadIconWidth = hintsDadIncomingIcon.width * yScaleFactor;
		List<string> dadAnswers = hintPage.GetRevealedAnswers();
		foreach (string dadAnswer in dadAnswers)
		{
			GUIContent answerContent = new GUIContent(dadAnswer);
			Rect dadIncomingIconRect = DisplayOffsetTexture(hintsDadIncomingIcon, hintX + hintWidth - dadIconWidth, rowY);
			float answerWidth = hintWidth - dadIncomingIconRect.width - xSpacing;
			float answerRowHeight = Mathf.Max(dadIncomingIconRect.height, hintLabelStyle.CalcHeight(answerContent, answerWidth));
			Rect answerPageRect = new Rect(hintX, rowY, answerWidth, answerRowHeight);
			GUI.DrawTexture(answerPageRect, hintsHintPageBG);
			GUI.Label(answerPageRect, answerContent, hintLabelStyle);
			rowY += answerRowHeight + rowYSpacing;
		}

		// With fewer answers revealed than totalAnswers, the send button is shown. The last row's
		// spacing is taken back so the button sits directly under the last bubble.
		if (dadAnswers.Count != hintPage.totalAnswers)
		{
			rowY -= rowYSpacing;
			float sendButtonWidth = hintsSendButton.width * yScaleFactor;
			float sendButtonHeight = hintsSendButton.height * yScaleFactor;
			Rect sendButtonRect = new Rect(hintX + hintWidth - sendButtonWidth, rowY, sendButtonWidth, sendButtonHeight);				
			GUI.DrawTexture(sendButtonRect, hintsSendButton);
			DisplayCenteredLabel(sendButtonRect.x + sendButtonRect.width / 2, sendButtonRect.y + sendButtonRect.height / 2, "HintsScreen_Send", Color.white, 18);
			
			// Pressing send stores the page's uuid and starts the wait subroutine; DrawHintsScreen
			// reveals the answer once it returns.
			if (isMouseInside && InterpretButton(sendButtonRect, offset))
			{
				requestedHintUuid = hintPage.uuid;
				CallSubroutine("Phone_WaitForHint");
			}
			
			rowY += sendButtonRect.height;
		}
		
		return rowY;
	}
	
	/// <summary>
	/// Lists artists, each with a header bar and a backing panel of songs. Every song has a
	/// set-ringtone button, which runs the song's subroutine or a default one and records the
	/// choice in the save elements for highlighting.
	/// </summary>
	private void DrawMusicScreen()
	{
		float headerWidth = musicHeaderIcon.width * yScaleFactor;
		float headerHeight = musicHeaderIcon.height * yScaleFactor;
		Rect headerRect = new Rect(topBarRect.x + 40 * yScaleFactor, topBarRect.y + (topBarRect.height - headerHeight) / 2, headerWidth, headerHeight);
		GUI.DrawTexture(headerRect, musicHeaderIcon);
		DisplayLeftAlignedLabel(headerRect.x + headerWidth + 20 * yScaleFactor, topBarRect.y + topBarRect.height / 2, "MusicScreen_Header", Color.white, 28);

		Rect checkerBGRect = DisplayCenteredTexture(musicBackground, middleX, middleY);

		float labelDummyFontSize = 18;
		float songLabelHeight = 0;
		// The label height is measured by drawing the first song's name in a clear colour. With no
		// artists or no songs it stays 0 and the rows shrink to the button height.
		if (musicScreenArtists.Count > 0 && musicScreenArtists[0].songs.Count > 0)
		{
			Rect songTitleRect = DisplayCenteredLabel(middleX, middleY, musicScreenArtists[0].songs[0].name, Color.clear, labelDummyFontSize);
			songLabelHeight = songTitleRect.height;
		}

		if (musicFullHeight < checkerBGRect.height)
		{
			musicFullHeight = checkerBGRect.height;
		}
		
		SetScrollbarStyle();
		float scrollbarWidth = (verticalScrollbarThumb.width + 5) * yScaleFactor;
		Vector2 newMusicScrollbarPosition = GUI.BeginScrollView(checkerBGRect, musicScrollbarPosition, new Rect(0, 0, checkerBGRect.width - scrollbarWidth, musicFullHeight));
		if (!musicScrollbarPosition.Equals(newMusicScrollbarPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent)
		{
			if (isMouseUp || isMouseDown || isMouseHeldDown)
			{
				cursorManager.EnableHoverGUIFlag(gameObject);
				musicScrollbarPosition = newMusicScrollbarPosition;
				usedEvent = true;
				scrollbarChanged = true;
			}
		}
		UnsetScrollbarStyle();
		
		if (isMouseUp && scrollbarChanged)
		{
			scrollbarChanged = false;
			usedEvent = true;
		}
		
		float horizontalSpacing = 10 * yScaleFactor;
		float y = horizontalSpacing * 2;
		// Horizontal centre of the content, in scroll-view-local coordinates.
		float currentX = checkerBGRect.width / 2;
		
		float songBGTopHeight = musicSongBackgroundTop.height * yScaleFactor;
		float songBGBottomHeight = musicSongBackgroundBottom.height * yScaleFactor;
		float songBGMinHeight = songBGTopHeight + songBGBottomHeight;
		
		float setRingtoneButtonHeight = musicSetRingtoneButton.height * yScaleFactor;
		
		Vector2 offset = new Vector2(checkerBGRect.x, checkerBGRect.y) - musicScrollbarPosition;
		foreach (MusicScreenArtist musicScreenArtist in musicScreenArtists)
		{
			Rect musicArtistHeaderBarRect = DisplayHorizontallyCenteredTexture(musicArtistHeaderBar, currentX, y);
			DisplayCenteredLabel(currentX, musicArtistHeaderBarRect.y + musicArtistHeaderBarRect.height / 2, musicScreenArtist.name, Color.white, 22);
			y += musicArtistHeaderBarRect.height + horizontalSpacing;

			// The panel height is one spacing plus, per song, label + button + two spacings, but
			// never less than the top and bottom pieces together. For example, spacing 10, label
			// 25 and button 40 give 85 per song, so two songs give 180.
			float songBGHeight = horizontalSpacing + (songLabelHeight + setRingtoneButtonHeight + horizontalSpacing * 2) * musicScreenArtist.songs.Count;
			if (songBGHeight < songBGMinHeight)
			{
				songBGHeight = songBGMinHeight;
			}

			Rect musicSongBackgroundTopRect = DisplayHorizontallyCenteredTexture(musicSongBackgroundTop, currentX, y);
			float songBGBottomY = musicSongBackgroundTopRect.y + musicSongBackgroundTopRect.height;

			// The panel is drawn in three slices: fixed top and bottom pieces, with the middle
			// texture stretched over any extra height.
			if (songBGHeight > songBGMinHeight)
			{
				float musicSongBackgroundMiddleWidth = musicSongBackgroundMiddle.width * yScaleFactor;
				float musicSongBackgroundMiddleHeight = songBGHeight - songBGMinHeight;
				Rect musicSongBackgroundMiddleRect = new Rect(currentX - musicSongBackgroundMiddleWidth / 2, songBGBottomY, musicSongBackgroundMiddleWidth, musicSongBackgroundMiddleHeight);
				GUI.DrawTexture(musicSongBackgroundMiddleRect, musicSongBackgroundMiddle);
				
				songBGBottomY = musicSongBackgroundMiddleRect.y + musicSongBackgroundMiddleRect.height;
			}

			DisplayHorizontallyCenteredTexture(musicSongBackgroundBottom, currentX, songBGBottomY);

			float songX = musicSongBackgroundTopRect.x + horizontalSpacing;
			float songY = y + horizontalSpacing;
			
			foreach (MusicScreenSong musicScreenSong in musicScreenArtist.songs)
			{
				Rect plusRect = DisplayLabel(songX, songY, "+", paleBlueColor, labelDummyFontSize, TextAnchor.UpperLeft, false, false);
				
				// The selection key is the artist name and song name joined with an underscore;
				// the same key is stored when the ringtone button is pressed.
				if (saveElements.selectedSong == musicScreenArtist.name + "_" + musicScreenSong.name)
				{
					DisplayHorizontallyCenteredTexture(musicSongSelect, currentX, songY - 2 * yScaleFactor);
				}
				Rect songTitleRect = DisplayLabel(plusRect.x + plusRect.width + horizontalSpacing, songY, musicScreenSong.name, Color.white, labelDummyFontSize, TextAnchor.UpperLeft, false, false);

				songY += songLabelHeight + horizontalSpacing;

				Rect setRingtoneButtonRect = DisplayOffsetTexture(musicSetRingtoneButton, songTitleRect.x, songY);
				DisplayCenteredLabel(setRingtoneButtonRect.x + setRingtoneButtonRect.width / 2, setRingtoneButtonRect.y + setRingtoneButtonRect.height / 2, "MusicScreen_SetRingtone", Color.white, 16);
				
				if (checkerBGRect.Contains(mousePos) && InterpretButton(setRingtoneButtonRect, offset))
				{
					if (musicScreenSong.setRingtoneSubroutine != null)
					{
						CallSubroutine(musicScreenSong.setRingtoneSubroutine);
					}
					else
					{
						CallSubroutine("Phone_Ringtone_Default");
					}
					
					saveElements.selectedSong = musicScreenArtist.name + "_" + musicScreenSong.name;
				}
				
				songY += setRingtoneButtonRect.height + horizontalSpacing;
			}

			y += songBGHeight + horizontalSpacing;
		}

		musicFullHeight = y;
		
		GUI.EndScrollView();
	}

	/// <summary>
	/// Draws only a centred header icon and title; the home grid has no active button for this
	/// screen.
	/// </summary>
	private void DrawPhotosScreen()
	{
		float headerWidth = photosHeaderIcon.width * yScaleFactor;
		float headerHeight = photosHeaderIcon.height * yScaleFactor;
		Rect headerRect = new Rect(topBarRect.x + (topBarRect.width - headerWidth) / 2, topBarRect.y + (topBarRect.height - headerHeight) / 2, headerWidth, headerHeight);
		GUI.DrawTexture(headerRect, photosHeaderIcon);
		
		DisplayCenteredLabel(topBarRect.x + topBarRect.width / 2, topBarRect.y + topBarRect.height / 2, "PhotosScreen_Header", Color.white, 28);
	}

	/// <summary>
	/// Shows one incoming message bubble below the top bar: its text, found by newMessageLineID
	/// with the ID itself as fallback, to the left of a placeholder icon. It reuses the hints
	/// textures and has no buttons of its own.
	/// </summary>
	private void DrawNewMessageScreen()
	{
		float messageHeaderWidth = hintsHeaderIcon.width * yScaleFactor;
		float messageHeaderHeight = hintsHeaderIcon.height * yScaleFactor;
		Rect messageHeaderRect = new Rect(topBarRect.x + 40 * yScaleFactor, topBarRect.y + (topBarRect.height - messageHeaderHeight) / 2, messageHeaderWidth, messageHeaderHeight);
		GUI.DrawTexture(messageHeaderRect, hintsHeaderIcon);
		DisplayLeftAlignedLabel(messageHeaderRect.x + messageHeaderWidth + 20 * yScaleFactor, topBarRect.y + topBarRect.height / 2, "NewMessageScreen_Header", Color.white, 28);

		GUIStyle messageLabelStyle = new GUIStyle();
		messageLabelStyle.alignment = TextAnchor.UpperLeft;
		messageLabelStyle.font = interfaceFont;
		messageLabelStyle.normal.textColor = Color.white;
		messageLabelStyle.fontSize = Mathf.CeilToInt(18 * yScaleFactor);
		messageLabelStyle.wordWrap = true;
		float xSpacing = 5 * yScaleFactor;
		int padding = Mathf.CeilToInt(xSpacing);
		messageLabelStyle.padding = new RectOffset(padding, padding, padding, padding);

		float literalX = topBarRect.x;
		float literalY = topBarRect.y + topBarRect.height + 20 * yScaleFactor;
		float literalWidth = hintsCategorySelection.width * yScaleFactor;
		GUIContent literalContent = new GUIContent(PosTranslator.GetValue(newMessageLineID, newMessageLineID));
		float messageIconWidth = newMessagePlaceholder.width * yScaleFactor;
		Rect messageIconRect = DisplayOffsetTexture(newMessagePlaceholder, literalX + literalWidth - messageIconWidth, literalY);
		float literalMessageWidth = literalWidth - messageIconRect.width - xSpacing;
		float literalMessageHeight = Mathf.Max(messageIconRect.height, messageLabelStyle.CalcHeight(literalContent, literalMessageWidth));
		Rect literalMessageRect = new Rect(literalX, literalY, literalMessageWidth, literalMessageHeight);
		GUI.DrawTexture(literalMessageRect, hintsHintPageBG);
		GUI.Label(literalMessageRect, literalContent, messageLabelStyle);
	}

	/// <summary>
	/// Label centred on (x, y) in both directions.
	/// </summary>
	private Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true);
	}
	
	/// <summary>
	/// Label starting at x and centred vertically on y.
	/// </summary>
	private Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true);
	}
	
	/// <summary>
	/// Looks up cellphoneTranslatorPrefix + text, passing the raw text as the fallback argument,
	/// and draws it unwrapped. The rect uses the widest unwrapped width and the height at that
	/// width, and the centring flags shift it by half. The font size is scaled and rounded up: 20
	/// at 720p gives 13.33, drawn as 14. The rect is returned for layout and hit testing.
	/// </summary>
	private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered)
	{
		string value = PosTranslator.GetValue(cellphoneTranslatorPrefix + text, text);
		GUIContent content = new GUIContent(value);
		GUIStyle style = new GUIStyle();
		style.alignment = textAnchor;
		style.font = interfaceFont;
		style.normal.textColor = color;
		style.fontSize = Mathf.CeilToInt(fontSize * yScaleFactor);
		
		float min = 0;
		float max = 0;
		style.CalcMinMaxWidth(content, out min , out max);
		float height = style.CalcHeight(content, max);
		if (xCentered)
		{
			x -= max / 2;
		}
		if (yCentered)
		{
			y -= height / 2;
		}
		Rect labelRect = new Rect(x, y, max, height);
		GUI.Label(labelRect, content, style);
		return labelRect;
	}

	/// <summary>
	/// Draws the texture, then applies the usual click rules to the same rect.
	/// </summary>
	private bool DisplayButton(Rect buttonRect, Texture2D button)
	{
		GUI.DrawTexture(buttonRect, button);
		return InterpretButton(buttonRect);
	}

	private bool DisplayButton(Rect buttonRect, Texture2D button, Vector2 offset)
	{
		GUI.DrawTexture(buttonRect, button);
		return InterpretButton(buttonRect, offset);
	}

	/// <summary>
	/// Convenience overloads. By default a button is not an overlay button and its rect is in
	/// screen coordinates.
	/// </summary>
	private bool InterpretButton(Rect buttonRect)
	{
		return InterpretButton(buttonRect, false, new Vector2(0, 0));
	}
	
	private bool InterpretButton(Rect buttonRect, bool isOverlay)
	{
		return InterpretButton(buttonRect, isOverlay, new Vector2(0, 0));
	}

	private bool InterpretButton(Rect buttonRect, Vector2 offset)
	{
		return InterpretButton(buttonRect, false, offset);
	}
	
	/// <summary>
	/// A button fires on a left mouse release inside its rect, shifted by offset. It must not be
	/// waiting on a subroutine, the event must still be unused, and it must be an overlay button if
	/// an overlay is shown. Firing marks the event used, so later buttons in the same event see no
	/// click. Hovering alone still sets the cursor hover flag.
	/// </summary>
	private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset)
	{
		bool buttonPressed = false;
		Rect offsetButtonRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);

		if (!waitingOnSubroutine)
		{
			if (isOverlay || !overlayVisible)
			{
				if (!usedEvent && offsetButtonRect.Contains(mousePos))
				{
					cursorManager.EnableHoverGUIFlag(gameObject);

					if (isMouseUp)
					{
						buttonPressed = true;
						usedEvent = true;
					}
				}
			}
		}

		return buttonPressed;
	}

	/// <summary>
	/// The texture helpers all scale the texture's pixel size by yScaleFactor and draw it. They
	/// differ only in which point (x, y) marks: the centre, the top-centre, the left-middle or the
	/// top-left corner. Each returns the drawn rect.
	/// </summary>
	private Rect DisplayCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * yScaleFactor;
		float height = texture.height * yScaleFactor;
		Rect rect = new Rect(x - width / 2, y - height / 2, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}
	
	private Rect DisplayHorizontallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * yScaleFactor;
		float height = texture.height * yScaleFactor;
		Rect rect = new Rect(x - width / 2, y, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}
	
	private Rect DisplayVerticallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * yScaleFactor;
		float height = texture.height * yScaleFactor;
		Rect rect = new Rect(x, y - height / 2, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}
	
	private Rect DisplayOffsetTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * yScaleFactor;
		float height = texture.height * yScaleFactor;
		Rect rect = new Rect(x, y, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}

	/// <summary>
	/// A null name or a missing interface manager does nothing and sets no wait. Otherwise input is
	/// blocked and the event consumed until the ReturnAction passed along is triggered.
	/// </summary>
	private void CallSubroutine(string subroutineName)
	{
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if (interfaceManager != null && subroutineName != null)
		{
			waitingOnSubroutine = true;
			usedEvent = true;
			interfaceManager.CallSubroutine(subroutineName, new ReturnAction(this));
		}
	}

	/// <summary>
	/// Opening is refused while a subroutine is pending, so a script still running cannot be
	/// interrupted by reopening the phone.
	/// </summary>
	public void Show()
	{
		if (!isOpen && !waitingOnSubroutine)
		{
			isOpen = true;
			PlayAudioClip(cellphoneOpenSFX);
		}
	}

	/// <summary>
	/// Resets the screen and every overlay flag and runs the exit subroutine with an action that
	/// does nothing. Closing therefore never waits on that script. It leaves waitingOnSubroutine as
	/// it is.
	/// </summary>
	public void Dismiss()
	{
		if (isOpen)
		{
			currentScreen = CellphoneScreen.MAIN;
			isOpen = false;
			overlayVisible = false;
			externalWarningVisible = false;
			hintsWarningVisible = false;

			PlayAudioClip(cellphoneCloseSFX);

			IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
			if (interfaceManager != null)
			{
				interfaceManager.CallSubroutine("Phone_Exit", new DummyAction());
			}
		}
	}

	/// <summary>
	/// The screen and message are set even if Show refused to open the phone, so they take effect
	/// the next time it opens.
	/// </summary>
	public void NewMessage(string lineID)
	{
		Show();
		currentScreen = CellphoneScreen.NEWMESSAGE;
		newMessageLineID = lineID;
	}

	/// <summary>
	/// Releases the input block by hand, for a subroutine whose return action will not be
	/// triggered.
	/// </summary>
	public void Clear()
	{
		waitingOnSubroutine = false;
	}

	/// <summary>
	/// Availability rule for one home-grid screen, loaded from the main-screen document.
	/// </summary>
	private class ScreenStatus
	{
		public string variableName;
		public string availableSubroutine;
		public string unavailableSubroutine;

		private PosRueCellphone parent;

		public ScreenStatus(PosRueCellphone parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// With no variable the screen is always available and nothing runs. Otherwise every check
		/// runs the available or the unavailable subroutine, either of which may be null and then
		/// does nothing, and returns the global flag.
		/// </summary>
		public bool IsAvailable()
		{
			if (variableName == null)
			{
				return true;
			}

			bool isAvailable = PosScript.GetGlobalBool(variableName);

			if (isAvailable)
			{
				parent.CallSubroutine(availableSubroutine);
			}
			else
			{
				parent.CallSubroutine(unavailableSubroutine);
			}
			
			return isAvailable;
		}
	}

	private class CellphoneContact
	{
		public string name;
		public string variableName;
		public string callSubroutineName;
		public string lookSubroutineName;
		public Texture2D icon;

		/// <summary>
		/// A contact with no variable is always listed; otherwise the global flag decides, with no
		/// subroutine run.
		/// </summary>
		public bool IsAvailable()
		{
			if (variableName == null)
			{
				return true;
			}

			return PosScript.GetGlobalBool(variableName);
		}
	}
	
	private class SearchCategory
	{
		public string name;
		public string variableName;
		public string subroutineName;
		public List<SubCategoryGroup> subCategoryGroups = new List<SubCategoryGroup>();
		public List<SearchResultGroup> searchResultGroups = new List<SearchResultGroup>();

		public bool IsAvailable()
		{
			if (variableName == null)
			{
				return true;
			}
			
			return PosScript.GetGlobalBool(variableName);
		}

		/// <summary>
		/// Returns the first group whose Index list equals searchIndices in length and in every
		/// position; for example [1,-1] matches a group listed as 1, -1 but not one listed as 1, 0.
		/// With no match it returns a new empty group, never null, which the browser shows as no
		/// results.
		/// </summary>
		public SearchResultGroup GetSearchResultGroup(List<int> searchIndices)
		{
			foreach (SearchResultGroup searchResultGroup in searchResultGroups)
			{
				if (searchIndices.Count == searchResultGroup.searchIndices.Count)
				{
					bool isMatch = true;
					for (int i = 0; i < searchIndices.Count; i++)
					{
						if (searchIndices[i] != searchResultGroup.searchIndices[i])
						{
							isMatch = false;
						}
					}

					if (isMatch)
					{
						return searchResultGroup;
					}
				}
			}

			return new SearchResultGroup();
		}
	}
	
	private class SubCategoryGroup
	{
		public string header;
		public List<SubCategory> subCategories = new List<SubCategory>();
	}
	
	private class SubCategory
	{
		public string name;
		public string prefix;
		public string suffix;
		
		/// <summary>
		/// Prefix and suffix are translated only when non-empty, so empty affixes add nothing. For
		/// example, prefix "P", name "N" and no suffix give the translations of P and N joined.
		/// Both fields must be non-null, which the loader's empty-string defaults provide.
		/// </summary>
		public string GetFullName()
		{
			string preValue = prefix;
			if (prefix.Length > 0)
			{
				preValue = PosTranslator.GetValue(cellphoneTranslatorPrefix + prefix);
			}
			
			string postValue = suffix;
			if (suffix.Length > 0)
			{
				postValue = PosTranslator.GetValue(cellphoneTranslatorPrefix + suffix);
			}

			return preValue + PosTranslator.GetValue(cellphoneTranslatorPrefix + name) + postValue;
		}
	}
	
	private class SearchResultGroup
	{
		public string subroutineName;
		public Texture2D image;
		public List<int> searchIndices = new List<int>();
		public List<SearchResult> searchResults = new List<SearchResult>();
	}

	private class SearchResult
	{
		public string name;
		public string subroutineName;
		public Texture2D image;
	}

	private class MusicScreenArtist
	{
		public string name;
		public List<MusicScreenSong> songs = new List<MusicScreenSong>();
	}
	
	private class MusicScreenSong
	{
		public string name;
		public string setRingtoneSubroutine;
	}

	/// <summary>
	/// Handed to the interface manager with each subroutine call. When the script ends and triggers
	/// it, the phone accepts input again.
	/// </summary>
	private class ReturnAction : IAction
	{
		private PosRueCellphone parent;

		public ReturnAction(PosRueCellphone p)
		{
			this.parent = p;
		}

		public string Name { get; set; }
		public string ScriptName { get; set; }
		public void Trigger()
		{
			parent.waitingOnSubroutine = false;
		}
	}
	
	/// <summary>
	/// Used for the exit subroutine, whose completion the phone does not wait for.
	/// </summary>
	private class DummyAction : IAction
	{
		public string Name { get; set; }
		public string ScriptName { get; set; }
		public void Trigger()
		{
		}
	}
	
	/// <summary>
	/// Element names in the main-screen document must match these members exactly, because
	/// Enum.Parse is case-sensitive by default.
	/// </summary>
	private enum CellphoneScreen
	{
		MAIN,
		CONTACTS,
		BROWSER,
		CALENDAR,
		NOTES,
		HINTS,
		MUSIC,
		PHOTOS,
		NEWMESSAGE
	}
}
