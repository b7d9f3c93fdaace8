/*
 * Shows a browsable list of player-made maps with a preview of the selected one. Tab buttons and
 * search in onClickMenus clear ToolData's map list and ask it for a new set, each passing
 * refreshMaps as the callback; refreshMaps hides the loading overlay and feeds the list into the
 * RecycleScrollView, and inScrollView asks for the next page. When an item is chosen,
 * onSelectedGridMap parses its CSV into ToolData.selectedGridMap and lays pooled sprites over the
 * preview grid. updateActivePriview then shows or hides the report, play and background widgets
 * for that selection. The map list, the selection, the sprite pool and the scroll-view init flag
 * all live in the ToolData singleton, so they outlast the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using devpotLib;

public class FrameMainPlayerMaps : FrameBase
{
	RecycleScrollView scrollView;
	UILabel label_ratingTime;
	/// <summary>
	/// Seconds left in the current day, recomputed in each Update and read by updateActivePriview
	/// to show or hide the rating countdown; it is 0 until the first Update runs, which hides the
	/// countdown widgets.
	/// </summary>
	int ratingRemainTime;
	public UIAnchor panel_top_leftAnchor;
	public UIAnchor panel_top_rightAnchor;

	public GameObject[] tabButtons;

	/// <summary>
	/// Scale from the full gameplay cell size to the smaller preview grid; it is used for the
	/// background and cover sprites and for the cell size in onSelectedGridMap, which keeps sprites
	/// and cells aligned.
	/// </summary>
	static float GRID_MAP_SCALE_FACTOR = 0.39584f;
	
	void Awake()
	{
		scrollView = transform.FindChild("LeftAnchor/scrollView").GetComponent<RecycleScrollView>();
		label_ratingTime = transform.FindChild("panel_top/LeftAnchor/button_rating/label_time").GetComponent<UILabel>();

		transform.localScale = Vector3.one*0.77f;
		
		// On iPhone X class devices the top anchors and the scroll view are moved 100 pixels
		// toward the center on each side.
		if(PlatformToolsManager.Instance.isiPhoneXDevice){
			panel_top_leftAnchor.pixelOffset = new Vector2(100f, 0f);
			panel_top_rightAnchor.pixelOffset = new Vector2(-100f, 0f);
			scrollView.gameObject.transform.localPosition = new Vector3(scrollView.gameObject.transform.localPosition.x + 100.0f, scrollView.gameObject.transform.localPosition.y, scrollView.gameObject.transform.localPosition.z);
		}
	}

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		
		m_Type = FRAME_TYPE.Main;
		m_Name = FRAME_NAME.MainPlayerMaps;
		// Starts with an empty map list; OnEnter fills it while the scroll view is not yet
		// initialised.
		ToolData.instance.clearMapList();

		// Background and cover are sized in full-scale units, shrunk by GRID_MAP_SCALE_FACTOR, and
		// shifted down by one scaled cell.
		transform.FindChild("gridMap/sprite_background").gameObject.SetActive(true);
		transform.FindChild("gridMap/sprite_background").GetComponent<UIWidget>().SetDimensions(1244, 624);
		transform.FindChild("gridMap/sprite_background").localScale = new Vector3(GRID_MAP_SCALE_FACTOR, GRID_MAP_SCALE_FACTOR, 1.0f);
		transform.FindChild("gridMap/sprite_background").localPosition = new Vector3(0, -GRID_MAP_SCALE_FACTOR*MgrGamePlay.Instance.screenCellSize, 0);
		transform.FindChild("gridMap/sprite_cover").GetComponent<UIWidget>().SetDimensions(1263, 639);
		transform.FindChild("gridMap/sprite_cover").localScale = new Vector3(GRID_MAP_SCALE_FACTOR, GRID_MAP_SCALE_FACTOR, 1.0f);
		transform.FindChild("gridMap/sprite_cover").localPosition = new Vector3(0, -GRID_MAP_SCALE_FACTOR*MgrGamePlay.Instance.screenCellSize, 0);
		// Grows the preview with the aspect ratio: 4:3 gives 1, while 16:9 gives 1.778 - 1.333 + 1
		// ≈ 1.444.
		transform.FindChild("gridMap").localScale = Vector3.one * (Screen.width / (float)Screen.height - 4f / 3f + 1f);
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		Time.timeScale = 1.0f;
		RootData.instance.m_camera.transform.localPosition = Vector3.zero;

		// Loads only while ToolData's init flag is false; refreshMaps sets that flag, so a later
		// visit keeps the loaded list and sends no request.
		if(!ToolData.instance.isScrollviewInit)
		{
			ToolData.instance.selectedGridMap = null;
			m_Root.ShowLoading(true);

			updateActivePriview();

			// Reopens on the last kind of list: tab 3 loads the user's own maps by UUID, otherwise
			// tab 0 resumes at ToolData.nextLoadMapPageIndex.
			if(ToolData.instance.isMyMap)
			{
				EnableButton(3);
				ToolData.instance.sendLoadMapListByMe(UserData.instance.UUID, refreshMaps);
			}
			else
			{
				EnableButton(0);
				ToolData.instance.sendLoadMapListByIndex(ToolData.instance.nextLoadMapPageIndex, refreshMaps);
			}
		}
	}
	
	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	void Update()
	{
		// 86400 minus the seconds into the day; e.g. 80000 gives 6400, shown with h=1 and m=46. At
		// 0 or below the label is left unchanged.
		ratingRemainTime = 86400 - (int)RootData.instance.getCurrentDayOfTime();
		if(ratingRemainTime > 0)
		{
			int h = ratingRemainTime / 3600;
			int m = (ratingRemainTime % 3600) / 60;
			label_ratingTime.text = devpotLib.UtilString.ZeroNumberFormat(h) + ":" + devpotLib.UtilString.ZeroNumberFormat(m);
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// The back key returns to the lobby only when no modal frame is active.
			if(!RootData.instance.m_root.m_activatedModal)
			{
				m_Root.AttachFrame(FRAME_NAME.MainLobby);
			}
		}
	}

	public void onSelectedGridMap(ResponseStageData responseStageData)
	{
		// Hides every pooled preview object first; objects not reused for this map stay hidden.
		for(int i=0; i<ToolData.instance.listPreviewMapObject.Count; i++)
		{
			ToolData.instance.listPreviewMapObject[i].SetActive(false);
		}

		ToolData.instance.selectedMapId = responseStageData.id;
		ToolData.instance.selectedGridMap = new GridMapData(responseStageData.csv);
		
		// Preview cell size in whole pixels; e.g. a screen cell of 48 gives 19.
		int cellSize = (int)(MgrGamePlay.Instance.screenCellSize * GRID_MAP_SCALE_FACTOR);
		int cIndex = 0;
		// Walks the grid row by row. cIndex counts cells with type > 0 and indexes the pool, which
		// instantiates one more GameToolObject only when it is shorter than needed.
		for(int y=0; y<ToolData.instance.selectedGridMap.cellCountY; y++)
		for(int x=0; x<ToolData.instance.selectedGridMap.cellCountX; x++)
		{
			int type = ToolData.instance.selectedGridMap.typeArray[x, y];
			int subType = ToolData.instance.selectedGridMap.subTypeArray[x, y];
			if(type > 0)
			{
				if (ToolData.instance.listPreviewMapObject.Count <= cIndex)
				{
					GameObject dObj = Instantiate(Resources.Load("Prefabs/gameTool/GameToolObject")) as GameObject;
					ToolData.instance.listPreviewMapObject.Add(dObj);
				}

				GameObject obj = ToolData.instance.listPreviewMapObject[cIndex];
				obj.SetActive(true);

				// Centers a 26-column grid: with cellSize 20, x=0 gives 0 - (260 - 10) = -250 and
				// x=25 gives 250. pY does the same downward over screenCellCountY rows, using
				// integer arithmetic.
				float pX = (x*cellSize-(cellSize*26f/2f - cellSize/2f));
				float pY = (y*-cellSize+(cellSize*MgrGamePlay.Instance.screenCellCountY/2 - cellSize/2));

				// The sprite name depends on sequenceType. 1 appends _subType only when subType >
				// 0. 2 splits subType into _(subType/2)_(subType%2), so 3 gives _1_1. 3 appends
				// _subType_0. Anything else, including 4 and sequenceType 1 with subType 0, uses
				// the bare name.
				if(subType > 0 && ToolData.instance.gridObjectInfoList[type].sequenceType == 1)
				{
					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName + "_" + subType;
				}
				else if(ToolData.instance.gridObjectInfoList[type].sequenceType == 2)
				{
					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName + "_" + (subType / 2) + "_" + (subType % 2);
				}
				else if(ToolData.instance.gridObjectInfoList[type].sequenceType == 3)
				{
					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName + "_" + subType + "_0";
				}
				else if(ToolData.instance.gridObjectInfoList[type].sequenceType == 4)
				{
					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName;
				}
				else
				{
					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName;
				}
				obj.GetComponent<UISprite>().SetDimensions(cellSize, cellSize);

				// Parented under gridMap so the position is in the preview grid's local space and
				// follows its aspect-ratio scale.
				obj.transform.parent = transform.FindChild("gridMap");
				obj.transform.localPosition = new Vector2(pX, pY);
				obj.transform.localScale = Vector3.one;

				cIndex++;
			}
		}

		updateActivePriview();
	}

	void updateActivePriview()
	{
		// The report button appears only for a selected map whose id is not yet in
		// mReportMapPlayTime.
		bool isInitMap = ToolData.instance.selectedGridMap != null;
		bool isReporting = UserData.instance.mReportMapPlayTime.ContainsKey(ToolData.instance.selectedMapId);
		transform.FindChild("GridTopAnchor/button_report").gameObject.SetActive(isInitMap && !isReporting);
		transform.FindChild("gridMap/sprite_background").gameObject.SetActive(isInitMap);
		transform.FindChild("gridMap/sprite_cover").gameObject.SetActive(isInitMap);
		transform.FindChild("GridBottomAnchor/button_play").gameObject.SetActive(isInitMap);
		
		if(!isInitMap)
		{
			for(int i=0; i<ToolData.instance.listPreviewMapObject.Count; i++)
			{
				ToolData.instance.listPreviewMapObject[i].SetActive(false);
			}
		}

		transform.FindChild("panel_top/LeftAnchor/button_rating/label_time").gameObject.SetActive(ratingRemainTime > 0);
		transform.FindChild("panel_top/LeftAnchor/button_rating/sprite_time").gameObject.SetActive(ratingRemainTime > 0);
	}
	
	/// <summary>
	/// Requests the next page by index unless a load is running or 1000 or more maps are held; item
	/// is not read.
	/// </summary>
	public void inScrollView(PlayMapListItem item)
	{
		if(!m_Root.IsLoadingActive() && ToolData.instance.listMapData.Count < 1000)
		{
			m_Root.ShowLoading(true);
			ToolData.instance.sendLoadMapListByIndex(ToolData.instance.nextLoadMapPageIndex, refreshMaps);
		}
	}

	void refreshMaps()
	{
		m_Root.ShowLoading(false);
		updateActivePriview();

		// Copies the map values into an ArrayList in listMapData's enumeration order. The scroll
		// view always gets the new list, but Init runs only while the flag is unset.
		ArrayList list = new ArrayList();
		foreach(KeyValuePair<int, ResponseStageData> data in ToolData.instance.listMapData)
		{
			list.Add(data.Value);
		}
		scrollView.m_dataList = list;

		if(!ToolData.instance.isScrollviewInit)
		{
			ToolData.instance.isScrollviewInit = true;
			scrollView.Init(list);
		}
	}

	/// <summary>
	/// Activates every tab button and then deactivates the chosen one; an index outside tabButtons
	/// throws IndexOutOfRangeException.
	/// </summary>
	public void EnableButton(int selectedIndex)
	{
		for(int i = 0; i < tabButtons.Length; i++) {
			tabButtons[i].SetActive(true);
		}
		
		tabButtons[selectedIndex].SetActive(false);
	}

	public void onClickMenus(GameObject obj)
	{
		MgrSound.instance.PlayFX("sn1");

		// Each list tab clears the held maps, requests page 1 of its ordering, and sets isMyMap
		// and isPageScrollView for that list.
		if(obj.name.Equals("button_new"))
		{
			m_Root.ShowLoading(true);
			ToolData.instance.isMyMap = false;
			ToolData.instance.isPageScrollView = true;
			ToolData.instance.clearMapList();
			ToolData.instance.sendLoadMapListByNew(1, refreshMaps);
			EnableButton(0);
		}
		if(obj.name.Equals("button_random"))
		{
			m_Root.ShowLoading(true);
			ToolData.instance.isMyMap = false;
			ToolData.instance.isPageScrollView = true;
			ToolData.instance.clearMapList();
			ToolData.instance.sendLoadMapListByRandom(1, refreshMaps);
			EnableButton(1);
		}
		if(obj.name.Equals("button_rating"))
		{
			m_Root.ShowLoading(true);
			ToolData.instance.isMyMap = false;
			ToolData.instance.isPageScrollView = true;
			ToolData.instance.clearMapList();
			ToolData.instance.sendLoadMapListByRating(1, refreshMaps);
			EnableButton(2);
		}
		if(obj.name.Equals("button_myMap"))
		{
			m_Root.ShowLoading(true);
			ToolData.instance.isMyMap = true;
			ToolData.instance.isPageScrollView = false;
			ToolData.instance.clearMapList();
			ToolData.instance.sendLoadMapListByMe(UserData.instance.UUID, refreshMaps);
			EnableButton(3);
		}
		if(obj.name.Equals("button_search"))
		{
			// Search opens the input modal for up to 30 alphanumeric characters; the list is
			// cleared and requested only when the modal passes text to this callback.
			System.Action<string> inputSearchMapCallback = (string text) =>
			{
				m_Root.ShowLoading(true);
				ToolData.instance.isMyMap = false;
				ToolData.instance.isPageScrollView = false;
				ToolData.instance.clearMapList();
				ToolData.instance.sendLoadMapListBySearch(text, 1, refreshMaps);
			};
			
			m_Root.AttachFrame(FRAME_NAME.ModalInput);
			FrameModalInput frame = m_Root.GetFrame(FRAME_NAME.ModalInput) as FrameModalInput;
			frame.setData(StringTable.SEARCH_MAP_INPUT_MESSAGE, inputSearchMapCallback, 30, UIInput.Validation.Alphanumeric);

		}
		if(obj.name.Equals("button_mapEditor"))
		{
			ToolData.instance.canUploadMap = false;
			MgrGamePlay.Instance.currentGridMapData = null;
			m_Root.AttachFrame(FRAME_NAME.MainGameTool);
		}
		if(obj.name.Equals("button_exit"))
		{
			m_Root.AttachFrame(FRAME_NAME.MainLobby);
		}
		if(obj.name.Equals("button_report"))
		{
			if(ToolData.instance.selectedGridMap == null)
			{
				return;
			}

			// hasReport is read at click time. The confirmation alert appears only when it is
			// false, and success stores the map id with Time.time, then refreshes the preview,
			// which hides the report button.
			bool hasReport = UserData.instance.mReportMapPlayTime.ContainsKey(ToolData.instance.selectedMapId);
			
			System.Action success = () => {
				if(!hasReport)
				{
					UserData.instance.mReportMapPlayTime.Add(ToolData.instance.selectedMapId, Time.time);
				}
				updateActivePriview();
				m_Root.ShowLoading(false);
			};
			
			System.Action onok = () => {
				m_Root.ShowLoading(true);
				ToolData.instance.sendReportMap(ToolData.instance.selectedMapId, success);
			};
			
			if(!hasReport)
			{
				m_Root.ShowAlert(StringTable.REPORT_MAP_MESSAGE, AlertButtonType.OK_CANCEL, onok, null);
			}
		}
		if(obj.name.Equals("button_play"))
		{
			// Play needs a selected map, which is handed to MgrGamePlay as the current grid map
			// under PLAYER_MAP_PLAY.
			if(ToolData.instance.selectedGridMap != null)
			{
				MgrGamePlay.Instance.setGamePlayType(GAME_PLAY_TYPE.PLAYER_MAP_PLAY);
				MgrGamePlay.Instance.currentGridMapData = ToolData.instance.selectedGridMap;
				m_Root.AttachFrame(FRAME_NAME.MainGamePlay);
			}
		}
	}
}
