/*
 * Drives the main lobby screen: it loads the stage tables, builds a horizontally scrolling list of
 * stage groups, and routes every lobby, side-menu, option and game-center button to other frames,
 * game services, ads or links. Awake loads tables and caches UI; OnInit starts sign-in; OnEnter
 * refreshes all views and starts the delayOnEnter coroutine, which builds the stage groups once
 * and then centers the group of the player's current stage. Update runs every frame to feed the
 * centered object to each group item, handle Escape, and keep the right banner in step with modals
 * and the game-center panel. Side panels are always closed through hideSidePanel, which also
 * removes the banner.
 */
using UnityEngine;
using devpotLib;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class FrameMainLobby : FrameBase
{
	UIGrid grid_stage = null;
	UICenterOnChild grid_center = null;
	UIScrollView scrollView = null;
	/// <summary>
	/// Filled only by delayOnEnter, one item per stage group, then read each frame by Update and by
	/// updateStageInfo; stays empty until that coroutine has run.
	/// </summary>
	List<StageGroupListItem> stageGroupItems = new List<StageGroupListItem>();

	/// <summary>
	/// Cached in Awake for Update's checks; hideSidePanel and onClickMenus look the same objects up
	/// again by path.
	/// </summary>
	GameObject panel_gameCenter;
	GameObject panel_option;

	/// <summary>
	/// Public references dereferenced in Awake and Update, so they must be assigned before the
	/// frame wakes.
	/// </summary>
	public UIAnchor leftAnchor;
	public UIAnchor rightAnchor;
	public GameObject gdprCheckButton;
	public GDPRController gdprController;

	/// <summary>
	/// Appends one line to the label under panel_log, looking that label up on every call.
	/// </summary>
	private void print(string s)
	{
		UILabel lbLog = GameObject.Find("panel_log/label").GetComponent<UILabel>();
		lbLog.text += s + "\n";
	}

	//--------------------------------------------------------------
	// 초기화.
	void Awake()	
	{
		// 스테이지 그리드.
		grid_stage = transform.FindChild("scrollView_stage/grid").GetComponent<UIGrid>();
		grid_center = grid_stage.GetComponent<UICenterOnChild>();
		scrollView = transform.FindChild("scrollView_stage").GetComponent<UIScrollView>();

		panel_gameCenter = transform.FindChild("LeftAnchor/panel_menu_0/panel_gameCenter").gameObject;
		panel_option = transform.FindChild("LeftAnchor/panel_menu_0/panel_option").gameObject;

		// On the Windows player a stage table file in a stageData folder beside the data folder
		// takes precedence over the built-in asset; every other platform loads both tables from
		// assets.
		if( Application.platform == RuntimePlatform.WindowsPlayer )
		{
			string jsonFile = Application.dataPath + "/../stageData/StageTableData.txt";
			String[] allFiles = Directory.Exists(Application.dataPath + "/../stageData/") ? Directory.GetFiles(Application.dataPath + "/../stageData/") : new String[0];
			if (File.Exists(jsonFile)){
				// 파일 읽기.
				string jsonData = System.IO.File.ReadAllText( jsonFile );
				devpotLib.MgrTable.AddTable<StageTableData>(jsonData);
			}
			else
				devpotLib.MgrTable.AddAssetTable<StageTableData>("Tables/StageTabledata");
			devpotLib.MgrTable.AddAssetTable<MultiStageTableData>("Tables/MultiStageTabledata");
		}
		else
		{
			devpotLib.MgrTable.AddAssetTable<MultiStageTableData>("Tables/MultiStageTabledata");
			devpotLib.MgrTable.AddAssetTable<StageTableData>("Tables/StageTabledata");
		}

		// Pushes both anchors 100 pixels inward on devices flagged as iPhone X.
		if (PlatformToolsManager.Instance.isiPhoneXDevice)
		{
			leftAnchor.pixelOffset = new Vector2(100, 0);
			rightAnchor.pixelOffset = new Vector2(-100, 0);		
		}

		// The GDPR button is shown either in a GDPR country or when the player has agreed before
		// (saved value 1); the saved default is 0.
		if (PlatformToolsManager.Instance.isGDPRCountry || PlayerPrefs.GetInt("isAgreeGDPR", 0) == 1)
		{
			gdprCheckButton.SetActive(true);
		}
		else
		{
			gdprCheckButton.SetActive(false);
		}
	}

	void Start()
	{
		
	}

	//--------------------------------------------------------------
	// .
	void Update()
	{
		// While the list is being dragged every group gets null, so none treats itself as
		// centered; otherwise all get the object currently centered.
		for(int i = 0; i < stageGroupItems.Count; i++)
			if( scrollView.isDragging )
				stageGroupItems[i].onCenterObject(null);
			else
				stageGroupItems[i].onCenterObject(grid_center.centeredObject);

		// While loading is active the rest of the frame is skipped, so neither Escape nor banner
		// handling runs.
		if( RootData.instance.m_root.IsLoadingActive() )
			return;
		bool activatedModal = m_Root.m_activatedModal;
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			// Escape closes the topmost thing in this priority: the GDPR quit prompt, then the
			// GDPR check, then any open side panel, and only when none of these is open does it
			// open the exit dialog.
			if( activatedModal == false )
			{
				if (gdprController.settingGDPRAppCloseObject.activeInHierarchy == true)
				{
					MgrSound.instance.PlayFX("sn2");
					gdprController.OnClickCloseAppQuit();
				}
                else if (gdprController.settingGDPRCheckObject.activeInHierarchy == true)
                {
					MgrSound.instance.PlayFX("sn2");
                    gdprController.OnCloseSettingGDPRCheckObject();
                }
				else if(panel_gameCenter.activeSelf || panel_option.activeSelf)
					hideSidePanel();
				else
					onExit();
			}
		}

		// 광고 관련 코드 정리.
		if (MgrAdmob.instance.isBannerRightActive())
		{
			// The banner is torn down as soon as a modal opens and is shown again only when no
			// modal is open and the game-center panel is visible.
			if(activatedModal)
			{
				MgrAdmob.instance.hideBannerRight();
				MgrAdmob.instance.DestroyBannerRight();
			}
		}
		else
		{
			if(!activatedModal && panel_gameCenter.activeSelf)
			{
				MgrAdmob.instance.showBannerRight();
			}
		}
	}

	//--------------------------------------------------------------
	// Frame 초기화
	public override void OnInit( RootBase root )
	{
		base.OnInit(root);

		m_Name = FRAME_NAME.MainLobby;
		m_Type = FRAME_TYPE.Main;

		// The sign-in result is only logged, and only when GOOGLE_LOG is set.
		Action<bool> action = (success) =>
		{
			if(success)
			{
				if(GameDebug.GOOGLE_LOG)
				Debug.Log( "success google login" );
			}
			else
			{
				if(GameDebug.GOOGLE_LOG)
				Debug.Log( "failed google login" );
			}
		};
		MgrGPG.instance.gameService.Authenticate(action);
	}

	/// <summary>
	/// The 0.1 second wait delays list building until after OnEnter has finished its own setup.
	/// </summary>
	IEnumerator delayOnEnter()
	{
		// 레이아웃을 탑재. (처음 시작했을 때만 초기화하고 추가.)
		yield return new WaitForSeconds(0.1f);
		// Groups are built only while the grid has no children, so re-entering the lobby reuses
		// the existing items.
		if( grid_stage.transform.childCount <= 0 )
		{
			foreach( Transform child in grid_stage.transform )
				Destroy(child.gameObject);
			GameObject stageGroupPrefab = (GameObject)Resources.Load( "Prefabs/StageGroupListItem" );
			List<StageTableData> stageTableDataList = devpotLib.MgrTable.GetList<StageTableData>();
			// Rounds up so a partial page gets its own group; if rows times cols were 15, 31
			// stages give 2 full groups plus 1 for the remainder, so 3.
			int groupCount = stageTableDataList.Count / (GameDefine.STAGE_LIST_ROWS * GameDefine.STAGE_LIST_COLS);
			if (stageTableDataList.Count%(GameDefine.STAGE_LIST_ROWS * GameDefine.STAGE_LIST_COLS) > 0)
				groupCount ++;

			for( int i = 0; i < groupCount; i++ )
			{
				GameObject go = NGUITools.AddChild( grid_stage.gameObject, stageGroupPrefab );
				// 스테이지 리스트의 크기를 맞춘다.
				go.transform.localScale = Vector3.one;
				// 위치를 움직인다.
				go.transform.localPosition = new Vector3( i * 790, 0, 0 );
				// Each group sits 790 units to the right of the previous one and is recorded for
				// Update and updateStageInfo.
				stageGroupItems.Add( go.GetComponent<StageGroupListItem>() );
			}

			// Switching the centering component off and on makes it run its enable handling again,
			// now with the new children in place.
			grid_stage.GetComponent<UICenterOnChild>().enabled = false;	// 비활성
			grid_stage.GetComponent<UICenterOnChild>().enabled = true;	// 활성화
		}

		updateStageInfo();
	}

	//--------------------------------------------------------------
	// Frame 시작.
	public override void OnEnter()
	{
		base.OnEnter();

		// Resets time scale and camera position in case the previous frame changed them.
		Time.timeScale = 1;
		RootData.instance.m_camera.transform.localPosition = Vector3.zero;

		// Flips on every lobby entry, so updateCommunityView alternates between showing the
		// Facebook and the YouTube buttons.
		RootData.instance.m_isFacebookCommunity = !RootData.instance.m_isFacebookCommunity;

		if (RootData.instance.canAttend())
		{
			// The next attendance day is the stored index plus one; the reward wraps by ALL_DAY,
			// so with 7 days a day index of 8 would pay reward slot 1. Coin, index and time are
			// saved before the attendance modal opens.
			int dayIndex = UserData.instance.getAttendDayIndex() + 1;
			if (dayIndex >= 0)
			{
				UserData.instance.setCoin(UserData.instance.getCoin() + ATTEND_DATA.ATTEND_REWARD[dayIndex % ATTEND_DATA.ALL_DAY]);
				UserData.instance.setAttendDayIndex(dayIndex);
				UserData.instance.setAttendTime(System.DateTime.Now);	
				
				m_Root.AttachFrame(FRAME_NAME.ModalAttend);
			}
		}

		// Share, game-center and exit buttons appear only on Android; multiplay is always shown.
		transform.FindChild("LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid/button_share").gameObject.SetActive(Application.platform == RuntimePlatform.Android);
		transform.FindChild("LeftAnchor/panel_menu_0/button_gameCenter").gameObject.SetActive(Application.platform == RuntimePlatform.Android);
		transform.FindChild("RightAnchor/panel_menu_1/button_multiplay").gameObject.SetActive(true);
		transform.FindChild("RightAnchor/button_exit").gameObject.SetActive(Application.platform == RuntimePlatform.Android);
		transform.FindChild("LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid/button_reward/label").GetComponent<UILabel>().text = UserData.instance.CSUUID;
		transform.FindChild("LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/VersionLabel").GetComponent<UILabel>().text = "VER." + PlatformToolsManager.Instance.clientVersion + " " + PlatformToolsManager.Instance.clientVersionCode;
		transform.FindChild("LeftAnchor/sprite_title/sprite_title_lang").GetComponent<UISprite>().spriteName = "menu_title_" + UserData.instance.mLanguage;
		// Resizes the sprite to the native size of the language-specific title picked just above.
		transform.FindChild("LeftAnchor/sprite_title/sprite_title_lang").GetComponent<UISprite>().MakePixelPerfect();

		updateCommunityView();
		updateSoundView();
		updatePushView();
		updateUserInfo();
		// Closing side panels here also hides and destroys the right banner.
		hideSidePanel();

		// 딜레이 엔터를 호출시킨다.
		StartCoroutine("delayOnEnter");
		// The option grid is laid out again at once because the share and community buttons above
		// may have changed visibility.
		transform.FindChild("LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid").gameObject.GetComponent<UIGrid>().repositionNow = true;
		transform.FindChild("LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid").gameObject.GetComponent<UIGrid>().Reposition();

		Debug.Log("http://itunes.apple.com/app/id" + MeltatixData.instance.mCrossGame.mID + "?mt=8");
	}

	//--------------------------------------------------------------
	// Frame 출력.
	public override void OnLeave()
	{
		base.OnLeave();
		// Leaving the lobby deactivates its GameObject, which also stops Update and its
		// coroutines.
		gameObject.SetActive(false);
	}

	//--------------------------------------------------------------
	// 스테이지 입장.
	public void onEnterGamePlay()
	{
		MgrGamePlay.Instance.setGamePlayType(GAME_PLAY_TYPE.NORMAL_PLAY);
		m_Root.AttachFrame( FRAME_NAME.MainGamePlay );
	}

	public void onClickExit()
	{
		onExit();
	}

	/// <summary>
	/// Shared by the exit button and the Escape path in Update.
	/// </summary>
	private void onExit()
	{
		MgrSound.instance.PlayFX("sn2");
		m_Root.AttachFrame( FRAME_NAME.ModalGameExit );
	}

	///--------------------------------------------------------------
	/// 메뉴 관련.
	///
	///
	public void onClickCloseSlidePanel()
	{
		MgrSound.instance.PlayFX("sn2");
		hideSidePanel();
	}

	//--------------------------------------------------------------
	// 사이드 메뉴 감추기.
	public void hideSidePanel()
	{
		GameObject gameCenterMenus = transform.FindChild("LeftAnchor/panel_menu_0/panel_gameCenter").gameObject;
		GameObject optionMenus = transform.FindChild("LeftAnchor/panel_menu_0/panel_option").gameObject;
		gameCenterMenus.SetActive(false);
		optionMenus.SetActive(false);
		MgrAdmob.instance.hideBannerRight();
		MgrAdmob.instance.DestroyBannerRight();
	}

	//--------------------------------------------------------------
	// 버턴 클릭.
	public void onClickMenus( GameObject obj )
	{
		// Dispatches on the clicked object's name; names that match no branch still play the click
		// sound.
		MgrSound.instance.PlayFX("sn1");

		GameObject gameCenterMenus = transform.FindChild("LeftAnchor/panel_menu_0/panel_gameCenter").gameObject;
		GameObject optionMenus = transform.FindChild("LeftAnchor/panel_menu_0/panel_option").gameObject;

		// Tapping the coin panel opens the shop just like the shop button.
		if (obj.name.Equals("button_shop") || obj.name.Equals("panel_userCoin"))
		{
			hideSidePanel();
			m_Root.AttachFrame(FRAME_NAME.ModalShop);
		}
		else if (obj.name.Equals("button_mapEditor"))
		{
			hideSidePanel();

			// Only the player and development tool types lead anywhere; any other type just closes
			// the panels.
			if (ToolData.instance.currentToolType == TOOL_TYPE.PLAYER)
			{
				ToolData.instance.clearMapList();
				m_Root.AttachFrame(FRAME_NAME.MainPlayerMaps);
			}
			else if (ToolData.instance.currentToolType == TOOL_TYPE.DEVELOPENT)
			{
				MgrGamePlay.Instance.currentGridMapData = null;
				m_Root.AttachFrame(FRAME_NAME.MainGameTool);
			}
		}
		else if (obj.name.Equals("button_multiplay"))
		{
			hideSidePanel();
			MgrGPG.instance.gameService.QuickGame();
		}
		else if (obj.name.Equals("button_gameCenter"))
		{
			// Acts as a toggle; when opening, the banner is shown and the sign-in or sign-out
			// button is picked by the current authentication state.
			if (gameCenterMenus.activeSelf)
			{
				hideSidePanel();
				gameCenterMenus.SetActive(false);
			}
			else
			{
				hideSidePanel();
				MgrAdmob.instance.showBannerRight();
				gameCenterMenus.SetActive(true);

				gameCenterMenus.transform.FindChild("panel_menu/contents/button_signin").gameObject.SetActive(!MgrGPG.instance.gameService.Authenticated);
				gameCenterMenus.transform.FindChild("panel_menu/contents/button_signout").gameObject.SetActive(MgrGPG.instance.gameService.Authenticated);
			}
		}
		else if (obj.name.Equals("button_archievement"))
		{
			hideSidePanel();
			MgrGPG.instance.gameService.ShowAchievementsUI();
		}
		else if (obj.name.Equals("button_ranking"))
		{
			hideSidePanel();
			MgrGPG.instance.gameService.ShowLeaderboardUI();
		}
		else if (obj.name.Equals("button_moreGames"))
		{

			// Without a network the alert is shown and the method returns before any panel is
			// closed.
			if( Application.internetReachability == NetworkReachability.NotReachable )
			{
				m_Root.ShowAlert( StringTable.UNABLE_CONNECT_SERVER_MESSAGE, AlertButtonType.OK, null, null, 0L );
				return;
			}
			hideSidePanel();
			if (MeltatixData.instance.CanShowMoreGames(false))
			{
				// Flips the community flag as OnEnter does, then refreshes the buttons before
				// opening the modal; both happen only when more games can be shown.
				RootData.instance.m_isFacebookCommunity = !RootData.instance.m_isFacebookCommunity;
				updateCommunityView();
				m_Root.AttachFrame(FRAME_NAME.ModalMoreGames);
			}
		}
		else if (obj.name.Equals("button_facebook"))
		{
			hideSidePanel();
			Application.OpenURL(GameDefine.FACEBOOK_URL);
		}
		else if (obj.name.Equals("button_youtube"))
		{
			hideSidePanel();
			Application.OpenURL(GameDefine.YOUTUBE_URL);
		}
		else if (obj.name.Equals("button_option"))
		{
			// Same toggle pattern as the game-center panel, but without a banner.
			if (optionMenus.activeSelf)
			{
				hideSidePanel();
				optionMenus.SetActive(false);
			}
			else
			{
				hideSidePanel();
				optionMenus.SetActive(true);
			}
		}
	}

	//---------------------------------------------------------------
	// 옵션 메뉴 버튼 클릭.
	public void onClickOptionMenus(GameObject obj)
	{
		MgrSound.instance.PlayFX("sn1");

		// The on button is visible while sound is on, so pressing it turns sound off, and the off
		// button turns it back on.
		if (obj.name.Equals("button_sound_on"))
		{
			RootData.instance.setSoundState(false);
			updateSoundView();
		}
		else if (obj.name.Equals("button_sound_off"))
		{
			RootData.instance.setSoundState(true);
			updateSoundView();
		}
		else if (obj.name.Equals("button_youtube"))
		{
			hideSidePanel();
			Application.OpenURL(GameDefine.YOUTUBE_URL);
		}
		else if (obj.name.Equals("button_facebook"))
		{
			hideSidePanel();
			Application.OpenURL(GameDefine.FACEBOOK_URL);
		}
		else if (obj.name.Equals("button_reward"))
		{
			m_Root.AttachFrame(FRAME_NAME.ModalReward);
		}
		else if (obj.name.Equals("button_review"))
		{
			RootData.instance.goMarket();
		}
		else if (obj.name.Equals("button_help"))
		{
			hideSidePanel();

			// The language code is compared in lower case, so "KO" also gets the Korean help page.
			if (UserData.instance.mLanguage.ToLower().Equals("ko"))
				Application.OpenURL(GameDefine.HELP_KO_URL);
			else
				Application.OpenURL(GameDefine.HELP_GLOBAL_URL);
		}
		else if (obj.name.Equals("button_share"))
		{
			MgrNative.instance.showShareVia();
		}
		else if (obj.name.Equals("button_push_on"))
		{
			RootData.instance.setPushstate(true);
			updatePushView();
		}
		else if (obj.name.Equals("button_push_off"))
		{
			RootData.instance.setPushstate(false);
			updatePushView();
		}
	}

	//--------------------------------------------------------------
	// 게임 센터 메뉴 버튼.
	public void onClickGameCenterMenus(GameObject obj)
	{
		MgrSound.instance.PlayFX("sn1");

		if (obj.name.Equals("button_multiplayer"))
		{
			hideSidePanel();
			MgrGPG.instance.gameService.QuickGame();

		}
		else if (obj.name.Equals("button_achievements"))
		{
			hideSidePanel();
			MgrGPG.instance.gameService.ShowAchievementsUI();
		}
		else if (obj.name.Equals("button_leaderboards"))
		{
			hideSidePanel();
			Debug.Log("FrameMainLobby 0");
			MgrGPG.instance.gameService.ShowLeaderboardUI();
			Debug.Log("FrameMainLobby 1");
		}
		else if (obj.name.Equals("button_invitefriends"))
		{
			hideSidePanel();
			MgrGPG.instance.gameService.QuickGame();
		}
		else if (obj.name.Equals("button_signin"))
		{
			// Once authentication finishes, the sign-in button stays only on failure and the
			// sign-out button only on success.
			Action<bool> action = (success) =>
			{
				transform.FindChild("LeftAnchor/panel_menu_0/panel_gameCenter/panel_menu/contents/button_signin").gameObject.SetActive(!success);
				transform.FindChild("LeftAnchor/panel_menu_0/panel_gameCenter/panel_menu/contents/button_signout").gameObject.SetActive(success);
			};

			MgrGPG.instance.gameService.Authenticate(action);
		}
		else if (obj.name.Equals("button_signout"))
		{
			// The buttons are switched before signOut is called, so they change even if sign-out
			// itself fails.
			transform.FindChild("LeftAnchor/panel_menu_0/panel_gameCenter/panel_menu/contents/button_signin").gameObject.SetActive(true);
			transform.FindChild("LeftAnchor/panel_menu_0/panel_gameCenter/panel_menu/contents/button_signout").gameObject.SetActive(false);
			MgrGPG.instance.gameService.signOut();
		}
	}

	/// <summary>
	/// Looks up the multi-stage row whose uid equals mapIndex as text, reads its stage file from
	/// Tables/stage, builds the grid map from it and opens gameplay in multiplayer mode.
	/// </summary>
	public void StartMultiPlay(int mapIndex)
	{
		MultiStageTableData td = devpotLib.MgrTable.GetValue<MultiStageTableData>("uid", mapIndex.ToString());

		string tableData = devpotLib.MgrTable.ReadTextAsset("Tables/stage/" + td.fileName);
		MgrGamePlay.Instance.currentGridMapData = new GridMapData(tableData);
		MgrGamePlay.Instance.setGamePlayType(GAME_PLAY_TYPE.MULTI_PLAY);
		m_Root.AttachFrame(FRAME_NAME.MainGamePlay);
	}

	///--------------------------------------------------------------
	/// 하위 유틸.
	///
	///
	// 커뮤니티 뷰.
	private void updateCommunityView()
	{
		// Facebook and YouTube buttons, in both the side menu and the option grid, are kept
		// mutually exclusive by the one flag.
		transform.FindChild("LeftAnchor/panel_menu_0/button_facebook").gameObject.SetActive(RootData.instance.m_isFacebookCommunity);
		transform.FindChild("LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid/button_facebook").gameObject.SetActive(RootData.instance.m_isFacebookCommunity);

		transform.FindChild("LeftAnchor/panel_menu_0/button_youtube").gameObject.SetActive(!RootData.instance.m_isFacebookCommunity);
		transform.FindChild("LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid/button_youtube").gameObject.SetActive(!RootData.instance.m_isFacebookCommunity);
	}

	//--------------------------------------------------------------
	// 사운드 유틸.
	private void updateSoundView()
	{
		transform.FindChild("LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid/button_sound_on").gameObject.SetActive(RootData.instance.m_onSound);
		transform.FindChild("LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid/button_sound_off").gameObject.SetActive(!RootData.instance.m_onSound);
	}

	//--------------------------------------------------------------
	// 푸쉬 유틸.
	private void updatePushView()
	{
	}

	// 내 정보 업데이트.
	public void updateUserInfo()
	{
		transform.FindChild("LeftAnchor/panel_userCoin/label_coin").GetComponent<UILabel>().text = UtilString.CommaFormat( UserData.instance.getCoin().ToString() );
		// Shows earned stars over the maximum: the stage count times STAGE_MAX_START_COUNT, so 30
		// stages at 3 each would read as "45/90" with 45 earned.
		transform.FindChild("RightAnchor/panel_userStar/label_star").GetComponent<UILabel>().text = UserData.instance.getTotalStarCount().ToString() + "/" + devpotLib.MgrTable.GetList<StageTableData>().Count*GameDefine.STAGE_MAX_START_COUNT;
	}

	// 스테이지 정보 업데이트.
	public void updateStageInfo()
	{
		// UI를 업데이트 한다.
		for( int i = 0; i < stageGroupItems.Count; i++ )
			stageGroupItems[i].setData(i);

		// 현재 진행 스테이지의 그룹 인덱스를 구한다.
		int cGroupIndex = Mathf.Min( stageGroupItems.Count - 1,  (UserData.instance.getCurrentStageIndex() + 1) / (GameDefine.STAGE_LIST_ROWS * GameDefine.STAGE_LIST_COLS) );
		// 그룹중에 동일한 그룹인덱스가 있는지 찾는다.
		foreach( StageGroupListItem item in stageGroupItems )
		{
			// Centers only when the matching item is not already centered, avoiding a needless
			// re-center.
			if( item.groupIndex == cGroupIndex && grid_center.centeredObject != item.gameObject )
			{
				grid_center.CenterOn(item.transform);
			}
		}
	}

	public void OnClickGDPRButton()
	{
		gdprController.OnStartGDPRCheck(false);
		MgrSound.instance.PlayFX("sn1");
	}
}
