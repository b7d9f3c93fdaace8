/*
 * Calls FrameMainPlayerMaps.inScrollView whenever a row bound to one of the last five data entries
 * scrolls into view, except while browsing the user's own maps.
 */
using UnityEngine;

public class PlayerMapScrollView : RecycleScrollView {
    public override void InScrollItem(RecycleListItem item) {
        base.InScrollItem(item);

        if (ToolData.instance.isMyMap) {
            return;
        }

        if(item.m_dataIndex >= m_dataList.Count - 5) {
            PlayMapListItem refItem = (PlayMapListItem)item;
            var frame = RootData.instance.m_root.GetFrame(FRAME_NAME.MainPlayerMaps) as FrameMainPlayerMaps;
            frame.inScrollView(refItem);
        }
    }
}
