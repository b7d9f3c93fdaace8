/*
 * Fills one row of the recycled map list from a ResponseStageData entry and, when tapped, hands
 * that stage to the FrameMainPlayerMaps frame. SetData writes the title, author, play count and
 * recommend count into child labels. OnClick handles the csv field in two ways. When csv is empty,
 * it loads the stage through ToolData. Otherwise it reuses the copy held in ToolData.listMapData
 * after a short delay. The loading overlay stays up until the frame receives the stage.
 */
using UnityEngine;
using System.Collections;

public class PlayMapListItem : RecycleListItem {
    private ResponseStageData stageData;

    public override void SetData(object data, int dataIndex) {
        base.SetData(data, dataIndex);

        stageData = data as ResponseStageData;

        transform.FindChild("label_title").GetComponent<UILabel>().text = DenyWord.Instance.CheckString(stageData.title);

        // Only ids longer than 7 characters are cut to their last 7, e.g. a 10-character id keeps
        // characters 4 to 10; an id of exactly 7 characters falls through to the next branches.
        if(stageData.user_id != null && stageData.user_id.Length > 7){
            transform.FindChild("label_by").GetComponent<UILabel>().text = stageData.user_id.Substring(stageData.user_id.Length-7, 7);
        }else if(ToolData.instance.isMyMap){
            transform.FindChild("label_by").GetComponent<UILabel>().text = UserData.instance.UUID.Substring(UserData.instance.UUID.Length-7, 7);
        }else{
            transform.FindChild("label_by").GetComponent<UILabel>().text = "Unknown";
        }

        transform.FindChild("label_play").GetComponent<UILabel>().text = stageData.play_count.ToString();
        transform.FindChild("label_like").GetComponent<UILabel>().text = stageData.recommend_count.ToString();
    }

    public override void InScroll() {
        base.InScroll ();
        // Turning the object off and on again reruns its OnDisable and OnEnable handlers after the
        // base notification.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void OnClick(){
        System.Action<ResponseStageData> success = (data)=>{
            RootData.instance.m_root.ShowLoading(false, false);
            var frame = RootData.instance.m_root.GetFrame(FRAME_NAME.MainPlayerMaps) as FrameMainPlayerMaps;
            frame.onSelectedGridMap(data);
        };

        if(string.IsNullOrEmpty(stageData.csv)){
            RootData.instance.m_root.ShowLoading(true, false);
            ToolData.instance.sendLoadMapData(stageData.id, success);
        } else {
            ResponseStageData data = ToolData.instance.listMapData[stageData.id];
            StartCoroutine(delaySuccess(success, data));
        }
    }

    private IEnumerator delaySuccess(System.Action<ResponseStageData> success, ResponseStageData data) {
        RootData.instance.m_root.ShowLoading(true, false);
        yield return new WaitForSeconds(0.25f);
        success(data);  
    }

}
