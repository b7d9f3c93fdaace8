/*
 * A grid map editor screen. Mouse input places and erases objects in ToolData's grid, a dictionary
 * keyed by column and then by row, and every placed object is also kept in an ordered history
 * list. Developer mode adds row and column number labels and a map offset that WASD moves, so
 * cells beyond the screen can be edited. Maps come in and go out as text through MgrGamePlay's
 * convertGridTextData and GridMapData, for test play, CSV save and load on Windows, and upload.
 * OnInit builds the labels, OnEnter rebuilds the grid from currentGridMapData, and Update paints
 * every frame.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class FrameMainGameTool : FrameBase
{
	/// <summary>
	/// The palette choice that a left click paints. onSelectedItem and onSelectedListItem set it.
	/// </summary>
	private GAME_PLAY_OBJECT_TYPE 	selectedObjectType 	= GAME_PLAY_OBJECT_TYPE.NormalBlock;
	private int 					selectedObjectSubType = 0;

	/// <summary>
	/// One label per visible column and per visible row. onMoveGridMap indexes these lists
	/// directly, so their lengths must equal screenCellCountX and screenCellCountY.
	/// </summary>
	private List<UILabel>			gridPointLabelsX;
	private List<UILabel>			gridPointLabelsY;

	/// <summary>
	/// Scroll offset in cells. It is added to screen coordinates to get map coordinates, and only
	/// onMoveGridMap changes it.
	/// </summary>
	private int						gridMoveX;
	private int						gridMoveY;
	/// <summary>
	/// Time of the last scroll step. Update allows the next step only after 0.1 s, so a held key
	/// moves about ten cells per second.
	/// </summary>
	private float					gridMoveLastTime;

	/// <summary>
	/// Type painted during the current left drag, set back to -1 on release. addObjectGrid compares
	/// against it so that holding the button over an occupied cell advances a subtype only once.
	/// </summary>
	private int						lastDrawObjectType = -1;

	public UIAnchor 				rightAnchor;
	public UIAnchor 				leftAnchor;
	
	/// <summary>
	/// On devices flagged as iPhone X, both anchored UI sides move 100 pixels inward.
	/// </summary>
	void Awake(){
		if(PlatformToolsManager.Instance.isiPhoneXDevice){
			this.leftAnchor.pixelOffset = new Vector2(100,0);
			this.rightAnchor.pixelOffset = new Vector2(-100,0);
		}
	}
	
	/// <summary>
	/// Creates one label per column at row 2, shifted up 15, and one per row at column 0, shifted
	/// left 15. All come from the GridPoint prefab and sit under "gridPoints".
	/// </summary>
	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.MainGameTool;
		m_Type = FRAME_TYPE.Main;
		
		gridPointLabelsX = new List<UILabel>();
		gridPointLabelsY = new List<UILabel>();
		
		GameObject src = Resources.Load("Prefabs/gameTool/GridPoint") as GameObject;
		for(int x=0; x<MgrGamePlay.Instance.screenCellCountX; x++){
			GameObject pointObj = GameObject.Instantiate(src) as GameObject;
			pointObj.name = "x_" + x;
			pointObj.transform.parent = this.transform.FindChild("gridPoints");
			pointObj.transform.localScale = Vector3.one;
			pointObj.transform.localPosition = MgrGamePlay.Instance.getPosition(x, 2) + new Vector2(0,15);
			gridPointLabelsX.Add(pointObj.GetComponent<UILabel>());
		}
		for(int y=0; y<MgrGamePlay.Instance.screenCellCountY; y++){
			GameObject pointObj = GameObject.Instantiate(src) as GameObject;
			pointObj.name = "y_" + y;
			pointObj.transform.parent = this.transform.FindChild("gridPoints");
			pointObj.transform.localScale = Vector3.one;
			pointObj.transform.localPosition = MgrGamePlay.Instance.getPosition(0, y) + new Vector2(-15,0);
			gridPointLabelsY.Add(pointObj.GetComponent<UILabel>());
		}
		
		// With an odd column count, the guide sprite is shifted 24 units to the right.
		if(MgrGamePlay.Instance.screenCellCountX % 2 == 1){
			this.transform.FindChild("sprite_guide").transform.localPosition += new Vector3(24,0,0);
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// Time.time drives the scroll throttle in Update and advances with timeScale.
		Time.timeScale = 1;


		RootData.instance.m_camera.transform.localPosition = new Vector3(0, 0, 0);

		// Clears first so that re-entering does not stack objects. The stored map is loaded only
		// when its text is non-empty.
		clearObjectGrid();
		if(MgrGamePlay.Instance.currentGridMapData != null && !string.IsNullOrEmpty(MgrGamePlay.Instance.currentGridMapData.text)){
			setGridTextData(MgrGamePlay.Instance.currentGridMapData);
		}
		
		// Child count is the upper bound for the names ToolButtonGroup_0..n-1, and names that are
		// not found are skipped. This loop runs before the toggles below, so it uses whichever
		// groups were active beforehand.
		for(int i=0; i<this.transform.FindChild("panel_top/LeftAnchor/objects").childCount; i++){
			Transform trans = this.transform.FindChild("panel_top/LeftAnchor/objects/ToolButtonGroup_" + i);
			if(trans != null && trans.gameObject.activeSelf){
				trans.GetComponent<ToolButtonGroup>().onEnter();
			}
		}
		
		// Group 0 shows only in player mode and group 1 only in developer mode.
		this.transform.FindChild("panel_top/LeftAnchor/objects/ToolButtonGroup_0").gameObject.SetActive(ToolData.instance.currentToolType == TOOL_TYPE.PLAYER);
		this.transform.FindChild("panel_top/LeftAnchor/objects/ToolButtonGroup_1").gameObject.SetActive(ToolData.instance.currentToolType == TOOL_TYPE.DEVELOPENT);
		
		// Resets the scroll to the origin; in player mode this blanks the labels instead.
		onMoveGridMap(Time.time, 0, 0);
		closeAllButtonGroup((int)selectedObjectType);

		setButtonActiveState();

		if(ToolData.instance.canUploadMap)
			m_Root.ShowAlert(StringTable.TOOL_CAN_UPLOAD_MAP_MESSAGE, AlertButtonType.OK);
	}

	public override void OnLeave()
	{
		
		base.OnLeave();
	}

	/// <summary>
	/// Does nothing while a modal is on top. Holding the left button paints every frame, holding
	/// the right button erases, and releasing the left button ends the drag.
	/// </summary>
	void Update()
	{
		if (m_Root.GetMostTopModal() != null)
			return;

		if(Input.GetMouseButton(0)){
			if(MgrGamePlay.Instance.canTouchArea()){
				Vector2 mousePos = MgrGamePlay.Instance.getMousePosition();
				Vector2 coord = MgrGamePlay.Instance.getCoordinate(mousePos);
				if(ToolData.instance.currentToolType == TOOL_TYPE.PLAYER){
					// In player mode, clicks outside the visible grid or in rows 0 and 1 are
					// ignored. Developer mode has no such check.
					if(coord.x > MgrGamePlay.Instance.screenCellCountX-1 || coord.y > MgrGamePlay.Instance.screenCellCountY-1 || coord.x < 0 || coord.y < 0 || coord.y < 2){
						return;
					}
				}

				int type = (int)selectedObjectType;
				int subType = selectedObjectSubType;
				// Map cell = screen cell + scroll offset. For example, a click on column 3 with
				// gridMoveX 5 paints x 8.
				this.addObjectGrid((int)coord.x + gridMoveX, (int)coord.y + gridMoveY, type, subType);
				closeAllButtonGroup(type);

				lastDrawObjectType = type;

				// Any paint clears canUploadMap and refreshes the buttons, which in player mode
				// swaps the upload button back to the play button.
				if(ToolData.instance.canUploadMap)
				{
					ToolData.instance.canUploadMap = false;
					setButtonActiveState();
				}
			}
		}else if(Input.GetMouseButton(1)){
			Vector2 mousePos = MgrGamePlay.Instance.getMousePosition();
			Vector2 coord = MgrGamePlay.Instance.getCoordinate(mousePos);
			this.removeObjectGrid((int)coord.x + gridMoveX, (int)coord.y + gridMoveY);
			
			closeAllButtonGroup((int)selectedObjectType);
		}
		else if(Input.GetMouseButtonUp(0)){
			lastDrawObjectType = -1;
		}
		
		if (Input.GetKeyDown(KeyCode.Space))
		{
			// Space logs the current grid as map text.
			Debug.Log(MgrGamePlay.Instance.convertGridTextData(ToolData.instance.objectGrid));	
		}
		
		//키보드 WASD로 표(map)를 이동한다.
		if(ToolData.instance.currentToolType == TOOL_TYPE.DEVELOPENT){
			// Scrolling works only in developer mode. The else-if chain allows one direction per
			// step. A and W clamp at zero, while D and S have no upper bound. Q, on key down,
			// returns to the origin and is also throttled.
			if(Time.time - gridMoveLastTime > 0.1f){
				if(Input.GetKey(KeyCode.A) && m_Root.GetMostTopModal() == null){
					onMoveGridMap(Time.time, Mathf.Max(0, gridMoveX-1), gridMoveY );
						
				}else if(Input.GetKey(KeyCode.D) && m_Root.GetMostTopModal() == null){
					onMoveGridMap(Time.time, gridMoveX+1, gridMoveY);
				}else if(Input.GetKey(KeyCode.W) && m_Root.GetMostTopModal() == null){
					onMoveGridMap(Time.time, gridMoveX, Mathf.Max(0, gridMoveY-1));
				}else if(Input.GetKey(KeyCode.S) && m_Root.GetMostTopModal() == null){
					onMoveGridMap(Time.time, gridMoveX, gridMoveY+1);
				}else if (Input.GetKeyDown(KeyCode.Q) && m_Root.GetMostTopModal() == null){
					onMoveGridMap(Time.time, 0, 0);
				}
			}
		}
		
		// Escape opens the exit confirmation unless a modal is active.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!RootData.instance.m_root.m_activatedModal)
				onExit();
		}
		
		
	}

	/// <summary>
	/// In developer mode, stores the time and offset, then labels each column and row with its
	/// absolute index. For example, gridMoveX 2 gives "2" as the first column label and, with a
	/// cell size of 48, moves gridMap to x -96. Y moves gridMap by a positive amount, opposite to
	/// X. In other modes the labels are blanked and the offset is left unchanged.
	/// </summary>
	private void onMoveGridMap(float moveLastTime, int moveX, int moveY){
		if(ToolData.instance.currentToolType == TOOL_TYPE.DEVELOPENT){
			gridMoveLastTime = moveLastTime;
			gridMoveX = moveX;
			gridMoveY = moveY;
			for(int i=0; i<MgrGamePlay.Instance.screenCellCountX; i++){
				gridPointLabelsX[i].text = (gridMoveX + i).ToString();
			}
			for(int i=0; i<MgrGamePlay.Instance.screenCellCountY; i++){
				gridPointLabelsY[i].text = (gridMoveY + i).ToString();
			}
			this.transform.FindChild("gridMap").localPosition = new Vector2(-gridMoveX * MgrGamePlay.Instance.screenCellSize, gridMoveY * MgrGamePlay.Instance.screenCellSize);
		}else{
			for(int i=0; i<MgrGamePlay.Instance.screenCellCountX; i++){
				gridPointLabelsX[i].text = string.Empty;
			}
			for(int i=0; i<MgrGamePlay.Instance.screenCellCountY; i++){
				gridPointLabelsY[i].text = string.Empty;
			}
		}
	}
	


	/// <summary>
	/// Takes the segment after the last "_" and splits it on ":". The first part is the type and
	/// the optional second part is the subtype, otherwise 0. So "button_object_7" gives 7 and 0. A
	/// non-numeric part makes int.Parse throw.
	/// </summary>
	public void onSelectedItem(GameObject obj){
		//버튼의 이름
		//예) button_object_41:1
		//			41번 object의 1번서브타입 object 버튼 
		string [] buttonNames = obj.name.Split("_".ToCharArray());
		string [] typeNames = buttonNames[buttonNames.Length-1].Split(":".ToCharArray());
		int type = int.Parse(typeNames[0]);
		int subType = (typeNames.Length == 2 ? int.Parse(typeNames[1]) : 0);
		selectedObjectType = (GAME_PLAY_OBJECT_TYPE)type;
		selectedObjectSubType = subType;
		
	}
	
	/// <summary>
	/// Button groups are closed only when the type changes; picking another subtype of the same
	/// type leaves them open.
	/// </summary>
	public void onSelectedListItem(GAME_PLAY_OBJECT_TYPE type, int subType)
	{
		if (selectedObjectType != type)
			closeAllButtonGroup((int)type);

		selectedObjectType = type;
		selectedObjectSubType = subType;
	}
	
	/// <summary>
	/// Tells each active ToolButtonGroup_i which type is now current.
	/// </summary>
	private void closeAllButtonGroup(int currenetType){
		for(int i=0; i<this.transform.FindChild("panel_top/LeftAnchor/objects").childCount; i++){
			Transform trans = this.transform.FindChild("panel_top/LeftAnchor/objects/ToolButtonGroup_" + i);
			if(trans != null && trans.gameObject.activeSelf){
				trans.GetComponent<ToolButtonGroup>().close(currenetType);
			}
		}
	}

	/// <summary>
	/// For an occupied cell, type 0 erases it; another type changes it only in the sequence case
	/// below and never replaces it. For an empty cell, type 0 does nothing, while a positive type
	/// enforces maxCount, creates the object, registers it in the grid and history, and picks its
	/// sprite.
	/// </summary>
	private void addObjectGrid(int x, int y, int type, int subType){
		//기존 객체가 존재할경우
        if(ToolData.instance.objectGrid.ContainsKey(x) 
           && ToolData.instance.objectGrid[x] != null 
           && ToolData.instance.objectGrid[x].ContainsKey(y) 
           && ToolData.instance.objectGrid[x][y] != null){
			if(type == 0){
				removeObjectGrid(x,y);
			}else{


				// If the existing object has type 51 and the painted type has sequenceType 4 and
				// is new to this drag, the object's subtype goes up by one. Its label shows
				// subType+1, and every object of the painted type is then relabelled.
				if(ToolData.instance.objectGrid[x][y].type == 51 &&
                       ToolData.instance.gridObjectInfoList[type].sequenceType == 4 &&
                        type != lastDrawObjectType){
					ToolData.instance.objectGrid[x][y].subType ++;
					ToolData.instance.objectGrid[x][y].transform.FindChild("label").GetComponent<UILabel>().text = (ToolData.instance.objectGrid[x][y].subType+1)+"";
					designateSequence(type);
	        	}
			}
		}else{

			if(type > 0){
				// getHistoryExtraObject keeps the newest maxCount-1 objects of this type and
				// returns older ones for removal, so at most maxCount remain after this placement.
				// With maxCount 1, every existing one is removed.
				int maxCount = ToolData.instance.gridObjectInfoList[type].maxCount;
				if(maxCount > 0){
					List<GameToolObject> removeObjectGrids = getHistoryExtraObject(type, maxCount-1);
					foreach(GameToolObject g in removeObjectGrids){
						this.removeObjectGrid(g.x, g.y);
					}
				}

				Vector2 position = MgrGamePlay.Instance.getPosition(x,y);
				GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/gameTool/GameToolObject")) as GameObject;
				obj.transform.parent = this.transform.FindChild("gridMap");
				obj.transform.localPosition = position;
				obj.transform.localScale = Vector3.one;
				
				GameToolObject gameToolObject = obj.GetComponent<GameToolObject>();
				gameToolObject.setData(type, subType, x, y);
				
				// The column dictionary is created on demand. The row entry is added, or
				// overwritten if it exists but holds null.
				if(!ToolData.instance.objectGrid.ContainsKey(x) || ToolData.instance.objectGrid[x] == null){
					ToolData.instance.objectGrid.Add(x, new Dictionary<int, GameToolObject>());
				}
				if(!ToolData.instance.objectGrid[x].ContainsKey(y) || ToolData.instance.objectGrid[x][y] == null){
					ToolData.instance.objectGrid[x].Add(y, gameToolObject);
				}else{
					ToolData.instance.objectGrid[x][y] = (gameToolObject);
				}

				// History is placement order, which getHistoryExtraObject and designateSequence
				// depend on.
				ToolData.instance.objectHistory.Add(gameToolObject);


				//서브타입에따라 스프라이트가 변경되야하는 객체의 경우 변경
				//주의 : Type별 최대 갯수는 서브타입으로 제어된다.
				if(subType > 0 && ToolData.instance.gridObjectInfoList[type].sequenceType == 1){

					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName + "_" + subType;
				}else if(ToolData.instance.gridObjectInfoList[type].sequenceType == 2){
					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName + "_" + (subType/2) + "_" + (subType%2);
				}
				else if(ToolData.instance.gridObjectInfoList[type].sequenceType == 3){
					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName + "_" + subType+ "_0";
				}else if(ToolData.instance.gridObjectInfoList[type].sequenceType == 4){
					ToolData.instance.gridObjectInfoList[type].subType = 1;
					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName;
					designateSequence(type);
				}else if(type == (int)GAME_PLAY_OBJECT_TYPE.Trampoline||type == (int)GAME_PLAY_OBJECT_TYPE.PressWall){
					obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName+"_tool";					
				}
				else{
	        		obj.GetComponent<UISprite>().spriteName = ToolData.instance.gridObjectInfoList[type].spriteName;
	        	}
				
				// Sizes the sprite to its atlas image; this must come after the name is set.
				obj.GetComponent<UISprite>().MakePixelPerfect();
			}
		}
	}
	
	
	/// <summary>
	/// Removes the cell and drops its column once the column is empty, so objectGrid holds only
	/// non-empty columns. Unity defers the destroy to the end of the frame, so reading the object
	/// afterwards is still valid. The object also leaves the history.
	/// </summary>
	private void removeObjectGrid(int x, int y){
		GameToolObject go = null;
		if(ToolData.instance.objectGrid.ContainsKey(x) && ToolData.instance.objectGrid[x] != null && ToolData.instance.objectGrid[x].ContainsKey(y) && ToolData.instance.objectGrid[x][y] != null){
			GameObject.DestroyObject(ToolData.instance.objectGrid[x][y].gameObject);
			go = ToolData.instance.objectGrid[x][y];
			ToolData.instance.objectGrid[x].Remove(y);
			if(ToolData.instance.objectGrid[x].Count <= 0){
				ToolData.instance.objectGrid.Remove(x);
			}
		}
		if(go != null && ToolData.instance.objectHistory.Contains(go)){
			ToolData.instance.objectHistory.Remove(go);
		}
	}

	//리스트 순서대로 서브타입의 레이블을 변경한다.
	//연속변경가능한type의 경우 호출
	private void designateSequence(int type){
		// Labels every object of the type with subType+1, so subtype 0 shows "1".
		foreach(GameToolObject go in ToolData.instance.objectHistory){
			if(go.type == type){
				go.transform.FindChild("label").GetComponent<UILabel>().text = (go.subType+1)+"";
			}
		}
	}

	/// <summary>
	/// History holds the same objects as the grid, so destroying the grid's objects covers both
	/// before the collections are cleared.
	/// </summary>
	public void clearObjectGrid(){
		foreach(KeyValuePair<int, Dictionary<int, GameToolObject>> dic in ToolData.instance.objectGrid){
			foreach(KeyValuePair<int, GameToolObject> go in dic.Value)
				GameObject.DestroyObject(go.Value.gameObject);
		}

		ToolData.instance.objectGrid.Clear();
		ToolData.instance.objectHistory.Clear();
	}


	/*	텍스트 데이터를 사용하여 맵을 구성한다. 
	 */
	public void setGridTextData(GridMapData data){
		int [,] typeArray = data.typeArray;
		int [,] subTypeArray = data.subTypeArray;
		
		for(int y=0; y<data.cellCountY; y++){
			for(int x=0; x<data.cellCountX; x++){
				this.addObjectGrid(x, y, typeArray[x,y], subTypeArray[x,y]);
			}
		}
	}
	/// <summary>
	/// Walks the history from newest to oldest and counts matching objects. The first _count
	/// matches are kept and the rest are returned. Types 5 and 23 share one count. For example,
	/// history types [5,23,5] with _type 23 and _count 1 keep the newest 5 and return the 23 and
	/// the first 5.
	/// </summary>
	private List<GameToolObject> getHistoryExtraObject(int _type, int _count){
		List<GameToolObject> removeObjectGrids = new List<GameToolObject>();
		int count = 0;//앞에서부터 count(캐릭터가 만들어지는 순서대로 호출, maxCount가 넘칠경우 삭제한다. )
		for(int i= ToolData.instance.objectHistory.Count-1; i>=0; i--){
			//crabRobot과 netfish는 각 한개흥 방생해야한다. unitTest(GameObject.DestroyObject로 테스트함)
			if(_type == 5 || _type == 23 ){
				if(ToolData.instance.objectHistory[i].type == 5 || ToolData.instance.objectHistory[i].type == 23){
					if(count >= _count){
						removeObjectGrids.Add(ToolData.instance.objectHistory[i]);
					}
					count++;
				}
			}else if(ToolData.instance.objectHistory[i].type == _type){
				if(count >= _count){
					removeObjectGrids.Add(ToolData.instance.objectHistory[i]);
				}
				count++;
			}
		}
		return removeObjectGrids;
	}
	
	/// <summary>
	/// Plays the click sound, then asks for exit confirmation.
	/// </summary>
	public void onClickExit()
	{
		MgrSound.instance.PlayFX("sn2");
		this.onExit();
	}
	
	/// <summary>
	/// OK goes to the player maps or the lobby, depending on tool type, and then clears the grid;
	/// cancel changes nothing.
	/// </summary>
	public void onExit(){
		Action okAction = ()=> {
			if(ToolData.instance.currentToolType == TOOL_TYPE.PLAYER){
				m_Root.AttachFrame(FRAME_NAME.MainPlayerMaps);
			}else{
				m_Root.AttachFrame(FRAME_NAME.MainLobby);
			}
			clearObjectGrid();
		};

		m_Root.ShowAlert(StringTable.TOOL_EXIT_MESSAGE, AlertButtonType.OK_CANCEL, okAction);
	}
	
	/// <summary>
	/// Clears all objects and returns the scroll to the origin.
	/// </summary>
	public void onClickReset(){
		MgrSound.instance.PlayFX("sn2");
		this.clearObjectGrid();
		onMoveGridMap(Time.time, 0, 0);
	}



	/// <summary>
	/// Requires exactly one StartPoint and one Flag. Then it shows an interstitial, stores the grid
	/// as text in currentGridMapData, and switches to play; OnEnter rebuilds the map from that text
	/// on return.
	/// </summary>
	public void onClickGamePlay(){
		MgrSound.instance.PlayFX("sn1");
		//게임플레잉하기전 Flag의 갯수는 1개여야 한다.
		if(ToolData.instance.getObjectCount((int)GAME_PLAY_OBJECT_TYPE.StartPoint) != 1 || ToolData.instance.getObjectCount((int)GAME_PLAY_OBJECT_TYPE.Flag) != 1){
			m_Root.ShowAlert(StringTable.TOOL_NOT_SET_FLAG_MESSAGE, AlertButtonType.OK);
			return;
		}

        MgrAdmob.instance.showInterstitial();

		MgrGamePlay.Instance.setGamePlayType(GAME_PLAY_TYPE.TOOL_PLAY);
		MgrGamePlay.Instance.currentGridMapData = new GridMapData(MgrGamePlay.Instance.convertGridTextData(ToolData.instance.objectGrid));
		m_Root.AttachFrame(FRAME_NAME.MainGamePlay);
	}

    /// <summary>
    /// Works only on the Windows editor or player. The default stageData folder is created if it is
    /// missing. A cancelled dialog returns an empty path, and nothing is written.
    /// </summary>
    public void onClickSave()
    {
        MgrSound.instance.PlayFX("sn1");

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            string path = Application.dataPath + "/../stageData/";
            string filePath = SFB.StandaloneFileBrowser.SaveFilePanel("save map data", path, "new_map_data", "csv");
            if (!string.IsNullOrEmpty(filePath))
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                File.WriteAllText(filePath, MgrGamePlay.Instance.convertGridTextData(ToolData.instance.objectGrid));
                m_Root.ShowAlert("파일 저장 완료", AlertButtonType.OK);
            }
        }
    }

    /// <summary>
    /// Uses the first selected file and replaces the grid with it; the scroll offset is kept.
    /// </summary>
    public void onClickLoad()
    {
        MgrSound.instance.PlayFX("sn1");

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            string path = Application.dataPath + "/../stageData/";
            string[] filePath = SFB.StandaloneFileBrowser.OpenFilePanel("load map data", path, "csv", false);
            if (filePath.Length >= 1 )
            {
                if (!string.IsNullOrEmpty(filePath[0]) && File.Exists(filePath[0]))
                {
                    GridMapData data = new GridMapData(File.ReadAllText(filePath[0]));
                    this.clearObjectGrid();
                    this.setGridTextData(data);
                }
            } 
        }
    }

	/// <summary>
	/// Opens ModalInput with a 30-character alphanumeric limit. The callback passes the entered
	/// string to sendUploadMap along with the user's UUID and the grid text, taken at confirm time.
	/// On success it hides loading, raises the made-map count, and posts CREATIVE_MAN at 50 or
	/// more, otherwise MAKER at 1 or more. Its alert's OK returns to the player maps, pressing
	/// their "button_new" menu through a temporary GameObject with that name, or to the lobby.
	/// </summary>
	public void onClickUpload(){
		MgrSound.instance.PlayFX("sn1");
		Action<string> action = (text) => {

			m_Root.ShowLoading(true);
			string userCode = UserData.instance.UUID;
			string map = MgrGamePlay.Instance.convertGridTextData(ToolData.instance.objectGrid);
			
			Action success = () => {
				
				Action okAction = ()=> {
					if(ToolData.instance.currentToolType == TOOL_TYPE.PLAYER){
						m_Root.AttachFrame(FRAME_NAME.MainPlayerMaps);
						m_Root.GetFrame(FRAME_NAME.MainPlayerMaps).GetComponent<FrameMainPlayerMaps>().onClickMenus(new GameObject("button_new"));
					}else{
						m_Root.AttachFrame(FRAME_NAME.MainLobby);
					}
					clearObjectGrid();
				};
				m_Root.ShowLoading(false);
				UserData.instance.addMakeMapCount();
				int makeMapCount = UserData.instance.getMakeMapCount();
				
				if(makeMapCount >= 50){
					MgrGPG.instance.gameService.PostToAchievement((int)ACHIEVEMENT.CREATIVE_MAN, 100);
				}else if(makeMapCount >= 1){
					MgrGPG.instance.gameService.PostToAchievement((int)ACHIEVEMENT.MAKER, 100);
				}
				
				m_Root.ShowAlert(StringTable.MAP_UPLOAD_COMPLETED, AlertButtonType.OK, okAction);
			};
			
			ToolData.instance.sendUploadMap(text, userCode, map, success);
		};		
		m_Root.AttachFrame(FRAME_NAME.ModalInput);
		FrameModalInput modal = m_Root.GetFrame(FRAME_NAME.ModalInput) as FrameModalInput;
		modal.setData(StringTable.TOOL_SAVE_MAP_INPUT_MESSAGE, action, 30, UIInput.Validation.Alphanumeric);
	}

	//상단 버튼그룹 액팅여부를 설정한다. 
	public void setButtonActiveState(){
		if(ToolData.instance.currentToolType == TOOL_TYPE.PLAYER){
			//오브젝트 정리 버튼
			this.transform.FindChild("panel_top/button_reset").gameObject.SetActive(false);
			//돌아가기 버튼
			this.transform.FindChild("panel_top/RightAnchor/button_exit").gameObject.SetActive(true);
			//불러오기 버튼
			this.transform.FindChild("panel_top/button_load").gameObject.SetActive(false);
			//저장하기 버튼
			this.transform.FindChild("panel_top/button_save").gameObject.SetActive(false);
			//플레이 버튼
			this.transform.FindChild("panel_top/RightAnchor/button_play").gameObject.SetActive(!ToolData.instance.canUploadMap);
            //업로드버튼
			this.transform.FindChild("panel_top/RightAnchor/button_upload").gameObject.SetActive(ToolData.instance.canUploadMap);
		}else if(ToolData.instance.currentToolType == TOOL_TYPE.DEVELOPENT){
			//오브젝트 정리 버튼
			this.transform.FindChild("panel_top/button_reset").gameObject.SetActive(true);
			//돌아가기 버튼
			this.transform.FindChild("panel_top/RightAnchor/button_exit").gameObject.SetActive(true);
			//불러오기 버튼
			this.transform.FindChild("panel_top/button_load").gameObject.SetActive(true);
			//저장하기 버튼
			this.transform.FindChild("panel_top/button_save").gameObject.SetActive(true);
			//플레이 버튼
			this.transform.FindChild("panel_top/RightAnchor/button_play").gameObject.SetActive(true);
			//업로드버튼
			this.transform.FindChild("panel_top/RightAnchor/button_upload").gameObject.SetActive(false);
		}
	}
}
