/*
 * Drives one expandable tool button whose panel child holds a grid of object buttons; each button
 * name ends in a type number, optionally followed by a colon and a subtype. onEnter must run
 * first; it lays out the grid, scales everything by SCALE and takes the first child as the default
 * selection. onPressItem reports the current selection to FrameMainGameTool and toggles the panel.
 * onPressListItem is called from a grid button; it changes the selection and icon, reports them
 * and closes the panel.
 */
using UnityEngine;

public class ToolButtonGroup : MonoBehaviour
{

    // UI
    UIPanel panel;
    UISprite sprite_icon;
    UISprite sprite_background;
    UISprite sprite_selected;

    int selectedObjType;
    int selectedObjSubType;

    public int rows = 6;

    private Vector2 SCALE = new Vector2(1.6f, 1.6f);

    void Awake()
    {
        panel = transform.FindChild("panel").GetComponent<UIPanel>();
        sprite_icon = transform.FindChild("sprite_icon").GetComponent<UISprite>();
        sprite_background = transform.FindChild("sprite_background").GetComponent<UISprite>();
        sprite_selected = transform.FindChild("sprite_selected").GetComponent<UISprite>();
    }
		
	public void onEnter () {

		// Children fill rows of `rows` columns, left to right and then downward; with rows 6,
		// child 8 goes to column 2, row 1, so x = 2 × cell × 1.6 and y = −1 × cell × 1.6.
		for (int i = 0; i < panel.transform.childCount; i++)
        {
			var child = panel.transform.GetChild(i);
			child.localPosition = new Vector3(
                (i % rows) * (MgrGamePlay.Instance.screenCellSize * SCALE.x),
				(i / rows) * ( - MgrGamePlay.Instance.screenCellSize * SCALE.y),
                0);

            child.localScale = SCALE;

            if (child.name.Equals("button_obj_56"))
            {
                // This one button is shown only while the current tool type is DEVELOPENT.
                child.gameObject.SetActive(ToolData.instance.currentToolType == TOOL_TYPE.DEVELOPENT);
            }
        }

        // UI update
        GetComponent<BoxCollider2D>().size = SCALE * MgrGamePlay.Instance.screenCellSize;
        sprite_icon.transform.localScale = SCALE;
        sprite_background.transform.localScale = SCALE;
        sprite_background.gameObject.SetActive(false);
        sprite_selected.transform.localScale = SCALE;
        sprite_icon.spriteName = panel.transform.GetChild(0).FindChild("sprite").GetComponent<UISprite>().spriteName;




        // Places the grid one scaled cell below the button itself.
        panel.transform.localPosition = new Vector3( 0 ,  MgrGamePlay.Instance.screenCellSize * -SCALE.y, 0);

        selectedObjType = getObjType(panel.transform.GetChild(0).gameObject);
        selectedObjSubType = getObjSubType(panel.transform.GetChild(0).gameObject);

        // The panel needs at least one child, because the default selection and icon come from
        // child 0; when that child is the only one, it is hidden.
        if (panel.transform.childCount <= 1)
        {
            panel.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void onPressItem()
    {
        FrameMainGameTool toolFrame = RootData.instance.m_root.GetFrame(FRAME_NAME.MainGameTool) as FrameMainGameTool;
        toolFrame.onSelectedListItem((GAME_PLAY_OBJECT_TYPE)selectedObjType, selectedObjSubType);

        if (panel.gameObject.activeSelf)
        {
            close(selectedObjType);
        }
        else
        {
            open();
        }
    }

    public void onPressListItem(GameObject obj)
    {
        selectedObjType = getObjType(obj);
        selectedObjSubType = getObjSubType(obj);

        sprite_icon.spriteName = obj.transform.FindChild("sprite").GetComponent<UISprite>().spriteName;

        FrameMainGameTool toolFrame = RootData.instance.m_root.GetFrame(FRAME_NAME.MainGameTool) as FrameMainGameTool;
        toolFrame.onSelectedListItem((GAME_PLAY_OBJECT_TYPE)selectedObjType, selectedObjSubType);

        close(selectedObjType);
    }

    int getObjType(GameObject obj)
    {
        // Reads the last '_' segment of the name, so "button_obj_12:3" gives 12; a segment that is
        // not a number makes int.Parse throw.
        string[] buttonNames = obj.name.Split("_".ToCharArray());
        string[] typeNames = buttonNames[buttonNames.Length - 1].Split(":".ToCharArray());
        int objType = int.Parse(typeNames[0]);
        return objType;
    }

    int getObjSubType(GameObject obj)
    {
        string[] buttonNames = obj.name.Split("_".ToCharArray());
        string[] typeNames = buttonNames[buttonNames.Length - 1].Split(":".ToCharArray());
        // Without a colon part the subtype is 0, so "button_obj_7" yields 0 while
        // "button_obj_12:3" yields 3.
        int objSubType = typeNames.Length == 2 ? int.Parse(typeNames[1]) : 0;
        return objSubType;
    }


    public void open()
    {
        sprite_selected.gameObject.SetActive(true);
        panel.gameObject.SetActive(true);
    }

    public void close(int currentType)
    {
        // Both calls here pass selectedObjType, so the highlight stays visible after closing; any
        // other type hides it.
        sprite_selected.gameObject.SetActive(selectedObjType == currentType);
        panel.gameObject.SetActive(false);
    }

}
