using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
/// <summary>
/// Pages through one set's level pages: the LevelPage objects it holds. A horizontal drag turns to
/// the next page (drag left) or the previous one (drag right); only the current page shows.
/// </summary>
public class ScrollPage : MonoBehaviour, IEndDragHandler {

	// Called with (page count, current page index from 0) whenever the page changes.
	public Action<int,int> OnPageChanged;
	private List<GameObject> m_pages = new List<GameObject>();
	private int m_currentPage;

	void Awake () {
		foreach (Transform item in transform)
		{
			if(item.GetComponent<LevelPage>())
			{
				m_pages.Add(item.gameObject);
			}
		}
	}

	public void InitPageNum()
	{
		SetPage(0);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		float dragX = eventData.position.x - eventData.pressPosition.x;
		if(dragX < 0)
		{
			SetPage(m_currentPage + 1);
		}
		else if(dragX > 0)
		{
			SetPage(m_currentPage - 1);
		}
	}

	// Never past the first or last page.
	private void SetPage(int page)
	{
		m_currentPage = Math.Max(0, Math.Min(page, m_pages.Count - 1));
		for(int i = 0;i<m_pages.Count;i++)
		{
			m_pages[i].SetActive(i == m_currentPage);
		}
		if(OnPageChanged != null)
		{
			OnPageChanged(m_pages.Count, m_currentPage);
		}
	}
}
