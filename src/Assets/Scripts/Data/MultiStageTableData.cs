// 멀티플레이 스테이지 테이블 (Tables/MultiStageTabledata)
public class MultiStageTableData
{
	/// <summary>
	/// Field-only row with C# defaults (0 and null).
	/// </summary>
	public int uid;
	public string fileName;
}
