using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A drop-down list of texts: a click opens or closes it, choosing an item closes it. The label shows the
/// selection, and each change of selection is sent as m_FunctionName(selection) to the event receiver.
/// </summary>
public class AceMenuItemComboBox : AceMenuItem
{
	public UILabel			m_Label;
	public GameObject		m_EventReceiver;
	public string			m_FunctionName = string.Empty;
	public List<string>		m_Items = new List<string>();
	
	private int				m_SelectedIndex = 0;
	private bool			m_bOpen = false;
	
	public bool IsOpen
	{
		get { return m_bOpen; }
	}
	
	public int NumItems
	{
		get { return m_Items.Count; }
	}
	
	public string Selection
	{
		get { return (m_SelectedIndex >= 0 && m_SelectedIndex < m_Items.Count) ? m_Items[m_SelectedIndex] : string.Empty; }
	}
	
	public override void Start()
	{
		base.Start();
		ShowSelection();
	}
	
	public int GetSelectedIndex()
	{
		return m_SelectedIndex;
	}
	
	public int FindIndexOfItem(string item)
	{
		return m_Items.IndexOf(item);
	}
	
	public void AddItem(string item)
	{
		m_Items.Add(item);
		ShowSelection();
	}
	
	public void InsertItem(int index, string item)
	{
		index = Mathf.Clamp(index, 0, m_Items.Count);
		m_Items.Insert(index, item);
		
		// keep the same item selected
		if (index <= m_SelectedIndex && m_Items.Count > 1)
		{
			m_SelectedIndex++;
		}
		
		ShowSelection();
	}
	
	public void SetItem(int index, string item)
	{
		if (index >= 0 && index < m_Items.Count)
		{
			m_Items[index] = item;
			ShowSelection();
		}
	}
	
	public void RemoveItem(string item)
	{
		int index = m_Items.IndexOf(item);
		
		if (index < 0)
		{
			return;
		}
		
		m_Items.RemoveAt(index);
		
		if (index < m_SelectedIndex || m_SelectedIndex >= m_Items.Count)
		{
			m_SelectedIndex = Mathf.Max(0, m_SelectedIndex - 1);
		}
		
		ShowSelection();
	}
	
	public void RemoveAllItems()
	{
		m_Items.Clear();
		m_SelectedIndex = 0;
		ShowSelection();
	}
	
	public void SetSelection(string item)
	{
		int index = m_Items.IndexOf(item);
		
		if (index >= 0)
		{
			SetSelection(index);
		}
	}
	
	public void SetSelection(int index)
	{
		m_bOpen = false;
		
		if (index < 0 || index >= m_Items.Count)
		{
			return;
		}
		
		bool changed = (index != m_SelectedIndex);
		
		m_SelectedIndex = index;
		ShowSelection();
		
		if (changed && m_EventReceiver != null && !string.IsNullOrEmpty(m_FunctionName))
		{
			m_EventReceiver.SendMessage(m_FunctionName, Selection, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public override void Hide()
	{
		m_bOpen = false;
		base.Hide();
	}
	
	private void OnClick()
	{
		m_bOpen = !m_bOpen;
	}
	
	private void ShowSelection()
	{
		if (m_Label != null)
		{
			m_Label.text = Selection;
		}
	}
}
