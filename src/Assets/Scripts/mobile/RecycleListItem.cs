/*
 * Base class for rows of a RecycleScrollView. While the parent's UIScrollView has momentum along
 * its movement axis, Update checks each frame whether the row's background lies inside the
 * clipping panel. Only when that result flips does it call OutScroll or InScroll. These notify the
 * parent through its hook and VisibleItem so it can recycle rows. Overrides of SetData keep
 * m_dataIndex current by calling the base.
 */
using UnityEngine;

public class RecycleListItem : MonoBehaviour {
    public UIPanel m_panel;
    public UISprite m_background;

    public RecycleScrollView m_parent;
    public object m_data;
    public int m_itemNumber;
    public int m_dataIndex;
    public bool m_visible = true;

    void Update() {
        // The positive and negative momentum branches do the same work; with zero momentum nothing
        // is checked.
        if(m_parent != null && currentMomentum() > 0) {
            bool visible = VerifyVisibility();
            if(visible != m_visible) {
                m_visible = visible;
                if(!m_visible) {
                    OutScroll();
                }
                else {
                    InScroll();
                }
            }
        }
        else if(m_parent != null && currentMomentum() < 0) {
            var visible = VerifyVisibility();
            if (visible != m_visible) {
                m_visible = visible;
                if (!m_visible) {
                    OutScroll();
                } else {
                    InScroll();
                }
            }
        }
    }

    public bool VerifyVisibility() {
        return m_panel.IsVisible(m_background);
    }

    public virtual void SetData(object data, int dataIndex) {
        m_data = data;
        m_dataIndex = dataIndex;
    }

    public virtual void Refresh() { }
    public virtual void InScroll() {
        m_parent.InScrollItem(this);
        m_parent.VisibleItem(m_itemNumber);
    }

    public virtual void OutScroll() {
        m_parent.OutScrollItem(this);
        m_parent.VisibleItem(m_itemNumber);
    }

    private float currentMomentum() {
        if (m_parent.m_scrollView.movement == UIScrollView.Movement.Horizontal) {
            return m_parent.m_scrollView.currentMomentum.x;
        } else {
            return m_parent.m_scrollView.currentMomentum.y;
        }
    }
}
