/*
 * Lists every seed material the player currently owns in a scrollable NGUI grid. InitGUI looks up
 * the panel, scroll view, grid and slot prefab once, and OpenWindow fills the grid before showing
 * the panel. UpdateList reuses pooled slot objects from m_SlotList and creates new ones only when
 * every slot is in use. It also arms m_UpdateInvenLefeTime, so that Update refreshes the scroll
 * view and its scroll bar once, about 0.1 seconds after the list is rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeedListWindow : MonoBehaviour
{
    GameObject m_MainPanelObj;
    [HideInInspector]
    public bool m_isVisible;

    UIPanel m_UIScrollViewPanel;
    UIScrollView m_UIScrollView;
    UIGrid m_Grid;
    GameObject m_SlotPrefab;
    List<MaterialInvenSlot> m_SlotList = new List<MaterialInvenSlot>();

    /// <summary>
    /// Countdown in seconds to the next scroll view refresh. The huge value means no refresh is
    /// pending, and UpdateList sets it to 0.1 to ask for one.
    /// </summary>
    float m_UpdateInvenLefeTime = 1000000000.0f;
    bool m_InitGUI = false;

    public void InitGUI()
    {
        // Later calls return at once, so the lookups and the button binding run only once.
        if (m_InitGUI == true)
            return;
        m_InitGUI = true;

        m_MainPanelObj = NGUI_IDManager.FindInID<Transform>(3400).gameObject;
        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(3405);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(3405);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>(3406);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(3499).gameObject;
        // The prefab stays hidden and is only cloned, so new slots start inactive until
        // GetEmptySlot turns them on.
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent(3407, this.gameObject, "CloseWindow");
    }

    /// <summary>
    /// Orders tables by ascending m_Grade, for example grade 1 before grade 3, and returns 0 on
    /// equal grades.
    /// </summary>
    public int ListSort(MaterialItemTable p1, MaterialItemTable p2)
    {
        if (p1.m_Grade < p2.m_Grade) return -1;
        if (p1.m_Grade > p2.m_Grade) return 1;
        return 0;
    }

    public void OpenWindow()
    {
        UpdateList();
        m_MainPanelObj.SetActive(true);
        m_isVisible = true;
    }

    public void CloseWindow()
    {
        m_MainPanelObj.SetActive(false);
        m_isVisible = false;
    }

    /// <summary>
    /// Slots are hidden and marked free but kept in m_SlotList, so the next UpdateList can reuse
    /// them instead of creating new objects.
    /// </summary>
    void ClearList()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            if (m_SlotList[i].m_isUse == true)
            {
                m_SlotList[i].m_isUse = false;
                m_SlotList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the first free slot in the pool, already marked in use and active. When every slot
    /// is taken, it clones the prefab under the grid. If the clone has no MaterialInvenSlot, the
    /// clone is not pooled and null is returned.
    /// </summary>
    MaterialInvenSlot GetEmptySlot()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            if (m_SlotList[i].m_isUse == false)
            {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        GameObject tObj = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        UIPanel tp = tObj.GetComponent<UIPanel>();
        // Any UIPanel on the clone is removed, so the slot's widgets are drawn by the scroll
        // view's own panel.
        if (tp)
            GameObject.Destroy(tp);
        MaterialInvenSlot tSlot = tObj.GetComponent<MaterialInvenSlot>();
        if (tSlot != null)
        {
            tSlot.m_isUse = true;
            tSlot.gameObject.SetActive(true);
            m_SlotList.Add(tSlot);
        }
        return tSlot;
    }

    public void UpdateList()
    {
        ClearList();

        for (int i = 0; i < Main.m_GameTableManager.m_MIT.Length; i++)
        {
            MaterialItemTable tMIT = Main.m_GameTableManager.m_MIT[i];
            if (tMIT == null)
                continue;
            if (tMIT.m_ItemType != (int)MaterialItemType.SEED)
                continue;

            // Seeds with a count of zero or below are not shown.
            if (tMIT.m_CurCnt <= 0)
                continue;

            MaterialInvenSlot tSlot = GetEmptySlot();
            if (tSlot != null)
            {
                tSlot.gameObject.SetActive(true);
                tSlot.SetData(tMIT, MaterialInvenSlotOpenType.SeedList);
            }
        }

        // The grid lays out its children again after they change, and the timer schedules the
        // scroll view refresh in Update.
        m_Grid.repositionNow = true;
        m_UpdateInvenLefeTime = 0.1f;
    }

    void Update()
    {
        m_UpdateInvenLefeTime -= Time.deltaTime;

        if (m_UpdateInvenLefeTime < 0.0f)
        {
            m_UpdateInvenLefeTime = 1000000000.0f;

            // Each value is first set to something different and then to the final value, so both
            // assignments are real changes before the scroll bars and position are recomputed.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1.0f;

            if (m_UIScrollView.horizontalScrollBar != null)
                m_UIScrollView.horizontalScrollBar.value = 0.01f;
            if (m_UIScrollView.horizontalScrollBar != null)
                m_UIScrollView.horizontalScrollBar.value = 0.0f;

            m_UIScrollView.UpdateScrollbars(true);
            m_UIScrollView.UpdatePosition();
            if (m_UIScrollView.horizontalScrollBar != null)
                m_UIScrollView.horizontalScrollBar.value = 0.0f;
        }
    }
}
