using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using Xunit;

public class ScrollListTests
{
	[Fact]
	public void ExampleListShowsAWindowThatFollowsEachMove()
	{
		// The example builds the list from the scroll list's own components and prints the entries
		// that hold a view after each move.
		EngineHost.Reset();
		var Output = new StringWriter();
		var Previous = Console.Out;
		Console.SetOut(Output);
		try
		{
			Assembly.Load("ScrollListExample").EntryPoint.Invoke(null, Array.Empty<object>());
		}
		finally
		{
			Console.SetOut(Previous);
			EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		}
		var Windows = Output.ToString().Split('\n').Where(aLine => aLine.Contains("visible:"))
			.Select(aLine => aLine.Substring(aLine.IndexOf("visible:") + 8).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(aEntry => int.Parse(aEntry.TrimStart('#'))).ToArray())
			.ToArray();

		Assert.Equal(5, Windows.Length);
		Assert.Equal(Enumerable.Range(0, 8), Windows[0]);
		// Drag, wheel and scrollbar each move the window further down; views are recycled, so the
		// window never holds more than the viewport needs.
		for (var i = 1; i < 4; i++)
		{
			Assert.True(Windows[i][0] > Windows[i - 1][0]);
			Assert.True(Windows[i].Length <= 9);
		}
		Assert.Contains(30, Windows[4]);
	}

	[Theory]
	[InlineData(10f, 5f)]
	[InlineData(-10f, 5f)]
	public void DampFloatDeceleratesTowardTheDirectionOfTheSpeed(float aSpeed, float aDeceleration)
	{
		// Speed 10 with deceleration 5 peaks at t = 1, at 5 from the start, on the side of the speed.
		var Damp = DampFloat.Start(aSpeed, aDeceleration, 0f, 0f);
		float Value;
		Assert.False(Damp.Update(0.5f, out Value));
		Assert.Equal(Math.Sign(aSpeed) * 3.75f, Value, 3);
		Assert.True(Damp.Update(1.5f, out Value));
		Assert.Equal(Math.Sign(aSpeed) * 5f, Value, 3);
	}

	[Fact]
	public void DampVector2KeepsAFinishedAxisAtItsEndAndAStillAxisAtItsStart()
	{
		// X reaches 5 at t = 1; Y, at speed 1 over 5, runs until t = 10.
		var Damp = DampVector2.Start(new Vector2(10f, 1f), 0f, Vector2.zero, new Vector2(5f, 5f));
		Vector2 Value;
		Assert.False(Damp.Update(1.5f, out Value));
		Assert.False(Damp.Update(2f, out Value));
		Assert.Equal(5f, Value.x, 3);
		// Y has no speed: it stays at 7 while X moves.
		Damp = DampVector2.Start(new Vector2(10f, 0f), 0f, new Vector2(0f, 7f), new Vector2(5f, 7f));
		Assert.False(Damp.Update(0.5f, out Value));
		Assert.Equal(7f, Value.y, 3);
	}

	[Fact]
	public void EntriesThatExactlyFillTheViewLeaveTheScrollbarAtZero()
	{
		// 8 entries of 50 in a 400-high list, built as the example builds its list.
		EngineHost.Reset();
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "ExampleResources");
		try
		{
			var List = new GameObject("List", typeof(RectTransform));
			List.SetActive(false);
			((RectTransform)List.transform).sizeDelta = new Vector2(300, 400);
			List.AddComponent<VirtualScrollListConfig>();
			var Controller = List.AddComponent<DefaultVirtualScrollListController>();
			List.AddComponent<VirtualScrollerControllerVertical>();
			List.AddComponent<VerticalScrollBehaviour>();
			List.AddComponent<ScrollListViewport>();
			var Content = new GameObject("Content", typeof(RectTransform));
			Content.transform.SetParent(List.transform, false);
			Content.AddComponent<VirtualScrollListItemContainer>();
			var Bar = new GameObject("Scrollbar", typeof(RectTransform));
			Bar.transform.SetParent(List.transform, false);
			var Scrollbar = Bar.AddComponent<UnityEngine.UI.Scrollbar>();
			Bar.AddComponent<VirtualScrollbarVertical>();
			List.SetActive(true);
			// The example's item prefab, 50 high.
			var Entries = new List<IVirtualScrollEntry>();
			for (var i = 0; i < 8; i++)
				Entries.Add(new VirtualScrollEntry(new RData("5f12fc19221e4ebdbac0a46d99125fb9"), i));
			Controller.AddRange(Entries);
			EngineHost.Run(0.5f);
			Assert.Equal(0f, Scrollbar.value);
		}
		finally
		{
			EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		}
	}
}
