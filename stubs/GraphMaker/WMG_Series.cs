// Stand-in for Graph Maker's WMG_Series, WMG_List and WMG_Change_Obj: a point list; one line object between each two points; a count-change event.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WMG_Series
{
    public bool hidePoints;
    public readonly WMG_List<Vector2> pointValues = new WMG_List<Vector2>();
    public readonly WMG_Change_Obj pointValuesCountC = new WMG_Change_Obj();

    private readonly Transform graph;
    private readonly List<GameObject> lines = new List<GameObject>();

    internal WMG_Series(Transform graph)
    {
        this.graph = graph;
        pointValues.Changed += UpdateLines;
    }

    public List<GameObject> getLines()
    {
        return lines;
    }

    private void UpdateLines()
    {
        int wanted = Math.Max(0, pointValues.Count - 1);
        while (lines.Count < wanted)
        {
            // Each line is an empty GameObject placed under the graph with nothing drawn on it,
            // unlike Graph Maker, whose series lines are visible.
            var line = new GameObject("Line" + lines.Count);
            line.transform.SetParent(graph, false);
            lines.Add(line);
        }
        while (lines.Count > wanted)
        {
            UnityEngine.Object.Destroy(lines[lines.Count - 1]);
            lines.RemoveAt(lines.Count - 1);
        }
        pointValuesCountC.Changed();
    }
}

public class WMG_List<T>
{
    private readonly List<T> items = new List<T>();

    internal event Action Changed;

    public int Count
    {
        get { return items.Count; }
    }

    public void Add(T item)
    {
        items.Add(item);
        Changed?.Invoke();
    }

    public void Clear()
    {
        if (items.Count == 0)
            return;

        items.Clear();
        Changed?.Invoke();
    }
}

public class WMG_Change_Obj
{
    public event Action OnChange;

    internal void Changed()
    {
        OnChange?.Invoke();
    }
}
