/*
 * Two plain data holders. ToolGridObjectInfo records an entry's type, subtype, maximum count,
 * sprite name and sequence type. GameToolObject is a MonoBehaviour that stores a type, a subtype
 * and a grid cell given through setData.
 */
using UnityEngine;

public class ToolGridObjectInfo
{
    public int type;
    public int subType;
    public int maxCount;
    public int sequenceType;
    public string spriteName;
    /// <summary>
    /// The parameter _sequenceType is optional and defaults to 0. It comes last in the parameter
    /// list, after the sprite name.
    /// </summary>
    public ToolGridObjectInfo(int _type, int _subType, int _maxCount, string _spriteName, int _sequenceType = 0)
    {
        type = _type;
        subType = _subType;
        maxCount = _maxCount;
        sequenceType = _sequenceType;
        spriteName = _spriteName;
    }
}

public class GameToolObject : MonoBehaviour
{

    public int type;
    public int subType;
    public int x;
    public int y;

    public GameToolObject() { }

    /// <summary>
    /// Assigns all four fields at once, with no range or validity checks.
    /// </summary>
    public void setData(int _type, int _subType, int _x, int _y)
    {
        type = _type;
        subType = _subType;
        x = _x;
        y = _y;
    }
}
