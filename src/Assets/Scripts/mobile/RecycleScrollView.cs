/*
 * Virtualizes a long NGUI scroll list with a fixed pool of RecycleListItem rows. Init rebuilds the
 * pool and binds the first m_viewSize entries to slots 0 onward. Rows that scroll well out of view
 * are moved to the other end and rebound to data m_viewSize entries away. m_inActiveList holds
 * bound rows by slot, m_deActiveList holds idle rows, and m_dataTracker maps each bound data index
 * to its slot, so all three must stay in step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RecycleScrollView : MonoBehaviour {

    public UIScrollView m_scrollView;
    public GameObject m_itemPrefab;
    /// <summary>
    /// Used as the row length along whichever axis the view moves, not only vertically.
    /// </summary>
    public float m_cellHeight;

    protected List<RecycleListItem> m_inActiveList = new List<RecycleListItem>();
    protected List<RecycleListItem> m_deActiveList = new List<RecycleListItem>();
    protected Hashtable m_dataTracker = new Hashtable();
    public ArrayList m_dataList = new ArrayList();
    protected ArrayList m_originDataList = new ArrayList();

    int m_startIndex = 0;
    int m_viewSize = 5;
    int m_scrollCursor = 0;
	/// <summary>
	/// Extra rows created beyond those that fit in the clip area; half of it, 4 by integer
	/// division, is the margin VisibleItem keeps before recycling.
	/// </summary>
	private int m_extraBuffer = 9;

    public void Init(ArrayList dataList, int startIndex = 0) {
        InitPool();
        m_startIndex = startIndex;

        m_dataTracker.Clear();

        // Both copies are new lists, so later adds or removes on the caller's list do not reach
        // the view.
        m_dataList = new ArrayList(dataList);
        m_originDataList = new ArrayList(dataList);
        int itemIndex = 0;
        // Binds at most m_viewSize entries starting at startIndex; with fewer entries the
        // remaining slots stay null.
        for(int i = startIndex; i < dataList.Count; i++) {
            if(i >= m_viewSize + startIndex) {
                break;
            }
            InitItemWidthIndex(i, itemIndex);
            itemIndex++;
        }
        ResetPosition();
    }

    public virtual void InScrollItem(RecycleListItem item) {
    }

    public virtual void OutScrollItem(RecycleListItem item) {
        
    }

    public void VisibleItem(int itemNumber) {

        // With no more entries than rows, every entry already has its own row, so nothing is
        // recycled.
        if (m_dataList.Count > m_viewSize) {
            RecycleListItem item = m_inActiveList[itemNumber], end = null;
            if(item == null) {
                return;
            }
            int dataIndex = item.m_dataIndex;

            int startEndIndex = 0;
            // If the next entry's row is visible, the list is moving toward later entries.
            // Counting back from four entries before this one to 0, each row no longer in view
            // moves to data i + m_viewSize when that entry exists. For example, with m_viewSize 15
            // the row for entry 3 becomes entry 18.
            if (m_dataTracker.ContainsKey(dataIndex + 1)) {
                end = m_inActiveList[(int)m_dataTracker[dataIndex + 1]];
                if (end != null && end.VerifyVisibility()) {


                    startEndIndex = dataIndex - m_extraBuffer / 2;
                    if (m_dataTracker.ContainsKey(startEndIndex)) {
                        for (int i = startEndIndex; i >= 0 ; i--) {
                            if (m_dataTracker.ContainsKey(i)) {
                                end = m_inActiveList[(int)m_dataTracker[i]];

                                if (end != null && !end.VerifyVisibility()) {
                                    item = m_inActiveList[(int)m_dataTracker[i]];
                                    if (i + m_viewSize < m_dataList.Count && i > -1) {
                                        PrepareItemWidthIndex(item, i + m_viewSize, i);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The mirror case: when the previous entry's row is visible, out-of-view rows from
            // four entries after this one onward move back to data i − m_viewSize.
            if (m_dataTracker.ContainsKey(dataIndex - 1)) {
                end = m_inActiveList[(int)m_dataTracker[dataIndex - 1]];
                if (end != null && end.VerifyVisibility()) {

                    
                    startEndIndex = dataIndex + m_extraBuffer / 2;
                    if (m_dataTracker.ContainsKey(startEndIndex)) {
                        for (int i = startEndIndex; i < m_dataList.Count; i++) {
                            if (m_dataTracker.ContainsKey(i)) {
                                end = m_inActiveList[(int)m_dataTracker[i]];

                                if (end != null && !end.VerifyVisibility()) {
                                    item = m_inActiveList[(int)m_dataTracker[i]];
                                    if (i - m_viewSize > -1 && i < m_dataList.Count) {
                                        PrepareItemWidthIndex(item, i - m_viewSize, i);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void ApplyData() {
        foreach (RecycleListItem item in m_inActiveList) {
            if(item != null) {
                item.Refresh();
            }
        }
    }

    // pool init
    void InitPool() {
        foreach (RecycleListItem item in m_inActiveList) {
            if (item != null) {
                Destroy(item.gameObject);
            }
        }
        foreach (RecycleListItem item in m_deActiveList) {
            if (item != null) {
                Destroy(item.gameObject);
            }
        }
        m_inActiveList.Clear();
        m_deActiveList.Clear();


        if (m_scrollView.movement == UIScrollView.Movement.Vertical) {
            // Rows that fit in the clip region plus the buffer, e.g. a 600-high clip with 100-high
            // cells gives 6 + 9 = 15 rows.
            m_viewSize = (int)(m_scrollView.panel.baseClipRegion.w / m_cellHeight) + m_extraBuffer;
        } else {
			
            m_viewSize = (int)(m_scrollView.panel.baseClipRegion.z / m_cellHeight) + m_extraBuffer;

        }

        for(int i = 0; i < m_viewSize; i++) {
            GameObject go = Instantiate(m_itemPrefab);
			RecycleListItem item = go.GetComponent<RecycleListItem>();
            item.m_panel = m_scrollView.panel;
            item.m_parent = this;

            item.transform.parent = transform;
            item.transform.localPosition = new Vector3(0, 0, 0);
            item.transform.localScale = new Vector3(1, 1, 1);

            SetPool(item);

            // Reserves one empty slot per row so InitItemWidthIndex can assign rows by slot
            // number.
            m_inActiveList.Add(null);
        }
    }

    // get
    RecycleListItem GetPool() {
        // Hands out the oldest idle row, reactivated, or null when the pool is empty.
        if(m_deActiveList.Count > 0) {
            RecycleListItem item = m_deActiveList[0];
            m_deActiveList.RemoveAt(0);
            item.gameObject.SetActive(true);
            return item;
        }

        return null;
    }

    // return
    void SetPool(RecycleListItem item) {
        if(item != null) {
            item.gameObject.SetActive(false);
            m_deActiveList.Add(item);
        }
    }

    void InitItemWidthIndex(int dataIndex, int itemIndex) {
        RecycleListItem item = GetPool();
        item.m_itemNumber = itemIndex;
        item.m_dataIndex = dataIndex;

        PopulateItemWidthIndex(item, dataIndex);

        m_inActiveList[itemIndex] = item;
        // Hashtable.Add throws if this data index is already tracked.
        m_dataTracker.Add(dataIndex, itemIndex);
    }

    /// <summary>
    /// A jump of m_viewSize data entries is matched by a jump of m_viewSize cell lengths, downward
    /// or rightward for later entries and upward or leftward for earlier ones, so the row lands
    /// just past the far end of the bound block.
    /// </summary>
    void PrepareItemWidthIndex(RecycleListItem item, int newIndex, int oldIndex) {
        if(newIndex < oldIndex) {
            if (m_scrollView.movement == UIScrollView.Movement.Vertical) {
                item.transform.localPosition += new Vector3(0, m_viewSize * m_cellHeight);
            } else {
                item.transform.localPosition -= new Vector3(m_viewSize * m_cellHeight, 0);
            }
        } else {

            if (m_scrollView.movement == UIScrollView.Movement.Vertical) {
                item.transform.localPosition -= new Vector3(0, m_viewSize * m_cellHeight);
            } else {
                item.transform.localPosition += new Vector3(m_viewSize * m_cellHeight, 0);
            } 
        }

        item.m_dataIndex = newIndex;

        PopulateItemWidthIndex(item, newIndex);
        
        // The slot number moves to the new key and the old key is dropped, keeping exactly one
        // tracker entry per bound row.
        m_dataTracker.Add(newIndex, m_dataTracker[oldIndex]);
        m_dataTracker.Remove(oldIndex);
    }

    // init or update item data
    void PopulateItemWidthIndex(RecycleListItem item, int dataIndex) {
        // The GameObject name records slot and data index, e.g. item_2_17.
        item.name = "item_" + item.m_itemNumber + "_" + dataIndex;
        item.SetData(m_dataList[dataIndex], dataIndex);
    }

    public void ResetPosition() {
        for(int i = 0; i < m_inActiveList.Count; i++) {
            var item = m_inActiveList[i];
            if(item == null) {
                continue;
            }

            if (m_scrollView.movement == UIScrollView.Movement.Vertical) {
                // Positions follow slot number, not data index: slot 2 sits at y = −2 ×
                // m_cellHeight, or at x = 2 × m_cellHeight when horizontal.
                item.transform.localPosition = new Vector3(item.transform.localPosition.x, -(m_cellHeight * i), item.transform.localPosition.z);
            } else {
                item.transform.localPosition = new Vector3(m_cellHeight * i, item.transform.localPosition.y, item.transform.localPosition.z);
                
            }
        }
            
        // Then returns the scroll view to its start position with no drag.
        m_scrollView.SetDragAmount(0, 0, false);
        m_scrollView.ResetPosition();
    }
}
