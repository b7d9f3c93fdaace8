// 서버에서 받은 유저 맵
public class ResponseStageData
{
	public int id;
	public string title;
	public string user_id;
	public int play_count;
	public int recommend_count;
	public string csv;
}
