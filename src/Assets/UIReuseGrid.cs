/*
 * Keeps the list's items apart from their cells and rebuilds the cells only in UpdateAllCellData,
 * which walks the items by index. Each slot reuses the cell in m_cellList when its type matches
 * what GetCellType picks, or gets a new child object with that component, then receives its item
 * through UpdateData. AddItem skips the update by default and ClearItem runs it by default, so a
 * batch of adds needs one UpdateAllCellData call after it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A list of items, each shown through a cell made for it under the grid.
/// </summary>
public class UIReuseGrid : MonoBehaviour
{
	public UIReuseScrollViewCell[] m_cellList;

	List<IReuseCellData> m_CellDatas = new List<IReuseCellData>();

	public int MaxCellData
	{
		get { return m_CellDatas.Count; }
	}

	public void AddItem(IReuseCellData _CellData, bool _isUpdate = false)
	{
		m_CellDatas.Add(_CellData);
		if (_isUpdate)
		{
			UpdateAllCellData();
		}
	}

	public void ClearItem(bool _isUpdate = true)
	{
		m_CellDatas.Clear();
		if (_isUpdate)
		{
			UpdateAllCellData();
		}
	}

	public void UpdateAllCellData()
	{
		List<UIReuseScrollViewCell> cells = new List<UIReuseScrollViewCell>(m_cellList ?? new UIReuseScrollViewCell[0]);
		for (int i = 0; i < m_CellDatas.Count; ++i)
		{
			// Data that is not ItemCellData maps to the base cell type.
			Type cellType = GetCellType(m_CellDatas[i] as ItemCellData);
			// A cell of the wrong type for its item is destroyed and rebuilt in the same slot.
			if (i < cells.Count && cells[i].GetType() != cellType)
			{
				Destroy(cells[i].gameObject);
				cells[i] = null;
			}
			if (i >= cells.Count || cells[i] == null)
			{
				GameObject obj = new GameObject(gameObject.name + "_" + i);
				obj.transform.parent = transform;
				UIReuseScrollViewCell cell = (UIReuseScrollViewCell)obj.AddComponent(cellType);
				if (i < cells.Count)
				{
					cells[i] = cell;
				}
				else
				{
					cells.Add(cell);
				}
			}
			cells[i].gameObject.SetActive(true);
			cells[i].UpdateData(m_CellDatas[i]);
		}
		// Cells past the list's end are hidden, not destroyed, and stay in m_cellList for later
		// updates.
		for (int i = m_CellDatas.Count; i < cells.Count; ++i)
		{
			cells[i].gameObject.SetActive(false);
		}
		m_cellList = cells.ToArray();
	}

	// The cell prefab of each list: the slot that shows the item's kind of data.
	static Type GetCellType(ItemCellData _Data)
	{
		if (_Data == null)
			return typeof(UIReuseScrollViewCell);
		// The checks run in this order and the first set field wins; data with none of them set
		// gets RuneExplainSlot.
		if (_Data.m_pCharInvenData != null)
			return typeof(InnCharListSlot);
		if (_Data.m_pFriendData != null)
			return typeof(FriendListSlot);
		if (_Data.m_pMailBoxData != null)
			return typeof(MailBoxListSlot);
		if (_Data.m_pClanChatData != null)
			return typeof(ClanChatLine);
		if (_Data.m_pCharNoticeData != null)
			return typeof(CharNoticeLine);
		if (_Data.m_pDeckNoticeData != null)
			return typeof(DeckNoticeLine);
		if (_Data.m_pMaterialMixTable != null)
			return typeof(EquipAlbumSlot);
		if (_Data.m_SpecialWeaponTable != null)
			return typeof(WeaponExplainSlot);
		return typeof(RuneExplainSlot);
	}
}
