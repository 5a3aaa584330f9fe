// Stand-in for the EZ GUI UI library (headless build): the scroll list (UIScrollList), its items
// (UIListItemContainer) and its slider. Items are clones of a prefab made children of the list and
// laid out along its axis itemSpacing apart; ScrollPosition runs 0..1 from the first item to the last.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : EZControl
{
    [NonSerialized] public UIScrollList scrollList;

    public int Index { get; set; }

    public void AddChild(GameObject go) { go.transform.parent = transform; }
}

/// <summary>
/// UISlider has no members in this stub, unlike EZ GUI's slider, which holds a value.
/// </summary>
public class UISlider : EZControl
{
}

public class UIScrollList : EZControl
{
    public enum ORIENTATION { HORIZONTAL, VERTICAL }

    public ORIENTATION orientation = ORIENTATION.VERTICAL;
    public float itemSpacing = 100f;
    public Vector2 viewableArea;
    // Made into items (in order) the first time the list is used.
    public GameObject[] prefabItems = new GameObject[0];
    public UISlider sliderControl;

    [NonSerialized] List<UIListItemContainer> m_Items;
    [NonSerialized] bool m_PrefabsMade;
    float m_Scroll, m_ScrollFrom, m_ScrollTo, m_ScrollTime, m_ScrollElapsed;
    bool m_Scrolling, m_Dragged;
    Vector3 m_LastDragPos;

    // Made as a child on first use unless the host sets one.
    public UISlider slider
    {
        get
        {
            if (sliderControl == null)
            {
                GameObject go = new GameObject(name + " Slider");
                go.transform.parent = transform;
                sliderControl = go.AddComponent<UISlider>();
            }
            return sliderControl;
        }
        set { sliderControl = value; }
    }

    List<UIListItemContainer> Items
    {
        get
        {
            if (m_Items == null) m_Items = new List<UIListItemContainer>();
            if (!m_PrefabsMade && prefabItems != null && prefabItems.Length > 0)
            {
                m_PrefabsMade = true;
                foreach (GameObject prefab in prefabItems)
                    if (prefab != null) CreateItem(prefab);
            }
            if (m_Items.RemoveAll(c => c == null) > 0) Reindex();
            return m_Items;
        }
    }

    public int Count { get { return Items.Count; } }

    public UIListItemContainer GetItem(int index)
    {
        return index >= 0 && index < Count ? Items[index] : null;
    }

    public UIListItemContainer CreateItem(GameObject prefab)
    {
        List<UIListItemContainer> items = Items;
        GameObject go = (GameObject)Instantiate(prefab);
        UIListItemContainer item = go.GetComponent<UIListItemContainer>();
        if (item == null) item = go.AddComponent<UIListItemContainer>();
        go.transform.parent = transform;
        item.scrollList = this;
        item.Index = items.Count;
        items.Add(item);
        PositionItems();
        return item;
    }

    public void RemoveItem(int index, bool destroy) { RemoveItem(GetItem(index), destroy, false); }
    public void RemoveItem(int index, bool destroy, bool doEasing) { RemoveItem(GetItem(index), destroy, doEasing); }
    public void RemoveItem(IUIObject item, bool destroy) { RemoveItem(item, destroy, false); }

    /// <summary>
    /// doEasing is ignored here. The remaining items jump to their new places at once, where EZ GUI
    /// can ease them there.
    /// </summary>
    public void RemoveItem(IUIObject item, bool destroy, bool doEasing)
    {
        UIListItemContainer c = ItemOf(item);
        if (c == null) return;
        m_Items.Remove(c);
        Detach(c, destroy);
        Reindex();
        SetScroll(m_Scroll);
    }

    public void ClearList(bool destroy)
    {
        foreach (UIListItemContainer c in Items.ToArray()) Detach(c, destroy);
        m_Items.Clear();
        m_Scrolling = false;
        SetScroll(0f);
    }

    public void PositionItems()
    {
        List<UIListItemContainer> items = Items;
        float offset = m_Scroll * Math.Max(0, items.Count - 1) * itemSpacing;
        for (int i = 0; i < items.Count; i++)
        {
            float p = i * itemSpacing - offset;
            items[i].transform.localPosition = orientation == ORIENTATION.HORIZONTAL ? new Vector3(p, 0f, 0f) : new Vector3(0f, -p, 0f);
        }
    }

    public void RepositionItems() { PositionItems(); }

    public float ScrollPosition
    {
        get { return m_Scroll; }
        set { m_Scrolling = false; SetScroll(value); }
    }

    // The item nearest the scroll position.
    public UIListItemContainer SnappedItem
    {
        get { return Count == 0 ? null : GetItem((int)Math.Round(m_Scroll * (Count - 1))); }
    }

    // Scrolls there over time seconds (at once for 0), then calls the value-changed delegate.
    public void ScrollToItem(int index, float time)
    {
        if (Count == 0) return;
        m_ScrollFrom = m_Scroll;
        m_ScrollTo = Count > 1 ? Math.Max(0, Math.Min(index, Count - 1)) / (float)(Count - 1) : 0f;
        m_ScrollTime = time;
        m_ScrollElapsed = 0f;
        m_Scrolling = true;
        if (time <= 0f) StepScroll(0f);
    }

    public void ScrollToItem(IUIObject item, float time)
    {
        UIListItemContainer c = ItemOf(item);
        if (c != null) ScrollToItem(c.Index, time);
    }

    void Update()
    {
        if (m_Scrolling) StepScroll(Time.deltaTime);
    }

    void StepScroll(float dt)
    {
        m_ScrollElapsed += dt;
        float t = m_ScrollTime <= 0f ? 1f : Math.Min(1f, m_ScrollElapsed / m_ScrollTime);
        SetScroll(m_ScrollFrom + (m_ScrollTo - m_ScrollFrom) * t * (2f - t));
        if (t < 1f) return;
        m_Scrolling = false;
        ValueChanged();
    }

    // A drag moves the items with the pointer; letting go snaps to the nearest item.
    protected override void OnInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            m_LastDragPos = ptr.devicePos;
            m_Dragged = false;
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && Count > 1 && itemSpacing > 0f)
        {
            Vector3 d = ptr.devicePos - m_LastDragPos;
            m_LastDragPos = ptr.devicePos;
            m_Scrolling = false;
            m_Dragged = true;
            float along = orientation == ORIENTATION.HORIZONTAL ? -d.x : d.y;
            SetScroll(m_Scroll + along / ((Count - 1) * itemSpacing));
        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) && m_Dragged)
        {
            m_Dragged = false;
            ScrollToItem(SnappedItem.Index, 0.25f);
        }
        base.OnInput(ref ptr);
    }

    void SetScroll(float value)
    {
        m_Scroll = Math.Max(0f, Math.Min(value, 1f));
        PositionItems();
    }

    void Reindex()
    {
        for (int i = 0; i < m_Items.Count; i++) m_Items[i].Index = i;
    }

    void Detach(UIListItemContainer c, bool destroy)
    {
        c.scrollList = null;
        c.transform.parent = null;
        if (destroy) Destroy(c.gameObject);
    }

    // The list's item that is, or holds, the given control.
    UIListItemContainer ItemOf(IUIObject obj)
    {
        Component comp = obj as Component;
        if (comp == null) return null;
        List<UIListItemContainer> items = Items;
        for (Transform t = comp.transform; t != null; t = t.parent)
        {
            UIListItemContainer c = t.GetComponent<UIListItemContainer>();
            if (c != null && items.Contains(c)) return c;
        }
        return null;
    }
}
