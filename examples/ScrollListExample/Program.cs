// Example: a vertical virtual scroll list of 40 entries on the engine stand-in. After each kind of
// move (drag, mouse wheel, scrollbar, scroll-to) it prints the entries that hold an item view.
using System;
using System.Collections.Generic;
using System.Text;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	// The item prefab Resources/ScrollItem.json, as mapped in Resources/RDataDictionary.json.
	const string ITEM_GUID = "5f12fc19221e4ebdbac0a46d99125fb9";

	static DefaultVirtualScrollListController s_List;
	static Transform s_Content;
	static Scrollbar s_Scrollbar;

	static void Main()
	{
		// The example's own assets sit apart from the game's.
		EngineHost.ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "ExampleResources");
		// The list: a 300x400 mask holding the list's components, with the content and a scrollbar
		// below it. Built inactive, so the config's Awake finds every component.
		var List = new GameObject("List", typeof(RectTransform));
		List.SetActive(false);
		((RectTransform)List.transform).sizeDelta = new Vector2(300, 400);
		List.AddComponent<Image>();
		List.AddComponent<VirtualScrollListConfig>();
		s_List = List.AddComponent<DefaultVirtualScrollListController>();
		List.AddComponent<VirtualScrollerControllerVertical>();
		var Behaviour = List.AddComponent<VerticalScrollBehaviour>();
		List.AddComponent<ScrollListViewport>();
		List.AddComponent<VirtualScrollDragInput>();
		var Wheel = List.AddComponent<MouseWheelControllerVertical>();
		s_Content = new GameObject("Content", typeof(RectTransform)).transform;
		s_Content.SetParent(List.transform, false);
		s_Content.gameObject.AddComponent<VirtualScrollListItemContainer>();
		var Bar = new GameObject("Scrollbar", typeof(RectTransform));
		Bar.transform.SetParent(List.transform, false);
		s_Scrollbar = Bar.AddComponent<Scrollbar>();
		Bar.AddComponent<VirtualScrollbarVertical>();
		List.SetActive(true);

		var Prefab = new RData(ITEM_GUID);
		var Entries = new List<IVirtualScrollEntry>();
		for (var i = 0; i < 40; i++)
			Entries.Add(new VirtualScrollEntry(Prefab, "#" + i));
		s_List.AddRange(Entries);
		EngineHost.Run(0.5f);
		Print("first window");

		EngineHost.Drag("List", new Vector2(150, 100), new Vector2(150, 250));
		EngineHost.Run(2f);
		Print("drag up by 150");

		Wheel.OnScroll(new PointerEventData(EventSystem.current) { scrollDelta = new Vector2(0, -5) });
		EngineHost.Run(1f);
		Print("wheel down 5");

		s_Scrollbar.value = 0.75f;
		EngineHost.Run(1f);
		Print("scrollbar to 0.75");

		Behaviour.ScrollTo(Entries[30]);
		EngineHost.Run(1f);
		Print("scroll to #30");
	}

	static void Print(string aStep)
	{
		var Line = new StringBuilder();
		for (var i = 0; i < s_List.Count; i++)
		{
			if (s_List[i].State == VirtualScrollListEnum.EScrollItemInfoState.Visible)
				Line.Append(' ').Append(s_List[i].Data);
		}
		Console.WriteLine("{0,-18} content y {1,6:F1}  bar {2:F2}  views {3,2}  visible:{4}", aStep, s_Content.localPosition.y, s_Scrollbar.value, s_Content.childCount, Line);
	}
}
