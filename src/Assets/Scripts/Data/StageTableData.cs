// 스테이지 테이블 (Tables/StageTabledata)
public class StageTableData
{
	public int uid;
	public string fileName;
	public STAGE_TABLE_DATA_TYPE type;
	/// <summary>
	/// gameStart looks this row up by uid equal to the current stage index and adds the component
	/// named "TutorialStage" + (index + 1).
	/// </summary>
	public int tutorial;	// 1 이면 TutorialStage(uid + 1) 를 붙인다
}
