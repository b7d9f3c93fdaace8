/*
 * Builds one page of stage buttons and fills it from the StageTableData list. Awake instantiates
 * STAGE_LIST_ROWS × STAGE_LIST_COLS StageListItem prefabs once. setData binds page groupIndex to
 * its slice of stages. onCenterObject dims or brightens the whole page as the centered page
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;
using devpotLib;

public class StageGroupListItem : MonoBehaviour
{
    public int groupIndex = 0;
    private List<StageListItem> itemList = new List<StageListItem>();

    void Awake()
    {
        GameObject stageListItemObj = (GameObject)Resources.Load("Prefabs/StageListItem");

        for (int i = 0; i < GameDefine.STAGE_LIST_ROWS * GameDefine.STAGE_LIST_COLS; i++)
        {
            GameObject obj = (GameObject)Instantiate(stageListItemObj, transform);
            StageListItem item = obj.GetComponent<StageListItem>();

            obj.transform.localScale = Vector3.one;
            // Slot i takes column i mod STAGE_LIST_ROWS and row i / STAGE_LIST_ROWS; the offsets
            // below shift the grid so its first cell touches the group's top-left corner around a
            // centered origin.
            int x = i % GameDefine.STAGE_LIST_ROWS;
            int y = i / GameDefine.STAGE_LIST_ROWS;

            obj.transform.localPosition = new Vector3(
				GameDefine.STAGE_ITEM_WIDTH * x + GameDefine.STAGE_ITEM_GAP * x - GameDefine.STAGE_GROUP_WIDTH / 2 + GameDefine.STAGE_ITEM_WIDTH / 2,
				-GameDefine.STAGE_ITEM_HEIGHT * y - GameDefine.STAGE_ITEM_GAP * y + GameDefine.STAGE_GROUP_HEIGHT / 2 - GameDefine.STAGE_ITEM_HEIGHT / 2, 
				0);
            itemList.Add(item);
        }
    }

    GameObject prevCenterObject;
    public void onCenterObject(GameObject centerObj)
    {
        if(prevCenterObject != centerObj)
        {
            for(int i = 0 ; i < itemList.Count ; i ++)
            {
                // Items are bright when this page is the centered one or when no page is centered.
                itemList[i].updateViewState(centerObj == this.gameObject || centerObj == null);
            }

            prevCenterObject = centerObj;
        }       
    }


    public void setData(int _index)
    {
        groupIndex = _index;

        // Page n starts at n times the slot count, e.g. with 12 slots page 2 starts at stage 24;
        // slots past the end of the table are hidden.
        int startStageIndex = GameDefine.STAGE_LIST_ROWS * GameDefine.STAGE_LIST_COLS * groupIndex;
        var lists = MgrTable.GetList<StageTableData>();

        for (int i = 0; i < itemList.Count; i++)
        {
            int stageIndex = startStageIndex + i;
            if(lists.Count - 1 >= stageIndex)
            {
                var stageTableData = lists[stageIndex];
                var state = UserData.instance.getStageState(stageIndex);

                itemList[i].gameObject.SetActive(true);
                itemList[i].setData(stageTableData, state);
            }
            else
            {
                itemList[i].gameObject.SetActive(false);
            }
        }
    }

}
