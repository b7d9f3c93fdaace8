/*
 * Parses newline-separated rows of comma-separated "type" or "type:subType" cells into two grids
 * indexed [x, y], remembering the last start-point cell seen; any exception while parsing sets
 * isParseError instead of escaping.
 */
using UnityEngine;

public class GridMapData
{
	public string text;

	public int[,] typeArray;
	public int[,] subTypeArray;
	public int cellCountX;
	public int cellCountY;
	
	public int beginX;
	public int beginY;

	public bool isParseError;

	public GridMapData(string _text)
	{
		text = _text;
		try {
			string[] rowList = _text.Replace("\r\n", "\n").TrimEnd('\n').Split("\n".ToCharArray());

			// Width comes from the first row only; a longer later row throws and is flagged as a
			// parse error, while a shorter one leaves zeros.
			cellCountX = rowList[0].Split(",".ToCharArray()).Length;
			cellCountY = rowList.Length;

			typeArray = new int[cellCountX, cellCountY];
			subTypeArray = new int[cellCountX, cellCountY];
			
			for (int y=0; y<rowList.Length; y++) {
				string[] cellList = rowList[y].Split(",".ToCharArray());
				for (int x=0; x<cellList.Length; x++) {
					
					string[] item = cellList[x].Split(":".ToCharArray());
					int type = int.Parse(item[0]);
					int subType = (item.Length == 2) ? int.Parse(item[1]) : 0;
					
					typeArray[x, y] = type;
					subTypeArray[x, y] = subType;
					
					if (type == (int)GAME_PLAY_OBJECT_TYPE.StartPoint) {
						beginX = x;
						beginY = y;
					}
				}
			}
		} catch(System.Exception) {
			isParseError = true;
		}
	}
}
